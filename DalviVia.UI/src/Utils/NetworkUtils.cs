/*
 * Resolves paths on mapped drive letters to their network share name and UNC form, keeps those in
 * the shared AssemblySettings default instance, and remaps a drive when a configured folder cannot
 * be reached. UpdateNetworkDriveInfo fills in the share name and UNC path for the image, face,
 * signature and export-log folders through GetUNCPath and GetNetworkName, which both query
 * WNetGetConnection via CheckNetPath. ConnectNetworkDrive later reads those stored values, so a
 * folder is only remapped once its share name has been recorded. MapNetworkDrive tries
 * NetworkDrive.MapNetworkDrive first and falls back to running net.exe.
 */
using DalviVia.Configuration.WizzForms;
using DalviVia.WF.Common.FileSystem;
using DalviVia.WF.Logging;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace DalviVia.UI.Utils
{
    public static class NetworkUtils
    {
        /// <summary>
        /// Shared by every method here; the Update* methods write into it and ConnectNetworkDrive
        /// reads it back.
        /// </summary>
        private static AssemblySettings _cfg = AssemblySettings.Default;

        [DllImport("mpr.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern int WNetGetConnection(
            [MarshalAs(UnmanagedType.LPTStr)] string localName,
            [MarshalAs(UnmanagedType.LPTStr)] StringBuilder remoteName,
            ref int length);

        public static string GetUNCPath(string originalPath)
        {            
            // The capacity doubles as the buffer length handed to WNetGetConnection in
            // CheckNetPath.
            StringBuilder sb = new StringBuilder(32768);
            if (CheckNetPath(originalPath, sb))
            {
                try
                {
                    var path = new DirectoryInfo(originalPath);
                    // For example, if "Z:\Data\Img" is on Z: mapped to "\\srv\share", the root
                    // "Z:\" (3 chars) is cut from the full path, leaving "Data\Img", and the
                    // result is "\\srv\share\Data\Img".
                    var UNCPath = Path.Combine(sb.ToString().TrimEnd(),
                                               Path.GetFullPath(originalPath).Substring(Path.GetPathRoot(originalPath).Length));
                    GlobalLogger.Instance.Info("GetUNCPath(): UNCPath = " + UNCPath);
                    return UNCPath;
                }
                catch (Exception ex)
                {
                    GlobalLogger.Instance.Error(string.Format("GetUNCPath: Exception - {0}",ex));
                    // On any failure the caller gets the input back unchanged, never null.
                    return originalPath;
                }
            }
            else
            {
                return originalPath;
            }
        }

        public static string GetNetworkName(string originalPath)
        {
            StringBuilder sb = new StringBuilder(32768);
            if (CheckNetPath(originalPath, sb))
            {
                GlobalLogger.Instance.Info(string.Format("GetNetworkName(): Name = {0}", sb));
                return sb.ToString().TrimEnd();
            }
            else
            {
                // An empty result means the drive is local, unmapped, or the path was rejected.
                return string.Empty;
            }
            
        }
          
        /// <summary>
        /// Fills sb with the share that the path's drive letter is mapped to, and returns true only
        /// when WNetGetConnection returns 0; paths starting with a non-letter, such as UNC paths,
        /// return false.
        /// </summary>
        public static bool CheckNetPath(string originalPath, StringBuilder sb)
        {
            if (originalPath == null)
            {
                GlobalLogger.Instance.Error("CheckNetPath(): null path");
                return false;
            }

            // A bare "Z:" is rejected too, so the path needs at least one character after the
            // drive letter and colon.
            if (originalPath.Length < 3)
            {
                GlobalLogger.Instance.Error("CheckNetPath(): incorrect path - "+ originalPath);
                return false;
            }

            try
            {
                char driveLetter = originalPath[0];
                if (!Char.IsLetter(driveLetter))
                {
                    GlobalLogger.Instance.Error(string.Format("CheckNetPath(): incorrect drive letter - {0}:", driveLetter));
                    return false;
                }

                int length = sb.Capacity;

                // Only the first two characters, e.g. "Z:", are passed; the colon itself is not
                // checked.
                int error = WNetGetConnection(originalPath.Substring(0, 2), sb, ref length);
                GlobalLogger.Instance.Error(string.Format("CheckNetPath(): error code = {0}", error));
                return error == 0;
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Error(string.Format("CheckNetPath: Exception - {0}", ex));
                return false;
            }
        }

        public static void UpdateNetworkDriveInfo()
        {
            // Only an exactly empty stored share name triggers a refresh; a null value is skipped,
            // and a name already stored is never refreshed here.
            if (_cfg.NetworkNameSaveImage == string.Empty)
            {
                UpdatePathImages();
            }

            if (_cfg.NetworkNameSaveFace == string.Empty)
            {
                UpdatePathFace();
            }

            if (_cfg.NetworkNameSaveSignature == string.Empty)
            {
                UpdatePathSignature();
            }

            if (_cfg.NetworkNameExportLogFolderPath == string.Empty)
            {
                UpdatePathLog();
            }
        }

        private static void UpdatePathImages()
        {
            var folderPath = _cfg.PathSaveImage;

            if (string.IsNullOrEmpty(folderPath))
                return;

            var uncPath = NetworkUtils.GetUNCPath(folderPath);
            var networkName = NetworkUtils.GetNetworkName(folderPath);

            // GetUNCPath returns the local path when the drive is not mapped, so the UNC setting
            // then equals the local path, which ConnectNetworkDrive reads as "nothing to remap".
            if (!string.IsNullOrEmpty(uncPath))
                _cfg.UncPathSaveImage = uncPath;

            // A failed lookup leaves the share name empty, so the next UpdateNetworkDriveInfo call
            // tries again.
            if (!string.IsNullOrEmpty(networkName))
                _cfg.NetworkNameSaveImage = networkName;
        }

        private static void UpdatePathFace()
        {
            var folderPath = _cfg.PathSaveFace;

            if (string.IsNullOrEmpty(folderPath))
                return;

            var uncPath = NetworkUtils.GetUNCPath(folderPath);
            var networkName = NetworkUtils.GetNetworkName(folderPath);

            if (!string.IsNullOrEmpty(uncPath))
                _cfg.UncPathSaveFace = uncPath;

            if (!string.IsNullOrEmpty(networkName))
                _cfg.NetworkNameSaveFace = networkName;
        }

        private static void UpdatePathSignature()
        {
            var folderPath = _cfg.PathSaveSignature;

            if (string.IsNullOrEmpty(folderPath))
                return;

            var uncPath = NetworkUtils.GetUNCPath(folderPath);
            var networkName = NetworkUtils.GetNetworkName(folderPath);

            if (!string.IsNullOrEmpty(uncPath))
                _cfg.UncPathSaveSignature = uncPath;

            if (!string.IsNullOrEmpty(networkName))
                _cfg.NetworkNameSaveSignature = networkName;
        }

        private static void UpdatePathLog()
        {
            var folderPath = _cfg.ExportLogFolderPath;

            if (string.IsNullOrEmpty(folderPath))
                return;

            var uncPath = NetworkUtils.GetUNCPath(folderPath);
            var networkName = NetworkUtils.GetNetworkName(folderPath);

            if (!string.IsNullOrEmpty(uncPath))
                _cfg.UncExportLogFolderPath = uncPath;

            if (!string.IsNullOrEmpty(networkName))
                _cfg.NetworkNameExportLogFolderPath = networkName;
        }
        /// <summary>
        /// Returns whether pathSave is accessible, remapping its drive letter from the stored share
        /// name and rechecking if the first check fails; pathSave must be non-null and non-empty
        /// because its first character is read.
        /// </summary>
        public static bool ConnectNetworkDrive(string pathSave)
        {
            Exception error;
            bool result = DirectryCreator.CheckAccess(pathSave, out error);
            if(error != null)
            {
                GlobalLogger.Instance.Exception(error, "ConnectNetworkDrive.CheckAccess: no access to " + pathSave, "ConnectNetworkDrive");
            }

            char mapDriver = pathSave[0];
            if (!Char.IsLetter(mapDriver))
            {
                GlobalLogger.Instance.Error(string.Format("GetUNCPath(): incorrect drive letter - {0}:", mapDriver));
                // A non-letter start, such as a UNC path, returns the first access result without
                // any remapping.
                return result;
            }

            if (!result)
            { 
                // Matching is by exact string equality with the four configured folders; any other
                // path is only rechecked, not remapped.
                if (pathSave == _cfg.PathSaveImage)
                {
                    // Equal values mean the stored UNC path is just the local path, so there is no
                    // share to map.
                    if (_cfg.UncPathSaveImage != pathSave)
                    {
                        MapNetworkDrive(mapDriver, _cfg.NetworkNameSaveImage);
                    }
                }
                else if (pathSave == _cfg.PathSaveFace)
                {
                    if (_cfg.UncPathSaveFace != pathSave)
                    {
                        MapNetworkDrive(mapDriver, _cfg.NetworkNameSaveFace);
                    }
                }
                else if (pathSave == _cfg.PathSaveSignature)
                {
                    if (_cfg.UncPathSaveSignature != pathSave)
                    {
                        MapNetworkDrive(mapDriver, _cfg.NetworkNameSaveSignature);
                    }
                }
                else if (pathSave == _cfg.ExportLogFolderPath)
                {
                    if (_cfg.UncExportLogFolderPath != pathSave)
                    {
                        MapNetworkDrive(mapDriver, _cfg.NetworkNameExportLogFolderPath);
                    }
                }

                result = DirectryCreator.CheckAccess(pathSave, out error);

                if (error != null)
                {
                    GlobalLogger.Instance.Exception(error, "ConnectNetworkDrive.CheckAccess: no access to " + pathSave + " after MapNetworkDrive", "ConnectNetworkDrive");
                }
            }

            GlobalLogger.Instance.Info(string.Format("ConnectNetworkDrive: connection is {0}. Path: {1}", result, pathSave));
            return result;
        }
        /// <summary>
        /// Makes at most two rounds, each trying the native mapping and then net.exe, and stops at
        /// the first success; the outcome is only logged, so callers must check access themselves.
        /// </summary>
        public static void MapNetworkDrive(char mapDriver, string uncPath)
        {            
            var result = false;
            int count = 0;
            GlobalLogger.Instance.Info(string.Format("Start MapNetworkDrive(): Disk = {0}:, UNC path = {1}", mapDriver, uncPath));

            while (!result && count < 2)
            {
                GlobalLogger.Instance.Info(string.Format("Start Mapping: attempts = {0}", count));

                result = StartMappingWNet(mapDriver, uncPath);

                if (!result)
                {
                    // Embedded quotes are stripped and the target is wrapped in quotes, e.g.
                    // \\srv\share gives the arguments use Z: "\\srv\share"; null or empty is
                    // passed through unchanged.
                    string target = string.IsNullOrEmpty(uncPath) ? uncPath : "\"" + uncPath.Replace("\"", string.Empty) + "\"";
                    result = StartMapping(string.Format("use {0}: {1}", mapDriver, target));
                }
                count++;
            }
            GlobalLogger.Instance.Info(string.Format("End MapNetworkDrive(): status = {0}", result));
        }

        public static void DisconnectNetworkDrive(string mapDriver)
        {            
            GlobalLogger.Instance.Info("Start DisconnectNetworkDrive(): Disk = " + mapDriver + ":");
            // mapDriver is expected without a colon, e.g. "Z" gives use /D "Z:".
            StartMapping("use /D \"" + mapDriver?.Replace("\"", string.Empty) + ":\"");
        }

        /// <summary>
        /// Runs net.exe hidden with the given arguments and returns true only if it exits within
        /// 1000 ms with exit code 0 and prints something on standard output; exceptions are logged
        /// and give false.
        /// </summary>
        private static bool StartMapping(string argv)
        {
            bool result = false;
            try
            {
                var psi = new ProcessStartInfo
                {
                    UseShellExecute        = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError  = true,
                    FileName               = "net.exe",
                    Arguments              = " " + argv,
                    CreateNoWindow         = true
                };

                using (var process = new Process() {StartInfo = psi})
                {
                    process.Start();
                    // WaitForExit returns false on timeout, and that path kills the still-running
                    // process below.
                    result = process.WaitForExit(1000);

                    if (result)
                    {
                        String output;

                        if (process.ExitCode == 0)
                        {
                            output = process.StandardOutput.ReadToEnd();
                            if (String.IsNullOrEmpty(output))
                            {
                                result = false;
                            }
                        }
                        else
                        {
                            // On a nonzero exit code stderr is read so the failure text reaches
                            // the log.
                            result = false;
                            output = process.StandardError.ReadToEnd();
                        }

                        GlobalLogger.Instance.Info($"StartMapping: ExitCode: {process.ExitCode}; Output {output.TrimEnd()}");
                    }
                    else
                    {
                        GlobalLogger.Instance.Error($"StartMapping: error connection");
                        if (!process.HasExited)
                        {
                            process.Kill();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e, "StartMappingExc", "StartMapping");
            }
            return result;
        }

        /// <summary>
        /// Treats a return of 0 from NetworkDrive.MapNetworkDrive as success; any other code, or an
        /// exception, yields false.
        /// </summary>
        private static bool StartMappingWNet(char mapDriver, string uncPath)
        {
            bool result = false;

            try
            {
                int exitcode = NetworkDrive.MapNetworkDrive(mapDriver.ToString(), uncPath);
                if (exitcode == 0)
                {
                    GlobalLogger.Instance.Info($"StartMappingWNet: WNetAddConnection2: ExitCode: {exitcode}");
                    result = true;
                }
                else
                {
                    GlobalLogger.Instance.Error($"StartMappingWNet: WNetAddConnection2: error connection: ExitCode: {exitcode}");
                }
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e, "StartMappingWNetExc WNetAddConnection2", "StartMappingWNet");
            }
            return result;
        }
    }
}
