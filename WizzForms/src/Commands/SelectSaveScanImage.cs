/*
 * Menu command that fires the ShowPathScan event topic on its work item so a subscriber can choose
 * the folder for saved ID images.
 */
using SELVARIA.UICommands;
using System;

namespace WizzForms.Commands
{
    class SelectSaveScanImage : UICommand
    {
        readonly WorkItem _wi;

        public SelectSaveScanImage(WorkItem wi)
            : base()
        {
            _text = "Save ID image to...";
            _wi = wi;
        }

        public override void Execute(object argument)
        {
            _wi.EventTopics["event://ShowPathScan"].Fire(this, EventArgs.Empty, _wi);
        }
    }
}
