using System;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using DalviVia.Configuration;

namespace WizzForms.ComWriter
{
    /// <summary>
    /// Settings of the COM writer, which sends each processed card to a serial port instead of
    /// typing it: the port and its line settings, and the text sent (the card fields in Fields,
    /// joined by Delimiter, dates in DateFormat, ended by LineEnding). Kept in ComWriter.xml in the
    /// common settings folder (CommonApplicationData/Nautilus/WizzForms/Settings).
    /// </summary>
    public class ComWriterSettings : SettingsBase
    {
        private const string STR_Name = "ComWriter";

        private static ComWriterSettings _settingsHolder;

        /// <summary>
        /// Created on first access and shared from then on.
        /// </summary>
        public static ComWriterSettings Default
        {
            get { return _settingsHolder ?? (_settingsHolder = new ComWriterSettings()); }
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
        /// Whether processed cards go to the serial port (instead of being typed as keystrokes).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool IsComWriterEnabled
        {
            get { return (bool)this["IsComWriterEnabled"]; }
            set { this["IsComWriterEnabled"] = value; }
        }

        /// <summary>
        /// The serial port written to (COM1 on Windows, /dev/ttyS0 style names elsewhere).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "COM1", Group = STR_Name)]
        public string PortName
        {
            get { return (string)this["PortName"]; }
            set { this["PortName"] = value; }
        }

        [SettingAutoRegistration(DefaultValue = 9600, Group = STR_Name)]
        public int BaudRate
        {
            get { return (int)this["BaudRate"]; }
            set { this["BaudRate"] = value; }
        }

        [SettingAutoRegistration(DefaultValue = 8, Group = STR_Name)]
        public int DataBits
        {
            get { return (int)this["DataBits"]; }
            set { this["DataBits"] = value; }
        }

        /// <summary>
        /// A System.IO.Ports.Parity name (None, Odd, Even, Mark, Space).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "None", Group = STR_Name)]
        public string Parity
        {
            get { return (string)this["Parity"]; }
            set { this["Parity"] = value; }
        }

        /// <summary>
        /// A System.IO.Ports.StopBits name (One, OnePointFive, Two).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "One", Group = STR_Name)]
        public string StopBits
        {
            get { return (string)this["StopBits"]; }
            set { this["StopBits"] = value; }
        }

        /// <summary>
        /// The card properties sent, in order, separated by commas (names of public Card properties).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "LastName,FirstName,MiddleName,Number,Birthdate,Gender,Address,City,JurisdictionCodeAbbr,PostalCode,ExpirationDate", Group = STR_Name)]
        public string Fields
        {
            get { return (string)this["Fields"]; }
            set { this["Fields"] = value; }
        }

        /// <summary>
        /// The text between two fields; C# escapes (\t, \r, \n) are understood.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = ",", Group = STR_Name)]
        public string Delimiter
        {
            get { return (string)this["Delimiter"]; }
            set { this["Delimiter"] = value; }
        }

        /// <summary>
        /// The text after each record; C# escapes (\t, \r, \n) are understood.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "\\r\\n", Group = STR_Name)]
        public string LineEnding
        {
            get { return (string)this["LineEnding"]; }
            set { this["LineEnding"] = value; }
        }

        /// <summary>
        /// The .NET format of date fields.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "MM/dd/yyyy", Group = STR_Name)]
        public string DateFormat
        {
            get { return (string)this["DateFormat"]; }
            set { this["DateFormat"] = value; }
        }
    }
}
