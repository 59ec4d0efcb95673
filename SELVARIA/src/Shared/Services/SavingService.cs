/*
 * Writes incoming text to randomly named .txt files under two folders resolved from settings, one
 * for raw data and one for unrecognized data, and reads such text back through DecodeRaw and
 * DecodeUnrecognized. Saving runs from SaveRaw or SaveUnrecognized through an access check on the
 * folder and a fresh file name, then down a chain of Write overloads from file to stream to
 * writer. SecureSavingService overrides the writer step and Decode, so saved text is XOR-masked
 * with a fixed ASCII key and stored as hex, and decoding reverses that.
 */
using System;
using System.Text;
using System.IO;

namespace SELVARIA.Shared.Services
{
    /// <summary>
    /// Service to store raw and unrecognized files to the stayed space on the mobile device
    /// </summary>
    public class SavingService : ISavingService
    {
        /// <summary>
        /// Absolute folder paths, built once in the constructor from appPath and the configured
        /// relative names.
        /// </summary>
        private string _raw;
        private string _unrecognized;

        private MainWorkItemBase.MainWorkItemBaseSettings cfg = MainWorkItemBase.MainWorkItemBaseSettings.Default;

        public SavingService(string appPath)
        {
            _raw = Path.Combine(appPath, cfg.RawFiles);
            _unrecognized = Path.Combine(appPath, cfg.UnrecognizedFiles);
        }

        #region Methods

        #region Helpers

        private static string GetFileName(string folder)
        {

            string fileName;

            do
            {
                // GetRandomFileName returns a random name with an extension. The extension is
                // replaced with .txt, and the loop draws again while that file already exists in
                // the folder.
                fileName = Path.GetFileNameWithoutExtension(Path.GetRandomFileName()) + ".txt";
                fileName = Path.Combine(folder, fileName);
            }
            while (File.Exists(fileName));

            return fileName;
        }

        #region Write

        private void Write(string file, string text, Encoding encoding)
        {
            // File.Create creates the file or truncates an existing one. Disposing the writer
            // inside the stream overload flushes the text before the stream closes.
            using (var stream = File.Create(file))
            {
                Write(stream, text, encoding);
            }
        }

        /// <summary>
        /// Each step is virtual, so a subclass can change the encoding or the content at the writer
        /// level without touching file handling.
        /// </summary>
        protected virtual void Write(Stream stream, string text, Encoding encoding)
        {
            using (var sw = new StreamWriter(stream, encoding))
            {
                Write(sw, text);
            }
        }

        protected virtual void Write(StreamWriter writer, string text)
        {
            writer.Write(text);
        }

        #endregion Write

        #endregion Helpers

        #region ISaveService members

        public void SaveRaw(string data)
        {

            // If the folder check fails, the data is dropped silently and no file is written.
            if (!DalviVia.UI.Utils.PathAccessChecker.CheckPath(_raw, null, null))
                return;

            string file = GetFileName(_raw);

            // ASCII encoding writes any non-ASCII character as '?'.
            Write(file, data, Encoding.ASCII);
        }

        public void SaveUnrecognized(string data)
        {

            if (!DalviVia.UI.Utils.PathAccessChecker.CheckPath(_unrecognized, null, null))
                return;

            string file = GetFileName(_unrecognized);

            Write(file, data, Encoding.ASCII);
        }

        #endregion ISaveService members

        #endregion Methods
        
        #region IDecodingService members

        /// <summary>
        /// Returns its input unchanged in this class. DecodeRaw and DecodeUnrecognized both route
        /// here, so the two folders share one format.
        /// </summary>
        protected virtual string Decode(string encodedData)
        {
            return encodedData;
        }

        #region IDecodingService members

        public string DecodeRaw(string encodedData) { return Decode(encodedData); }

        public string DecodeUnrecognized(string encodedData) { return Decode(encodedData); }

        #endregion IDecodingService members

        #endregion IDecodingService members
    }

    /// <summary>
    /// The same as SavingService but with encryption saved data.
    /// </summary>
    public class SecureSavingService : SavingService
    {
        /// <summary>
        /// Key bytes, built on first use by EncryptText or Decode and reused for the life of the
        /// instance.
        /// </summary>
        private byte[] keyData;
        private const string DalroVoProductName = "DalroVo Wizz Mobile";

        public SecureSavingService(string appPath)
            : base(appPath)
        { }

        #region Helpers

        #region Encryption

        private string EncryptText(string text)
        {
            var tmp = Encoding.ASCII.GetBytes(text);

            if (this.keyData == null)
            {
                string key = DalroVoProductName + "TOP SECRET";
                this.keyData = Encoding.ASCII.GetBytes(key);
            }

            var j = 0;
            var sb = new StringBuilder();
            // Each text byte is XORed with the key byte at j, which wraps to 0 after the last key
            // byte, and is written as two uppercase hex digits. With a key byte of 0x20, 'A'
            // (0x41) becomes 0x61 and is written "61", so n characters become 2n.
            for (var i = 0; i < tmp.Length; i++)
            {
                if (j >= this.keyData.Length)
                {
                    j = 0;
                }
                tmp[i] ^= keyData[j];
                sb.AppendFormat(tmp[i].ToString("X2"));
                j++;
            }
            return sb.ToString();
        }

        #endregion Encryption

        #region Write

        protected override void Write(StreamWriter writer, string text)
        {
            // Encrypts before the base writer runs, so the file holds only the hex text, which is
            // pure ASCII.
            base.Write(writer, EncryptText(text));
        }

        #endregion Write

        #endregion Helpers

        #region IDecodingService Members

        protected override string Decode(string encodedData)
        {
            string data = encodedData;

			var length = data.Length;
			// Each byte takes two hex digits, so an odd length cannot be valid. "6" is rejected
			// here and "6G" in the parse loop, both as ArgumentException.
			if (length % 2 != 0)
				throw new ArgumentException("Invalid padding");

			var tmp = new byte[length / 2];
			try
			{
				for (var i = 0; i < tmp.Length; i++)
				{
					tmp[i] = byte.Parse(data.Substring(2 * i, 2), System.Globalization.NumberStyles.HexNumber);
				}
			}
			catch (Exception e)
			{
				throw new ArgumentException("Invalid input string", e);
			}

			if (keyData == null)
			{
				string key = DalroVoProductName + "TOP SECRET";
				keyData = Encoding.ASCII.GetBytes(key);
			}

			var j = 0;
			// XOR is its own inverse, so applying the same key bytes from index 0 restores the
			// original bytes: 0x61 XOR 0x20 gives back 0x41.
			for (var i = 0; i < tmp.Length; i++)
			{
				if (j >= keyData.Length)
				{
					j = 0;
				}
				tmp[i] ^= keyData[j];
				j++;
			}


			return Encoding.ASCII.GetString(tmp, 0, tmp.Length);
		}

        #endregion IDecodingService Members
    }
}
