/*
 * Checkable command for hiding balloon tips: the check mark is the inverse of the saved bubbles
 * setting, and both construction and each toggle push that state into the notification manager's
 * Disable flag.
 */
using SELVARIA.UICommands;
using System.Windows.Forms;
using DalviVia.UI.Notifications;
using System.Windows;

namespace WizzForms.Commands
{
    class EnableBables : CheckableCommand
    {
        readonly WorkItem _workItem;
        readonly ApplicationSettings _cfg = ApplicationSettings.Default;

        public EnableBables(WorkItem workItem)
            : base()
        {
            _text = "Hide balloon tips";
            _workItem = workItem;
            Checked = !_cfg.EnableBubbles;
            NotificationManager.Instance.Disable = Checked;
        }

        public override void Execute(object argument)
        {
            _cfg.EnableBubbles = !_cfg.EnableBubbles;
            Checked = !_cfg.EnableBubbles;
            _cfg.Save();
            NotificationManager.Instance.Disable = Checked;
        }
    }
}
