using System;
using System.IO;
using System.Reflection;
using DalviVia.Configuration;

namespace DalviVia.ValidationServices
{
    /// <summary>
    /// The settings of the validation windows, kept in DalviVia.ValidationServices.xml in the
    /// common settings folder (CommonApplicationData/Nautilus/WizzForms/Settings).
    /// </summary>
    public class ValidationServicesAssemblySettings : SettingsBase
    {
        private const string STR_Name = "ValidationServices";

        private static ValidationServicesAssemblySettings _settingsHolder;

        /// <summary>
        /// Created on first access and shared from then on.
        /// </summary>
        public static ValidationServicesAssemblySettings Default
        {
            get { return _settingsHolder ?? (_settingsHolder = new ValidationServicesAssemblySettings()); }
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
            return "DalviVia.ValidationServices";
        }

        /// <summary>
        /// Nothing older to import.
        /// </summary>
        protected override void ImportSettings()
        {
        }

        /// <summary>
        /// The height of the details window, as it was when last closed.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 600, Group = STR_Name)]
        public int ValidationDetailsHeight
        {
            get { return (int)this["ValidationDetailsHeight"]; }
            set { this["ValidationDetailsHeight"] = value; }
        }

        /// <summary>
        /// The width of the details window, as it was when last closed.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 900, Group = STR_Name)]
        public int ValidationDetailsWidth
        {
            get { return (int)this["ValidationDetailsWidth"]; }
            set { this["ValidationDetailsWidth"] = value; }
        }

        /// <summary>
        /// Whether the details window stays above other windows.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool TopmostValidationDetailsV
        {
            get { return (bool)this["TopmostValidationDetailsV"]; }
            set { this["TopmostValidationDetailsV"] = value; }
        }

        /// <summary>
        /// Whether the details window opens by itself when a scan fails.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool AutoShowDetailsForFailed
        {
            get { return (bool)this["AutoShowDetailsForFailed"]; }
            set { this["AutoShowDetailsForFailed"] = value; }
        }
    }
}
