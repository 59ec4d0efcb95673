using System;
using System.Security.Cryptography;
using System.Text;

namespace WizzForms.ContextMenu.Security
{
    /// <summary>
    /// The menu password: kept as a SHA-256 hash in ApplicationSettings.SecurityPassword.
    /// </summary>
    internal static class PasswordCheck
    {
        /// <summary>
        /// Whether a password is set.
        /// </summary>
        public static bool IsSet
        {
            get { return !string.IsNullOrEmpty(ApplicationSettings.Default.SecurityPassword); }
        }

        /// <summary>
        /// Whether the password matches the one set (any password matches while none is set).
        /// </summary>
        public static bool Matches(string password)
        {
            return !IsSet || string.Equals(Hash(password), ApplicationSettings.Default.SecurityPassword, StringComparison.Ordinal);
        }

        /// <summary>
        /// Stores the password's hash, or clears it for an empty password.
        /// </summary>
        public static void Set(string password)
        {
            ApplicationSettings.Default.SecurityPassword = string.IsNullOrEmpty(password) ? string.Empty : Hash(password);
            ApplicationSettings.Default.Save();
        }

        private static string Hash(string password)
        {
            using (var sha = SHA256.Create())
            {
                return BitConverter.ToString(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty))).Replace("-", string.Empty);
            }
        }
    }
}
