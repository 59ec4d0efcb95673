/*
 * Builds the full save paths for the document image, front, back, face and signature images and
 * stores them in the external configuration. Each base folder is checked for access against the
 * default image path, and the checker's callback can switch it to that default. Once any check
 * fails, a static flag makes every remaining path empty. File names come from FileHelper or, when
 * custom file formats are enabled, from FileNameFormatter.
 */
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Security;
using DalviVia.UI.Utils;
using DalviVia.Utils.Saving;
using DalviVia.Readers.Core;
using DalviVia.Configuration.WizzForms;
using DalviVia.Utils;
using ImageProcessing.Properties;
using DalviVia.WF.Logging;

namespace ImageProcessing
{
    public class PathUtilities
    {
        private static AssemblyUtilsSettings _cfgutils = AssemblyUtilsSettings.Default;
        public static bool NoAccessToDefault;

        public static void SavePathsToImages()
        {
            // Reset so each run checks the folders again.
            NoAccessToDefault = false;

            ExternalConfig.PathToImage     = CreateImageNames(ExternalConfig.PathSaveImage  , "{0}");
            ExternalConfig.PathToFront     = CreateImageNames(ExternalConfig.PathSaveImage  , ImageFileName.Front);
            ExternalConfig.PathToBack      = CreateImageNames(ExternalConfig.PathSaveImage  , ImageFileName.Back);
            ExternalConfig.PathToFace      = CreateImageNames(ExternalConfig.PathSaveFace   , ImageFileName.Face);
            ExternalConfig.PathToSignature = CreateImageNames(ExternalConfig.PathSaveSignature, ImageFileName.Signature);
        }

        private static string CreateImageNames(string bpath, string imageName)
        {
            // After one failure, each later name in the same run gets an empty path without being
            // checked.
            if (NoAccessToDefault)
                return string.Empty;

            // When the callback runs, it sets the configured folder for this image name to the
            // default and switches bpath to it, so the name below is built in the default folder.
            if (!PathAccessChecker.CheckPath(bpath, ExternalConfig.DefaultImagePath, () =>
            {
                switch (imageName)
                {
                    case "{0}":
                        ExternalConfig.PathSaveImage = ExternalConfig.DefaultImagePath;
                        break;
                    case ImageFileName.Front:
                        ExternalConfig.PathSaveImage = ExternalConfig.DefaultImagePath;
                        break;
                    case ImageFileName.Back:
                        ExternalConfig.PathSaveImage = ExternalConfig.DefaultImagePath;
                        break;
                    case ImageFileName.Face:
                        ExternalConfig.PathSaveFace = ExternalConfig.DefaultImagePath; 
                        break;
                    case ImageFileName.Signature:  
                        ExternalConfig.PathSaveSignature = ExternalConfig.DefaultImagePath;  
                        break;
                }
                bpath = ExternalConfig.DefaultImagePath;
            }))
            {
                // A false result from the checker sets the flag and yields an empty path for this
                // image.
                NoAccessToDefault = true;
                return string.Empty;
            }

            string scanName = DalviVia.Utils.Saving.Saver.GetFileName(ESaveState.Default);

            FileHelper helper = new FileHelper(bpath, scanName, "") { ESaveStateScan = ESaveState.Default, NameScan = imageName };

            FileNameFormatter formater = new FileNameFormatter
            {
                directory = helper.Directory, 
                type = GetImageType(imageName),
                key = helper.NameScan
            };

            // The formatter is always built but used only when custom file formats are enabled.
            if (!_cfgutils.EnableCustomFileFormat)
                return helper.GetFullPath();

            return formater.GetFileName();
        }

        /// <summary>
        /// Face and Signature get their own output types; the "{0}" name, Front and Back fall to
        /// Document.
        /// </summary>
        static EOutputFileType GetImageType(string name)
        {
            switch (name)
            {
                case ImageFileName.Signature:
                    return EOutputFileType.Signature;
                case ImageFileName.Face:
                    return EOutputFileType.Face;
                default:
                    return EOutputFileType.Document;
            }
        }

        void SaveTemporalImages(Dictionary<ImagesType, byte[]> Images)
        {
            string sTempDirName = "";

            foreach (var pair in Images)
            {
                sTempDirName = Path.Combine(sTempDirName, pair.ToString());
                File.WriteAllBytes(sTempDirName, pair.Value);
            }
        }
    }
}
