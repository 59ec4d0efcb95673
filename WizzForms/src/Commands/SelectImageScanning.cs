/*
 * Command holding the Image Scanning caption; Execute is empty, so choosing the item itself
 * performs no action.
 */
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    class SelectImageScanning : UICommand
    {
        readonly WorkItem _wi;

        public SelectImageScanning(WorkItem wi)
            : base()
        {
            _text = "Image Scanning";
            _wi = wi;
        }

        public override void Execute(object argument)
        {
        }
    }
}
