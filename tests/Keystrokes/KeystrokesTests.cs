using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Practices.CompositeUI;
using SELVARIA.Shared;
using WizzForms.Memento;
using WizzForms.SendKeys;
using Xunit;

namespace WizzForms.Tests.Keystrokes
{
    // WizzForms.WorkItem (the root work item) would be found first inside WizzForms.*.
    using WorkItem = Microsoft.Practices.CompositeUI.WorkItem;

    /// <summary>
    /// Starts openbox on the test display: Mono's SendKeys reaches a window only while a window
    /// manager runs.
    /// </summary>
    public sealed class WindowManagerFixture : IDisposable
    {
        private readonly Process _openbox;

        public WindowManagerFixture()
        {
            // openbox must be installed. The fixed 1.5 second wait gives it time to take over the
            // display, because nothing checks that it is ready.
            _openbox = Process.Start(new ProcessStartInfo("openbox") { UseShellExecute = false });
            Thread.Sleep(1500);
        }

        public void Dispose()
        {
            // Kill throws on a process that has already exited.
            if (!_openbox.HasExited)
            {
                _openbox.Kill();
            }
            _openbox.Dispose();
        }
    }

    /// <summary>
    /// Through the class fixture, one openbox serves every test in this class.
    /// </summary>
    public class KeystrokesTests : IClassFixture<WindowManagerFixture>
    {
        /// <summary>
        /// Birthdate is a leap day; Created falls on a Friday at hour 14, which the "Fri" and "2"
        /// (12-hour) cases expect.
        /// </summary>
        private static readonly Card John = new Card
        {
            DataType = TypeScan.DriverLicense,
            FirstName = "John",
            LastName = "Smithers",
            Birthdate = new DateTime(1980, 2, 29),
            Created = new DateTime(2024, 2, 9, 14, 5, 7)
        };

        [Fact]
        public void AProfileTypesTheCardFieldsTextKeysAndExpressionsIntoTheFocusedWindow()
        {
            // UCase gives "JOHN" and Left 3 of "Smithers" gives "Smi". Delay types nothing, and
            // SHIFT+ applies only to the key after it, so "x" arrives as "X".
            string typed = WithProfile(new[]
            {
                Info(KeyStrokeType.CardField, "FirstName", "UCase"),
                Info(KeyStrokeType.FreeText, " "),
                Info(KeyStrokeType.CardField, "LastName", "Left", "3"),
                Info(KeyStrokeType.SpecialKey, "TAB"),
                Info(KeyStrokeType.CardField, "Birthdate", "Custom Date&Time Format", "yyyy-MM-dd"),
                Info(KeyStrokeType.BuiltInField, "Delay", "Time", "10"),
                Info(KeyStrokeType.FreeText, " a.b-c, "),
                Info(KeyStrokeType.SpecialKey, "SHIFT+"),
                Info(KeyStrokeType.FreeText, "x"),
                Info(KeyStrokeType.SpecialKey, "ENTER")
            }, 0, service => TypedInto(() => service.SendMix("raw", John)));

            Assert.Equal("JOHN Smi\t1980-02-29 a.b-c, X\n", typed);
        }

        [Fact]
        public void APassThroughProfileTypesTheRawScanAndShortScansAreTypedAsTheyAre()
        {
            var unparsed = new Card { DataType = TypeScan.DialogResult };
            // Minimum length 5. The unparsed scan is typed raw and followed by ENTER. The parsed
            // card with exactly five characters of text gives only the text, with no ENTER.
            string typed = WithProfile(new[]
            {
                Info(KeyStrokeType.PassThroughRawScan, PassThroughRawScanKeystroke.RawScanCode),
                Info(KeyStrokeType.SpecialKey, "ENTER")
            }, 5, service => TypedInto(() =>
            {
                service.SendMix("B4000 DOE/JOHN 2501", unparsed);
                service.SendMix("12345", John);
            }));

            Assert.Equal("B4000 DOE/JOHN 2501\n12345", typed);
        }

        [Fact]
        public void TextIsTypedKeyByKeyWithTheCharactersSendKeysReadsAsCommandsInBraces()
        {
            // Each of + ^ % ~ ( ) { } [ ] is wrapped in braces. "\r\n" gives one {ENTER}, the lone
            // "\n" another, and the tab {TAB}: 17 characters give 15 tokens.
            Assert.Equal(new[] { "a", "{+}", "{^}", "{%}", "{~}", "{(}", "{)}", "{{}", "{}}", "{[}", "{]}", "{ENTER}", "{ENTER}", "{TAB}", "." },
                SendKeystrokeService.Tokenize("a+^%~(){}[]\r\n\n\t."));
            Assert.Empty(SendKeystrokeService.Tokenize(null));
        }

        [Fact]
        public void AnUnparsedScanIsAParsingErrorUnlessTheProfilePassesItThrough()
        {
            // The profile has no pass-through entry, so the unparsed scan throws, and the
            // exception carries the raw text unchanged.
            var error = WithProfile(new[] { Info(KeyStrokeType.CardField, "FirstName") }, 3,
                service => Assert.Throws<PassThroughExcepion>(() => service.SendMix("NOT AN ID", new Card { DataType = TypeScan.DialogResult })));
            Assert.Equal("NOT AN ID", error.RawData);

            // A null card counts as unparsed as well.
            WithProfile(new[] { Info(KeyStrokeType.CardField, "FirstName") }, 3,
                service => Assert.Throws<PassThroughExcepion>(() => service.SendMix("ABCD", null)));
        }

        [Fact]
        public void TheProfileEditorEditsAndSavesAProfileThatTheRepositoryReadsBack()
        {
            // Created outside the UI thread, so the form saves and the later Get reads through the
            // same repository.
            var repository = new XmlKeystrokeRepository();
            var saved = WithProfile(new KeystrokeInfo[0], 0, service =>
            {
                string fileName = ApplicationSettings.Default.KeystrokesFileName;
                OnUiThread(() =>
                {
                    var workItem = new WorkItem();
                    workItem.Services.Add<IKeystrokeRepository>(repository);
                    // AddNew builds the form inside this work item, where the repository was
                    // registered as IKeystrokeRepository.
                    workItem.InitializeRootWorkItem();
                    using (SendKeysSettingsForm form = workItem.Items.AddNew<SendKeysSettingsForm>())
                    {
                        form.Show();
                        System.Windows.Forms.Application.DoEvents();
                        Assert.EndsWith(Path.GetFileNameWithoutExtension(fileName), form.Text);

                        Select(form, "cardFieldList", "FirstName");
                        Find<ComboBox>(form, "expressionBox").SelectedItem = "Mid";
                        // Only Start is set; the saved arguments show the unset second argument as
                        // 0 ("2,0").
                        Find<NumericUpDown>(form, "Start").Value = 2;
                        Click(form, "addButton");

                        // Tab 2 holds free text and tab 1 special keys. The list is FirstName,
                        // "-", TAB at this point.
                        Find<TabControl>(form, "typeTabs").SelectedIndex = 2;
                        Find<TextBox>(form, "freeTextBox").Text = "-";
                        Click(form, "addButton");

                        Find<TabControl>(form, "typeTabs").SelectedIndex = 1;
                        Select(form, "specialKeyList", "TAB");
                        Click(form, "addButton");

                        // The free text is moved to the end.
                        Find<ListBox>(form, "keystrokeList").SelectedIndex = 1;
                        Click(form, "downButton");

                        Find<TextBox>(form, "windowCaptionBox").Text = "Notepad";
                        Click(form, "saveButton");
                        form.Close();
                    }
                });
                // Read after the form has closed, so only what saveButton stored is seen.
                return repository.Get(fileName);
            });

            Assert.Equal("Notepad", saved.WindowCaption);
            Assert.Equal(new[] { "CardField FirstName Mid 2,0", "SpecialKey TAB", "FreeText -" },
                saved.Keystrokes.Select(k => k.Type + " " + k.Code + (k.Expression == null ? "" : " " + k.Expression.ID + " " + string.Join(",", k.Expression.Arguments))));
        }

        [Fact]
        public void FindTurnsStoredEntriesBackIntoKeystrokesAndReadsTheOldDocumentTypeCode()
        {
            var stored = new KeystrokeInfo
            {
                Type = KeyStrokeType.CardField,
                Code = "mrzDocType",
                Expression = new ExpressionInfo { ID = "UCase" }
            };

            // The old code mrzDocType is read as DocType, and the result is a new keystroke.
            // Setting its expression leaves the shared entry in CardFieldKeystrokes without one.
            Keystroke found = KeystrokeCollection.Find(stored);

            Assert.Equal("DocType", found.Code);
            Assert.Equal("PASSPORT", found.GetText(new CardFieldKeystrokeArgs(new Card { DocType = "Passport" })));
            Assert.DoesNotContain(found, KeystrokeCollection.CardFieldKeystrokes);
            Assert.Null(KeystrokeCollection.CardFieldKeystrokes.First(k => k.Code == "DocType").ExpressionInfo);

            // Modifiers are no longer offered but still read; unknown entries are dropped.
            Assert.DoesNotContain(KeystrokeCollection.SpecialKeystrokes, k => k.Code == "SHIFT+");
            // The order of the entries is kept; the unknown card field is skipped rather than
            // failing the lookup.
            var all = KeystrokeCollection.Find(new[]
            {
                Info(KeyStrokeType.SpecialKey, "SHIFT+"),
                Info(KeyStrokeType.CardField, "NoSuchField"),
                Info(KeyStrokeType.FreeText, "abc")
            }).ToList();
            Assert.Equal(new[] { "SHIFT+", "abc" }, all.Select(k => k.Code));
        }

        [Fact]
        public void CustomHotkeysAreKeptInTheSettingsAndOfferedWithTheSpecialKeys()
        {
            // This is the real settings file, so its content is saved here and restored, or
            // removed, afterwards.
            string settingsFile = Path.Combine(TestHost.CommonAppData, "Nautilus", "WizzForms", "Settings", "WizzForms.xml");
            string before = File.Exists(settingsFile) ? File.ReadAllText(settingsFile) : null;
            try
            {
                // One domain saves the hotkey and the next reads it from the file, where it is
                // offered as the last special key; in SendKeys text, + is Shift and ^ is Ctrl.
                TestHost.InFreshDomain(() =>
                {
                    ApplicationSettings.Default.CustomHotkeys = new CustomHotkey.HotkeyList
                    {
                        new CustomHotkey.Hotkey((int)Keys.F5, CustomHotkey.Hotkey.MOD_CONTROL | CustomHotkey.Hotkey.MOD_SHIFT)
                    };
                    ApplicationSettings.Default.Save();
                    return 0;
                });

                string[] offered = TestHost.InFreshDomain(() =>
                {
                    var key = (SpecialKeystroke)KeystrokeCollection.SpecialKeystrokes.Last();
                    var found = (SpecialKeystroke)KeystrokeCollection.Find(new KeystrokeInfo { Type = KeyStrokeType.SpecialKey, Code = key.Code });
                    return new[] { key.Code, found.SendKeysText };
                });
                Assert.Equal(new[] { "Ctrl+Shift+F5", "+^{F5}" }, offered);
            }
            finally
            {
                if (before == null)
                {
                    File.Delete(settingsFile);
                }
                else
                {
                    File.WriteAllText(settingsFile, before);
                }
            }
        }

        /// <summary>
        /// Positions are 1-based. Positions past the end give "" rather than an exception, and
        /// InStr gives "0" when nothing is found. InStrRev with start 5 searches only "Missi", so
        /// the match is at 3.
        /// </summary>
        [Theory]
        [InlineData("GetChar", new[] { "2" }, "Smith", "m")]
        [InlineData("GetChar", new[] { "9" }, "Smith", "")]
        [InlineData("InStr", new[] { "1", "i" }, "Mississippi", "2")]
        [InlineData("InStr", new[] { "3", "ss" }, "Mississippi", "3")]
        [InlineData("InStr", new[] { "1", "x" }, "Mississippi", "0")]
        [InlineData("InStrRev", new[] { "ss" }, "Mississippi", "6")]
        [InlineData("InStrRev", new[] { "ss", "5" }, "Mississippi", "3")]
        [InlineData("LCase", null, "McDonald", "mcdonald")]
        [InlineData("UCase", null, "McDonald", "MCDONALD")]
        [InlineData("Left", new[] { "3" }, "Smith", "Smi")]
        [InlineData("Left", new[] { "30" }, "Smith", "Smith")]
        [InlineData("Mid", new[] { "2", "3" }, "Smith", "mit")]
        [InlineData("Mid", new[] { "3" }, "Smith", "ith")]
        [InlineData("Mid", new[] { "9", "2" }, "Smith", "")]
        [InlineData("Right", new[] { "2" }, "Smith", "th")]
        [InlineData("LTrim", null, "  a b  ", "a b  ")]
        [InlineData("RTrim", null, "  a b  ", "  a b")]
        [InlineData("Trim", null, "  a b  ", "a b")]
        public void TextExpressionsWorkAsInVisualBasic(string id, string[] arguments, string value, string expected)
        {
            // A free-text keystroke types its own value, so no card is needed.
            var keystroke = new FreeTextKeystroke(value) { ExpressionInfo = new ExpressionInfo { ID = id, Arguments = arguments } };

            Assert.Equal(expected, keystroke.GetText(KeystrokeArgs.Empty));
        }

        [Fact]
        public void TextExpressionsRefuseANumberArgumentThatIsNoNumberAndAnUnknownExpression()
        {
            var bad = new FreeTextKeystroke("Smith") { ExpressionInfo = new ExpressionInfo { ID = "Left", Arguments = new[] { "three" } } };
            Assert.Throws<FormatException>(() => bad.GetText(KeystrokeArgs.Empty));

            var unknown = new FreeTextKeystroke("Smith") { ExpressionInfo = new ExpressionInfo { ID = "Reverse" } };
            Assert.Throws<NotSupportedException>(() => unknown.GetText(KeystrokeArgs.Empty));

            var none = new FreeTextKeystroke("Smith") { ExpressionInfo = new ExpressionInfo { ID = "None" } };
            Assert.Equal("Smith", none.GetText(KeystrokeArgs.Empty));
        }

        /// <summary>
        /// A missing ExpirationDate gives "" instead of a month. "Date&amp;Time Format" without an
        /// argument writes the date only, and "h" is the 12-hour form of hour 14.
        /// </summary>
        [Theory]
        [InlineData("Created", null, null, "02/09/2024 14:05:07")]
        [InlineData("Birthdate", null, null, "02/29/1980")]
        [InlineData("Created", "Date&Time Format", "MMM dd, yyyy", "Feb 09, 2024")]
        [InlineData("Created", "Date&Time Format", null, "02/09/2024")]
        [InlineData("Created", "Custom Date&Time Format", "yyyyMMdd-HHmm", "20240209-1405")]
        [InlineData("Created", "Month", "M", "2")]
        [InlineData("Created", "Month", "MMMM", "February")]
        [InlineData("Created", "Day", "ddd", "Fri")]
        [InlineData("Created", "Day", "d", "9")]
        [InlineData("Created", "Year", "yy", "24")]
        [InlineData("Created", "Hour", "h", "2")]
        [InlineData("Created", "Minute", "mm", "05")]
        [InlineData("Created", "Second", "s", "7")]
        [InlineData("ExpirationDate", "Month", "MM", "")]
        public void DateExpressionsWriteTheDateInTheChosenForm(string field, string id, string format, string expected)
        {
            var info = new KeystrokeInfo
            {
                Type = KeyStrokeType.CardField,
                Code = field,
                Expression = id == null ? null : new ExpressionInfo { ID = id, Arguments = format == null ? null : new[] { format } }
            };

            Assert.Equal(expected, KeystrokeCollection.Find(info).GetText(new CardFieldKeystrokeArgs(John)));
        }

        [Fact]
        public void TheCaretakerSeesAddedMovedAndEditedKeystrokes()
        {
            // The caretaker compares contents: a change that is undone counts as unchanged, while
            // editing the argument array in place and reordering both count as changes. A null
            // list always counts as changed.
            var list = new KeystrokeList(KeystrokeCollection.Find(new[]
            {
                Info(KeyStrokeType.CardField, "FirstName", "Left", "1"),
                Info(KeyStrokeType.SpecialKey, "TAB")
            }));
            var caretaker = new Caretaker();
            Assert.False(caretaker.IsStateChanged(list));
            caretaker.SaveState(list);
            Assert.False(caretaker.IsStateChanged(list));

            list.Add(new FreeTextKeystroke("x"));
            Assert.True(caretaker.IsStateChanged(list));
            list.RemoveAt(2);
            Assert.False(caretaker.IsStateChanged(list));

            list[0].ExpressionInfo.Arguments[0] = "2";
            Assert.True(caretaker.IsStateChanged(list));
            list[0].ExpressionInfo.Arguments[0] = "1";

            Keystroke first = list[0];
            list.RemoveAt(0);
            list.Add(first);
            Assert.True(caretaker.IsStateChanged(list));

            caretaker.SaveState(list);
            Assert.False(caretaker.IsStateChanged(list));
            Assert.True(caretaker.IsStateChanged(null));
        }

        /// <summary>
        /// An empty argument list is stored as null, as the tests expect for expressions without
        /// arguments.
        /// </summary>
        private static KeystrokeInfo Info(KeyStrokeType type, string code, string expression = null, params string[] arguments)
        {
            return new KeystrokeInfo
            {
                Type = type,
                Code = code,
                Expression = expression == null ? null : new ExpressionInfo { ID = expression, Arguments = arguments.Length == 0 ? null : arguments }
            };
        }

        /// <summary>
        /// Makes a profile of the entries the active one, with the pass-through length given, for
        /// the call; the settings are restored afterwards.
        /// </summary>
        private static T WithProfile<T>(IEnumerable<KeystrokeInfo> keystrokes, int passThroughLength, Func<SendKeystrokeService, T> use)
        {
            // Profile and length are restored in finally, even when use throws.
            ApplicationSettings settings = ApplicationSettings.Default;
            string oldProfile = settings.KeystrokesFileName;
            int oldLength = settings.PassThroughScanMinimumTextLength;
            string directory = TestHost.NewTempDirectory();
            try
            {
                var repository = new XmlKeystrokeRepository();
                string fileName = Path.Combine(directory, "shop.xml");
                var infos = new KeystrokeInfoList();
                infos.AddRange(keystrokes);
                repository.CreateOrUpdate(fileName, infos, string.Empty);
                // Both settings are changed before the service is built and stay in force until
                // use returns.
                settings.KeystrokesFileName = fileName;
                settings.PassThroughScanMinimumTextLength = passThroughLength;
                return use(new SendKeystrokeService(repository));
            }
            finally
            {
                settings.KeystrokesFileName = oldProfile;
                settings.PassThroughScanMinimumTextLength = oldLength;
                Directory.Delete(directory, true);
            }
        }

        private static void WithProfile(IEnumerable<KeystrokeInfo> keystrokes, int passThroughLength, Action<SendKeystrokeService> use)
        {
            WithProfile(keystrokes, passThroughLength, service =>
            {
                use(service);
                return 0;
            });
        }

        /// <summary>
        /// Runs the typing on the UI thread of a window with a focused text box, as the program
        /// types on its UI thread into the window in front, and returns what arrived.
        /// </summary>
        private static string TypedInto(Action send)
        {
            string typed = null;
            OnUiThread(() =>
            {
                using (var form = new Form { Text = "Target", Width = 420, Height = 200 })
                {
                    var box = new TextBox { Multiline = true, AcceptsReturn = true, AcceptsTab = true, Dock = DockStyle.Fill };
                    form.Controls.Add(box);
                    Exception error = null;
                    // The one-second delay after Shown gives the window manager time to hand focus
                    // to the box before typing starts.
                    var timer = new System.Windows.Forms.Timer { Interval = 1000 };
                    timer.Tick += (s, e) =>
                    {
                        // Stopped first, so the DoEvents calls inside cannot run this Tick a
                        // second time.
                        timer.Stop();
                        try
                        {
                            send();
                            // Lets the sent keys reach the box before its text is read.
                            System.Windows.Forms.Application.DoEvents();
                            typed = box.Text;
                        }
                        catch (Exception ex)
                        {
                            // Caught here, so the form still closes and Run returns; the error is
                            // thrown again after the loop.
                            error = ex;
                        }
                        form.Close();
                    };
                    form.Shown += (s, e) =>
                    {
                        form.Activate();
                        box.Focus();
                        timer.Start();
                    };
                    System.Windows.Forms.Application.Run(form);
                    timer.Dispose();
                    if (error != null)
                    {
                        throw new InvalidOperationException("Typing failed", error);
                    }
                }
            });
            // The multiline box stores new lines as "\r\n"; they are turned into "\n" before
            // comparing.
            return typed.Replace("\r\n", "\n");
        }

        private static void OnUiThread(Action work)
        {
            Exception error = null;
            var thread = new Thread(() =>
            {
                try
                {
                    work();
                }
                catch (Exception ex)
                {
                    error = ex;
                }
            });
            // Windows Forms needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            // On the 60-second timeout the thread is left running; only the assertion fails.
            Assert.True(thread.Join(60000), "The UI thread did not finish");
            if (error != null)
            {
                throw new InvalidOperationException("The UI thread failed", error);
            }
        }

        private static T Find<T>(Control root, string name) where T : Control
        {
            // Argument boxes of hidden expressions share names; the shown one is meant.
            Control[] all = root.Controls.Find(name, true);
            // Falls back to the first match when none is visible, and throws when no control has
            // the name.
            return (T)(all.FirstOrDefault(c => c.Visible) ?? all.First());
        }

        private static void Select(Form form, string list, string code)
        {
            var box = Find<ListBox>(form, list);
            // An unknown code gives index -1, which leaves nothing selected.
            box.SelectedIndex = box.Items.Cast<Keystroke>().ToList().FindIndex(k => k.Code == code);
            System.Windows.Forms.Application.DoEvents();
        }

        private static void Click(Form form, string button)
        {
            Find<Button>(form, button).PerformClick();
            System.Windows.Forms.Application.DoEvents();
        }
    }
}
