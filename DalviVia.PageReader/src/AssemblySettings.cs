/*
 * Defines the process-wide settings object for the page reader: one lazily created instance whose
 * base class is told which assembly, machine-wide folder and file-name prefix to use, which keys
 * exist with their types and defaults, and how to import values. RegisterSettings declares every
 * key under the PageReader section. The typed properties then read and write those same keys
 * through the base indexer, casting each stored object to its registered type. Callers reach it
 * through Default, so every form that uses Default shares one set of values.
 */
using System;
using System.Configuration;
using SettingsBase = DalviVia.Configuration.SettingsBase;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DalviVia.Configuration;
using DalviVia.PageReader.Properties;


namespace DalviVia.PageReader
{
    public sealed class AssemblySettings : SettingsBase
    {
        /// <summary>
        /// Section name passed with every registration below, so all keys are grouped under one
        /// section.
        /// </summary>
        private const string STR_PageReader = "PageReader";
        /// <summary>
        /// Backing field for Default; null until the first read.
        /// </summary>
        private static AssemblySettings _settingsHolder;

        public static AssemblySettings Default
        {
            get
            {
                // The first read creates the instance and later reads return that same object,
                // because ?? only runs the assignment while the field is still null.
                return (_settingsHolder ?? (_settingsHolder = new AssemblySettings()));
            }
        }


        protected override AssemblyName GetCurrentAssemblyName()
        {
            return Assembly.GetExecutingAssembly().GetName();
        }

        protected override string GetDirectoryPath()
        {
            // Resolves to the machine-wide CommonApplicationData folder with a fixed relative
            // subfolder appended, so the location is shared across user accounts rather than kept
            // per user.
            return Path.Combine(Environment.GetFolderPath(
                                   Environment.SpecialFolder.CommonApplicationData),
                                 @"Nautilus\WizzForms\Settings");
        }

        protected override string GetFileNamePrefix()
        {
            // Fixed prefix string returned to the base class, independent of the assembly name
            // returned above.
            return "DalviVia.PageReader";
        }

        protected override void ImportSettings()
        {
            SettingsImporter.Import(this, PageReader.Properties.Settings.Default);
        }

        protected override void RegisterSettings()
        {
            // Each call registers a key name, its CLR type, the PageReader section and a default
            // value. The properties below cast this[key] directly, so each key string must match
            // its property's string character for character, and the type given here must agree
            // with that cast. If the stored object has the registered type, a mismatched cast such
            // as (bool) on a boxed Int32 throws InvalidCastException.
            AddSetting("ScanMode", typeof(Int32), STR_PageReader, 1);
            AddSetting("NamePageReader", typeof(string), STR_PageReader, string.Empty);
            AddSetting("TypeOfReader", typeof(Int32), STR_PageReader, 0);
            AddSetting("waitAddImage", typeof(bool), STR_PageReader, false);                  
            AddSetting("AutoSaveImg", typeof(bool), STR_PageReader, true);
            AddSetting("IrImage", typeof (bool), STR_PageReader, true);
            AddSetting("UvImage", typeof (bool), STR_PageReader, true);
            AddSetting("NormalImage", typeof (bool), STR_PageReader, true);
            AddSetting("RememberChooseSaveImafe", typeof (bool), STR_PageReader, false);
            AddSetting("ShowSaveImageDialog", typeof (bool), STR_PageReader, true);
            AddSetting("ImageDialogType", typeof (Int32), STR_PageReader, 0);
            AddSetting("AutoCaptureSingleImageForPassports", typeof(bool), STR_PageReader, false);
            AddSetting("NotPromptForMRZPassportImageScan", typeof(bool), STR_PageReader, false);
            AddSetting("IsNewSettings", typeof(bool), STR_PageReader, false);
            AddSetting("EnableSaveFileAsUnrecognized", typeof(bool), STR_PageReader, false);
            AddSetting("EnableSaveImagesFirst", typeof(bool), STR_PageReader, false);
            AddSetting("EnableAutoSaveUnrecognizedImages", typeof(bool), STR_PageReader, false);
            AddSetting("EnableNationalSymbols", typeof(bool), STR_PageReader, false);
            // The default is a string, not a number, matching the string property below; the value
            // is returned as is, with no parsing.
            AddSetting("NationalSymbolsCode", typeof(string), STR_PageReader, "1053");
            AddSetting("EnableCollectData", typeof(bool), STR_PageReader, false);
        }

        /// <summary>
        /// Public entry to the base class's IsDefault check, with no logic of its own.
        /// </summary>
        public bool IsDefaultValues()
        {
            return IsDefault();
        }

        /// <summary>
        /// Each property reads and writes the key of the same name through the base indexer. The
        /// getter casts directly, so a null entry for a value-type key throws instead of yielding a
        /// default.
        /// </summary>
        public bool NormalImage {
            get { return (bool)this["NormalImage"]; }
            set { this["NormalImage"] = value; }
        }

        public bool IrImage {
            get { return (bool)this["IrImage"]; }
            set { this["IrImage"] = value; }
        }
        
        public bool UvImage {
            get { return (bool)this["UvImage"]; }
            set { this["UvImage"] = value; }
        }

        public Int32 ScanMode
        {
            get { return (Int32)this["ScanMode"]; }
            set { this["ScanMode"] = value; }
        }

        public bool waitAddImage
        {
          get { return (bool)this["waitAddImage"]; }
          set { this["waitAddImage"] = value; }
        }

        public bool AutoSaveImg
        {
          get { return (bool)this["AutoSaveImg"]; }
          set { this["AutoSaveImg"] = value; }
        }

        public Boolean RememberChooseSaveImafe
        {
          get { return (Boolean)this["RememberChooseSaveImafe"]; }
          set { this["RememberChooseSaveImafe"] = value; }
        }
        public string NamePageReader
        {
          // A (string) cast lets a null entry come back as null rather than throwing; the
          // registered default is string.Empty.
          get { return (string)this["NamePageReader"]; }
          set { this["NamePageReader"] = value; }
        }

        public Int32 TypeOfReader
        {
          get { return (Int32)this["TypeOfReader"]; }
          set { this["TypeOfReader"] = value; }
        }

        public Boolean ShowSaveImageDialog
        {
          get { return (Boolean)this["ShowSaveImageDialog"]; }
          set { this["ShowSaveImageDialog"] = value; }
        }

        public Boolean NotPromptForMRZPassportImageScan
        {
            get { return (Boolean)this["NotPromptForMRZPassportImageScan"]; }
            set { this["NotPromptForMRZPassportImageScan"] = value; }
        }
        public Boolean AutoCaptureSingleImageForPassports
        {
            get { return (Boolean)this["AutoCaptureSingleImageForPassports"]; }
            set { this["AutoCaptureSingleImageForPassports"] = value; }
        }
        
        public int ImageDialogType
        {
            get { return (Int32)this["ImageDialogType"]; }
            set { this["ImageDialogType"] = value; }
        }

        public bool IsNewSettings
        {
            get { return (Boolean)this["IsNewSettings"]; }
            set { this["IsNewSettings"] = value; }
        }

        public bool EnableSaveFileAsUnrecognized
        {
            get { return (Boolean)this["EnableSaveFileAsUnrecognized"]; }
            set { this["EnableSaveFileAsUnrecognized"] = value; }
        }
        public bool EnableSaveImagesFirst
        {
            get { return (Boolean)this["EnableSaveImagesFirst"]; }
            set { this["EnableSaveImagesFirst"] = value; }
        }

        public bool EnableAutoSaveUnrecognizedImages
        {
            get { return (Boolean)this["EnableAutoSaveUnrecognizedImages"]; }
            set { this["EnableAutoSaveUnrecognizedImages"] = value; }
        }

        public bool EnableNationalSymbols
        {
            get { return (Boolean)this["EnableNationalSymbols"]; }
            set { this["EnableNationalSymbols"] = value; }
        }

        public string NationalSymbolsCode
        {
            get { return (string)this["NationalSymbolsCode"]; }
            set { this["NationalSymbolsCode"] = value; }
        }

        public bool EnableCollectData
        {
            get { return (Boolean)this["EnableCollectData"]; }
            set
            {
                // Writes only when the value changes, so assigning the current value leaves the
                // indexer untouched; the other setters write unconditionally.
                if (((Boolean)this["EnableCollectData"]) != value)
                {
                    this["EnableCollectData"] = value;
                }
            }
        }

    }
}
