using System;
using System.IO;
using System.Reflection;
using DalviVia.Configuration;

namespace DalviVia.Utils
{
    /// <summary>
    /// Settings shared by the parts: ID validation, image file names, the face detector and the
    /// internet check. Kept in Utils.xml in the common settings folder
    /// (CommonApplicationData/Nautilus/WizzForms/Settings).
    /// </summary>
    public class AssemblyUtilsSettings : SettingsBase
    {
        /// <summary>
        /// Used both as the settings file prefix and as the group name.
        /// </summary>
        private const string STR_Name = "Utils";

        private static AssemblyUtilsSettings _settingsHolder;

        /// <summary>
        /// Created on first access and shared from then on.
        /// </summary>
        public static AssemblyUtilsSettings Default
        {
            get { return _settingsHolder ?? (_settingsHolder = new AssemblyUtilsSettings()); }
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
        /// Nothing older to import; the template name is moved here from ImageProcessedSettings by
        /// the main program (WizzForms.Utils.MigrateImageSettings).
        /// </summary>
        protected override void ImportSettings()
        {
        }

        /// <summary>
        /// Whether scans are sent to the ID validation services.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool EnableIdValidation
        {
            get { return (bool)this["EnableIdValidation"]; }
            set { this["EnableIdValidation"] = value; }
        }

        /// <summary>
        /// The normal file-name template, built from the tokens FirstName, LastName, Number,
        /// NameStation, ScanCount, Time, TimeAMPM, StartWithImageType and EndWithImageType with any
        /// text between them (see FileNameTempate). Empty means "LastName_FirstName_Number_Time".
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string TemplateFileName
        {
            get { return (string)this["TemplateFileName"]; }
            set { this["TemplateFileName"] = value; }
        }

        /// <summary>
        /// Whether images are named by CustomFileNameFormat (FileNameFormatter) instead of the
        /// normal template.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = false, Group = STR_Name)]
        public bool EnableCustomFileFormat
        {
            get { return (bool)this["EnableCustomFileFormat"]; }
            set { this["EnableCustomFileFormat"] = value; }
        }

        /// <summary>
        /// The custom file-name format, with the same tokens as TemplateFileName. Empty means the
        /// default template.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "", Group = STR_Name)]
        public string CustomFileNameFormat
        {
            get { return (string)this["CustomFileNameFormat"]; }
            set { this["CustomFileNameFormat"] = value; }
        }

        /// <summary>
        /// Scans handled while the custom file format was on; the ScanCount token of a file name.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 0, Group = STR_Name)]
        public int ScanCount
        {
            get { return (int)this["ScanCount"]; }
            set { this["ScanCount"] = value; }
        }

        /// <summary>
        /// The lowest score a face must beat to be taken by the face detector.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 0.5f, Group = STR_Name)]
        public float FaceDetectorScore
        {
            get { return (float)this["FaceDetectorScore"]; }
            set { this["FaceDetectorScore"] = value; }
        }

        /// <summary>
        /// Whether FaceDetector3.exe is used instead of FaceDetector.exe; turned off after an error
        /// of the detector.
        /// </summary>
        [SettingAutoRegistration(DefaultValue = true, Group = STR_Name)]
        public bool UseFaceDetector3
        {
            get { return (bool)this["UseFaceDetector3"]; }
            set { this["UseFaceDetector3"] = value; }
        }

        /// <summary>
        /// Seconds to wait for the face detector (the caller keeps it within 1 to 60).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = 5, Group = STR_Name)]
        public int FaceDetectionTimeout
        {
            get { return (int)this["FaceDetectionTimeout"]; }
            set { this["FaceDetectionTimeout"] = value; }
        }

        /// <summary>
        /// The address InternetChecker connects to, as "host:port" (port 80 when left out) or as a
        /// URL ("https://host" gives port 443).
        /// </summary>
        [SettingAutoRegistration(DefaultValue = "www.google.com:80", Group = STR_Name)]
        public string InternetCheckAddress
        {
            get { return (string)this["InternetCheckAddress"]; }
            set { this["InternetCheckAddress"] = value; }
        }
    }
}
