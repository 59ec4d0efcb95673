using System;
using DalviVia.WF.Common.FileSystem;

namespace DalviVia.Configuration.WizzForms
{
    /// <summary>
    /// Work with <see cref="AssemblySettings"/> and save each change at once.
    /// </summary>
    public static class ExternalConfig
    {
        #region Static Fields
        /// <summary>
        /// Per-scan paths and time held only in memory; unlike the properties below they are not
        /// written to the settings file.
        /// </summary>
        public static string PathToFront;
        public static string PathToBack;
        public static string PathToFace;
        public static string PathToSignature;
        public static string PathToImage;
        public static DateTime ScanTime;

        /// <summary>
        /// Read once when the class is first used; later changes to
        /// DirectryCreator.ImagesDefaultPath are not picked up.
        /// </summary>
        public static readonly string DefaultImagePath = DirectryCreator.ImagesDefaultPath;
        #endregion

        #region Properties

        /// <summary>
        /// Every setter in this class writes the value through to AssemblySettings and then calls
        /// Save(true), so each single change is saved straight away.
        /// </summary>
        public static string SelectScanner
        {
            get { return AssemblySettings.Default.SelectScanner; }
            set
            {
                AssemblySettings.Default.SelectScanner = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set flag, if need parse credit card or not.
        /// </summary>
        public static bool EnableCreditParseCard
        {
            get { return AssemblySettings.Default.EnableCreditCardParse; }
            set
            {
                AssemblySettings.Default.EnableCreditCardParse = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set LastName from current scan.
        /// </summary>
        public static string LastName
        {
            get
            {
                // Exceptions while reading, for example from a wrong stored type, are written to
                // the console and an empty string is returned; a stored null is still returned as
                // null.
                try
                {
                    return AssemblySettings.Default?.LastName;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                return string.Empty;
            }
            set
            {
                AssemblySettings.Default.LastName = value;
                AssemblySettings.Default.Save(true);
            }
        }
        public static string MiddleName
        {
            // Unlike FirstName and LastName, a null stored value becomes empty, but read errors
            // are not caught.
            get { return AssemblySettings.Default.MiddleName ?? string.Empty; }
            set
            {
                AssemblySettings.Default.MiddleName = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set FirstName from current scan.
        /// </summary>
        public static string FirstName
        {
            get
            {
                try
                {
                    return AssemblySettings.Default?.FirstName;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                return string.Empty;
            }
            set
            {
                AssemblySettings.Default.FirstName = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set Number from current scan.
        /// </summary>
        public static string Number
        {
            get
            {
                try
                {
                    return AssemblySettings.Default?.Number;
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
                return string.Empty;
            }
            set
            {
                AssemblySettings.Default.Number = value;
                AssemblySettings.Default.Save(true);
            }
        }
        /// <summary>
        /// Get or set flag, need use Babel or not. Babel check data after scan, compare with another data from base.
        /// </summary>
        public static bool EnableBabble
        {
            get { return AssemblySettings.Default.EnableBabble; }
            set
            {
                AssemblySettings.Default.EnableBabble = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set path to save image front and back cards, by default set images in MyDocument.
        /// </summary>
        public static string PathSaveImage
        {
            get { return AssemblySettings.Default.PathSaveImage; }
            set
            {
                // Null, empty or whitespace input is replaced with the default images folder, so
                // the stored path is never blank when set through here.
                AssemblySettings.Default.PathSaveImage = string.IsNullOrWhiteSpace(value) ? DefaultImagePath : value;
                AssemblySettings.Default.Save(true);
            }
        }
        /// <summary>
        /// Get or set path to save image FaceImage, by default set images in MyDocument.
        /// </summary>
        public static string PathSaveFace
        {
            get { return AssemblySettings.Default.PathSaveFace; }
            set
            {
                AssemblySettings.Default.PathSaveFace = string.IsNullOrWhiteSpace(value) ? DefaultImagePath : value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set path to save image Signature, by default set images in MyDocument.
        /// </summary>
        public static string PathSaveSignature
        {
            get { return AssemblySettings.Default.PathSaveSignature; }
            set
            {
                AssemblySettings.Default.PathSaveSignature = string.IsNullOrWhiteSpace(value) ? DefaultImagePath : value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set, need save Face image or not. 
        /// </summary>
        public static bool EnableSaveFace
        {
            get { return AssemblySettings.Default.EnableSaveFace; }
            set
            {
                AssemblySettings.Default.EnableSaveFace = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set, need save signature image or not. 
        /// </summary>
        public static bool EnableSaveSignature
        {
            get { return AssemblySettings.Default.EnableSaveSignature; }
            set
            {
                AssemblySettings.Default.EnableSaveSignature = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set need save image format.
        /// </summary>
        public static string TypeSaveFormat
        {
            // Checked on read as well as on write, so a bad value put into the file by other means
            // still comes out as ".jpg".
            get { return GetValidFormatFile(AssemblySettings.Default.TypeSaveFormat); }
            set
            {
                var format = GetValidFormatFile(value);
                AssemblySettings.Default.TypeSaveFormat = format;
                AssemblySettings.Default.Save(true);
            }
        }
        /// <summary>
        /// Get or set, need save front image or not.
        /// </summary>
        public static bool EnableFrontSave
        {
            get { return AssemblySettings.Default.EnableFrontSave; }
            set
            {
                AssemblySettings.Default.EnableFrontSave = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        ///  Get or set, need save back image or not.
        /// </summary>
        public static bool EnableBackSave
        {
            get { return AssemblySettings.Default.EnableBackSave; }
            set
            {
                AssemblySettings.Default.EnableBackSave = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set result scan, visible current app - used for send scan iamges to WizzForms.
        /// </summary>
        public static IntPtr ActiveWindHWND
        {
            // Convert.ToInt64 throws FormatException if the stored text is not a number, and on a
            // 32-bit process the IntPtr constructor throws OverflowException for values above
            // Int32 range.
            get { return new IntPtr(Convert.ToInt64(AssemblySettings.Default.ActiveWindHWND)); }
            set
            {
                // IntPtr.ToString gives the decimal value, which is the form the getter reads
                // back.
                AssemblySettings.Default.ActiveWindHWND = value.ToString();
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set flag need save unrecognized id-card or not - used for upload image to storage.
        /// </summary>
        public static bool SaveUnrecognizedCard
        {
            get { return AssemblySettings.Default.SaveUnrecognized; }
            set
            {
                AssemblySettings.Default.SaveUnrecognized = value;
                AssemblySettings.Default.Save(true);
            }
        }

        /// <summary>
        /// Get or set flag, need autoLoad this App with OS on system or not.
        /// </summary>
        public static bool AutoLoadWizzForms
        {
            get { return AssemblySettings.Default.RunOnStartup; }
            set
            {
                AssemblySettings.Default.RunOnStartup = value;
                AssemblySettings.Default.Save(true);
            }
        }
        /// <summary>
        /// Get or set flag, need ckech or not input with remote desctop.
        /// </summary>
        public static bool CheckRemoteInput
        {
            get { return AssemblySettings.Default.CheckRemoteInput; }
            set
            {
                AssemblySettings.Default.CheckRemoteInput = value;
                AssemblySettings.Default.Save(true);
            }
        }

        public static bool EnableMmmReader
        {
            get { return AssemblySettings.Default.EnableMmmReader; }
            set
            {
                AssemblySettings.Default.EnableMmmReader = value;
                AssemblySettings.Default.Save(true);
            }
        }

        public static bool EnableCreditCardInterface
        {
            get { return AssemblySettings.Default.EnableCreditCardInterface; }
            set
            {
                AssemblySettings.Default.EnableCreditCardInterface = value;
                AssemblySettings.Default.Save(true);
            }
        }
        /// <summary>
        /// Get or set if need save single .csv for each scan.
        /// </summary>
        public static bool EnableCustomCsvFile
        {
            get { return AssemblySettings.Default.EnableCustomCsvFile; }
            set
            {
                AssemblySettings.Default.EnableCustomCsvFile = value;
                AssemblySettings.Default.Save(true);
            }
        }

        public static int LogExportFileFormat
        {
            get { return AssemblySettings.Default.LogExportFileFormat; }
            set
            {
                AssemblySettings.Default.LogExportFileFormat = value;
                AssemblySettings.Default.Save(true);
            }
        }

        public static bool VisibleOcrMode
        {
            get { return AssemblySettings.Default.VisibleOcrMode; }
            set
            {
                AssemblySettings.Default.VisibleOcrMode = value;
                AssemblySettings.Default.Save(true);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Only the exact lowercase strings ".jpg", ".pjpg", ".png", ".bmp" and ".tiff" pass;
        /// anything else, including ".JPG", "jpg" or null, becomes ".jpg".
        /// </summary>
        private static string GetValidFormatFile(string frm) => string.IsNullOrEmpty(frm) || (frm != ".jpg" && frm != ".pjpg" && frm != ".png" && frm != ".bmp" && frm != ".tiff")
            ? ".jpg" : frm;

        #endregion
    }
}
