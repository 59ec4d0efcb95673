/*
 * Validates a folder by creating it and testing write access, and on failure attempts to remap its
 * network drive and then asks the user whether to fall back to a default folder. CheckPath drives
 * the dialogs and CheckPathInternal does the file-system checks, turning failures into a message.
 */
using DalviVia.WF.Common.FileSystem;
using DalviVia.WF.Logging;
using System;

namespace DalviVia.UI.Utils
{
    public static class PathAccessChecker
    {
        /// <summary>
        /// Returns true if path is usable, or if the network drive reconnects, or if the user
        /// accepts the default folder and it passes; resetToDefault lets the caller store the
        /// default.
        /// </summary>
        public static bool CheckPath(string path, string defaultPath = null, Action resetToDefault = null)
        {
            string error;
            if (CheckPathInternal(path, out error))
                return true;

            // Without a distinct default there is no reconnect attempt and no fallback offer, only
            // an error message.
            if (!string.IsNullOrEmpty(defaultPath) && !path.Equals(defaultPath))
            {
                if (NetworkUtils.ConnectNetworkDrive(path))
                    return true;

                if (MessageService.Question(string.Concat("The path \"", path, "\"", Environment.NewLine, "is no longer available.", Environment.NewLine,
                    "Would you like to reset to the default location", Environment.NewLine, "\"", defaultPath, "\"?"), "Question") == MessageResult.Yes)
                {
                    if (!CheckPathInternal(defaultPath, out error))
                    {
                        MessageService.Error(error, "Error");
                        return false;
                    }

                    // Called only after the default folder has passed, and true is returned even
                    // if no callback was given.
                    resetToDefault?.Invoke();
                    return true;
                }
            }
            else
            {
                MessageService.Error(error, "Error");
            }

            return false;
        }

        private static bool CheckPathInternal(string path, out string error)
        {
            error = null;
            try
            {
                DirectryCreator.CreateDirWithPermissions(path);
            }
            catch (GrantAccessException gaex)
            {
                GlobalLogger.Instance.Exception(gaex, string.Empty, nameof(CheckPathInternal));
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, string.Empty, nameof(CheckPathInternal));
                error = "Cannot create directory \"" + path + "\"." + Environment.NewLine + ex.Message;
                return false;
            }

            try
            {
                DirectryCreator.CheckWriteAccessToDirectory(path);
            }
            catch (CheckAccessException cae)
            {
                GlobalLogger.Instance.Exception(cae, string.Empty, nameof(CheckPathInternal));
                error = cae.Message;
                return false;
            }

            return true;
        }
    }
}
