/*
 * Menu toggle for the splash screen setting: it starts from the saved value and writes each flip
 * back to the settings at once.
 */
using SELVARIA.MainWorkItemBase;
using Microsoft.Practices.CompositeUI;

namespace SELVARIA.UICommands
{
    public class ShowSplashScreenCommand : CheckableCommand
    {
        private WorkItem _wi;

        public ShowSplashScreenCommand(WorkItem wi)
        {
            _text = UICommands_Resources.ShowSplashScreen;
            _wi = wi;
            this.Checked = SELVARIA.MainWorkItemBase.MainWorkItemBaseSettings.Default.ShowSplashScreen;
        }

        public override void Execute(object argument)
        {
            // The new state is computed from the menu check, and the setting follows it.
            Checked = !Checked;
            SELVARIA.MainWorkItemBase.MainWorkItemBaseSettings.Default.ShowSplashScreen = Checked;
            SELVARIA.MainWorkItemBase.MainWorkItemBaseSettings.Default.Save(true);
        }
    }
}
