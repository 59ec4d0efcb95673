/*
 * Menu toggle for application sounds that flips the saved setting, mirrors it in the check state
 * and saves it.
 */
using SELVARIA.MainWorkItemBase;
using Microsoft.Practices.CompositeUI;

namespace SELVARIA.UICommands
{
    public class SoundsCommand : CheckableCommand
    {

        private WorkItem _wi;
        private MainWorkItemBaseSettings cfg = MainWorkItemBaseSettings.Default;

        public SoundsCommand(WorkItem wi)
        {
            _text = UICommands_Resources.Sounds;
            _wi = wi;
            Checked = cfg.Sounds;
        }

        public override void Execute(object argument)
        {
            // The setting changes first and the check mark follows it, so the two stay in step
            // even if Checked was changed elsewhere.
            cfg.Sounds = !cfg.Sounds;
            Checked = cfg.Sounds;
            cfg.Save(true);
        }
    }
}
