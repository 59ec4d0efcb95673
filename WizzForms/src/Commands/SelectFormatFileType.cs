/*
 * Command that sets the File Type caption; its Execute does nothing, so selecting it has no effect
 * of its own.
 */
using SELVARIA.UICommands;
using System;


namespace WizzForms.Commands
{
    class SelectFormatFileType : UICommand
    {
        readonly WorkItem _wi;
        public SelectFormatFileType(WorkItem wi)
            : base()
        {
            _text = "File Type";
            _wi = wi;
        }

        public override void Execute(object argument)
        {
            
        }
    }
}
