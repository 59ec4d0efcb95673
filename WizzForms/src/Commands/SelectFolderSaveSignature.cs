/*
 * Menu command that fires the SelectFolderSignature event topic on its work item so a subscriber
 * can choose where signature images are saved.
 */
using SELVARIA.UICommands;
using System;

namespace WizzForms.Commands
{
    class SelectFolderSaveSignature : UICommand
    {
        readonly WorkItem _wi;

        public SelectFolderSaveSignature(WorkItem wi)
            : base()
        {
            _text = "Save Signature image to...";
            _wi = wi;
        }

        public override void Execute(object argument)
        {
            _wi.EventTopics["event://SelectFolderSignature"].Fire(this, EventArgs.Empty, _wi);
        }
    }
}
