/*
 * Backs a keystroke profile editor with bindable properties. The view picks a keystroke from one
 * of four sources (card field, special, free text, built-in field), and the controller exposes
 * that choice as CurrentKeystroke. Load resolves a file name from application settings, reads the
 * profile through the injected IKeystrokeRepository and snapshots the list in a Caretaker.
 * IsKeystrokesChanged compares the live list with that snapshot. Save writes the list back, then
 * stores the file name in settings; a changed name raises SettingsChanged. The class implements
 * IBindableComponent and INotifyPropertyChanged, so WinForms controls can bind to it without a
 * Control wrapper.
 */
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Shared;
using System;
using System.ComponentModel;
using System.IO;
using System.Windows.Forms;
using DalviVia.UI.Utils;
using DalviVia.WF.Logging;
using WizzForms.AppSettings;
using WizzForms.Memento;
using WizzForms.Services.Interfaces;
using WizzForms.Settings;

namespace WizzForms.SendKeys
{
    public class SendKeySettingsController : Controller, INotifyPropertyChanged, IBindableComponent, IComponent, IDisposable
    {
        #region Fields
        /// <summary>
        /// Settings object read for the stored profile path and the keystrokes folder, and written
        /// back by SaveFileName.
        /// </summary>
        ApplicationSettings _settings = ApplicationSettings.Default;
        private const string DefaultFilename = "default.xml";

                /// <summary>
                /// Selects the keystroke source: 0 card field, 1 special, 2 free text, 3 built-in
                /// field, matching the array order in ChangeCurrentKeystroke.
                /// </summary>
                private int _currentKeystrokeTypeIndex;
        private Keystroke _currentCardFieldKeystroke;
        private Keystroke _specialKeystroke;
        private Keystroke _currentBuiltInFieldKeystroke;
        private Keystroke _currentKeystroke;
        private Keystroke _currentDestKeystroke;
        private Keystroke _freeTextKeystroke = new FreeTextKeystroke(string.Empty);
        private string _freeText = string.Empty;
        /// <summary>
        /// ViewName is static, so it is already set when this instance initializer runs;
        /// UpdateTitle later appends the file name.
        /// </summary>
        private string _title = ViewName;

        private KeystrokeList _keystrokes;
        private string _fileName;

        private static readonly String ViewName = Properties.Resources.Profile_Editor;

        /// <summary>
        /// Holds the Keystrokes state taken after the last load or successful save.
        /// </summary>
        private Caretaker _keystrokesCaretaker = new Caretaker();
        #endregion

        public SendKeySettingsController()
        {
            // Setting 0 matches the field's default, so this setter does nothing. The card field
            // setter below is what first calls ChangeCurrentKeystroke: with a non-empty card list,
            // CurrentKeystroke becomes CardFieldKeystrokes[0]. With an empty list it assigns null,
            // the setter sees no change and CurrentKeystroke stays null.
            CurrentKeystrokeTypeIndex = 0;
            CurrentCardFieldKeystroke = CardFieldKeystrokes != null && CardFieldKeystrokes.Count > 0
                                          ? CardFieldKeystrokes[0]
                                          : null;
            CurrentSpecialKeystroke = SpecialKeystrokes != null && SpecialKeystrokes.Count > 0
                                          ? SpecialKeystrokes[0]
                                          : null;
            CurrentBuiltInFieldKeystroke = BuiltInFieldKeystrokes != null && BuiltInFieldKeystrokes.Count > 0
                                          ? BuiltInFieldKeystrokes[0]
                                          : null;

            // The caption is passed to the repository with each created or updated file.
            WindowCaption = string.Empty;
        }

        /// <summary>
        /// Recomputes CurrentKeystroke from the type index and the four per-source selections; each
        /// source setter and the index setter call this after a change. For example, index 2 yields
        /// FreeTextKeystroke, and index 4 or -1 yields null.
        /// </summary>
        private void ChangeCurrentKeystroke()
        {
            var keystrokes = new[]
                       {
                           CurrentCardFieldKeystroke,
                           CurrentSpecialKeystroke,
                           FreeTextKeystroke,
                           CurrentBuiltInFieldKeystroke
                       };
            if (CurrentKeystrokeTypeIndex < 0 || CurrentKeystrokeTypeIndex >= keystrokes.Length)
            {
                CurrentKeystroke = null;
            }
            else
            {
                CurrentKeystroke = keystrokes[CurrentKeystrokeTypeIndex];
            }
        }

        /// <summary>
        /// Published through the CAB event broker to subscribers in the same WorkItem under this
        /// topic; raised only from SaveFileName.
        /// </summary>
        [EventPublication("event://Settings/Changed", PublicationScope.WorkItem)]
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Injected by the CAB container. Load, save, new and open all return quietly while it is
        /// null.
        /// </summary>
        [ServiceDependency]
        public IKeystrokeRepository Repository { get; set; }


        [Bindable(true)]
        public KeystrokeCollection CardFieldKeystrokes
        {
            // Read on every get from KeystrokeCollection's static members.
            get { return KeystrokeCollection.CardFieldKeystrokes; }
        }

        [Bindable(true)]
        public KeystrokeCollection BuiltInFieldKeystrokes
        {
            get { return KeystrokeCollection.BuiltInFieldKeystrokes; }
        }

        [Bindable(true)]
        public KeystrokeCollection SpecialKeystrokes
        {
            get { return KeystrokeCollection.SpecialKeystrokes; }
        }

        /// <summary>
        /// Plain auto-property without change notification.
        /// </summary>
        [Bindable(true,BindingDirection.TwoWay)]
        public string WindowCaption { get; set; }

        [Bindable(true)]
        public Keystroke FreeTextKeystroke
        {
            get { return _freeTextKeystroke; }
            private set
            {
                if (value != _freeTextKeystroke)
                {
                    _freeTextKeystroke = value;
                    OnPropertyChanged("FreeTextKeystroke");
                }
            }
        }

        [Bindable(true)]
        public int CurrentKeystrokeTypeIndex
        {
            get { return _currentKeystrokeTypeIndex; }
            set
            {
                // The index itself raises no PropertyChanged; bound views learn of the new
                // selection through CurrentKeystroke.
                if (value != _currentKeystrokeTypeIndex)
                {
                    _currentKeystrokeTypeIndex = value;
                    ChangeCurrentKeystroke();
                }
            }
        }

        [Bindable(true)]
        public Keystroke CurrentCardFieldKeystroke
        {
            get { return _currentCardFieldKeystroke; }
            set
            {
                if (value != _currentCardFieldKeystroke)
                {
                    _currentCardFieldKeystroke = value;
                    ChangeCurrentKeystroke();
                }
            }
        }

        [Bindable(true)]
        public Keystroke CurrentSpecialKeystroke
        {
            get { return _specialKeystroke; }
            set
            {
                if (value != _specialKeystroke)
                {
                    _specialKeystroke = value;
                    ChangeCurrentKeystroke();
                }
            }
        }

        [Bindable(true)]
        public Keystroke CurrentBuiltInFieldKeystroke
        {
            get { return _currentBuiltInFieldKeystroke; }
            set
            {
                if (value != _currentBuiltInFieldKeystroke)
                {
                    _currentBuiltInFieldKeystroke = value;
                    ChangeCurrentKeystroke();
                }
            }
        }

        [Bindable(true)]
        public Keystroke CurrentKeystroke
        {
            get { return _currentKeystroke; }
            private set
            {
                if (value != _currentKeystroke)
                {
                    _currentKeystroke = value;
                    // Only raised when the recomputed reference differs, so switching between two
                    // sources that hold the same keystroke raises nothing.
                    OnPropertyChanged("CurrentKeystroke");
                }
            }
        }

        [Bindable(true)]
        public Keystroke CurrentDestKeystroke
        {
            get { return _currentDestKeystroke; }
            set
            {
                if (value != _currentDestKeystroke)
                {
                    _currentDestKeystroke = value;
                    OnPropertyChanged("CurrentDestKeystroke");
                }
            }
        }

       [Bindable(true)]
        public string FreeText
        {
            get { return _freeText; }
            set
            {
                if (value != _freeText)
                {
                    _freeText = value;
                    OnPropertyChanged("FreeText");
                    // A new FreeTextKeystroke is built on each text change, so the reference
                    // always differs and FreeTextKeystroke raises its own notification.
                    FreeTextKeystroke = new FreeTextKeystroke(_freeText);
                }
            }
        }

        [Bindable(true)]
        public string Title
        {
            get { return _title; }
            set
            {
                if (value != _title)
                {
                    _title = value;
                    OnPropertyChanged("Title");
                }
            }
        }

        [Bindable(true)]
        public KeystrokeList Keystrokes
        {
            get { return _keystrokes; }
            private set
            {
                if (value != _keystrokes)
                {
                    _keystrokes = value;
                    OnPropertyChanged("Keystrokes");
                }
            }
        }

        private string DefaultPath
        {
            // Folder of keystroke files under the application path; used as the dialogs' start
            // folder and for default names.
            get { return Path.Combine(_settings.AppPath, _settings.KeystrokesDirectory); }
        }

        [Bindable(true)]
        public string FileName
        {
            get { return _fileName; }
            set
            {
                if (value != _fileName)
                {
                    _fileName = value;
                    OnPropertyChanged("FileName");
                }
            }
        }

        internal Boolean IsKeystrokesChanged
        {
            // True when the current list differs from the last snapshot taken in LoadKeystrokes or
            // SaveKeystrokes.
            get { return _keystrokesCaretaker.IsStateChanged(Keystrokes); }
        }

        /// <summary>
        /// Order matters: LoadKeystrokes reads FileName set by LoadFileName and may replace it with
        /// a new file, so UpdateTitle runs last to show the final name. Failures are logged and
        /// shown in a message box, not rethrown.
        /// </summary>
        internal void Load()
        {
            try
            {
                LoadFileName();
                LoadKeystrokes();
                UpdateTitle();
            }
            catch (Exception ex)
            {
                var msg = "Cannot load keystrokes";
                GlobalLogger.Instance.Exception(ex, msg, "Load");
                msg += Environment.NewLine + ex.Message;
                MessageBox.Show(msg, "WizzForms");
            }
        }

        /// <summary>
        /// SaveFileName still runs when SaveKeystrokes wrote nothing because the repository was
        /// null or the path check failed.
        /// </summary>
        internal void Save()
        {
            try
            {
                SaveKeystrokes();
                SaveFileName();
            }
            catch (Exception ex)
            {
                var msg = "Cannot save keystrokes";
                GlobalLogger.Instance.Exception(ex, msg, "Save");
                msg += Environment.NewLine + ex.Message;
                MessageBox.Show(msg, "WizzForms");
            }
        }

        /// <summary>
        /// Suggests the next free default name. On OK it creates an empty profile and stores its
        /// name in settings, and Load then picks that name up through LoadFileName.
        /// </summary>
        internal void New()
        {
            var rep = Repository;
            if (rep == null) return;
            using (var dlg = new SaveFileDialog())
            {
                dlg.Title = ViewName + " - New Keystrokes";
                dlg.InitialDirectory = DefaultPath;
                dlg.Filter = "Xml files|*.xml";
                dlg.FileName = GetNextFileName(DefaultPath);

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    CreateNewKeystrokeFile(dlg.FileName, rep);
                    Load();
                }
            }
        }

        private void CreateNewKeystrokeFile(string filename, IKeystrokeRepository LocalRepository)
        {
            // Writes an empty keystroke list with the current caption, stores the path in
            // settings, then clears the caption.
            LocalRepository.CreateOrUpdate(filename, new KeystrokeInfoList(), WindowCaption);
            SaveFileName(filename);
            WindowCaption = string.Empty;
        }

        /// <summary>
        /// FileOk handler for an overwrite prompt: answering No sets Cancel, which keeps the dialog
        /// open so another name can be picked.
        /// </summary>
        private void OnNewDialogFileOk(object sender, CancelEventArgs e)
        {
            var dlg = sender as SaveFileDialog;
            if (dlg == null)
            {
                return;
            }

            if (File.Exists(dlg.FileName))
            {
                var result = MessageBox.Show("File already exists. Continue?", "WizzForms",
                                             MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                e.Cancel = result != DialogResult.Yes;
            }
        }

        internal void Open()
        {
            if (Repository == null) return;
            using (var dlg = new OpenFileDialog())
            {
                dlg.Title = ViewName + " - Open Keystrokes";
                dlg.InitialDirectory = DefaultPath;
                dlg.Filter = "Xml files|*.xml";

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    var filename = dlg.FileName;
                    // The name goes into settings first because Load reads it back from there in
                    // LoadFileName.
                    SaveFileName(filename);
                    Load();
                }
            }
        }

        /// <summary>
        /// Returns the first unused name built from default.xml in the given folder. If default.xml
        /// exists it tries default1.xml, then default2.xml, and so on.
        /// </summary>
        private string GetNextFileName(string path)
        {
            string fileNameWithoutExt = Path.GetFileNameWithoutExtension(DefaultFilename);
            var fileName = Path.Combine(path, fileNameWithoutExt);
            string ext = ".xml";

            string nextFile = fileName + ext;

            int i = 0;
            while (File.Exists(nextFile))
            {
                i++;
                nextFile = fileName + i.ToString() + ext;
            }

            return nextFile;
        }

        /// <summary>
        /// For FileName "C:\k\work.xml" the title becomes ViewName + " - work"; with no file name
        /// it is ViewName alone.
        /// </summary>
        private void UpdateTitle()
        {
            string title = ViewName;
            string filePath = FileName;
            if (!string.IsNullOrEmpty(filePath))
            {
                string fileName = Path.GetFileName(filePath);
                fileName = Path.GetFileNameWithoutExtension(fileName);
                title = title + " - " + fileName;
            }

            Title = title;

        }

        /// <summary>
        /// If the repository returns null for the current name, a new empty file with the next free
        /// default name is created. FileName is pointed at it and the profile is read again.
        /// </summary>
        private void LoadKeystrokes()
        {
            var rep = Repository;
            if (rep == null) return;

            var filename = FileName;

            var profile = rep.Get(filename);
            if (profile == null)
            {
                filename = GetNextFileName(DefaultPath);
                CreateNewKeystrokeFile(filename, rep);
                FileName = filename;
                profile = rep.Get(filename);
            }

            var keystrokesInfo = profile.Keystrokes;
            // KeystrokeCollection.Find maps the stored info entries back to keystroke objects
            // before they are wrapped in a new list.
            Keystrokes = new KeystrokeList(KeystrokeCollection.Find(keystrokesInfo));

            _keystrokesCaretaker.SaveState(Keystrokes);
        }

        /// <summary>
        /// Falls back to default.xml in DefaultPath when the stored name is empty or the file no
        /// longer exists.
        /// </summary>
        private void LoadFileName()
        {
            var fileName = _settings.KeystrokesFileName;
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                fileName = Path.Combine(DefaultPath, DefaultFilename);
            }

            FileName = fileName;
        }

        private void SaveFileName()
        {
            SaveFileName(FileName);
        }

        /// <summary>
        /// Writes and persists settings, and raises SettingsChanged, only when the name differs
        /// from the stored one, so repeated saves of the same file raise nothing.
        /// </summary>
        private void SaveFileName(string fileName)
        {
            if (fileName != _settings.KeystrokesFileName)
            {
                _settings.KeystrokesFileName = fileName;
                _settings.Save(true);
                if (SettingsChanged != null) SettingsChanged(this, EventArgs.Empty);
            }
        }

        private void SaveKeystrokes()
        {
            var rep = Repository;
            if (rep == null) return;

            var filename = FileName;
            var keystrokesInfo = KeystrokeInfoList.FromKeystrokes(Keystrokes);

            // Writes and snapshots only when the directory passes the access check. If it fails
            // nothing is written and IsKeystrokesChanged stays true.
            if (PathAccessChecker.CheckPath(Path.GetDirectoryName(filename), null, null))
            {
                rep.CreateOrUpdate(filename, keystrokesInfo, WindowCaption);
                _keystrokesCaretaker.SaveState(Keystrokes);
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(String propertyName)
        {
            // The handler is copied to a local so a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion

        #region IBindableComponent Members

        private System.Windows.Forms.BindingContext _bindingContext;

        /// <summary>
        /// Created on first access so bindings on this component have a context even if none is
        /// assigned.
        /// </summary>
        public System.Windows.Forms.BindingContext BindingContext
        {
            get
            {
                if (_bindingContext == null)
                    _bindingContext = new System.Windows.Forms.BindingContext();

                return _bindingContext;
            }
            set
            {
                _bindingContext = value;
            }

        }

        private System.Windows.Forms.ControlBindingsCollection _dataBindings;

        /// <summary>
        /// Created on first access, bound to this component as owner.
        /// </summary>
        public System.Windows.Forms.ControlBindingsCollection DataBindings
        {
            get
            {
                if (_dataBindings == null)
                    _dataBindings = new System.Windows.Forms.ControlBindingsCollection(this);

                return _dataBindings;
            }
        }

        #endregion

        #region IComponent Members

        public event EventHandler Disposed;

        /// <summary>
        /// Always returns null; assignments are ignored.
        /// </summary>
        public ISite Site
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Only raises Disposed; the controller holds nothing else to release here.
        /// </summary>
        public void Dispose()
        {
            if (Disposed != null)
                Disposed(this, EventArgs.Empty);
        }

        #endregion

    }
}
