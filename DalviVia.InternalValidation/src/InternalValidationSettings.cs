/*
 * Loads authentication settings once from a JSON file in the machine-wide common application data
 * folder and caches both the loaded object and a cloned snapshot of it. Callers change the cached
 * object in place, and SaveSettings compares its Level with the snapshot, rewriting the file only
 * when they differ. The class also reports the SDK root directory, creating it on demand, and a
 * log directory that is returned only if it already exists. ValidationSettings has to be read
 * before SaveSettings is called, because the snapshot is first taken there.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using SolvaRio.Authentication.Configuration;

using Logging = DalviVia.WF.Logging;

namespace DalviVia.InternalValidation
{
    public class InternalValidationSettings
    {
        private static readonly string s_sdkDir =
            Path.Combine(
                Environment.GetFolderPath(
                    Environment.SpecialFolder.CommonApplicationData),
                @"Nautilus\WizzForms\ValidationSDK");

        private static readonly string s_settingsDir = Path.Combine(s_sdkDir, "Settings");
        private static readonly string s_settings = Path.Combine(s_sdkDir, "Settings", "AuthenticationSettings.json");

        private static AuthenticationSettings _validationSettings;
        private static AuthenticationSettings _oldAuthenticationSettings;

        public static AuthenticationSettings ValidationSettings
        {
            get
            {
                // After the first load the same instance is returned, so edits callers make to it
                // are what SaveSettings later detects.
                if (_validationSettings != null)
                    return _validationSettings;
                if (File.Exists(s_settings))
                {
                    try
                    {
                        // A file that deserializes to null falls back to default settings instead
                        // of leaving the cache empty.
                        _validationSettings = JsonConvert.DeserializeObject<AuthenticationSettings>(
                        File.ReadAllText(s_settings)) ?? new AuthenticationSettings();
                    }
                    catch (Exception e)
                    {
                        // A read or parse failure is logged and defaults are used; the bad file
                        // stays on disk until a save overwrites it.
                        Logging.GlobalLogger.Instance?.Exception(e, "Cannot read validation settings", "ValidationSettings");
                        _validationSettings = new AuthenticationSettings();
                    }
                }
                else
                {
                    _validationSettings = new AuthenticationSettings();
                }

                // The clone is the baseline for change detection; it is taken on whichever load
                // path was used.
                _oldAuthenticationSettings = _validationSettings.Clone() as AuthenticationSettings;
                return _validationSettings;
            }
        }

        public static bool SaveSettings()
        {
            // Only Level is compared, so changes to other properties are written only when Level
            // has also changed.
            var changed = _oldAuthenticationSettings.Level != _validationSettings.Level;

            if (changed)
            {
                // Refreshing the snapshot first means a second call with no new edits returns
                // false and skips the write.
                _oldAuthenticationSettings = _validationSettings.Clone() as AuthenticationSettings;

                if (!Directory.Exists(s_settingsDir))
                {
                    Directory.CreateDirectory(s_settingsDir);
                }

                File.WriteAllText(s_settings, JsonConvert.SerializeObject(_validationSettings));
            }

            return changed;
        }

        public static string ValidationSDKDir
        {
            get
            {
                try
                {
                    // Returns null if the directory cannot be created, after logging the error.
                    if (!Directory.Exists(s_sdkDir))
                    {
                        Directory.CreateDirectory(s_sdkDir);
                    }

                    return s_sdkDir;
                }
                catch (Exception ex)
                {
                    Logging.GlobalLogger.Instance?.Exception(ex, $@"Cannot create validation log directory ""{s_sdkDir}""",
                        "ValidationSDKDir");
                }

                return null;
            }
        }

        public static string ValidationSDKLogDir
        {
            get
            {
                // Unlike ValidationSDKDir, this never creates the Logs folder; null means it does
                // not exist yet.
                string dir = Path.Combine(s_sdkDir, "Logs");
                if (!Directory.Exists(dir))
                {
                    return null;
                }

                return dir;
            }
        }
    }
}
