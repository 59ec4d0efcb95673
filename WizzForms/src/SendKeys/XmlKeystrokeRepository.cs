using System.IO;
using System.Xml.Serialization;
using DalviVia.WF.Common.FileSystem;
using WizzForms.Settings;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// Keystroke profiles as XML files (the program keeps them in AppPath\KeystrokesDirectory).
    /// </summary>
    public class XmlKeystrokeRepository : IKeystrokeRepository
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(KeystrokeProfile));

        /// <summary>
        /// The profile in the file; null when the file does not exist. A file that is not a profile
        /// throws InvalidOperationException.
        /// </summary>
        public KeystrokeProfile Get(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }

            using (var stream = File.OpenRead(fileName))
            {
                var profile = (KeystrokeProfile)Serializer.Deserialize(stream);
                if (profile.Keystrokes == null)
                {
                    profile.Keystrokes = new KeystrokeInfoList();
                }
                return profile;
            }
        }

        /// <summary>
        /// Writes the profile; a missing folder is created with access for all users.
        /// </summary>
        public void CreateOrUpdate(string fileName, KeystrokeInfoList keystrokes, string windowCaption)
        {
            string directory = Path.GetDirectoryName(Path.GetFullPath(fileName));
            if (!Directory.Exists(directory))
            {
                DirectryCreator.CreateDirWithPermissions(directory);
            }

            var profile = new KeystrokeProfile
            {
                Keystrokes = keystrokes ?? new KeystrokeInfoList(),
                WindowCaption = windowCaption ?? string.Empty
            };
            using (var stream = File.Create(fileName))
            {
                Serializer.Serialize(stream, profile);
            }
        }
    }
}
