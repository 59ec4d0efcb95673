/*
 * Sets up keystroke sending when the work item starts. It fixes the profile file setting,
 * registers the keystroke repository and the send service, and keeps the profiles context menu
 * matched to the profile files on disk. Each menu rebuild, whether triggered at startup, by a
 * profile file change or by a settings change, is posted through the synchronization context
 * captured at startup. Event-broker handlers open folder pickers that save the image, face and
 * signature paths into AssemblySettings, and show the settings and pass-through scan forms one at
 * a time. The scan handler opens the acquisition dialog and hands it the DataLoaded event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using SELVARIA.UICommands;
using System.IO;
using Microsoft.Practices.CompositeUI.SmartParts;
using DalviVia.Configuration.WizzForms;
using DalviVia.Utils;
using DalviVia.UI.Utils;
using System.Runtime.InteropServices;
using DalviVia.TechTrex;
using System.Threading;
using WizzForms.Commands;
using System.ComponentModel;

namespace WizzForms.SendKeys
{
    internal class SendKeysWorkItem : Microsoft.Practices.CompositeUI.WorkItem
    {
        #region Fields

        /// <summary>
        /// This is set in CreateMenu, and it must be set before any menu update is requested,
        /// because every update is posted through it.
        /// </summary>
        private SynchronizationContext _syncContext;

        /// <summary>
        /// Each form field is non-null only while its form is open; the closing handlers reset it
        /// so that the next request creates a new form.
        /// </summary>
        private SendKeysSettingsForm _settingsForm;
        private PassThroughRawScanSettingsForm _passThroughScansForm;

        #endregion

        #region Event's frontend interface

        /// <summary>
        /// Scan passes this event's current delegate to AcquireDialog, which gives the dialog the
        /// subscribers as they stand at that moment.
        /// </summary>
        [EventPublication("event://DataLoaded")]
        public event EventHandler<DataEventArgs<string>> DataLoaded = null;

        #endregion

        #region Event Handlers

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hwnd, int id);

        /// <summary>
        /// Scan uses these two calls to record which window was in front before the acquisition
        /// dialog opens.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        #endregion

        #region WorkItem overrides

        protected override void OnRunStarted()
        {
            // The order matters: CheckDirectoryStructure fixes KeystrokesFileName before
            // CreateMenu compares the profile paths against it.
            base.OnRunStarted();

            // check that work directory and config from specified file exists
            CheckDirectoryStructure();

            // add a new services
            AddServices();

            // creates the item of the main menu
            CreateMenu();
        }

        #endregion

        #region Methods

        private void CreateMenu()
        {
            // This context must be captured before the first UpdateProfileMenuItems call and
            // before subscribing to ProfilesChanged, because both paths post through it.
            // AsyncOperationManager returns the current thread's context, or a default one if none
            // is set.
            _syncContext = AsyncOperationManager.SynchronizationContext;

            // updated a list of the profiles in the toolstrip menu
            UpdateProfileMenuItems();

            // subscribe on event of the changing of files with profiles
            ProfilesWatcher.Instance.ProfilesChanged += OnProfilesChanged;
        }

        private void OnProfilesChanged(object sender, EventArgs e)
        {
            UpdateProfileMenuItems();
        }

        private void UpdateProfileMenuItems()
        {
            // Posting instead of calling directly makes the rebuild run on the captured context,
            // whichever thread raised ProfilesChanged or the settings event. The rebuild also runs
            // asynchronously, after the caller returns.
            _syncContext.Post(UpdateProfileMenuItems, null);
        }

        private void UpdateProfileMenuItems(object state)
        {
            UIExtensionSite site = RootWorkItem.UIExtensionSites["ProfilesContextMenuItem"];
            // The site is cleared and rebuilt from scratch on each call, so profiles that were
            // removed disappear from the menu.
            site.Clear();

            IEnumerable<string> profiles = ProfilesWatcher.Instance.Profiles;

            List<UICommand> items = new List<UICommand>();
            foreach (string s in profiles)
            {
                string name = Path.GetFileName(s);
                ProfileCommand item = new ProfileCommand(this, items, name);
                // The full path is compared while only the file name is shown. For example, a
                // profile stored as Keys\default.xml is labelled default.xml and is checked only
                // if KeystrokesFileName holds exactly the same path string; the comparison is
                // ordinal and case-sensitive.
                item.Checked = (s == _settings.KeystrokesFileName);
                items.Add(item);

                // adds element as a command in the UICommand component
                site.Add(ToolStripMenuItemEx.CreateMenu(item));
            }
        }

        // sets the default profile file name when the configured file is missing
        private void CheckDirectoryStructure()
        {
            ApplicationSettings s = ApplicationSettings.Default;
            // Only the file name setting changes here; the directory itself is neither created nor
            // checked.
            string directory = Path.Combine(s.AppPath, s.KeystrokesDirectory);
            string fileName = _settings.KeystrokesFileName;

            // set name to the file with a default profile
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                // For example, an empty or stale setting becomes AppPath combined with
                // KeystrokesDirectory and default.xml, and is saved at once, even when that
                // default file does not exist either.
                fileName = Path.Combine(directory, "default.xml");
                _settings.KeystrokesFileName = fileName;
                _settings.Save(true);
            }
        }

        private void AddServices()
        {
            XmlKeystrokeRepository rep = new XmlKeystrokeRepository();
            // The repository is registered on this work item, while the service built around the
            // same repository goes on the root work item, where the rest of the application can
            // reach it.
            Services.Add<IKeystrokeRepository>(rep);

            SendKeystrokeService service = new SendKeystrokeService(rep);
            RootWorkItem.Services.Add<ISendKeystrokeService>(service);
        }

        #endregion

        #region EventHandlers

        [EventSubscription("event://Settings/Changed", Thread = ThreadOption.UserInterface)]
        public void OnSettingsChanged(object sender, EventArgs e)
        {
            // Posts a new menu rebuild so that the check mark follows a changed
            // KeystrokesFileName.
            UpdateProfileMenuItems();
        }

        [EventSubscription("event://ShowPathScan", Thread = ThreadOption.UserInterface)]
        public void OnShowPathScan(object sender, EventArgs e)
        {
            // The saved drive is connected first so that the folder dialog can open at the current
            // path, and cancelling returns before anything is changed or saved. The face and
            // signature handlers below follow the same steps.
            NetworkUtils.ConnectNetworkDrive(_cfg.PathSaveImage);
            string path = GetSelectedPath(_cfg.PathSaveImage);
            if (string.IsNullOrEmpty(path))
                return;

            _cfg.PathSaveImage = path;
            var uncPath = NetworkUtils.GetUNCPath(path);
            var networkName = NetworkUtils.GetNetworkName(path);

            // The UNC path and network name are overwritten only when they are found, so choosing
            // a local path keeps the previous values.
            if (!string.IsNullOrEmpty(uncPath)) _cfg.UncPathSaveImage = uncPath;
            if (!string.IsNullOrEmpty(networkName)) _cfg.NetworkNameSaveImage = networkName;

            _cfg.Save(true);
        }

        [EventSubscription("event://SelectFolderFace", Thread = ThreadOption.UserInterface)]
        public void SelectFolderFace(object sender, EventArgs e)
        {
            NetworkUtils.ConnectNetworkDrive(_cfg.PathSaveFace);

            string path = GetSelectedPath(_cfg.PathSaveFace);
            if (string.IsNullOrEmpty(path))
                return;

            _cfg.PathSaveFace = path;
            var uncPath = NetworkUtils.GetUNCPath(path);
            var networkName = NetworkUtils.GetNetworkName(path);

            if (!string.IsNullOrEmpty(uncPath)) _cfg.UncPathSaveFace = uncPath;
            if (!string.IsNullOrEmpty(networkName)) _cfg.NetworkNameSaveFace = networkName;

            _cfg.Save(true);
        }

        [EventSubscription("event://SelectFolderSignature", Thread = ThreadOption.UserInterface)]
        public void SelectFolderSignature(object sender, EventArgs e)
        {
            NetworkUtils.ConnectNetworkDrive(_cfg.PathSaveSignature);

            string path = GetSelectedPath(_cfg.PathSaveSignature);
            if (string.IsNullOrEmpty(path))
                return;

            _cfg.PathSaveSignature = path;
            var uncPath = NetworkUtils.GetUNCPath(path);
            var networkName = NetworkUtils.GetNetworkName(path);

            if (!string.IsNullOrEmpty(uncPath)) _cfg.UncPathSaveSignature = uncPath;
            if (!string.IsNullOrEmpty(networkName)) _cfg.NetworkNameSaveSignature = networkName;

            _cfg.Save(true);
        }

        private string GetSelectedPath(string initialPath)
        {
            using (DalviVia.UI.Utils.Forms.SelectSaveFolderForm form = new DalviVia.UI.Utils.Forms.SelectSaveFolderForm(initialPath))
            {
                // Any result other than OK gives null, which the callers treat as a cancel; the
                // using block disposes the dialog in either case.
                if (form.ShowDialog() == DialogResult.OK)
                {
                    return form.CustomPath;
                }
                return null;
            }
        }

        [EventSubscription("event://ShowSettings", Thread = ThreadOption.UserInterface)]
        public void OnShowSettings(object sender, EventArgs e)
        {
            // Only one settings form is open at a time, so a second request brings the open form
            // to the front.
            if (_settingsForm != null)
            {
                _settingsForm.Activate();
            }
            else
            {
                // The scan hotkey is released while settings are open and registered again in
                // OnSettingsFormClosing.
                Application.UnRegisterHotKeyButton();
                _settingsForm = Items.AddNew<SendKeysSettingsForm>();
                // The form is owned by the main form registered as the Form service, so it stays
                // above that window.
                _settingsForm.Owner = Services.Get<Form>();
                _settingsForm.FormClosing += new FormClosingEventHandler(OnSettingsFormClosing);
                _settingsForm.Show();
            }
        }

        [EventSubscription("event://EnableTwainChanged", Thread = ThreadOption.UserInterface)]
        public virtual void EnableTwainChangedEvent(object sender, EventArgs e)
        {
            // A scan starts only when SelectScanner matches this exact scanner name under a
            // culture-sensitive comparison; any other setting does nothing.
            if (ExternalConfig.SelectScanner.CompareTo("ID Card Scanner") == 0)
            {
                acquireButton_Click(sender, e);
            }
        }

        private void acquireButton_Click(object sender, EventArgs e)
        {
            Scan(this, EventArgs.Empty);
        }

        /// <summary>
        /// This handler runs on the thread that published the TwainScan event, not on the UI
        /// thread.
        /// </summary>
        [EventSubscription("event://TwainScan", Thread = Microsoft.Practices.CompositeUI.EventBroker.ThreadOption.Publisher)]
        public void Scan(object sender, EventArgs e)
        {
            AcquireDialog formAcquaire = null;
            IntPtr ForeGroundHWND = GetForegroundWindow();
            IntPtr DesktopHWND = GetDesktopWindow();
            try
            {
                // A foreground window equal to the desktop is stored as IntPtr.Zero, meaning no
                // active window, and a failure while storing the handle also stores zero.
                if (ForeGroundHWND == DesktopHWND)
                {
                    ExternalConfig.ActiveWindHWND = IntPtr.Zero;
                }
                else
                {
                    ExternalConfig.ActiveWindHWND = ForeGroundHWND;
                }
            }
            catch (Exception)
            {
                ExternalConfig.ActiveWindHWND = IntPtr.Zero;
            }

            // Passing DataLoaded passes the event's delegate as it is at this moment; subscribers
            // added later are not included.
            formAcquaire = new AcquireDialog(DataLoaded);

            // ShowDialog blocks until the dialog closes. A form shown modally is not disposed when
            // it closes, so it is disposed explicitly below.
            formAcquaire.ShowDialog();

            {
                if (formAcquaire != null) formAcquaire.Dispose();
            }

        }

        [EventSubscription("event://ShowPassThroughScansSettings", Thread = ThreadOption.UserInterface)]
        public void OnShowPassThroughScansSettings(object sender, EventArgs e)
        {
            // This follows the same one-at-a-time pattern as the settings form, without the hotkey
            // release and re-registration.
            if (_passThroughScansForm != null)
            {
                _passThroughScansForm.Activate();
            }
            else
            {
                _passThroughScansForm = Items.AddNew<PassThroughRawScanSettingsForm>();
                _passThroughScansForm.Owner = Services.Get<Form>();
                _passThroughScansForm.FormClosing += OnPassThroughScansFormClosing;
                _passThroughScansForm.Show();
            }
        }

        private void OnPassThroughScansFormClosing(object sender, FormClosingEventArgs e)
        {
            // The null check makes a repeated closing call do nothing.
            if (_passThroughScansForm == null)
            {
                return;
            }
            Items.Remove(_passThroughScansForm);
            _passThroughScansForm = null;
        }

        private void OnSettingsFormClosing(object sender, FormClosingEventArgs e)
        {
            if (_settingsForm == null)
            {
                return;
            }
            // This undoes the UnRegisterHotKeyButton call made when the settings form opened.
            Application.RegisterHotKeyButtonForScan();
            Items.Remove(_settingsForm);
            _settingsForm = null;
        }
        #endregion

        /// <summary>
        /// These fields are initialised along with the instance, so they are set before
        /// OnRunStarted runs and are there for every handler.
        /// </summary>
        private ApplicationSettings _settings = ApplicationSettings.Default;
        private AssemblySettings _cfg = AssemblySettings.Default;
    }
}
