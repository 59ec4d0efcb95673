using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DalviVia.WF.Common.FileSystem;
using DalviVia.WF.Logging;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// The profile files (*.xml) in the keystrokes folder (AppPath\KeystrokesDirectory), watched
    /// for files added, removed or renamed, so that the Profiles menu and the profile choice follow
    /// the folder.
    /// </summary>
    public sealed class ProfilesWatcher : IDisposable
    {
        private static readonly object Sync = new object();
        private static ProfilesWatcher _instance;

        private readonly string _directory;
        private FileSystemWatcher _watcher;

        private ProfilesWatcher(string directory)
        {
            _directory = directory;
            try
            {
                if (!Directory.Exists(_directory))
                {
                    DirectryCreator.CreateDirWithPermissions(_directory);
                }

                _watcher = new FileSystemWatcher(_directory, "*.xml");
                _watcher.Created += OnFolderChanged;
                _watcher.Deleted += OnFolderChanged;
                _watcher.Renamed += OnFolderChanged;
                _watcher.EnableRaisingEvents = true;
            }
            catch (Exception ex)
            {
                // Without a folder to watch the list is still read on demand.
                GlobalLogger.Instance.Exception(ex, "Cannot watch the profiles folder " + _directory, "ProfilesWatcher");
            }
        }

        /// <summary>
        /// The watcher of the keystrokes folder of ApplicationSettings.Default, created on first use.
        /// </summary>
        public static ProfilesWatcher Instance
        {
            get
            {
                lock (Sync)
                {
                    if (_instance == null)
                    {
                        ApplicationSettings settings = ApplicationSettings.Default;
                        _instance = new ProfilesWatcher(Path.Combine(settings.AppPath, settings.KeystrokesDirectory));
                    }
                    return _instance;
                }
            }
        }

        /// <summary>
        /// Raised when a profile file appears, goes or is renamed; on a thread of the file watcher.
        /// </summary>
        public event EventHandler ProfilesChanged;

        /// <summary>
        /// The full paths of the profile files, by name.
        /// </summary>
        public IEnumerable<string> Profiles
        {
            get
            {
                if (!Directory.Exists(_directory))
                {
                    return new string[0];
                }
                return Directory.GetFiles(_directory, "*.xml")
                    .OrderBy(f => Path.GetFileName(f), StringComparer.OrdinalIgnoreCase)
                    .ToList();
            }
        }

        public void Dispose()
        {
            if (_watcher != null)
            {
                _watcher.Dispose();
                _watcher = null;
            }
        }

        private void OnFolderChanged(object sender, FileSystemEventArgs e)
        {
            ProfilesChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
