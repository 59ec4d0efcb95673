/*
 * Builds file loggers under a shared Logs folder in common application data. It offers one global
 * log and logs for two reader kinds, each in its own subfolder with its own file-name prefix.
 * Every factory method first creates its directory and checks write access, then returns a
 * SimpleFileLogger pointed at it.
 */
using DalviVia.WF.Common.FileSystem;
using System;
using System.IO;

namespace DalviVia.WF.Logging
{
    public static class LoggingFactory
    {
        /// <summary>
        /// The static constructor runs before any factory method, so the field is set before the
        /// reader logs use it.
        /// </summary>
        static LoggingFactory()
        {
            CommonLoggerDirectoryPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Nautilus",
                "WizzForms",
                "Logs");
        }

        private static readonly string CommonLoggerDirectoryPath;

        public static ILogger CreateGlobalLog()
        {
            // Builds the same path as CommonLoggerDirectoryPath again instead of reading the
            // field.
            string logsDirectoryPath = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Nautilus",
                "WizzForms",
                "Logs");

            CheckLogDir(logsDirectoryPath);

            // Path.Combine with a single argument returns it unchanged.
            return new SimpleFileLogger(Path.Combine(logsDirectoryPath), "Log");
        }

        public static ILogger CreateEseekReaderLog()
        {
            string dirPath = Path.Combine(CommonLoggerDirectoryPath, "Readers", "Eseek M280");
            CheckLogDir(dirPath);

            return new SimpleFileLogger(dirPath, "M280");
        }

        public static ILogger CreateDemoReaderLog()
        {
            string dirPath = Path.Combine(CommonLoggerDirectoryPath, "Readers", "DemoReader");
            CheckLogDir(dirPath);

            return new SimpleFileLogger(dirPath, "DR");
        }

        private static void CheckLogDir(string path)
        {
            try
            {
                DirectryCreator.CreateDirWithPermissions(path);
                DirectryCreator.CheckWriteAccessToDirectory(path);
            }
            catch (GrantAccessException ex)
            {
                // A permission failure is only printed to the console. The logger is still
                // returned, and its own writes swallow errors.
                Console.WriteLine(ex);
            }
        }
    }
}
