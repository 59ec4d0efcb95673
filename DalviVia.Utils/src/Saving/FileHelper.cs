using System;
using System.IO;

namespace DalviVia.Utils.Saving
{
    /// <summary>
    /// One image file to write: a folder and a name pattern (from Saver.GetFileName, or a full
    /// path for face and signature images) whose "{0}" takes the image named by NameScan.
    /// </summary>
    public class FileHelper
    {
        /// <summary>
        /// The NameScan prefix of unrecognized scans; the rest of it ("" or "_Back") is the image
        /// part of their name, as ActualSaver writes it.
        /// </summary>
        private const string Unrecognized = "Unrecognize";

        private readonly string _extension;

        public FileHelper(string directory, string nameFile)
            : this(directory, nameFile, string.Empty)
        {
        }

        /// <summary>
        /// extension is added after the name; empty when the pattern carries its own.
        /// </summary>
        public FileHelper(string directory, string nameFile, string extension)
        {
            Directory = directory;
            NameFile = nameFile;
            _extension = extension ?? string.Empty;
        }

        public string Directory { get; set; }

        public string NameFile { get; set; }

        /// <summary>
        /// The image the file is for: a key such as "Front" or "Scan_Back", "Face", "Scan_Hotkey",
        /// "Unrecognize" or "Unrecognize_Back" (ActualSaver chooses the path by it), or "{0}" to
        /// keep the placeholder.
        /// </summary>
        public string NameScan { get; set; }

        /// <summary>
        /// The kind of save the name was made for.
        /// </summary>
        public ESaveState ESaveStateScan { get; set; }

        /// <summary>
        /// The file name: NameFile with "{0}" replaced by the image part of NameScan (NameScan
        /// itself, or for an unrecognized scan what follows "Unrecognize"), then the extension.
        /// </summary>
        public string GetName()
        {
            string image = NameScan ?? string.Empty;
            if (image.StartsWith(Unrecognized, StringComparison.Ordinal))
            {
                image = image.Substring(Unrecognized.Length);
            }

            return (NameFile ?? string.Empty).Replace(FileNameTokens.Placeholder, image) + _extension;
        }

        /// <summary>
        /// The name in its folder; a NameFile that is already a full path stays as it is.
        /// </summary>
        public string GetFullPath()
        {
            return Path.Combine(Directory ?? string.Empty, GetName());
        }
    }
}
