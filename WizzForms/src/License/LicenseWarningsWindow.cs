/*
 * Builds a fixed, always-on-top licence notice whose text is worked out once, at construction,
 * from the program's expiration date. The text is a no-end-date notice, the expired text, or the
 * days left plus the end date. Message only reads it back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DalviVia.LicenseManager;

namespace WizzForms.License
{
    /// <summary>
    /// Warns that the licence ends soon (or has ended): the days left and the end date.
    /// </summary>
    internal class LicenseWarningsWindow : Form
    {
        private readonly Label _message;

        /// <summary>
        /// Builds the warning for the licence's end date.
        /// </summary>
        public LicenseWarningsWindow(ExpiriedProgam program)
        {
            Text = "License";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterScreen;
            MaximizeBox = false;
            MinimizeBox = false;
            TopMost = true;
            ClientSize = new Size(340, 110);

            _message = new Label { Location = new Point(12, 12), Size = new Size(316, 55), Text = MessageFor(program) };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(253, 75), Size = new Size(75, 25) };
            Controls.AddRange(new Control[] { _message, ok });
            AcceptButton = ok;
        }

        /// <summary>
        /// The warning shown.
        /// </summary>
        public string Message
        {
            get { return _message.Text; }
        }

        private static string MessageFor(ExpiriedProgam program)
        {
            // A null program and a missing date both give the no-end-date text.
            if (program?.ExpirationDate == null)
            {
                return "Your licence has no end date.";
            }
            // Both sides are midnight dates, so the difference is whole days. An end date of
            // tomorrow gives 1, and one of today gives 0.
            int days = (int)Math.Ceiling((program.ExpirationDate.Value.Date - DateTime.Today).TotalDays);
            // Only a negative count shows the expired text, so 0 still gets the days-left message.
            return days < 0
                ? Properties.Resources.TrialPeriodHasExpired
                : string.Format(Properties.Resources.Expired, days) + Environment.NewLine +
                  "Your licence ends on " + program.ExpirationDate.Value.ToShortDateString() + ". Please renew it.";
        }
    }
}
