/*
 * Holds the work item's persisted user settings as typed properties over the string-keyed store of
 * the shared settings base class. Each key matches its property name and is registered with a
 * default under one group name. A single instance is created lazily and reached through Default.
 * The overrides tell the base class where the settings file lives, what its file name starts with,
 * how older values are imported, and how printer and page settings are converted to and from JSON.
 * Two composite properties each pack serial port options into five stored values and rebuild them
 * by parsing enum names.
 */
using SELVARIA.Shared;
using DalviVia.Configuration;
using DalviVia.Configuration.Materializers;
using System;
using System.Configuration;
using SettingsBase = DalviVia.Configuration.SettingsBase;
using System.Drawing.Printing;
using System.IO;
using System.IO.Ports;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;

namespace SELVARIA.MainWorkItemBase
{
    /// <summary>
    /// Application settings class
    /// </summary>
    public class MainWorkItemBaseSettings : SettingsBase
    {
        #region Constants
        /// <summary>
        /// Serves both as the registration group of every setting and as the settings file name
        /// prefix, so changing it changes both at once.
        /// </summary>
        private const string STR_Name = "MainWorkItemBase";
        #endregion

        #region Static fields

        /// <summary>
        /// Cached after the first read of Default. Nothing else in this class assigns it.
        /// </summary>
        private static MainWorkItemBaseSettings _settingsHolder;

        #endregion

        #region Static properties
        /// <summary>
        /// The instance.
        /// </summary>
        public static MainWorkItemBaseSettings Default
        {
            get
            {
                // Returns the cached instance, or else creates one, stores it and returns it.
                return _settingsHolder ?? (_settingsHolder = new MainWorkItemBaseSettings());
            }
        }
        
        #endregion

        #region Settings

        /// <summary>
        /// Index of device settings selected by user.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 0, Group = STR_Name)]
        public int DeviceSelectedIndex
        {
            get
            {
                // Unboxing cast on the stored object. It throws if the stored value is not a boxed
                // int, and the same holds for every other int setting below.
                return (int)this["DeviceSelectedIndex"];
            }
            set
            {
                this["DeviceSelectedIndex"] = value;
            }
        }

        /// <summary>
        /// Plain text with an empty default.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string ReadingDevice
        {
            get
            {
                return (string)this["ReadingDevice"];
            }
            set
            {
                this["ReadingDevice"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = 5, Group = STR_Name)]
        public int DelayReady
        {
            get
            {
                return (int)this["DelayReady"];
            }
            set
            {
                this["DelayReady"] = value;
            }
        }

        /// <summary>
        /// The parsing-error handler of the work item base does not read this setting; it checks
        /// ExternalConfig.SaveUnrecognizedCard instead.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool SaveUnrecognized
        {
            get
            {
                return (bool)this["SaveUnrecognized"];
            }
            set
            {
                this["SaveUnrecognized"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool HideDebug
        {
            get
            {
                return (bool)this["HideDebug"];
            }
            set
            {
                this["HideDebug"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool RawLog
        {
            get
            {
                return (bool)this["RawLog"];
            }
            set
            {
                this["RawLog"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool AutoSaveComments
        {
            get
            {
                return (bool)this["AutoSaveComments"];
            }
            set
            {
                this["AutoSaveComments"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool AlwaysOnTop
        {
            get
            {
                return (bool)this["AlwaysOnTop"];
            }
            set
            {
                this["AlwaysOnTop"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool Comments
        {
            get
            {
                return (bool)this["Comments"];
            }
            set
            {
                this["Comments"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool ShowSplashScreen
        {
            get
            {
                return (bool)this["ShowSplashScreen"];
            }
            set
            {
                this["ShowSplashScreen"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool Sounds
        {
            get
            {
                return (bool)this["Sounds"];
            }
            set
            {
                this["Sounds"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool WriteToLog
        {
            get
            {
                return (bool)this["WriteToLog"];
            }
            set
            {
                this["WriteToLog"] = value;
            }
        }

        /// <summary>
        /// A bare folder name by default. This class does not combine it with any base path.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "Raw Files", Group = STR_Name)]
        public string RawFiles
        {
            get
            {
                return (string)this["RawFiles"];
            }
            set
            {
                this["RawFiles"] = value;
            }
        }

        /// <summary>
        /// Also a bare folder name by default, not combined with a base path here.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "Unrecognized", Group = STR_Name)]
        public string UnrecognizedFiles
        {
            get
            {
                return (string)this["UnrecognizedFiles"];
            }
            set
            {
                this["UnrecognizedFiles"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool ShowAge
        {
            get
            {
                return (bool)this["ShowAge"];
            }
            set
            {
                this["ShowAge"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool CompactView
        {
            get
            {
                return (bool)this["CompactView"];
            }
            set
            {
                this["CompactView"] = value;
            }
        }

        /// <summary>
        /// Defaults to 21 and is stored separately from ShowAge, which defaults to false.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 21, Group = STR_Name)]
        public int ThresholdAge
        {
            get
            {
                return (int)this["ThresholdAge"];
            }
            set
            {
                this["ThresholdAge"] = value;
            }
        }

        /// <summary>
        /// Defaults to true, so a fresh settings store reports true until false is stored.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool UpgradeRequired
        {
            get
            {
                return (bool)this["UpgradeRequired"];
            }
            set
            {
                this["UpgradeRequired"] = value;
            }
        }

        /// <summary>
        /// No DefaultValue is given. The value is read and written as JSON through the materializer
        /// added in RegisterCustomTypesMaterializers.
        /// </summary>
        [SettingAutoRegistration(Group = STR_Name)]
        public PrinterSettings PrinterSettings
        {
            get
            {
                return (PrinterSettings)this["PrinterSettings"];
            }
            set
            {
                this["PrinterSettings"] = value;
            }
        }

        [SettingAutoRegistration(Group = STR_Name)]
        public PageSettings PageSettings
        {
            get
            {
                return (PageSettings)this["PageSettings"];
            }
            set
            {
                this["PageSettings"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool PrintUponScan
        {
            get
            {
                return (bool)this["PrintUponScan"];
            }
            set
            {
                this["PrintUponScan"] = value;
            }
        }

        /// <summary>
        /// The defaults 9600 baud, 8 data bits, parity "None", stop bits "One" and handshake "None"
        /// are stored as five separate values that COMPort combines.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 9600, Group = STR_Name)]
        public int COMPortBaudRate
        {
            get
            {
                return (int)this["COMPortBaudRate"];
            }
            set
            {
                this["COMPortBaudRate"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = 8, Group = STR_Name)]
        public int COMPortDataBits
        {
            get
            {
                return (int)this["COMPortDataBits"];
            }
            set
            {
                this["COMPortDataBits"] = value;
            }
        }

        /// <summary>
        /// Stored as an enum member name such as "None". The COMPort getter parses it back to
        /// Parity, so a name that is not a Parity member makes that getter throw.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "None", Group = STR_Name)]
        public string COMPortParity
        {
            get
            {
                return (string)this["COMPortParity"];
            }
            set
            {
                this["COMPortParity"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = "One", Group = STR_Name)]
        public string COMPortStopBits
        {
            get
            {
                return (string)this["COMPortStopBits"];
            }
            set
            {
                this["COMPortStopBits"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = "None", Group = STR_Name)]
        public string COMPortHandshake
        {
            get
            {
                return (string)this["COMPortHandshake"];
            }
            set
            {
                this["COMPortHandshake"] = value;
            }
        }

        /// <summary>
        /// Barcode port values mirror the COM port ones, use the same defaults and are combined by
        /// BarcodePort.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string BarcodeDevice
        {
            get
            {
                return (string)this["BarcodeDevice"];
            }
            set
            {
                this["BarcodeDevice"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = 9600, Group = STR_Name)]
        public int BarcodePortBaudRate
        {
            get
            {
                return (int)this["BarcodePortBaudRate"];
            }
            set
            {
                this["BarcodePortBaudRate"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = 8, Group = STR_Name)]
        public int BarcodePortDataBits
        {
            get
            {
                return (int)this["BarcodePortDataBits"];
            }
            set
            {
                this["BarcodePortDataBits"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = "None", Group = STR_Name)]
        public string BarcodePortParity
        {
            get
            {
                return (string)this["BarcodePortParity"];
            }
            set
            {
                this["BarcodePortParity"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = "One", Group = STR_Name)]
        public string BarcodePortStopBits
        {
            get
            {
                return (string)this["BarcodePortStopBits"];
            }
            set
            {
                this["BarcodePortStopBits"] = value;
            }
        }

        [SettingAutoRegistration(DefaultValue = "None", Group = STR_Name)]
        public string BarcodePortHandshake
        {
            get
            {
                return (string)this["BarcodePortHandshake"];
            }
            set
            {
                this["BarcodePortHandshake"] = value;
            }
        }
        
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool RunOnStartup
        {
            get
            {
                return (bool)this["RunOnStartup"];
            }
            set
            {
                this["RunOnStartup"] = value;
            }
        }

        /// <summary>
        /// Builds a new SerialPortSettings on every read, so changing the returned object leaves
        /// the stored values as they are. Assigning it back is what persists a change.
        /// </summary>
        public SerialPortSettings COMPort
        {
            get
            {
                // Enum.Parse is case-sensitive here, so "none" would not parse to Parity.None.
                var parity = (Parity) Enum.Parse(typeof (Parity), COMPortParity);
                var stopBits = (StopBits) Enum.Parse(typeof (StopBits), COMPortStopBits);
                var handShake = (Handshake) Enum.Parse(typeof (Handshake), COMPortHandshake);
                var comPort = new SerialPortSettings(COMPortBaudRate, COMPortDataBits, parity, stopBits, handShake);
                return comPort;
            }
            set
            {
                // A null assignment is ignored, and all five stored values stay as they were.
                if (value == null) return;
                COMPortBaudRate = value.BaudRate;
                COMPortDataBits = value.DataBits;
                // Enum values are stored by name, so StopBits.Two becomes "Two", which the getter
                // parses back.
                COMPortParity = value.Parity.ToString();
                COMPortStopBits = value.StopBits.ToString();
                COMPortHandshake = value.Handshake.ToString();
            }
        }

        /// <summary>
        /// Works the same way as COMPort, but over the Barcode values.
        /// </summary>
        public SerialPortSettings BarcodePort
        {
            get
            {
                var parity = (Parity)Enum.Parse(typeof(Parity), BarcodePortParity);
                var stopBits = (StopBits)Enum.Parse(typeof(StopBits), BarcodePortStopBits);
                var handShake = (Handshake)Enum.Parse(typeof(Handshake), BarcodePortHandshake);
                var comPort = new SerialPortSettings(BarcodePortBaudRate, BarcodePortDataBits, parity, stopBits, handShake);
                return comPort;
            }
            set
            {
                if (value == null) return;
                BarcodePortBaudRate = value.BaudRate;
                BarcodePortDataBits = value.DataBits;
                BarcodePortParity = value.Parity.ToString();
                BarcodePortStopBits = value.StopBits.ToString();
                BarcodePortHandshake = value.Handshake.ToString();
            }
        }

        #endregion

        /// <summary>
        /// Unlike the settings above, it has no registration attribute and does not go through the
        /// indexer.
        /// </summary>
        public Guid CustomizationMode { get; set; }
        #region Overrides of SettingsBase

        protected override AssemblyName GetCurrentAssemblyName()
        {
            // Gives the base class the name of the assembly that contains this class.
            return Assembly.GetExecutingAssembly().GetName();
        }

        protected override string GetDirectoryPath()
        {
            // Settings live in a fixed subfolder of the machine-wide CommonApplicationData folder,
            // usually C:\ProgramData on Windows, which all users share.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                @"Nautilus\WizzForms\Settings");
        }

        protected override string GetFileNamePrefix()
        {
            return STR_Name;
        }

        protected override void ImportSettings()
        {
            // Hands this instance and Settings.Default to SettingsImporter.
            SettingsImporter.Import(this, Settings.Default);
        }

        protected override void RegisterCustomTypesMaterializers()
        {
            // Base materializers are registered first. Printer and page settings then get JSON
            // materializers so these two types can be stored.
            base.RegisterCustomTypesMaterializers();
            AddTypeMaterializer(new JsonCustomtTypeMaterializer(typeof(PrinterSettings)));
            AddTypeMaterializer(new JsonCustomtTypeMaterializer(typeof(PageSettings)));
        }

        #endregion
    }
}
