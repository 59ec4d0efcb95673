using System;
using System.IO;
using System.Reflection;
using DalviVia.Configuration;

namespace ImageProcessing
{
    /// <summary>
    /// Settings of the E-Seek readers (SELVARIA's EseekM280Manager, SerialPortCommand), kept in Eseek.xml
    /// in the common settings folder (CommonApplicationData/Nautilus/WizzForms/Settings).
    /// </summary>
    public class EseekSettings : SettingsBase
    {
        /// <summary>
        /// Used both as the settings file prefix and as the group name.
        /// </summary>
        private const string STR_Name = "Eseek";

        private static EseekSettings _settingsHolder;

        /// <summary>
        /// Created on first access and shared from then on.
        /// </summary>
        public static EseekSettings Default
        {
            get { return _settingsHolder ?? (_settingsHolder = new EseekSettings()); }
        }

        protected override AssemblyName GetCurrentAssemblyName()
        {
            return Assembly.GetExecutingAssembly().GetName();
        }

        protected override string GetDirectoryPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Nautilus", "WizzForms", "Settings");
        }

        protected override string GetFileNamePrefix()
        {
            return STR_Name;
        }

        protected override void ImportSettings()
        {
            // Copies values from the Properties settings into this store.
            SettingsImporter.Import(this, ImageProcessing.Properties.Settings.Default);
        }

        /// <summary>
        /// Whether the E-Seek M280 image host is started, so that its images are captured.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool EnableImageCapturing
        {
            get { return (bool)this["EnableImageCapturing"]; }
            set { this["EnableImageCapturing"] = value; }
        }

        /// <summary>
        /// Whether the serial ports are searched for a new E-Seek barcode reader.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool EnableAutoSearchForEseekBarcodeReader
        {
            get { return (bool)this["EnableAutoSearchForEseekBarcodeReader"]; }
            set { this["EnableAutoSearchForEseekBarcodeReader"] = value; }
        }

        /// <summary>
        /// Whether a found E-Seek reader is no longer offered to the user.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool EnableDontAskMeAboutEseekAgain
        {
            get { return (bool)this["EnableDontAskMeAboutEseekAgain"]; }
            set { this["EnableDontAskMeAboutEseekAgain"] = value; }
        }
    }
}
