using System;
using System.Globalization;
using System.IO;
using DalviVia.Configuration.WizzForms;
using DalviVia.Utils.Saving;

namespace DalviVia.Utils
{
    /// <summary>
    /// Full paths of images in the custom file format (AssemblyUtilsSettings.CustomFileNameFormat,
    /// or the default template when it is empty), filled with ExternalConfig's FirstName, LastName,
    /// Number and ScanTime, the station name and the scan count. It lies in DalviVia.Utils rather
    /// than DalviVia.Utils.Saving because the main program reaches NameStation from there.
    /// </summary>
    public class FileNameFormatter
    {
        /// <summary>
        /// The folder of the file.
        /// </summary>
        public string directory;

        /// <summary>
        /// What the file is for; it decides the image type in the name.
        /// </summary>
        public EOutputFileType type;

        /// <summary>
        /// The image type of Document and ImagesByKey files, e.g. "Scan_Back", "" for the front,
        /// or "{0}" to keep the placeholder.
        /// </summary>
        public string key;

        /// <summary>
        /// The station name, the NameStation token (set by the main program at start).
        /// </summary>
        public static string NameStation { get; set; }

        /// <summary>
        /// The format is taken literally: the image type ("Face", "Signature" or key) stands where
        /// StartWithImageType or EndWithImageType stands, or right after the name, with no
        /// separator, when the format has neither (so an empty key gives the bare name). The
        /// extension is ExternalConfig.TypeSaveFormat.
        /// </summary>
        public string GetFileName()
        {
            var settings = AssemblyUtilsSettings.Default;
            string format = settings.CustomFileNameFormat;
            if (string.IsNullOrWhiteSpace(format))
            {
                format = FileNameTokens.DefaultTemplate;
            }

            DateTime time = ExternalConfig.ScanTime == default(DateTime) ? DateTime.Now : ExternalConfig.ScanTime;
            string imageType = GetImageType();

            string name = FileNameTokens.Render(format, word =>
            {
                switch (word)
                {
                    case FileNameTokens.FirstName:
                        return FileNameTokens.Clean(ExternalConfig.FirstName);
                    case FileNameTokens.LastName:
                        return FileNameTokens.Clean(ExternalConfig.LastName);
                    case FileNameTokens.Number:
                        return FileNameTokens.Clean(ExternalConfig.Number);
                    case FileNameTokens.NameStation:
                        return FileNameTokens.Clean(NameStation);
                    case FileNameTokens.ScanCount:
                        return settings.ScanCount.ToString(CultureInfo.InvariantCulture);
                    case FileNameTokens.Time:
                        return FileNameTokens.Stamp(time);
                    case FileNameTokens.TimeAMPM:
                        return FileNameTokens.StampAmPm(time);
                    default:
                        return imageType;
                }
            });

            if (!FileNameTokens.HasImageType(format))
            {
                name += imageType;
            }

            return Path.Combine(directory ?? string.Empty, name + ExternalConfig.TypeSaveFormat);
        }

        private string GetImageType()
        {
            switch (type)
            {
                case EOutputFileType.Face:
                case EOutputFileType.FaceImage:
                    return ImageFileName.Face;
                case EOutputFileType.Signature:
                case EOutputFileType.SignatureImage:
                    return ImageFileName.Signature;
                default:
                    return key == FileNameTokens.Placeholder ? key : FileNameTokens.Clean(key);
            }
        }
    }
}
