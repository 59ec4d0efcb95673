/*
 * Menu command that shows the manual viewer modally; while the viewer is open its reference is
 * kept, so another call activates it instead of creating a second one.
 */
using SELVARIA.Shared;
using SELVARIA.UICommands;
using WizzForms.Help;

namespace WizzForms.Commands
{
    class HelpCommand : UICommand
    {
        readonly WorkItem _wi;
        public HelpCommand(WorkItem wi)
            : base()
        {
            _text = "Open Manual";
            _wi = wi;
        }

        HelpViewer _helpViewer;

        public override void Execute(object argument)
        {
            if (_helpViewer != null)
            {
                _helpViewer.Activate();
                return;
            }
            try
            {
                using (var form = new HelpViewer())
                {
                    _helpViewer = form;
                    form.ShowDialog();
                }
            }
            finally
            {
                // Cleared even if showing fails, letting the next call create a new viewer.
                _helpViewer = null;
            }
        }
    }
}
