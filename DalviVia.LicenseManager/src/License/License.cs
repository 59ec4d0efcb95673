using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using DalviVia.WF.Logging;

namespace DalviVia.LicenseManager.License
{
    /// <summary>
    /// The licence of this computer as the licence service reports it, and the scans left to an
    /// unregistered copy (kept in Trial.dat under the application path).
    /// </summary>
    public static class License
    {
        /// <summary>
        /// The scans an unregistered copy starts with.
        /// </summary>
        private const int TrialScans = 30;

        private static readonly object _sync = new object();
        private static readonly Lazy<string> _computerId = new Lazy<string>(CreateComputerId);

        /// <summary>
        /// Identifies this computer to the licence service: a hash of the machine name and the
        /// hardware addresses of its network adapters, as five groups of four characters.
        /// </summary>
        public static string ComputerID => _computerId.Value;

        /// <summary>
        /// The scans left to an unregistered copy; every set is written to Trial.dat at once.
        /// </summary>
        public static int ScanRemainder
        {
            get
            {
                lock (_sync)
                {
                    try
                    {
                        return File.Exists(TrialFile) && int.TryParse(File.ReadAllText(TrialFile).Trim(), out int left) ? left : TrialScans;
                    }
                    catch (Exception ex)
                    {
                        GlobalLogger.Instance.Exception(ex, "Cannot read the trial scans");
                        return 0;
                    }
                }
            }
            set
            {
                lock (_sync)
                {
                    try
                    {
                        Directory.CreateDirectory(LicenseProvider.AppPath);
                        File.WriteAllText(TrialFile, value.ToString());
                    }
                    catch (Exception ex)
                    {
                        GlobalLogger.Instance.Exception(ex, "Cannot save the trial scans");
                    }
                }
            }
        }

        private static string TrialFile => Path.Combine(LicenseProvider.AppPath, "Trial.dat");

        public static bool IsRegistered()
        {
            return LicenseProvider.Answer.Registered;
        }

        /// <summary>
        /// When the licence ends, for the renewal warning.
        /// </summary>
        public static ExpiriedProgam IsLicenseNearExpirience()
        {
            return new ExpiriedProgam(LicenseProvider.Answer.ExpirationDate);
        }

        /// <summary>
        /// Tells the user that the feature needs the Plus edition or a higher one.
        /// </summary>
        public static void WarningMessage()
        {
            MessageBox.Show("This feature is available in the Plus edition or higher. Please register or upgrade your licence.",
                "License", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private static string CreateComputerId()
        {
            var source = new StringBuilder(Environment.MachineName);
            try
            {
                foreach (var address in NetworkInterface.GetAllNetworkInterfaces()
                             .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                             .Select(n => n.GetPhysicalAddress().ToString())
                             .Where(a => a.Length > 0)
                             .OrderBy(a => a))
                {
                    source.Append('|').Append(address);
                }
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "Cannot read the network adapters");
            }

            using (var sha = SHA256.Create())
            {
                string hex = BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(source.ToString()))).Replace("-", string.Empty);
                return string.Join("-", Enumerable.Range(0, 5).Select(i => hex.Substring(i * 4, 4)));
            }
        }
    }
}
