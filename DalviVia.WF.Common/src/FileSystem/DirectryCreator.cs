using System;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;

namespace DalviVia.WF.Common.FileSystem
{
    /// <summary>
    /// Creates the program's shared folders so that every user of the station may write to them,
    /// and checks write access before a folder is used.
    /// </summary>
    public static class DirectryCreator
    {
        /// <summary>
        /// Scan, face and signature images go to the user's documents by default.
        /// </summary>
        public static string ImagesDefaultPath => Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        /// <summary>
        /// The exported scan history goes to a folder in the user's documents by default.
        /// </summary>
        public static string HistoryLogDefaultPath => Path.Combine(ImagesDefaultPath, "WizzForms History");

        /// <summary>
        /// Creates the folder (and its parents) and, on Windows, grants everyone full control on
        /// it, inherited by its files and subfolders. A failure to create the folder escapes as it
        /// is; a failure to grant access is a GrantAccessException, after the folder exists.
        /// </summary>
        public static void CreateDirWithPermissions(string path)
        {
            Directory.CreateDirectory(path);

            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
            {
                return;
            }

            try
            {
                var everyone = new SecurityIdentifier(WellKnownSidType.WorldSid, null);
                var security = Directory.GetAccessControl(path);
                security.AddAccessRule(new FileSystemAccessRule(everyone, FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit,
                    PropagationFlags.None, AccessControlType.Allow));
                Directory.SetAccessControl(path, security);
            }
            catch (Exception ex)
            {
                throw new GrantAccessException("Cannot grant access to the directory \"" + path + "\".", ex);
            }
        }

        /// <summary>
        /// Writes and deletes a probe file; throws CheckAccessException when the folder is missing
        /// or cannot be written.
        /// </summary>
        public static void CheckWriteAccessToDirectory(string path)
        {
            if (!Directory.Exists(path))
            {
                throw new CheckAccessException("The directory \"" + path + "\" does not exist.");
            }

            string probe = Path.Combine(path, Guid.NewGuid().ToString("N") + ".tmp");
            try
            {
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
            }
            catch (Exception ex)
            {
                throw new CheckAccessException("No write access to the directory \"" + path + "\". " + ex.Message, ex);
            }
        }

        /// <summary>
        /// The same check as CheckWriteAccessToDirectory, answered as true or false with the
        /// reason in error.
        /// </summary>
        public static bool CheckAccess(string path, out Exception error)
        {
            error = null;
            try
            {
                CheckWriteAccessToDirectory(path);
                return true;
            }
            catch (Exception ex)
            {
                error = ex;
                return false;
            }
        }
    }

    public class GrantAccessException : Exception
    {
        public GrantAccessException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class CheckAccessException : Exception
    {
        public CheckAccessException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
