using System;
using System.Security.Cryptography;
using System.IO;

using DalviVia.DocumentCollector.Properties;

namespace DalviVia.DocumentCollector.Encryption
{
    static class EncryptAes
    {
        const string KEY_NAME = "DalviVia-Doc-Collector";

        /// <summary>
        /// Encrypts input data via AES then protect the encryption key with an RSA public key, from the Properties.Resources
        /// </summary>
        /// <param name="input">The source.</param>
        /// <returns>A byte array with the AES encrypted input data according to RSA-protected AES key</returns>
        public static byte[] EncryptData(Stream input)
        {
            // A new AesManaged gets a fresh random key and IV on each call.
            using (AesManaged aes = new AesManaged())
            {
                // The RSA provider is bound to a named key container, then the public key from
                // resources is loaded into it.
                CspParameters cspp = new CspParameters();
                cspp.KeyContainerName = KEY_NAME;
                using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider(cspp))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        rsa.FromXmlString(Resources.rsaPublicKey);
                        rsa.PersistKeyInCsp = true;

                        // Encrypt the symmetric key
                        byte[] encryptedBlob = rsa.Encrypt(aes.Key, false);

                        // Write extra helper info to the output
                        ms.Write(BitConverter.GetBytes(encryptedBlob.Length), 0, sizeof(int)); // encryptedBlob Length
                        ms.Write(BitConverter.GetBytes(aes.IV.Length), 0, sizeof(int));  // IV length
                        ms.Write(encryptedBlob, 0, encryptedBlob.Length); // encrypted AES key
                        ms.Write(aes.IV, 0, aes.IV.Length); // IV

                        ICryptoTransform aesTransform = aes.CreateEncryptor(aes.Key, aes.IV);
                        using (CryptoStream cryptoStream = new CryptoStream(ms, aesTransform, CryptoStreamMode.Write))
                        {
                            int blockBytes = aes.BlockSize / 8;
                            byte[] block = new byte[blockBytes];

                            // The caller's stream sits at its end after zipping, so it is rewound
                            // before reading.
                            input.Seek(0, SeekOrigin.Begin);

                            int bytesRead;
                            // Reads one cipher block at a time; the final zero-length read writes
                            // nothing and ends the loop.
                            do
                            {
                                bytesRead = input.Read(block, 0, blockBytes);
                                cryptoStream.Write(block, 0, bytesRead);
                            } while (bytesRead > 0);

                            // FlushFinalBlock adds the padding; without it the last block would be
                            // missing.
                            cryptoStream.FlushFinalBlock();
                            cryptoStream.Close();
                        }

                        // ToArray works on a closed MemoryStream, so the data survives the crypto
                        // stream closing it.
                        return ms.ToArray();
                    }
                }
            }
        }
    }
}
