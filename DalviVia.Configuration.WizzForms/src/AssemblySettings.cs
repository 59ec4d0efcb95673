/*
 * Declares the persisted settings for image saving, scan data, scanner choice and log export as
 * typed properties over the key-based store of SettingsBase. RegisterSettings lists each key with
 * its value type, the "Configuration" group and a default, and each property reads its key through
 * the indexer, casts it, and writes it back only when the value differs. The overrides supply the
 * storage folder under the machine-wide CommonApplicationData, the file name prefix and the
 * executing assembly's name. Callers reach one shared instance through Default, and ExternalConfig
 * wraps it to validate some values and call Save(true) after each change.
 */
using System;
using System.IO;
using System.Reflection;
using DalviVia.WF.Common.FileSystem;

namespace DalviVia.Configuration.WizzForms
{
    public class AssemblySettings : SettingsBase
    {
        #region Static Fields

        /// <summary>
        /// Serves both as the file name prefix returned by GetFileNamePrefix and as the group name
        /// passed with every AddSetting call in RegisterSettings, so changing it affects both.
        /// </summary>
        private const string STR_Name = "Configuration";
        /// <summary>
        /// Holds the one instance handed out by Default; it stays null until the first access to
        /// Default.
        /// </summary>
        private static AssemblySettings _settingsHolder;

        #endregion

        #region Properties

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call,
        /// so all readers and writers, ExternalConfig included, share one set of values.
        /// </summary>
        public static AssemblySettings Default => _settingsHolder ?? (_settingsHolder = new AssemblySettings());

        /// <summary>
        /// Assembly.GetExecutingAssembly returns the assembly that contains this class, not the
        /// application's entry executable, so the name stays the same whichever program loads this
        /// library.
        /// </summary>
        protected override AssemblyName GetCurrentAssemblyName()
        {
            return Assembly.GetExecutingAssembly().GetName();
        }

        protected override string GetDirectoryPath()
        {
            // CommonApplicationData is one folder shared by all users of the machine, so every
            // user sees the same settings. The relative part is joined with backslashes, which are
            // Windows path separators.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Nautilus\\WizzForms\\Settings");
        }

        protected override string GetFileNamePrefix()
        {
            return STR_Name;
        }

        protected override void ImportSettings()
        {
        }

        public string PathSaveFace
        {
            // Every property follows this pattern: the getter casts the object from the indexer to
            // the type given to AddSetting, and the setter compares first, so assigning the
            // current value never reaches the base indexer. This key's default is
            // DirectryCreator.ImagesDefaultPath.
            get { return (string)this["PathSaveFace"]; }
            set
            {
                if ((string)this["PathSaveFace"] != value)
                {
                    this["PathSaveFace"] = value;
                }
            }
        }

        public string UncPathSaveFace
        {
            // Defaults to an empty string, as do the other Unc and NetworkName keys; the plain
            // Path keys carry the local default instead.
            get { return (string)this["UncPathSaveFace"]; }
            set
            {
                if ((string)this["UncPathSaveFace"] != value)
                {
                    this["UncPathSaveFace"] = value;
                }
            }
        }

        public string PathSaveSignature
        {
            get { return (string)this["PathSaveSignature"]; }
            set
            {
                if ((string)this["PathSaveSignature"] != value)
                {
                    this["PathSaveSignature"] = value;
                }
            }
        }

        public string UncPathSaveSignature
        {
            get { return (string)this["UncPathSaveSignature"]; }
            set
            {
                if ((string)this["UncPathSaveSignature"] != value)
                {
                    this["UncPathSaveSignature"] = value;
                }
            }
        }

        /// <summary>
        /// Get or set path to save image front and back cards, by default set images in MyDocument.
        /// </summary>
        public string PathSaveImage
        {
            // Registered with DirectryCreator.ImagesDefaultPath as its default, the same value
            // used for the face and signature paths. ExternalConfig stores that default again when
            // it is given a null or whitespace path.
            get { return (string)this["PathSaveImage"]; }
            set
            {
                if ((string)this["PathSaveImage"] != value)
                {
                    this["PathSaveImage"] = value;
                }
            }
        }

        public string UncPathSaveImage
        {
            get { return (string)this["UncPathSaveImage"]; }
            set
            {
                if ((string)this["UncPathSaveImage"] != value)
                {
                    this["UncPathSaveImage"] = value;
                }
            }
        }

        public string NetworkNameSaveImage
        {
            // Defaults to an empty string.
            get { return (string)this["NetworkNameSaveImage"]; }
            set
            {
                if ((string)this["NetworkNameSaveImage"] != value)
                {
                    this["NetworkNameSaveImage"] = value;
                }
            }
        }

        public string NetworkNameSaveSignature
        {
            get { return (string)this["NetworkNameSaveSignature"]; }
            set
            {
                if ((string)this["NetworkNameSaveSignature"] != value)
                {
                    this["NetworkNameSaveSignature"] = value;
                }
            }
        }
        public string NetworkNameSaveFace
        {
            get { return (string)this["NetworkNameSaveFace"]; }
            set
            {
                if ((string)this["NetworkNameSaveFace"] != value)
                {
                    this["NetworkNameSaveFace"] = value;
                }
            }
        }

        /// <summary>
        /// Get or set type need save, by default *.jpg.
        /// </summary>
        public string TypeSaveFormat
        {
            // Stored exactly as assigned. ExternalConfig checks this value on both get and set and
            // turns anything other than ".jpg", ".pjpg", ".png", ".bmp" or ".tiff" into ".jpg";
            // for example, ".gif" or an empty string becomes ".jpg".
            get { return (string)this["TypeSaveFormat"]; }
            set
            {
                if ((string)this["TypeSaveFormat"] != value)
                {
                    this["TypeSaveFormat"] = value;
                }
            }
        }

        /// <summary>
        /// Get or set, lastname from scanned data or saved this.
        /// </summary>
        public string LastName
        {
            get
            {
                // Defaults to an empty string. ExternalConfig returns an empty string instead when
                // reading this value throws.
                return (string)this["LastName"];
            }
            set
            {
                if ((string)this["LastName"] != value)
                {
                    this["LastName"] = value;
                }
            }
        }
        /// <summary>
        /// Get or set, need save face or not.
        /// </summary>
        public bool EnableSaveFace
        {
            get
            {
                // The cast unboxes the stored object, so the key must hold a non-null bool.
                // RegisterSettings gives it a bool default of false.
                return (bool)this["EnableSaveFace"];
            }
            set
            {
                if ((bool)this["EnableSaveFace"] != value)
                {
                    this["EnableSaveFace"] = value;
                }
            }
        }
        /// <summary>
        /// Get or set, need save signature or not.
        /// </summary>
        public bool EnableSaveSignature
        {
            get
            {
                return (bool)this["EnableSaveSignature"];
            }
            set
            {
                if ((bool)this["EnableSaveSignature"] != value)
                {
                    this["EnableSaveSignature"] = value;
                }
            }
        }

        /// <summary>
        /// Get or set, need save front image or not.
        /// </summary>
        public bool EnableFrontSave
        {
            get
            {
                // Defaults to true, as does EnableBackSave, while the face and signature flags
                // default to false.
                return (bool)this["EnableFrontSave"];
            }
            set
            {
                if ((bool)this["EnableFrontSave"] != value)
                {
                    this["EnableFrontSave"] = value;
                }
            }
        }
        /// <summary>
        /// Get or set, need save back image or not.
        /// </summary>
        public bool EnableBackSave
        {
            get
            {
                return (bool)this["EnableBackSave"];
            }
            set
            {
                if ((bool)this["EnableBackSave"] != value)
                {
                    this["EnableBackSave"] = value;
                }
            }
        }

        /// <summary>
        /// Store result get by external app (WizForms) to read data.
        /// </summary>
        public string ActiveWindHWND
        {
            get
            {
                // Kept as text and defaulted to "0". ExternalConfig converts it with
                // Convert.ToInt64 into an IntPtr, so the stored text must be an integer: "0" gives
                // IntPtr.Zero. It writes back IntPtr.ToString, which is a decimal number and reads
                // back the same way.
                return (string)this["ActiveWindHWND"];
            }
            set
            {
                if ((string)this["ActiveWindHWND"] != value)
                {
                    this["ActiveWindHWND"] = value;
                }
            }
        }

        public bool EnableBabble
        {
            get { return (bool)this["EnableBabble"]; }
            set
            {
                if ((bool)this["EnableBabble"] != value)
                {
                    this["EnableBabble"] = value;
                }
            }
        }
        public bool EnableCreditCardParse
        {
            // Defaults to true, unlike EnableBabble, which defaults to false.
            get { return (bool)this["EnableCreditCardParse"]; }
            set
            {
                if ((bool)this["EnableCreditCardParse"] != value)
                {
                    this["EnableCreditCardParse"] = value;
                }
            }
        }
        public string SelectScanner
        {
            // Defaults to an empty string until a scanner is stored.
            get { return (string)this["SelectScanner"]; }
            set
            {
                if ((string)this["SelectScanner"] != value)
                {
                    this["SelectScanner"] = value;
                }
            }
        }

        public bool SaveUnrecognized
        {
            // Defaults to true.
            get { return (bool)this["SaveUnrecognized"]; }
            set
            {
                if ((bool)this["SaveUnrecognized"] != value)
                {
                    this["SaveUnrecognized"] = value;
                }
            }
        }
        public bool RunOnStartup
        {
            get { return (bool)this["RunOnStartup"]; }
            set
            {
                if ((bool)this["RunOnStartup"] != value)
                {
                    this["RunOnStartup"] = value;
                }
            }
        }

        public bool CheckRemoteInput
        {
            get { return (bool)this["CheckRemoteInput"]; }
            set
            {
                if ((bool)this["CheckRemoteInput"] != value)
                {
                    this["CheckRemoteInput"] = value;
                }
            }
        }

        /// <summary>
        /// Defaults to true, while RunOnStartup and CheckRemoteInput default to false.
        /// </summary>
        public bool EnableMmmReader
        {
            get { return (bool)this["EnableMmmReader"]; }
            set
            {
                if ((bool)this["EnableMmmReader"] != value)
                {
                    this["EnableMmmReader"] = value;
                }
            }
        }

        public string Number
        {
            // Defaults to an empty string; ExternalConfig reads and writes it together with
            // FirstName, MiddleName and LastName.
            get { return (string)this["Number"]; }
            set
            {
                if ((string)this["Number"] != value)
                {
                    this["Number"] = value;
                }
            }
        }

        public string FirstName
        {
            get { return (string)this["FirstName"]; }
            set
            {
                if ((string)this["FirstName"] != value)
                {
                    this["FirstName"] = value;
                }
            }
        }

        public string MiddleName
        {
            get { return (string)this["MiddleName"]; }
            set
            {
                if ((string)this["MiddleName"] != value)
                {
                    this["MiddleName"] = value;
                }
            }
        }

        public string NameStation
        {
            get
            {
                // Reads the raw stored value first; the registered default is an empty string, so
                // before any assignment the fallback below is used.
                var nameStation = (string)this["NameStation"];
                try
                {
                    // A null or empty stored name means none was configured, and the machine's
                    // NetBIOS name is used instead. For example, with nothing stored on a machine
                    // named PC01 the getter returns "PC01", but nothing is saved.
                    if (string.IsNullOrEmpty(nameStation))
                    {
                        nameStation = Environment.MachineName;
                    }
                }
                catch (Exception ex)
                {
                    // If Environment.MachineName throws, the exception is only written to the
                    // console and the getter goes on to return the stored value, which is then
                    // null or empty.
                    Console.WriteLine(ex.Message + ex.StackTrace);
                }
                // Returns either the configured name or the machine name, whichever was chosen
                // above.
                return nameStation;
            }
            set
            {
                // The setter stores the raw value, so assigning an empty string brings the
                // machine-name fallback back into effect on the next read.
                if ((string)this["NameStation"] != value)
                {
                    this["NameStation"] = value;
                }
            }
        }

        public string ExportLogFolderPath
        {
            // Defaults to DirectryCreator.HistoryLogDefaultPath, a separate default from the image
            // paths.
            get { return (string)this["ExportLogFolderPath"]; }
            set
            {
                if ((string)this["ExportLogFolderPath"] != value)
                {
                    this["ExportLogFolderPath"] = value;
                }
            }
        }

        public string UncExportLogFolderPath
        {
            get { return (string)this["UncExportLogFolderPath"]; }
            set
            {
                if ((string)this["UncExportLogFolderPath"] != value)
                {
                    this["UncExportLogFolderPath"] = value;
                }
            }
        }

        public string NetworkNameExportLogFolderPath
        {
            get { return (string)this["NetworkNameExportLogFolderPath"]; }
            set
            {
                if ((string)this["NetworkNameExportLogFolderPath"] != value)
                {
                    this["NetworkNameExportLogFolderPath"] = value;
                }
            }
        }
        public bool SaveToCSV
        {
            // Defaults to false.
            get { return (bool)this["SaveToCSV"]; }
            set
            {
                if ((bool)this["SaveToCSV"] != value)
                {
                    this["SaveToCSV"] = value;
                }
            }
        }
        public bool EnableCustomCsvFile
        {
            get { return (bool)this["EnableCustomCsvFile"]; }
            set
            {
                if ((bool)this["EnableCustomCsvFile"] != value)
                {
                    this["EnableCustomCsvFile"] = value;
                }
            }
        }

        public int LogExportFileFormat
        {
            // Stored as an int, registered with typeof(int) and a default of 0, so the cast here
            // unboxes an int.
            get { return (int)this["LogExportFileFormat"]; }
            set
            {
                if ((int)this["LogExportFileFormat"] != value)
                {
                    this["LogExportFileFormat"] = value;
                }
            }
        }

        public bool IsCreateSingleFileForEachScan
        {
            get { return (bool)this["IsCreateSingleFileForEachScan"]; }
            set
            {
                if ((bool)this["IsCreateSingleFileForEachScan"] != value)
                {
                    this["IsCreateSingleFileForEachScan"] = value;
                }
            }
        }

        public bool IsFirstRun
        {
            // Defaults to true.
            get { return (bool)this["IsFirstRun"]; }
            set
            {
                if ((bool)this["IsFirstRun"] != value)
                {
                    this["IsFirstRun"] = value;
                }
            }
        }

        public bool EnableCreditCardInterface
        {
            get { return (bool)this["EnableCreditCardInterface"]; }
            set
            {
                if ((bool)this["EnableCreditCardInterface"] != value)
                {
                    this["EnableCreditCardInterface"] = value;
                }
            }
        }

        public bool EnableOcrMode
        {
            get { return (bool)this["EnableOcrMode"]; }
            set
            {
                if ((bool)this["EnableOcrMode"] != value)
                {
                    this["EnableOcrMode"] = value;
                }
            }
        }
        public bool VisibleOcrMode
        {
            get { return (bool)this["VisibleOcrMode"]; }
            set
            {
                if ((bool)this["VisibleOcrMode"] != value)
                {
                    this["VisibleOcrMode"] = value;
                }
            }
        }

        public bool IsRunProfileOnUnrecognizedScan
        {
            get { return (bool)this["IsRunProfileOnUnrecognizedScan"]; }
            set
            {
                if ((bool)this["IsRunProfileOnUnrecognizedScan"] != value)
                {
                    this["IsRunProfileOnUnrecognizedScan"] = value;
                }
            }
        }
        #endregion

        #region Methods
        
        /// <summary>
        /// Must declare every key that the properties above read, with the same spelling and the
        /// type each getter casts to. All 39 keys here match those properties one to one, and all
        /// of them share the STR_Name group.
        /// </summary>
        protected override void RegisterSettings()
        {
            // Face, image and signature paths all start at DirectryCreator.ImagesDefaultPath,
            // while their Unc partners start empty.
            AddSetting("PathSaveFace", typeof(string), STR_Name, DirectryCreator.ImagesDefaultPath);
            AddSetting("UncPathSaveFace", typeof(string), STR_Name, String.Empty);

            AddSetting("PathSaveImage", typeof(string), STR_Name, DirectryCreator.ImagesDefaultPath);
            AddSetting("UncPathSaveImage", typeof(string), STR_Name, String.Empty);

            AddSetting("PathSaveSignature", typeof(string), STR_Name, DirectryCreator.ImagesDefaultPath);
            AddSetting("UncPathSaveSignature", typeof(string), STR_Name, String.Empty);

            // The three network names for image, face and signature all default to an empty
            // string.
            AddSetting("NetworkNameSaveImage", typeof(string), STR_Name, String.Empty);
            AddSetting("NetworkNameSaveFace", typeof(string), STR_Name, String.Empty);
            AddSetting("NetworkNameSaveSignature", typeof(string), STR_Name, String.Empty);

            // Front and back saving are enabled by default, while signature and face saving are
            // disabled.
            AddSetting("EnableFrontSave", typeof(bool), STR_Name, true);
            AddSetting("EnableBackSave", typeof(bool), STR_Name, true);
            AddSetting("EnableSaveSignature", typeof(bool), STR_Name, false);
            AddSetting("EnableSaveFace", typeof(bool), STR_Name, false);

            // The ".jpg" default is one of the formats that ExternalConfig accepts, so a fresh
            // store reads back unchanged.
            AddSetting("TypeSaveFormat", typeof(string), STR_Name, ".jpg");
            AddSetting("Number", typeof(string), STR_Name, string.Empty);

            AddSetting("FirstName", typeof(string), STR_Name, string.Empty);
            AddSetting("MiddleName", typeof(string), STR_Name, string.Empty);
            AddSetting("LastName", typeof(string), STR_Name, string.Empty);

            // The text "0" parses as zero when ExternalConfig converts it into a window handle.
            AddSetting("ActiveWindHWND", typeof(string), STR_Name, "0");
            AddSetting("EnableBabble", typeof(bool), STR_Name, false);
            AddSetting("EnableCreditCardParse", typeof(bool), STR_Name, true);
            AddSetting("SelectScanner", typeof(string), STR_Name, string.Empty);

            AddSetting("SaveUnrecognized", typeof(bool), STR_Name, true);
            AddSetting("RunOnStartup", typeof(bool), STR_Name, false);
            AddSetting("CheckRemoteInput", typeof(bool), STR_Name, false);

            AddSetting("EnableMmmReader", typeof(bool), STR_Name, true);
            // The empty default makes the NameStation getter return Environment.MachineName until
            // a name is stored.
            AddSetting("NameStation", typeof(string), STR_Name, string.Empty);

            // Only the local log folder has a default, HistoryLogDefaultPath; its Unc and
            // network-name partners start empty.
            AddSetting("ExportLogFolderPath", typeof(string), STR_Name, DirectryCreator.HistoryLogDefaultPath);
            AddSetting("UncExportLogFolderPath", typeof(string), STR_Name, string.Empty);
            AddSetting("NetworkNameExportLogFolderPath", typeof(string), STR_Name, string.Empty);
            AddSetting("SaveToCSV", typeof(bool), STR_Name, false);

            // IsFirstRun starts as true, and the three flags after it start as false.
            AddSetting("IsFirstRun", typeof(bool), STR_Name, true);
            AddSetting("EnableCreditCardInterface", typeof(bool), STR_Name, false);
            AddSetting("EnableOcrMode", typeof(bool), STR_Name, false);
            AddSetting("VisibleOcrMode", typeof(bool), STR_Name, false);

            AddSetting("IsCreateSingleFileForEachScan", typeof(bool), STR_Name, false);
            AddSetting("EnableCustomCsvFile", typeof(bool), STR_Name, false);
            // The log export format starts at 0 and is the only int setting in the store.
            AddSetting("LogExportFileFormat", typeof(int), STR_Name, 0);

            // Defaults to false.
            AddSetting("IsRunProfileOnUnrecognizedScan", typeof(bool), STR_Name, false);
        }

        #endregion
    }
}
