/*
 * Loads and saves the document collector's settings through the SettingsBase base class. One
 * lazily created instance is reached through Default. The overrides supply the assembly name,
 * storage folder and file-name prefix, and RegisterSettings declares the two string settings with
 * their defaults. The typed properties read and write those settings through the base indexer
 * using the same key strings as RegisterSettings, so a renamed key must change in both places.
 */
using DalviVia.Configuration;
using System;
using System.IO;
using System.Reflection;

namespace DalviVia.DocumentCollector
{
    public class AssemblySettings : SettingsBase
    {
        #region members

        private const string Name = "DocumentCollectorSettings";
        private static AssemblySettings _applicationSettingsHolder;

        #endregion

        #region properties

        public static AssemblySettings Default
        {
            get
            {
                // Created on first access and reused after that.
                return _applicationSettingsHolder ?? (_applicationSettingsHolder = new AssemblySettings());
            }
        }

        #endregion

        #region methods

        protected override AssemblyName GetCurrentAssemblyName()
        {
            return Assembly.GetExecutingAssembly().GetName();
        }

        protected override string GetDirectoryPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Nautilus\VeriScan\Settings");
        }

        protected override string GetFileNamePrefix()
        {
            return "DalviVia.DocumentCollector";
        }

        protected override void ImportSettings()
        {

        }

        protected override void OnInitialized()
        {

        }

        protected override void RegisterCustomTypesMaterializers()
        {

        }

        protected override void RegisterSettings()
        {
            // Default value for PathForCollectedIds: a folder under the machine-wide application
            // data folder, beside the folder that stores the settings themselves.
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), @"Nautilus\VeriScan\Samples");
            AddSetting("PathForCollectedIds", typeof(string), Name, path);
            AddSetting("CollectionServiceUrl", typeof(string), Name, "https://collector.example/api/UtilityLog");
        }

        public string PathForCollectedIds
        {
            get { return (string)this["PathForCollectedIds"]; }
            set
            {
                // Writes only when the value differs, so assigning the current value leaves the
                // stored setting untouched.
                if ((string)this["PathForCollectedIds"] != value)
                {
                    this["PathForCollectedIds"] = value;
                }
            }
        }

        /// <summary>
        /// Address that CloudService posts the packages to.
        /// </summary>
        public string CollectionServiceUrl
        {
            get { return (string)this["CollectionServiceUrl"]; }
            set { this["CollectionServiceUrl"] = value; }
        }

        #endregion
    }
}
