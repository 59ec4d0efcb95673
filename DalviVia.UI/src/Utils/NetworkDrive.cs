using System.Runtime.InteropServices;

namespace DalviVia.UI.Utils
{
    /// <summary>
    /// Maps a drive letter to a network share through the Windows networking API (mpr.dll).
    /// Where mpr.dll does not exist the call throws DllNotFoundException.
    /// </summary>
    public static class NetworkDrive
    {
        /// <summary>
        /// RESOURCETYPE_DISK: the resource is a shared folder.
        /// </summary>
        private const int ResourceTypeDisk = 1;

        /// <summary>
        /// The NETRESOURCE structure WNetAddConnection2 takes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private class NetResource
        {
            public int Scope;
            public int Type;
            public int DisplayType;
            public int Usage;
            public string LocalName;
            public string RemoteName;
            public string Comment;
            public string Provider;
        }

        [DllImport("mpr.dll", CharSet = CharSet.Unicode)]
        private static extern int WNetAddConnection2(NetResource netResource, string password, string userName, int flags);

        /// <summary>
        /// Connects the drive (driveLetter "Z" or "Z:") to the share uncPath ("\\server\share")
        /// with the current user's credentials, for this logon session only. Returns 0 on success,
        /// otherwise the Windows error code (for example 85 when the letter is already in use,
        /// 67 when the share is not found).
        /// </summary>
        public static int MapNetworkDrive(string driveLetter, string uncPath)
        {
            var resource = new NetResource
            {
                Type = ResourceTypeDisk,
                LocalName = driveLetter.TrimEnd(':') + ":",
                RemoteName = uncPath
            };
            return WNetAddConnection2(resource, null, null, 0);
        }
    }
}
