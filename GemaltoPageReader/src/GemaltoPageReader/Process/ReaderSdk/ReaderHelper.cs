/*
 * Prepares SDK extras during reader initialisation. It enables the barcode plugins and optionally
 * turns on SDK debug logging at a level read from a settings file.
 */
using System;
using MMM.Readers;
using MMM.Readers.FullPage;
using DalviVia.WF.Logging;
using SdkReader = MMM.Readers.FullPage.Reader;

namespace DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk
{
    internal static class ReaderHelper
    {
        internal static bool LoadPlugins()
        {
            LoadPlugin("1DBarcodes");
            // 1DBarcodes is loaded first, but its failure is only logged inside LoadPlugin; the
            // PDF417 result alone is returned.
            return LoadPlugin("PDF417");
        }

        /// <summary>
        /// Returns true when the plugin is already enabled or enabling it succeeds. The enable call
        /// is skipped if the plugin is already on.
        /// </summary>
        private static Boolean LoadPlugin(String pluginName)
        {
            bool enabled = true;
            ErrorCode err = SdkReader.IsPluginEnabled(pluginName, ref enabled);
            if (err != ErrorCode.eNone)
            {
                ErrorHandler.NonCriticalError(err, "LoadPlugin: " + pluginName + " - Error in IsPluginEnabled");
                return false;
            }
            if (enabled)
            {
                return true;
            }
            err = SdkReader.EnablePlugin(pluginName, true);
            if (err != ErrorCode.eNone)
            {
                ErrorHandler.NonCriticalError(err, "LoadPlugin: " + pluginName + " - Error in EnablePlugin");
                return false;
            }
            return true;
        }

        internal static Boolean ActivateLog(out string err)
        {
            err = string.Empty;
            try
            {
                var lvl = ReaderDebugLog.GetLogLvl("GemaltoDebug.txt");
                // A level of -1 means debug logging is off, which still counts as success.
                if (lvl == -1) return true;
                var dir = ReaderDebugLog.GetLogFolder("Gemalto");
                string date = DateTime.Now.ToString("yyyy.MM.dd-HH.mm.ss");
                // The file name combines level and start time, e.g. level 2 gives "Lvl2
                // <yyyy.MM.dd-HH.mm.ss>.log", so every start writes a new file.
                string fullPath = System.IO.Path.Combine(dir, $"Lvl{lvl} {date}.log");
                var error = SdkReader.EnableLogging(true, lvl, -1, fullPath);
                if (error == ErrorCode.eNone) return true;
                err = error.ToString();
            }
            catch(Exception ex)
            {
                // After an exception err stays empty and false is returned, so the caller reports
                // "Failed DebugLog:" with no detail.
                GlobalLogger.Instance.Exception(ex, "Gemalto - ActivateLog", nameof(ActivateLog));
            }
            return false;
        }
    }
}
