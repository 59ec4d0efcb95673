using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace DataStore.Cryptography
{
    /// <summary>
    /// Encryption of the personal fields before they are stored: AES-256 (CBC, a random IV per
    /// value) with an HMAC-SHA256 tag, under the key of this installation, which is made from random
    /// bytes on first use and kept in DataStore.AssemblySettings.EncryptionKey. A value is stored as
    /// base64 of IV, cipher text and tag.
    /// </summary>
    public static class CryptographyExtensions
    {
        private static readonly object _sync = new object();

        /// <summary>
        /// The encrypted text of the value; null and empty values are returned as they are.
        /// </summary>
        public static string Encrypt(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            byte[] encKey, macKey;
            GetKeys(out encKey, out macKey);

            using (var aes = Aes.Create())
            {
                aes.Key = encKey;
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(value);
                byte[] cipher;
                using (var encryptor = aes.CreateEncryptor())
                {
                    cipher = encryptor.TransformFinalBlock(plain, 0, plain.Length);
                }

                var data = new byte[aes.IV.Length + cipher.Length + 32];
                Buffer.BlockCopy(aes.IV, 0, data, 0, aes.IV.Length);
                Buffer.BlockCopy(cipher, 0, data, aes.IV.Length, cipher.Length);
                using (var hmac = new HMACSHA256(macKey))
                {
                    var tag = hmac.ComputeHash(data, 0, aes.IV.Length + cipher.Length);
                    Buffer.BlockCopy(tag, 0, data, aes.IV.Length + cipher.Length, tag.Length);
                }
                return Convert.ToBase64String(data);
            }
        }

        /// <summary>
        /// The plain text of a value made by Encrypt; throws CryptographicException when the value
        /// was not made with this installation's key or was altered.
        /// </summary>
        public static string Decrypt(this string value)
        {
            if (string.IsNullOrEmpty(value))
                return value;

            byte[] encKey, macKey;
            GetKeys(out encKey, out macKey);

            byte[] data = Convert.FromBase64String(value);
            if (data.Length < 16 + 16 + 32)
                throw new CryptographicException("The value is not an encrypted field.");

            int cipherLength = data.Length - 16 - 32;
            using (var hmac = new HMACSHA256(macKey))
            {
                var tag = hmac.ComputeHash(data, 0, 16 + cipherLength);
                int diff = 0;
                for (int i = 0; i < 32; i++)
                    diff |= tag[i] ^ data[16 + cipherLength + i];
                if (diff != 0)
                    throw new CryptographicException("The encrypted field does not match this installation's key.");
            }

            using (var aes = Aes.Create())
            {
                aes.Key = encKey;
                var iv = new byte[16];
                Buffer.BlockCopy(data, 0, iv, 0, 16);
                aes.IV = iv;
                using (var decryptor = aes.CreateDecryptor())
                {
                    var plain = decryptor.TransformFinalBlock(data, 16, cipherLength);
                    return Encoding.UTF8.GetString(plain);
                }
            }
        }

        /// <summary>
        /// A keyed hash of the value (HMAC-SHA256, hex) under this installation's key: the same value
        /// always gives the same hash, so stored rows can be found by a field that is kept encrypted.
        /// </summary>
        public static string LookupHash(this string value)
        {
            byte[] encKey, macKey;
            GetKeys(out encKey, out macKey);
            using (var hmac = new HMACSHA256(macKey))
            {
                var hash = hmac.ComputeHash(Encoding.UTF8.GetBytes((value ?? string.Empty).ToUpperInvariant()));
                return BitConverter.ToString(hash).Replace("-", string.Empty);
            }
        }

        /// <summary>
        /// The encryption and MAC keys, derived from the installation key; the installation key is
        /// made from 32 random bytes and saved on first use.
        /// </summary>
        private static void GetKeys(out byte[] encKey, out byte[] macKey)
        {
            string master;
            lock (_sync)
            {
                var cfg = AssemblySettings.Default;
                master = cfg.EncryptionKey;
                if (string.IsNullOrEmpty(master))
                {
                    var bytes = new byte[32];
                    using (var rng = RandomNumberGenerator.Create())
                    {
                        rng.GetBytes(bytes);
                    }
                    master = Convert.ToBase64String(bytes);
                    cfg.EncryptionKey = master;
                    cfg.Save();
                }
            }

            var masterBytes = Convert.FromBase64String(master);
            using (var hmac = new HMACSHA256(masterBytes))
            {
                encKey = hmac.ComputeHash(Encoding.ASCII.GetBytes("encryption"));
                macKey = hmac.ComputeHash(Encoding.ASCII.GetBytes("authentication"));
            }
        }
    }
}
