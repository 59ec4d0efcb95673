/*
 * Tests the WizzForms tray program in two ways: one test runs the executable and checks its exit
 * code and output, and the rest mostly run a static helper through TestHost.InFreshDomain and
 * compare the single pipe-separated string it returns. The helpers build a CAB root work item,
 * register the "ProfilesContextMenuItem" site, initialise the root, run the SendKeysWorkItem under
 * it, and terminate the root in a finally block. Command<T> makes menu commands without running
 * their constructors, and private fields that Execute needs are filled by reflection. xUnit builds
 * the class anew for each test, so the settings snapshot taken at construction is restored by
 * Dispose after each test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using DalviVia.Configuration.WizzForms;
using DalviVia.TechTrex;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using SELVARIA.MainWorkItemBase;
using SELVARIA.Shared;
using WizzForms.ComWriter;
using WizzForms.Commands;
using WizzForms.ContextMenu.Settings;
using WizzForms.License;
using WizzForms.SendKeys;
using Xunit;
using CabWorkItem = Microsoft.Practices.CompositeUI.WorkItem;

namespace WizzForms.Tests.Shell
{
    /// <summary>
    /// The main program's start, tray menu and licence screens (WizzForms). Under Mono the root work
    /// item (WizzForms.WorkItem) holds a WPF window and cannot be loaded, and so cannot the
    /// commands whose constructors take it: the start is run up to that point, the profile and
    /// TWAIN jobs run through the keystroke work item under a CAB root, and the menu commands'
    /// Execute is run on command objects made without their constructor. The settings files the
    /// tests change are put back.
    /// </summary>
    public class ShellTests : IDisposable
    {
        /// <summary>
        /// The settings folder and the log paths built below both sit under this common application
        /// data folder.
        /// </summary>
        private static readonly string AppPath = Path.Combine(TestHost.CommonAppData, "Nautilus", "WizzForms");
        private static readonly string SettingsDir = Path.Combine(AppPath, "Settings");
        /// <summary>
        /// Reads the snapshot in a field initializer, so it is taken before the test body runs; it
        /// is keyed by the full paths that GetFiles returns. If the folder is missing, the snapshot
        /// is empty.
        /// </summary>
        private readonly Dictionary<string, byte[]> _settings = Directory.Exists(SettingsDir)
            ? Directory.GetFiles(SettingsDir).ToDictionary(f => f, File.ReadAllBytes)
            : new Dictionary<string, byte[]>();

        public void Dispose()
        {
            // If the folder is gone at the end, nothing is deleted or rewritten, not even the
            // files in the snapshot.
            if (!Directory.Exists(SettingsDir))
                return;
            // Deletes files the test created, meaning any path not in the snapshot; a folder first
            // made during the test is emptied but kept.
            foreach (var file in Directory.GetFiles(SettingsDir).Where(f => !_settings.ContainsKey(f)))
                File.Delete(file);
            // Rewrites every snapshot file with its original bytes, which undoes edits made by
            // Save calls.
            foreach (var pair in _settings)
                File.WriteAllBytes(pair.Key, pair.Value);
        }

        [Fact]
        public void TheProgramStartsItsTrayShellAndStopsAtTheRootWorkItemWhichHoldsAWpfWindow()
        {
            // Exit code 1, together with output that names the dialog type and
            // PresentationFramework, shows that the start got as far as loading the root work
            // item.
            int code = TestHost.Run("WizzForms.exe", "", out string output);
            Assert.Equal(1, code);
            Assert.Contains("WizzForms.WorkItem:ValidationPreviewDialog", output);
            Assert.Contains("PresentationFramework", output);
        }

        [Fact]
        public void TheProfilesMenuListsTheProfileFilesAndChoosingOneMakesItTheOnlyActiveProfile()
        {
            string folder = TestHost.NewTempDirectory();
            File.WriteAllText(Path.Combine(folder, "Front desk.xml"), "<Profile />");
            File.WriteAllText(Path.Combine(folder, "Pharmacy.xml"), "<Profile />");
            // A non-XML file is placed in the folder; the expected menu lists only the two .xml
            // names without their extension, so this file must be left out.
            File.WriteAllText(Path.Combine(folder, "notes.txt"), "not a profile");

            // Runs in a fresh domain so the changes to ApplicationSettings.Default stay out of
            // this test domain.
            string result = TestHost.InFreshDomain(ChooseSecondProfile, folder);

            // Before the click "Front desk" is checked; after the click only "Pharmacy" is checked
            // and the active file name points to Pharmacy.xml.
            Assert.Equal("Front desk*,Pharmacy|Front desk,Pharmacy*|" + Path.Combine(folder, "Pharmacy.xml"), result);
        }

        private static string ChooseSecondProfile(string folder)
        {
            var cfg = ApplicationSettings.Default;
            // The folder and active file are set before the work item runs, so the menu is built
            // from them.
            cfg.KeystrokesDirectory = folder;
            cfg.KeystrokesFileName = Path.Combine(folder, "Front desk.xml");
            var menu = new ToolStripMenuItem("Profiles");
            var root = new CabWorkItem();
            // The site must exist before SendKeysWorkItem.Run, because the profile entries reach
            // menu.DropDownItems through this site name.
            root.UIExtensionSites.RegisterSite("ProfilesContextMenuItem", menu.DropDownItems);
            root.InitializeRootWorkItem();
            root.WorkItems.AddNew<SendKeysWorkItem>("SendKeysWorkItem").Run();
            try
            {
                // The menu is filled through the synchronization context of this thread.
                for (int i = 0; i < 100 && menu.DropDownItems.Count < 2; i++)
                {
                    System.Windows.Forms.Application.DoEvents();
                    Thread.Sleep(50);
                }
                // Renders each item as its text plus "*" when checked, e.g. "Front
                // desk*,Pharmacy".
                Func<string> state = () => string.Join(",", menu.DropDownItems.Cast<ToolStripMenuItem>().Select(m => m.Text + (m.Checked ? "*" : "")));
                string before = state();
                menu.DropDownItems[1].PerformClick();
                // KeystrokesFileName is read after the click to show that the chosen profile
                // became the active file.
                return before + "|" + state() + "|" + cfg.KeystrokesFileName;
            }
            finally
            {
                // Terminate runs even when the click throws, so the work item does not outlive the
                // helper.
                root.Terminate();
            }
        }

        [Fact]
        public void TheTwainHotkeyScansOnlyWithTheIdCardScannerAndReachesTheForegroundWindowCall()
        {
            string scan = Path.Combine(TestHost.NewTempDirectory(), "scan.txt");
            File.WriteAllText(scan, "@\nANSI 636014040002DL00410288ZC03290024DLDCSDOE\n");

            // Under Mono the scan stops at user32's GetForegroundWindow, before the TWAIN dialog
            // (whose delivery to event://DataLoaded the CardOutput tests cover).
            Assert.Equal("Other scanner: nothing|ID Card Scanner: EntryPointNotFoundException GetForegroundWindow",
                TestHost.InFreshDomain(ScanWithTheHotkeyTopic, scan));
        }

        private static string ScanWithTheHotkeyTopic(string scan)
        {
            // The environment variable named by AcquireDialog.ScanFileVariable points the acquire
            // step at the file written by the test.
            Environment.SetEnvironmentVariable(AcquireDialog.ScanFileVariable, scan);
            var root = new CabWorkItem();
            root.UIExtensionSites.RegisterSite("ProfilesContextMenuItem", new ToolStripMenuItem().DropDownItems);
            root.InitializeRootWorkItem();
            // The sink is added to the root's items so its DataLoaded subscription is wired before
            // any scan is fired.
            var sink = root.Items.AddNew<ScanSink>();
            root.WorkItems.AddNew<SendKeysWorkItem>("SendKeysWorkItem").Run();
            var results = new List<string>();
            try
            {
                // "Other scanner" comes first and must leave sink.Received null; the sink is never
                // reset, so a reversed order could carry a result over.
                foreach (var scanner in new[] { "Other scanner", "ID Card Scanner" })
                {
                    // The selected scanner decides whether the hotkey topic leads to a scan at
                    // all.
                    ExternalConfig.SelectScanner = scanner;
                    try
                    {
                        // Descendants scope lets the subscription inside the child
                        // SendKeysWorkItem receive the topic fired on the root.
                        root.EventTopics["event://EnableTwainChanged"].Fire(null, EventArgs.Empty, root, PublicationScope.Descendants);
                        results.Add(scanner + ": " + (sink.Received ?? "nothing"));
                    }
                    catch (EventTopicException ex)
                    {
                        // The broker wraps subscriber failures; the first one is reported as its
                        // type name plus the first word of its message, e.g.
                        // "EntryPointNotFoundException GetForegroundWindow".
                        var inner = ex.Exceptions[0];
                        results.Add(scanner + ": " + inner.GetType().Name + " " + inner.Message.Split(' ')[0]);
                    }
                }
                return string.Join("|", results);
            }
            finally
            {
                root.Terminate();
            }
        }

        /// <summary>
        /// Stands where the root work item receives scans.
        /// </summary>
        public class ScanSink
        {
            /// <summary>
            /// Stays null until DataLoaded fires; the scan helper reports that case as "nothing".
            /// </summary>
            public string Received { get; private set; }

            [EventSubscription("event://DataLoaded")]
            public void OnDataLoaded(object sender, DataEventArgs<string> e)
            {
                Received = e.Data;
            }
        }

        [Fact]
        public void TheMenuCommandsToggleTheirSettingsAndExitEndsTheRootWorkItem()
        {
            string result = TestHost.InFreshDomain(ToggleEachCommandTwice);
            // Each "True False" means the setting was on after the first Execute and off after the
            // second; for Exit, True means the item was disposed.
            Assert.Equal("RawLog True False|WriteToLog True False|SaveUnrecognized True False|RunOnStartup True False|ComWriter True False|Exit True", result);
        }

        private static string ToggleEachCommandTwice()
        {
            // All five settings start off, so the first Execute of each command turns its setting
            // on.
            var cfg = MainWorkItemBaseSettings.Default;
            cfg.RawLog = false;
            cfg.WriteToLog = false;
            ExternalConfig.SaveUnrecognizedCard = false;
            cfg.RunOnStartup = false;
            ComWriterSettings.Default.IsComWriterEnabled = false;

            var results = new List<string>();
            var raw = Command<RawLogCommand>();
            // The constructor is skipped, so the private _appPath field is given a temporary
            // folder before Execute.
            typeof(RawLogCommand).GetField("_appPath", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(raw, TestHost.NewTempDirectory());
            results.Add("RawLog " + Twice(raw, () => cfg.RawLog));
            results.Add("WriteToLog " + Twice(Command<SELVARIA.UICommands.WriteToLogCommand>(), () => cfg.WriteToLog));
            results.Add("SaveUnrecognized " + Twice(Command<SaveUnrecognizedCommand>(), () => ExternalConfig.SaveUnrecognizedCard));
            var startup = Command<RunOnStartupCommand>();
            // First Execute: the setting must be on and the Run value must name WizzForms.exe.
            // Second Execute: the value must be gone. `on` holds both checks.
            startup.Execute(null);
            string runValue;
            // The null-conditional handles a missing Run key, which leaves runValue null and makes
            // `on` false.
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RunOnStartupCommand.RunKey))
                runValue = key?.GetValue(RunOnStartupCommand.ValueName) as string;
            bool on = cfg.RunOnStartup && runValue != null && runValue.Contains("WizzForms.exe");
            startup.Execute(null);
            using (var key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(RunOnStartupCommand.RunKey))
                on &= key?.GetValue(RunOnStartupCommand.ValueName) == null;
            // The second part shows the setting after the second Execute and is expected to be
            // False.
            results.Add("RunOnStartup " + on + " " + cfg.RunOnStartup);
            results.Add("ComWriter " + Twice(Command<EnableComWriterCommand>(), () => ComWriterSettings.Default.IsComWriterEnabled));

            var root = new CabWorkItem();
            root.InitializeRootWorkItem();
            // The item lets the test see the root's items being disposed when Exit ends the root.
            var item = root.Items.AddNew<DisposableItem>();
            var exit = Command<ExitCommand>();
            // _wi is given the root because the constructor that would take a root work item is
            // skipped.
            typeof(ExitCommand).GetField("_wi", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(exit, root);
            exit.Execute(null);
            results.Add("Exit " + item.Disposed);
            return string.Join("|", results);
        }

        [Fact]
        public void TheStartRegistersCtrlF12AndTheImageDialogHotkeysButNotTheCreditCardOnesBelowPlus()
        {
            // Under Mono user32 is missing: each registration is tried and logged as refused.
            Assert.Equal("Ctrl+F12,F9,Ctrl+F9", TestHost.InFreshDomain(RegisterTheStartHotkeys));
        }

        private static string RegisterTheStartHotkeys()
        {
            // The image dialog type and the credit card flag set the case; the expected result
            // lists F9 and Ctrl+F9 but no credit card keys.
            DalviVia.PageReader.AssemblySettings.Default.ImageDialogType = 1;
            ExternalConfig.EnableCreditCardInterface = true;
            string log = Path.Combine(AppPath, "Logs", $"Log_{DateTime.Now:yyyyMMdd}.txt");
            // Records the log length before the call so only the lines written by RegisterHotkeys
            // are searched; a log that does not exist yet counts as length 0.
            long start = File.Exists(log) ? new FileInfo(log).Length : 0;
            Program.RegisterHotkeys();
            string text = File.ReadAllText(log).Substring((int)start);
            // Captures the key token, e.g. "Hot key Ctrl+F12 cannot be registered" gives
            // "Ctrl+F12"; matches come in log order.
            return string.Join(",", System.Text.RegularExpressions.Regex.Matches(text, @"Hot key (\S+) cannot be registered")
                .Cast<System.Text.RegularExpressions.Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void ASessionUnlockHasTheReaderManagerLookForReadersAgainAfterTenSeconds()
        {
            Assert.Equal("before 9 s: False, by 29 s: True", TestHost.InFreshDomain(UnlockTheSession));
        }

        private static string UnlockTheSession()
        {
            var ready = new ManualResetEvent(false);
            // Ready is replaced so that the manager's readiness signals this event.
            CardReadersManager.Instance.Ready = () => ready.Set();
            Program.OnSessionSwitch(null, new Microsoft.Win32.SessionSwitchEventArgs(Microsoft.Win32.SessionSwitchReason.SessionUnlock));
            // The first wait of 9 s must time out, and the second of 20 s more must succeed, so
            // readers are sought again between about 9 s and 29 s after the unlock.
            bool early = ready.WaitOne(9000);
            return "before 9 s: " + early + ", by 29 s: " + ready.WaitOne(20000);
        }

        [Fact]
        public void TheStationNameEditorSetsTheNameThatImageFileNamesTake()
        {
            // The same name must appear in the saved setting and in the file name formatter.
            Assert.Equal("Desk 7|Desk 7", TestHost.InFreshDomain(EditTheStationName));
        }

        private static string EditTheStationName()
        {
            using (var editor = new WizzForms.Controls.EditNameStation())
            {
                editor.Show();
                // Single throws unless the editor has exactly one TextBox as a direct child.
                editor.Controls.OfType<TextBox>().Single().Text = "Desk 7";
                ((Button)editor.AcceptButton).PerformClick();
            }
            return AssemblySettings.Default.NameStation + "|" + DalviVia.Utils.FileNameFormatter.NameStation;
        }

        [Fact]
        public void TheDialogCommandsSetTheValidAgeThePasswordTheSecurityAndScreening()
        {
            Assert.Equal("age 18|password True False|security True TypeLoadException|screening OffenderCheck True",
                TestHost.InFreshDomain(AnswerEachDialogCommand));
        }

        private static string AnswerEachDialogCommand()
        {
            // Starts with no password and security off, so the password dialog and the security
            // toggle begin from a known state.
            ApplicationSettings.Default.SecurityPassword = "";
            ApplicationSettings.Default.EnableSecurity = false;
            var results = new List<string>();

            // Answer starts its timer before Execute, so the timer is already running when the
            // dialog opens; its Tick fills and accepts the dialog.
            Answer("18");
            Command<SetValidAgeCommand>().Execute(null);
            results.Add("age " + MainWorkItemBaseSettings.Default.ThresholdAge);

            Answer("secret", "secret");
            Command<WizzForms.ContextMenu.Security.EditPasswordCommand>().Execute(null);
            // The set password must match "secret" and must not match "other".
            results.Add("password " + WizzForms.ContextMenu.Security.PasswordCheck.Matches("secret") + " " + WizzForms.ContextMenu.Security.PasswordCheck.Matches("other"));

            // Turning security on needs no dialog once a password is set; locking the menu then
            // needs the root work item, which Mono cannot load.
            string locked = "none";
            // EnableSecurity is still expected True after the failure, so the setting must already
            // be stored before the menu is locked.
            try
            {
                Command<WizzForms.ContextMenu.Security.EnableSecurityCommand>().Execute(null);
            }
            catch (TypeLoadException ex)
            {
                locked = ex.GetType().Name;
            }
            results.Add("security " + ApplicationSettings.Default.EnableSecurity + " " + locked);

            // Two fields in order: the service name and its token.
            Answer("OffenderCheck", "token-1");
            Command<ScreeningCommand>().Execute(null);
            // Checks both the stored service list and that a screening object now exists.
            results.Add("screening " + DalviVia.Screening.AssemblySettings.Default.Services + " " + (DalviVia.ValidationServices.ValidationContainer.Instance.Screening != null));
            return string.Join("|", results);
        }

        /// <summary>
        /// Fills the next settings dialog's fields with the values, in order, and presses OK.
        /// </summary>
        private static void Answer(params string[] values)
        {
            // A Windows Forms timer ticks on this thread's message loop, which can fill the dialog
            // while Execute waits on it.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Polls every 100 ms and does nothing while no SettingsDialog is open.
                var dialog = System.Windows.Forms.Application.OpenForms.OfType<WizzForms.Views.SettingsDialog>().FirstOrDefault();
                if (dialog == null)
                    return;
                // Stops first so a later tick cannot fill or accept the dialog a second time.
                timer.Stop();
                // Only direct child text and number fields count, in Controls order; values are
                // matched by index, so passing more values than fields throws.
                var fields = dialog.Controls.Cast<Control>().Where(c => c is TextBox || c is NumericUpDown).ToList();
                for (int i = 0; i < values.Length; i++)
                {
                    // A NumericUpDown gets a parsed decimal, e.g. "18" becomes 18m; other fields
                    // take the raw text.
                    if (fields[i] is NumericUpDown number)
                        number.Value = decimal.Parse(values[i]);
                    else
                        fields[i].Text = values[i];
                }
                ((Button)dialog.AcceptButton).PerformClick();
            };
            timer.Start();
        }

        /// <summary>
        /// The command object as the menu holds it; its constructor takes the root work item,
        /// which Mono cannot load, so it is made without it.
        /// </summary>
        private static T Command<T>() where T : SELVARIA.UICommands.UICommand
        {
            // No constructor or field initializer runs, so every field is null, zero or false
            // until a test sets it.
            return (T)FormatterServices.GetUninitializedObject(typeof(T));
        }

        /// <summary>
        /// Executes twice and returns the setting after each call, e.g. "True False". If Checked is
        /// not true after the first call, "unchecked" replaces the first value.
        /// </summary>
        private static string Twice(SELVARIA.UICommands.CheckableCommand command, Func<bool> setting)
        {
            command.Execute(null);
            string first = setting() + "";
            bool checkedFirst = command.Checked;
            command.Execute(null);
            return (checkedFirst ? first : "unchecked") + " " + setting();
        }

        public class DisposableItem : IDisposable
        {
            public bool Disposed { get; private set; }

            public void Dispose()
            {
                Disposed = true;
            }
        }

        [Fact]
        public void TheLogsCollectorCommandZipsTheLogsAndSettings()
        {
            // A log file is written and the settings are saved, so the archive has content for
            // both its Logs and Settings folders.
            Directory.CreateDirectory(Path.Combine(AppPath, "Logs"));
            File.AppendAllText(Path.Combine(AppPath, "Logs", "Log_collect.txt"), "a log line");
            ApplicationSettings.Default.Save(true);
            var command = (LogsCollectorCommand)FormatterServices.GetUninitializedObject(typeof(LogsCollectorCommand));
            command.Execute(null);
            // LastArchive gives the path that Execute chose, so the test can find the archive and
            // remove it afterwards.
            string archive = command.LastArchive;
            try
            {
                // Waits up to 300 passes of 100 ms, about 30 s, until the archive can be opened;
                // if it never opens, OpenRead below throws.
                for (int i = 0; i < 300 && !CanOpen(archive); i++)
                    Thread.Sleep(100);
                using (var zip = ZipFile.OpenRead(archive))
                {
                    // Backslashes are turned into slashes so the prefix checks hold for either
                    // separator.
                    var names = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
                    Assert.Contains(names, n => n.StartsWith("Logs/"));
                    Assert.Contains(names, n => n.StartsWith("Settings/"));
                }
            }
            finally
            {
                File.Delete(Path.Combine(AppPath, "Logs", "Log_collect.txt"));
                if (File.Exists(archive))
                    File.Delete(archive);
                // Removes the archive's folder only once it is empty.
                if (!Directory.EnumerateFileSystemEntries(Path.GetDirectoryName(archive)).Any())
                    Directory.Delete(Path.GetDirectoryName(archive));
            }
        }

        /// <summary>
        /// Any failure to open, including a missing file, counts as not ready yet.
        /// </summary>
        private static bool CanOpen(string archive)
        {
            try
            {
                using (ZipFile.OpenRead(archive))
                    return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        [Fact]
        public void TheLicenceScreensShowTheTrialAndTheServiceGetsTheKeyAndRefusesTheRegistration()
        {
            // The message is formatted with 12 days and a newline, and the trial screen must show
            // the 12.
            using (var trial = new TrialMessage("WizzForms", string.Format(WizzForms.Properties.Resources.EvalStartMessage2, 12, '\n')))
                Assert.Contains("12", trial.Message);
            using (var registration = new RegistrationForm())
            {
                Assert.Equal(WizzForms.Properties.Resources.Unregistered, registration.State);
                // An empty key is refused.
                Assert.False(registration.Register(""));
                // The listener captures the trace line written while the key is sent to the
                // licence service and is removed straight after.
                var service = new System.Diagnostics.TextWriterTraceListener(new StringWriter());
                System.Diagnostics.Trace.Listeners.Add(service);
                Assert.False(registration.Register("ABCD-EFGH-1234"));
                System.Diagnostics.Trace.Listeners.Remove(service);
                Assert.Contains("Licence service: computer " + DalviVia.LicenseManager.License.License.ComputerID + ", key ABCD-EFGH-1234: refused", service.Writer.ToString());
                Assert.Contains("not accepted", registration.State);
            }
            string licence = Path.Combine(TestHost.NewTempDirectory(), "WizzForms.lic");
            File.WriteAllText(licence, "licence");
            // Loading a file whose content is not a licence is reported as not accepted.
            Assert.Contains("not accepted", DebugLoadLicenceCommand.Load(licence));
            using (var about = new WizzForms.About.AboutForm())
                Assert.Contains(DalviVia.LicenseManager.License.License.ComputerID, about.AboutText());
        }

        /// <summary>
        /// Verification off lets 15 pass. With it on and a valid age of 21, 15 is refused, exactly
        /// 21 passes, and an unknown birthdate passes.
        /// </summary>
        [Theory]
        [InlineData(false, 15, true)]
        [InlineData(true, 15, false)]
        [InlineData(true, 21, true)]
        [InlineData(true, null, true)]
        public void TheAgeCheckRefusesOnlyAKnownAgeUnderTheValidAgeWhileItIsVerified(bool verify, int? age, bool allowed)
        {
            var app = ApplicationSettings.Default;
            var main = MainWorkItemBaseSettings.Default;
            // The shared settings are saved and restored in finally, because this test runs in the
            // test domain and not in a fresh one.
            bool verifyBefore = app.VerifyValidAge;
            int thresholdBefore = main.ThresholdAge;
            try
            {
                app.VerifyValidAge = verify;
                main.ThresholdAge = 21;
                // The birthdate is today minus the age in years, so the age is reached exactly
                // today; 21 then meets the 21 threshold and is allowed.
                var card = new Card { Birthdate = age.HasValue ? DateTime.Today.AddYears(-age.Value) : (DateTime?)null };
                Assert.Equal(allowed, Utils.CheckAge(card));
            }
            finally
            {
                app.VerifyValidAge = verifyBefore;
                main.ThresholdAge = thresholdBefore;
            }
        }
    }
}
