/*
 * Menu command that asks subscribers to let the user pick the face image folder by firing the
 * SelectFolderFace event topic on its work item.
 */
using SELVARIA.UICommands;
using System;
using DalviVia.Configuration.WizzForms;
namespace WizzForms.Commands
{
    class SelectFolderSaveFace : UICommand
    {
        readonly WorkItem _wi;
        public SelectFolderSaveFace(WorkItem wi)
            : base()
        {
            _text = "Save Face image to...";
            _wi = wi;
        }

        public override void Execute(object argument)
        {
            _wi.EventTopics["event://SelectFolderFace"].Fire(this, EventArgs.Empty, _wi);
        }
    }
}
