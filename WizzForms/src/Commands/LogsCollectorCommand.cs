using System;
using System.Diagnostics;
using System.IO;
using DalviVia.UI.Notifications;
using DalviVia.WF.Logging;
using SELVARIA.UICommands;

namespace WizzForms.Commands
{
    /// <summary>
    /// Collects the program's logs and settings for support: starts LogsCollector.exe from
    /// the program's folder, which zips the Logs and Settings folders of the application path into
    /// Support\WizzForms_Logs_(time).zip there.
    /// </summary>
    class LogsCollectorCommand : UICommand
    {
        /// <summary>
        /// The folders of the application path that are collected.
        /// </summary>
        internal const string CollectedNames = "Logs,Settings";

        /// <summary>
        /// The root work item, held by its CAB base type so that the command loads without it.
        /// </summary>
        private readonly Microsoft.Practices.CompositeUI.WorkItem _wi;

        public LogsCollectorCommand(WorkItem wi)
            : base()
        {
            _wi = wi;
            _text = "Collect Logs";
        }

        /// <summary>
        /// The archive of the last collection.
        /// </summary>
        internal string LastArchive { get; private set; }

        public override void Execute(object argument)
        {
            var appPath = ApplicationSettings.Default.AppPath;
            var folder = Path.Combine(appPath, "Support");
            Directory.CreateDirectory(folder);
            LastArchive = Path.Combine(folder, "WizzForms_Logs_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + ".zip");

            var process = Start(LastArchive, appPath);
            if (process == null)
            {
                return;
            }
            string archive = LastArchive;
            process.Exited += (s, e) =>
            {
                GlobalLogger.Instance.Info("LogsCollector exited with " + process.ExitCode + ": " + archive);
                try
                {
                    Notify(process.ExitCode == 0 ? "The logs are collected in " + archive : "The logs could not be collected.");
                }
                catch (Exception ex)
                {
                    GlobalLogger.Instance.Warning("LogsCollector notification: " + ex.Message);
                }
            };
        }

        /// <summary>
        /// Starts the collector with the archive, the base folder and the names (through mono under
        /// Mono); null, logged, when it cannot be started.
        /// </summary>
        internal static Process Start(string archive, string baseDir)
        {
            bool native = Type.GetType("Mono.Runtime") == null;
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LogsCollector.exe");
            string args = "\"" + archive + "\" \"" + baseDir + "\" " + CollectedNames;
            var info = native ? new ProcessStartInfo(exe, args) : new ProcessStartInfo("mono", "\"" + exe + "\" " + args);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            var process = new Process { StartInfo = info, EnableRaisingEvents = true };
            try
            {
                process.Start();
                return process;
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "Cannot start " + exe);
                process.Dispose();
                return null;
            }
        }

        private static void Notify(string text)
        {
            NotificationManager.Instance.NotifyInfo(text);
        }
    }
}
