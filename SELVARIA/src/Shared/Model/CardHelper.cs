using System;
using System.Security.Cryptography;
using System.Text;

namespace SELVARIA.Shared
{
    public static class CardHelper
    {
        /// <summary>
        /// A stand-in document number for a document that has none: the first 12 hexadecimal digits
        /// of the SHA-256 of the parts, so the same document data always gives the same number.
        /// </summary>
        public static string GenerateDocNumber(string[] parts)
        {
            using (var sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("|", parts)));
                return BitConverter.ToString(hash, 0, 6).Replace("-", string.Empty);
            }
        }
    }
}
