using System;
using System.Drawing;
using System.Windows.Forms;

namespace WizzForms
{
    /// <summary>
    /// The tray shell: the notification-area icon with the program's context menu. The root work
    /// item fills the menu; ending the shell's thread hides the icon.
    /// </summary>
    public class ApplicationContext : System.Windows.Forms.ApplicationContext
    {
        private readonly NotifyIcon _notifyIcon;

        /// <summary>
        /// Creates the tray icon (the App icon, else the system's application icon) with an empty
        /// context menu.
        /// </summary>
        public ApplicationContext()
        {
            ContextMenuStrip = new ContextMenuStrip();
            _notifyIcon = new NotifyIcon
            {
                Icon = Properties.Resources.App ?? SystemIcons.Application,
                Text = "WizzForms",
                ContextMenuStrip = ContextMenuStrip,
                Visible = true
            };
        }

        /// <summary>
        /// The tray icon's menu.
        /// </summary>
        public ContextMenuStrip ContextMenuStrip { get; }

        /// <summary>
        /// Hides the tray icon before the loop ends.
        /// </summary>
        protected override void ExitThreadCore()
        {
            _notifyIcon.Visible = false;
            base.ExitThreadCore();
        }

        /// <summary>
        /// Disposes the icon and its menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _notifyIcon.Dispose();
                ContextMenuStrip.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
