using System;
using System.IO;
using System.Reflection;
using DalviVia.Configuration;

namespace DalviVia.Screening
{
    /// <summary>
    /// The screening settings, kept in DalviVia.Screening.xml in the common settings folder
    /// (CommonApplicationData/Nautilus/WizzForms/Settings). Screening runs only when both the
    /// services and the token are set.
    /// </summary>
    public class AssemblySettings : SettingsBase
    {
        private const string STR_Name = "Screening";

        private static AssemblySettings _settingsHolder;

        /// <summary>
        /// Created on first access and shared from then on.
        /// </summary>
        public static AssemblySettings Default
        {
            get { return _settingsHolder ?? (_settingsHolder = new AssemblySettings()); }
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
            return "DalviVia.Screening";
        }

        /// <summary>
        /// Nothing older to import.
        /// </summary>
        protected override void ImportSettings()
        {
        }

        /// <summary>
        /// The ids of the chosen screening services (as the customer services call lists them),
        /// separated by commas. Empty means no screening.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string Services
        {
            get { return (string)this["Services"]; }
            set { this["Services"] = value; }
        }

        /// <summary>
        /// The customer's token (a GUID) that every screening call sends. Empty means no screening.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string OffendersCheckToken
        {
            get { return (string)this["OffendersCheckToken"]; }
            set { this["OffendersCheckToken"] = value; }
        }

        /// <summary>
        /// The screening service's address, ending with "/" (the calls add "api/...").
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "https://screening.service.example/", Group = STR_Name)]
        public string ScreeningServiceUrl
        {
            get { return (string)this["ScreeningServiceUrl"]; }
            set { this["ScreeningServiceUrl"] = value; }
        }
    }
}
