/*
 * Menu command that creates a new profiles mapping manager window on each Execute and shows it
 * modally, so control returns only after that window closes.
 */
using System.Windows;
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;
using WindowFinder;
using WizzForms.Automation;

namespace WizzForms.Commands
{
    sealed class ShowProfilesMappingManagerCommand : UICommand
    {
        static ApplicationSettings _cfg = ApplicationSettings.Default;

        private readonly WorkItem _wi;

        public ShowProfilesMappingManagerCommand(WorkItem wi)
            : base()
        {
            _text = "Profiles Mapping Manager";
            _wi = wi;
        }

        public override void Execute(object argument)
        {
            var wnd = new ProfilesMappingManagerView();
            wnd.ShowDialog();
        }
    }
}
