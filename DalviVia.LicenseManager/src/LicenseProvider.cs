using System;
using System.IO;
using DalviVia.LicenseService;

namespace DalviVia.LicenseManager
{
    /// <summary>
    /// Where the licence files of the program lie, and the licence service's answer for this
    /// computer, asked once per process.
    /// </summary>
    public static class LicenseProvider
    {
        private static readonly Lazy<LicenseAnswer> _answer = new Lazy<LicenseAnswer>(() => LicenseServer.Check(License.License.ComputerID));

        private static string _appPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Nautilus", "WizzForms");

        internal static string AppPath => _appPath;

        internal static LicenseAnswer Answer => _answer.Value;

        public static void SetAppPath(string appPath)
        {
            _appPath = appPath;
        }
    }
}
