using System;
using System.Net;
using System.Windows.Forms;
using DalviVia.WF.Logging;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// Checks for a newer version: reads the latest version number from
    /// ApplicationSettings.UpdateCheckUrl and compares it with the running program's.
    /// </summary>
    class CheckNewVersionCommand : UICommand
    {
        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public CheckNewVersionCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = "Check for new version";
        }

        public override void Execute(object argument)
        {
            MessageBox.Show(Check(ApplicationSettings.Default.UpdateCheckUrl, typeof(CheckNewVersionCommand).Assembly.GetName().Version),
                System.Windows.Forms.Application.ProductName);
        }

        /// <summary>
        /// The answer for the user: a newer version, this one is the latest, or the check failed.
        /// </summary>
        internal static string Check(string url, Version current)
        {
            try
            {
                string text;
                using (var client = new WebClient())
                {
                    text = client.DownloadString(url).Trim();
                }
                if (!Version.TryParse(text, out Version latest))
                {
                    return "The version information could not be read.";
                }
                return latest > current
                    ? "A new version " + latest + " is available (this is " + current + ")."
                    : "You have the latest version (" + current + ").";
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Warning("Check for new version: " + ex.Message);
                return Properties.Resources.WarningMessageCheckConnection;
            }
        }
    }
}
