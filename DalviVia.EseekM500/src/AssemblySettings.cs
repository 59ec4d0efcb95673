/*
 * Holds the M500 reader's settings as one shared instance. RegisterSettings declares four typed
 * values with defaults under the STR group, and the typed properties read and write them through
 * the base-class indexer by the same names. The overrides give SettingsBase the assembly name, a
 * settings folder under the common application data folder, a file-name prefix, and an import step
 * that copies from Settings.Default.
 */
using System;
using System.IO;
using System.Reflection;
using DalviVia.Configuration;
using DalviVia.EseekM500.Properties;

namespace DalviVia.EseekM500
{
    public class AssemblySettings : SettingsBase
    {
        #region Singleton

        private const string STR = "M500Reader";

        private static AssemblySettings _settingsHolder;

        #endregion

        public static AssemblySettings Default
        {
            // Created on first access and then reused, so every caller shares one set of values.
            get { return _settingsHolder ?? (_settingsHolder = new AssemblySettings()); }
        }

        protected override AssemblyName GetCurrentAssemblyName()
        {
            return Assembly.GetExecutingAssembly().GetName();
        }

        protected override string GetDirectoryPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                "Nautilus\\VeriScan\\Settings");
        }

        protected override string GetFileNamePrefix()
        {
            return "DalviVia.M500Reader";
        }

        protected override void ImportSettings()
        {
            SettingsImporter.Import(this, Settings.Default);
        }

        protected override void RegisterSettings()
        {
            // Used by SetSerialNumber as a Thread.Sleep time in milliseconds, so the default
            // pauses 2.5 seconds before the version is read.
            AddSetting("InitDelay", typeof(int), STR, 2500);
            AddSetting("EnableIrEnhance", typeof(bool), STR, true);
            AddSetting("EnableUvEnhance", typeof(bool), STR, true);
            AddSetting("EnableLog", typeof(bool), STR, false);
        }

        #region Public Properties

        public int InitDelay
        {
            // The cast expects the stored value to be an int; a value of any other type throws
            // InvalidCastException here.
            get { return (int) this["InitDelay"]; }
            set { this["InitDelay"] = value; }
        }

        public bool EnableIrEnhance
        {
            get { return (bool) this["EnableIrEnhance"]; }
            set { this["EnableIrEnhance"] = value; }
        }

        public bool EnableUvEnhance
        {
            get { return (bool) this["EnableUvEnhance"]; }
            set { this["EnableUvEnhance"] = value; }
        }

        public bool EnableLog
        {
            get { return (bool) this["EnableLog"]; }
            set { this["EnableLog"] = value; }
        }

        #endregion
    }
}
