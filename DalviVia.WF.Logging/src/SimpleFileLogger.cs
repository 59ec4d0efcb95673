/*
 * Appends timestamped log lines to a daily text file, named from a prefix and the current date, in
 * a settable directory. Info, Warning and Error each format one entry with a time and a level tag
 * and pass it to Write. Write builds the file path on every call, so entries move to a new file
 * after midnight. Exception and the two-argument Error turn an exception's message and stack trace
 * into a multi-line error entry. Write creates the directory if missing, serializes appends with a
 * lock shared by all instances, and swallows any failure.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using DalviVia.WF.Common.FileSystem;

namespace DalviVia.WF.Logging
{
    public class SimpleFileLogger : ILogger
    {
        /// <summary>
        /// Being static, the lock makes appends from separate logger instances in this process wait
        /// for each other, even when they target the same file.
        /// </summary>
        private static readonly object _sync = new object();

        private string _prefix;
        public SimpleFileLogger(string logsPath, string fileNamePrefix = "Log")
        {
            LogsDirectoryPath = logsPath;
            _prefix = fileNamePrefix;
        }

        public string LogsDirectoryPath { get; set; }

        public void Command(string command)
        {
            // Only "Start" and "Suspend" produce output; other commands are ignored without any
            // entry.
            if (command == "Start")
            {
                // The version is read from the assembly that contains this logger.
                var appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                Write("* * * * * * *[" + appVersion + "] * * * * * * *" + Environment.NewLine);
            }
            else if (command == "Suspend")
            {
                Write("▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀▀" + Environment.NewLine);
            }
        }

        public void Info(string message)
        {
            var logEntryText = $"{DateTime.Now:HH:mm:ss.fff} [INF]: {message}{Environment.NewLine}";
            Write(logEntryText);
        }

        public void Error(string message)
        {
            var logEntryText = $"{DateTime.Now:HH:mm:ss.fff} [ERR]: {message}{Environment.NewLine}";
            Write(logEntryText);
        }

        private void Write(string text)
        {
            try
            {
                // A blank path turns every write into a no-op.
                if (string.IsNullOrWhiteSpace(LogsDirectoryPath))
                {
                    return;
                }

                if (!Directory.Exists(LogsDirectoryPath))
                {
                    DirectryCreator.CreateDirWithPermissions(LogsDirectoryPath);
                }

                // For example, the prefix DR gives DR_ followed by the eight-digit year, month and
                // day, then .txt.
                var fileNameStr = _prefix + $"_{DateTime.Now:yyyyMMdd}.txt";
                var filePath = Path.Combine(LogsDirectoryPath, fileNameStr);

                lock (_sync)
                {
                    File.AppendAllText(filePath, text);
                }
            }
            catch (Exception)
            {
                //ingore problem if disk is full or no permissions
            }
        }

        public void Warning(string message)
        {
            var logEntryText = $"{DateTime.Now:HH:mm:ss.fff} [WRN]: {message}{Environment.NewLine}";
            Write(logEntryText);
        }

        public void Error(string message, Exception e)
        {
            Error(message + Environment.NewLine + "Exception:" + Environment.NewLine + e.Message + Environment.NewLine + "Stacktrace:" + Environment.NewLine + e.StackTrace);
        }

        public void Exception(Exception e, string message = "", [CallerMemberName] string callerName = "")
        {
            string callerMessage = string.IsNullOrWhiteSpace(callerName) ? string.Empty : "Caller: " + callerName + Environment.NewLine;
            Error(callerMessage + Environment.NewLine + message + Environment.NewLine + "Exception:" + Environment.NewLine + e.Message + Environment.NewLine + Environment.NewLine + "Stacktrace:" + Environment.NewLine + e.StackTrace);
            // Only one level of inner exception is logged, as a second entry that repeats the
            // caller and message.
            if (e.InnerException != null)
            {
                e = e.InnerException;
                Error(callerMessage + Environment.NewLine + message + Environment.NewLine + "Exception:" + Environment.NewLine + e.Message + Environment.NewLine + Environment.NewLine + "Stacktrace:" + Environment.NewLine + e.StackTrace);
            }
        }

        /// <summary>
        /// No file stays open between writes, so there is nothing to release.
        /// </summary>
        public void Close()
        {
        }
    }
}
