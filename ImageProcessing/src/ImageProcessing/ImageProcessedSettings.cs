/*
 * Defines the image processing settings on a shared settings base, kept as one lazily created
 * instance whose file lives under the common application data folder with a fixed name prefix. It
 * declares a template file name and a flag recording whether that name has been migrated, both
 * read and written through the base indexer.
 */
using System;
using System.Configuration;
using System.IO;
using System.Reflection;
using DalviVia.Configuration;
using SettingsBase = DalviVia.Configuration.SettingsBase;
using ImageProcessing.Properties;

namespace ImageProcessing
{
    public class ImageProcessedSettings : SettingsBase
    {
        private const string STR_Name = "ImageProcessed";

        private static ImageProcessedSettings _settingsHolder;

        public static ImageProcessedSettings Default
        {
            // Created on first access and reused after that.
            get { return _settingsHolder ?? (_settingsHolder = new ImageProcessedSettings()); }
        }

        protected override AssemblyName GetCurrentAssemblyName()
        {
            return Assembly.GetExecutingAssembly().GetName();
        }

        protected override string GetDirectoryPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                @"Nautilus\WizzForms\Settings");
        }

        protected override string GetFileNamePrefix()
        {
            return STR_Name;
        }

        protected override void ImportSettings()
        {
            // Hands the generated Properties settings to SettingsImporter to fill this object.
            SettingsImporter.Import(this, ImageProcessing.Properties.Settings.Default);
        }

        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string TemplateFileName
        {
            // The indexer key matches the property name; the attribute supplies an empty string as
            // default.
            get { return (string) this["TemplateFileName"]; }
            set { this["TemplateFileName"] = value; }
        }

        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool IsTemplateFileNameMigrated
        {
            // Defaults to false through the registration attribute.
            get { return (bool) this["IsTemplateFileNameMigrated"]; }
            set { this["IsTemplateFileNameMigrated"] = value; }
        }
    }
}
