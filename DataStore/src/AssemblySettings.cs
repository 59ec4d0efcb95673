using System;
using System.IO;
using System.Reflection;
using DalviVia.Configuration;

namespace DataStore
{
    /// <summary>
    /// Settings of the data store: the SQL Server Express data source and database, the key that
    /// encrypts personal fields before storage, and the scan log's column delimiter and headers.
    /// Kept in DataStore.xml in the common settings folder
    /// (CommonApplicationData/Nautilus/WizzForms/Settings).
    /// </summary>
    public class AssemblySettings : SettingsBase
    {
        private const string STR_Name = "DataStore";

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
            return STR_Name;
        }

        /// <summary>
        /// Nothing older to import.
        /// </summary>
        protected override void ImportSettings()
        {
        }

        /// <summary>
        /// The folder of the settings file, where the custom log template is kept too.
        /// </summary>
        public string SettingsDirectory
        {
            get { return GetDirectoryPath(); }
        }

        /// <summary>
        /// The scan log's column delimiter, an EDelimeter value (0 comma, 1 tab).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 0, Group = STR_Name)]
        public int CsvColumnDelimeneter
        {
            get { return (int)this["CsvColumnDelimeneter"]; }
            set { this["CsvColumnDelimeneter"] = value; }
        }

        /// <summary>
        /// Whether a new CSV or text log starts with a line of column names.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool IncludeColumnHeaders
        {
            get { return (bool)this["IncludeColumnHeaders"]; }
            set { this["IncludeColumnHeaders"] = value; }
        }

        /// <summary>
        /// The SQL Server instance of the access log (server\instance).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = @"127.0.0.1\SQLEXPRESS", Group = STR_Name)]
        public string DataSource
        {
            get { return (string)this["DataSource"]; }
            set { this["DataSource"] = value; }
        }

        /// <summary>
        /// The database of the access log on that server; PrepareDatabase creates it when missing.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "WizzForms", Group = STR_Name)]
        public string DatabaseName
        {
            get { return (string)this["DatabaseName"]; }
            set { this["DatabaseName"] = value; }
        }

        /// <summary>
        /// The key of this installation that encrypts the personal fields (base64 of 32 random
        /// bytes); empty until the first encryption makes one and saves it.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string EncryptionKey
        {
            get { return (string)this["EncryptionKey"]; }
            set { this["EncryptionKey"] = value; }
        }
    }
}
