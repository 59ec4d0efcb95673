using DalviVia.DocumentCollector.Properties;
using System;
using System.IO;
using System.Security.Cryptography;

namespace DalviVia.DocumentCollector.Encryption
{
    static class EncryptRijndael
    {
        #region members

        const string KEY_NAME = "DalviVia-Doc-Collector";

        #endregion

        #region methods

        /// <summary>
        /// Encrypts input data via Rijndael-256 then protect the encryption key with an RSA public key, from the Properties.Resources
        /// </summary>
        /// <param name="input">The source.</param>
        /// <returns>A byte array with the Rijndael encrypted input data according to RSA-protected Rijndael key</returns>
        public static byte[] EncryptData(Stream input)
        {
            // Same output layout as the AES version, but with a 256-bit key and a 256-bit block,
            // so the IV is 32 bytes instead of 16.
            using (RijndaelManaged rijndaelManaged = new RijndaelManaged { KeySize = 256, BlockSize = 256, Mode = CipherMode.CBC })
            {
                CspParameters cspp = new CspParameters();
                cspp.KeyContainerName = KEY_NAME;
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspp))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        rsa.FromXmlString(Resources.rsaPublicKey);
                        rsa.PersistKeyInCsp = true;

                        // Encrypt the symmetric key
                        byte[] encryptedBlob = rsa.Encrypt(rijndaelManaged.Key, false);

                        // Write extra helper info to the output
                        ms.Write(BitConverter.GetBytes(encryptedBlob.Length), 0, sizeof(int)); // encryptedBlob Length
                        ms.Write(BitConverter.GetBytes(rijndaelManaged.IV.Length), 0, sizeof(int));  // IV length
                        ms.Write(encryptedBlob, 0, encryptedBlob.Length); // encrypted key
                        ms.Write(rijndaelManaged.IV, 0, rijndaelManaged.IV.Length); // IV

                        // CreateEncryptor without arguments uses the instance's own random key and
                        // IV, the same ones written to the header above.
                        ICryptoTransform rijndaelTransform = rijndaelManaged.CreateEncryptor();

                        using (CryptoStream cryptoStream = new CryptoStream(ms, rijndaelTransform, CryptoStreamMode.Write))
                        {
                            int blockBytes = rijndaelManaged.BlockSize / 8;
                            byte[] block = new byte[blockBytes];

                            // Rewinds the input because it is expected to be positioned after the
                            // written data.
                            input.Seek(0, SeekOrigin.Begin);

                            int bytesRead;

                            // Copies in 32-byte chunks; a zero-byte read ends the loop without
                            // writing data.
                            do
                            {
                                bytesRead = input.Read(block, 0, blockBytes);
                                cryptoStream.Write(block, 0, bytesRead);
                            } while (bytesRead > 0);

                            // Writes the final padded block; the output is incomplete without it.
                            cryptoStream.FlushFinalBlock();
                            cryptoStream.Close();
                        }

                        return ms.ToArray();
                    }
                }
            }
        }
        #endregion
    }
}
