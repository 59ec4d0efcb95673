/*
 * Checkable command for age verification: each Execute flips the saved application setting, shows
 * the new value as the check mark and saves. The settings field is static, so it is initialized
 * before the constructor reads it.
 */
using SELVARIA.Shared;
using SELVARIA.UICommands;
using DalviVia.Configuration.WizzForms;

namespace WizzForms.Commands
{
    class VerifyValidAgeCommand : CheckableCommand
    {
        private WorkItem _wi;
        public VerifyValidAgeCommand(WorkItem _wi)
            : base()
        {
            Checked = _cfg.VerifyValidAge;
            _text = "Verify Valid Age";
        }

        private static readonly ApplicationSettings _cfg = ApplicationSettings.Default;

        public override void Execute(object argument)
        {
            _cfg.VerifyValidAge = !_cfg.VerifyValidAge;
            Checked = _cfg.VerifyValidAge;
            _cfg.Save();
        }
    }
}
