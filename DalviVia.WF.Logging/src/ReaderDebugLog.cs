/*
 * Locates per-reader log folders and reads a debug level from a text file, both under the
 * WizzForms folder in common application data. GetLogFolder creates Logs\Readers and then the
 * named subfolder when they are missing, and returns the subfolder's full path. GetLogLvl turns
 * the file's content into a level from 1 to 5. It falls back to 3, and returns -1 when the file is
 * absent or cannot be read.
 */
using DalviVia.WF.Common.FileSystem;
using System;
using System.IO;

namespace DalviVia.WF.Logging
{
    public class ReaderDebugLog
    {
        private static string basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Nautilus\WizzForms\");

        public static string GetLogFolder(string folderName)
        {
            // Each level is created separately, so a missing Readers folder is made before the
            // reader's own subfolder.
            string folder = Path.Combine(basePath, @"Logs\Readers");

            if (!Directory.Exists(folder))
            {
                DirectryCreator.CreateDirWithPermissions(folder);
            }

            folder = Path.Combine(folder, folderName);

            if (!Directory.Exists(folder))
            {
                DirectryCreator.CreateDirWithPermissions(folder);
            }

            return folder;
        }

        public static int GetLogLvl(string fileName)
        {
            int defaultLogLvl = 3;
            int logWasNotGet = -1;

            try
            {
                // fileName is resolved relative to the WizzForms folder, not the Logs folder.
                string pathToFile = Path.Combine(basePath, fileName);

                if (!File.Exists(pathToFile))
                {
                    return logWasNotGet;
                }

                string content = File.ReadAllText(pathToFile);

                // An existing but empty file counts as a request for the default level, not as
                // missing.
                if (string.IsNullOrEmpty(content))
                {
                    return defaultLogLvl;
                }

                // int.TryParse allows surrounding whitespace, so "4" followed by a newline gives
                // 4. Both "7" and "0" fall to 3, and so does text such as "high".
                if (int.TryParse(content, out int logLvl))
                {
                    if (logLvl > 0 && logLvl <= 5)
                    {
                        return logLvl;
                    }
                    else
                    {
                        return defaultLogLvl;
                    }
                }

                return defaultLogLvl;
            }
            catch (Exception)
            {
                return logWasNotGet;
            }
        }
    }
}
