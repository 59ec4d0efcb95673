/*
 * Menu command that asks subscribers to show the pass-through scans settings by firing the
 * matching event topic on its work item with empty event arguments.
 */
using SELVARIA.UICommands;
using System;
using System.Windows.Controls;

namespace WizzForms.Commands
{
    sealed class PassThroughRawScanCommand : UICommand
    {
        private readonly WorkItem _wi;

        public PassThroughRawScanCommand(WorkItem wi)
            : base()
        {
            _text = Properties.Resources.Pass_Through_scans;
            _wi = wi;
        }

        public override void Execute(object argument)
        {
            _wi.EventTopics["event://ShowPassThroughScansSettings"].Fire(this, EventArgs.Empty, _wi);
        }
    }
}
