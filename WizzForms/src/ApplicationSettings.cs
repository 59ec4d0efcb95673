using System;
using System.IO;
using System.Reflection;
using CustomHotkey;
using DalviVia.Configuration;
using WizzForms.AppSettings;

namespace WizzForms
{
    /// <summary>
    /// The main program's own settings: the keystroke profiles (folder and active file), the
    /// profile choice per scan or by automatic mapping, the pass-through of short scans, the age
    /// check, security, balloon tips and the custom hotkeys. Kept in WizzForms.xml in the common
    /// settings folder (CommonApplicationData/Nautilus/WizzForms/Settings).
    /// </summary>
    public class ApplicationSettings : SettingsBase
    {
        /// <summary>
        /// Used both as the settings file prefix and as the group name.
        /// </summary>
        private const string STR_Name = "WizzForms";

        private static ApplicationSettings _settingsHolder;

        /// <summary>
        /// Created on first access and shared from then on.
        /// </summary>
        public static ApplicationSettings Default
        {
            get { return _settingsHolder ?? (_settingsHolder = new ApplicationSettings()); }
        }

        /// <summary>
        /// The program's data folder, shared by all users of the machine
        /// (CommonApplicationData/Nautilus/WizzForms): the keystroke profiles, the trial file, the
        /// raw scan log and the profile mappings are kept under it.
        /// </summary>
        public string AppPath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Nautilus", "WizzForms");
            }
        }

        /// <summary>
        /// The folder of the keystroke profiles, relative to AppPath.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "Keystrokes", Group = STR_Name)]
        public string KeystrokesDirectory
        {
            get { return (string)this["KeystrokesDirectory"]; }
            set { this["KeystrokesDirectory"] = value; }
        }

        /// <summary>
        /// The full path of the active keystroke profile; empty until the program sets the default
        /// (AppPath\KeystrokesDirectory\default.xml).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string KeystrokesFileName
        {
            get { return (string)this["KeystrokesFileName"]; }
            set { this["KeystrokesFileName"] = value; }
        }

        /// <summary>
        /// Whether a card under the threshold age (MainWorkItemBaseSettings.ThresholdAge) stops the
        /// output and shows the age violation.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool VerifyValidAge
        {
            get { return (bool)this["VerifyValidAge"]; }
            set { this["VerifyValidAge"] = value; }
        }

        /// <summary>
        /// Whether the user chooses the profile for every scan (SelectProfileForm); excludes
        /// ProfileAutoSelector.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool SelectProfileForScan
        {
            get { return (bool)this["SelectProfileForScan"]; }
            set { this["SelectProfileForScan"] = value; }
        }

        /// <summary>
        /// Whether the profile is chosen for every scan from the program in front (profile
        /// mappings); excludes SelectProfileForScan.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool ProfileAutoSelector
        {
            get { return (bool)this["ProfileAutoSelector"]; }
            set { this["ProfileAutoSelector"] = value; }
        }

        /// <summary>
        /// Whether the settings menu items are locked behind the password.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool EnableSecurity
        {
            get { return (bool)this["EnableSecurity"]; }
            set { this["EnableSecurity"] = value; }
        }

        /// <summary>
        /// The SHA-256 hash (hex) of the password that unlocks the settings menu items; empty while
        /// no password is set.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string SecurityPassword
        {
            get { return (string)this["SecurityPassword"]; }
            set { this["SecurityPassword"] = value; }
        }

        /// <summary>
        /// Where "Check for new version" reads the latest version number (a text file holding it).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "http://127.0.0.1/WizzForms/version.txt", Group = STR_Name)]
        public string UpdateCheckUrl
        {
            get { return (string)this["UpdateCheckUrl"]; }
            set { this["UpdateCheckUrl"] = value; }
        }

        /// <summary>
        /// Whether balloon tips are shown ("Hide balloon tips" is its negation).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool EnableBubbles
        {
            get { return (bool)this["EnableBubbles"]; }
            set { this["EnableBubbles"] = value; }
        }

        /// <summary>
        /// Raw scans of at most this many characters are passed through as they are (typed or
        /// written to the COM port) instead of the profile; 0 passes none through this way.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 0, Group = STR_Name)]
        public int PassThroughScanMinimumTextLength
        {
            get { return (int)this["PassThroughScanMinimumTextLength"]; }
            set { this["PassThroughScanMinimumTextLength"] = value; }
        }

        /// <summary>
        /// The user's own key combinations offered with the special keys; null until first used
        /// (the keystroke catalogue then sets an empty list).
        /// </summary>
        [SettingAutoRegistration(Group = STR_Name)]
        public HotkeyList CustomHotkeys
        {
            get { return (HotkeyList)this["CustomHotkeys"]; }
            set { this["CustomHotkeys"] = value; }
        }

        protected override AssemblyName GetCurrentAssemblyName()
        {
            return Assembly.GetExecutingAssembly().GetName();
        }

        protected override string GetDirectoryPath()
        {
            return Path.Combine(AppPath, "Settings");
        }

        protected override string GetFileNamePrefix()
        {
            return STR_Name;
        }

        /// <summary>
        /// Nothing older to import: unstored keys keep their defaults.
        /// </summary>
        protected override void ImportSettings()
        {
        }

        /// <summary>
        /// The custom hotkeys are kept as XML (see HotkeyListMaterializer).
        /// </summary>
        protected override void RegisterCustomTypesMaterializers()
        {
            base.RegisterCustomTypesMaterializers();
            AddTypeMaterializer(new HotkeyListMaterializer());
        }
    }
}
