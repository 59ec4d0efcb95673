/*
 * One entry in a list of keystroke profile files that behaves like a radio option. Executing it
 * checks only the sibling checkable commands whose caption matches its own, then stores its file
 * path under the keystrokes directory as the active file and saves the settings.
 */
using System.Collections.Generic;
using System.IO;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    class ProfileCommand : CheckableCommand
    {
        private Microsoft.Practices.CompositeUI.WorkItem _wi;
        private System.Collections.Generic.IEnumerable<UICommand> _siblingCommands;
        private readonly string _fileName;

        public ProfileCommand(Microsoft.Practices.CompositeUI.WorkItem wi, System.Collections.Generic.IEnumerable<UICommand> siblingCommands, string fileName)
        {
            _wi = wi;
            _siblingCommands = siblingCommands;
            _fileName = fileName;
            _text = Path.GetFileNameWithoutExtension(_fileName);
        }

        public override void Execute(object argument)
        {
            // Already the active profile, so nothing is rewritten or saved.
            if (Checked)
                return;

            foreach (var item in _siblingCommands)
            {
                var ch = item as CheckableCommand;
                if (ch != null)
                    ch.Checked = ch.Text == Text;
            }
            var cfg = ApplicationSettings.Default;
            var keystrokesPath = Path.Combine(cfg.AppPath, cfg.KeystrokesDirectory);

            cfg.KeystrokesFileName = System.IO.Path.Combine(keystrokesPath, _fileName);
            cfg.Save();
        }
    }
}
