using System;
using System.IO;
using System.Linq;
using DalviVia.WF.Logging;
using WindowFinder;
using WizzForms.Services.Interfaces;

namespace WizzForms.Automation
{
    /// <summary>
    /// Profile auto mapping: before a scan is typed, makes the profile mapped to the program in
    /// front the active one. The program in front is read through WindowFinder (user32), so under
    /// Mono no mapping ever applies.
    /// </summary>
    public class AutomaticProfilePicker
    {
        private readonly IProfileMappingRepository _repository;

        public AutomaticProfilePicker()
            : this(new XmlProfileMappingRepository())
        {
        }

        public AutomaticProfilePicker(IProfileMappingRepository repository)
        {
            _repository = repository;
        }

        /// <summary>
        /// Finds the first mapping that matches the window in front and whose profile file exists,
        /// makes that profile active (ApplicationSettings.KeystrokesFileName, saved) and returns
        /// the mapping; null when none applies or the window cannot be read (logged).
        /// </summary>
        public ProfileMapping Pick()
        {
            string processName;
            string caption;
            try
            {
                IntPtr window = WindowSearch.GetForeground();
                processName = WindowSearch.GetProcessName(window);
                caption = WindowSearch.GetCaption(window);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "Cannot read the window in front", "Pick");
                return null;
            }

            ApplicationSettings settings = ApplicationSettings.Default;
            string directory = Path.Combine(settings.AppPath, settings.KeystrokesDirectory);
            foreach (ProfileMapping mapping in _repository.Load().Where(m => m.Matches(processName, caption)))
            {
                string fileName = Path.Combine(directory, mapping.ProfileName ?? string.Empty);
                if (string.IsNullOrEmpty(mapping.ProfileName) || !File.Exists(fileName))
                {
                    GlobalLogger.Instance.Warning("Auto Mapping: the profile \"" + mapping.ProfileName + "\" does not exist");
                    continue;
                }
                if (fileName != settings.KeystrokesFileName)
                {
                    settings.KeystrokesFileName = fileName;
                    settings.Save();
                }
                return mapping;
            }
            return null;
        }
    }
}
