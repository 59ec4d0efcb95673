/*
 * Tests the card pipeline: ScanWorkItem passes each scan to CardIssuingService, which publishes
 * either CardCreated with the raw text and card, or CardParsingErrorEvent with the raw text.
 * Further tests cover the error details built from subscriber exceptions, and the plain and
 * hex-encoded scan saving services. Reader tests point the page-reader SDK at a temporary folder
 * through MMM_READER_GLASS, where scanners.txt lists serials and swipe.txt adds a swipe port. The
 * plug-in test runs CardReadersManager in a separate AppDomain whose base is a trimmed copy of the
 * program folder. The last tests drive DeviceWorkerHandler through
 * InterprocessCommunicationService, and list serial ports in a fresh domain with a file logger.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DalviVia.EseekImageScanner;
using DalviVia.PageReader;
using DalviVia.Services;
using DalviVia.Services.DeviceHub;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using SELVARIA.MainWorkItemBase;
using SELVARIA.Parsers;
using SELVARIA.Shared;
using SELVARIA.Shared.Eseek280;
using SELVARIA.Shared.Services;
using Xunit;
using ICardIssuingService = Shared.ICardIssuingService;

namespace WizzForms.Tests.Selvaria
{
    /// <summary>
    /// SELVARIA: the card parser service on the CAB stand-in, the reader manager with the
    /// plug-in readers and the page-reader serials, the scan saving services, the error details and
    /// the E-Seek M280 hub channel. Reader (and so the serial-port menu commands) holds the WPF
    /// waiting window and cannot be loaded under Mono; those paths are not run here.
    /// </summary>
    public class SelvariaTests
    {
        private const string PassportLine1 = "P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<";
        private const string PassportLine2 = "L898902C36UTO7408122F3404159ZE184226B<<<<<16";
        private const string Swipe = "%VAALEXANDRIA^PUBLIC$JOHN$QUINCY^123 MAIN ST$APT 4^?;636000123456789=300719750715?%01" + "22301      D               1510180BLKBRO";

        /// <summary>An AAMVA barcode text with one subfile and a header whose offsets are right.</summary>
        private static string Barcode(params string[] elements)
        {
            // The body starts with the "DL" subfile type, and its length counts that prefix and
            // the closing "\r". For example, Barcode("DAQX") gives the body "DLDAQX\r", of length
            // 7, written as 0007.
            string body = "DL" + string.Join("\n", elements) + "\r";
            string header = "@\n\x1e\rANSI 636000090001";
            // The header is 21 characters and the one designator ("DL" plus offset and length) is
            // 10, so the offset written is 0031, exactly where the body starts.
            return header + "DL" + (header.Length + 10).ToString("D4") + body.Length.ToString("D4") + body;
        }

        /// <summary>
        /// The tests rely on DAQ (the number), DCS, DAC and DAD (the names), DBB (the birth date)
        /// and DBA (the expiry, which the expiry test rewrites). They also read DAG and DAH as the
        /// two address lines, and DAY, DAZ and DAW as eyes, hair and weight.
        /// </summary>
        internal static readonly string Licence = Barcode("DAQT12345678", "DCSPUBLIC", "DACJOHN", "DADQUINCY", "DCAD",
            "DCBNONE", "DCDNONE", "DBA08312030", "DBD08312022", "DBB07151975", "DBC1", "DAYBRO", "DAZBLK", "DAU070 IN",
            "DAW180", "DAG123 MAIN ST", "DAHAPT 4", "DAIALEXANDRIA", "DAJVA", "DAK223011234  ", "DCGUSA");

        /// <summary>
        /// The root work item of the test, as the program's is: scans reach OnDataLoaded, which
        /// hands them to the injected parser service; it subscribes to the service's topics.
        /// </summary>
        public class ScanWorkItem : WorkItemBase
        {
            /// <summary>
            /// Each entry pairs the raw text the parser service published with the card it built
            /// from it.
            /// </summary>
            public readonly List<Tuple<string, Card>> Cards = new List<Tuple<string, Card>>();
            public readonly List<string> Errors = new List<string>();

            public override void OnDataLoaded(object data)
            {
                // Parser is never set in this class; it is the service that NewScanWorkItem
                // registers before the work item is initialized.
                Parser.Process(data);
            }

            /// <summary>
            /// The topic string must match the one the parser service fires exactly, or no card
            /// arrives and the tests see an empty list.
            /// </summary>
            [EventSubscription("event://CardCreated")]
            public void OnCardCreated(object sender, DataEventArgs<Tuple<string, Card>> e)
            {
                Cards.Add(e.Data);
            }

            [EventSubscription("event://CardParsingErrorEvent")]
            public void OnCardParsingError(object sender, DataEventArgs<string> e)
            {
                Errors.Add(e.Data);
            }
        }

        /// <summary>A second subscriber whose handler fails, as a broken screen would.</summary>
        public class FailingSubscriber
        {
            /// <summary>
            /// Because two of these are added to the root's items, firing CardCreated collects two
            /// exceptions for one topic.
            /// </summary>
            [EventSubscription("event://CardCreated")]
            public void OnCardCreated(object sender, DataEventArgs<Tuple<string, Card>> e)
            {
                throw new InvalidOperationException("no screen for " + e.Data.Item2.LastName);
            }
        }

        private class ReaderResult : IcardReaderResult
        {
            public string RawResult { get; set; }
            public Card Card { get; set; }
            /// <summary>
            /// Parse hands back the preset card, so a null Card acts like a reader result that
            /// could not be parsed.
            /// </summary>
            public Card Parse() => Card;
        }

        /// <summary>The work item with the parser service, built by the CAB stand-in and run.</summary>
        private static ScanWorkItem NewScanWorkItem()
        {
            var root = new ScanWorkItem();
            // ICardIssuingService here is the alias at the top of the file for
            // Shared.ICardIssuingService, not a SELVARIA type.
            root.Services.AddNew<CardIssuingService, ICardIssuingService>();
            root.InitializeRootWorkItem();
            root.Run();
            return root;
        }

        [Fact]
        public void TheParserServicePublishesACardForEachScannedText()
        {
            var root = NewScanWorkItem();

            // A scan comes as event://DataLoaded, or straight from a reader's callback.
            root.EventTopics["event://DataLoaded"].Fire(this, new DataEventArgs<string>(Licence), root, PublicationScope.Global);
            // The "MRZ" prefix marks passport lines; the published raw text checked below has that
            // prefix removed.
            root.OnDataLoaded("MRZ" + PassportLine1 + "\r\n" + PassportLine2);
            root.OnDataLoaded(Swipe);
            // Text that matches no document format still counts; it must not land in Errors.
            root.OnDataLoaded("hello, not a document");

            Assert.Empty(root.Errors);
            // One card for each of the four inputs, in the order they were sent, whether they
            // arrived through the topic or by a direct call.
            Assert.Equal(4, root.Cards.Count);
            Card licence = root.Cards[0].Item2;
            Assert.Equal(Licence, root.Cards[0].Item1);
            Assert.True(licence.IsValid);
            Assert.Equal(TypeScan.DriverLicense, licence.DataType);
            // Address joins DAG and DAH with ", ". The other values are taken from their elements
            // as written.
            Assert.Equal(new[] { "T12345678", "JOHN", "PUBLIC", "123 MAIN ST, APT 4", "DRIVER'S LICENSE", "BRO", "BLK", "180" },
                new[] { licence.Number, licence.FirstName, licence.LastName, licence.Address, licence.DocType, licence.EyeColorCode, licence.HairColorCode, licence.Weight });
            // DBB07151975 is read month first: 07/15/1975 becomes 15 July 1975.
            Assert.Equal(new DateTime(1975, 7, 15), licence.Birthdate);

            Card passport = root.Cards[1].Item2;
            Assert.Equal(PassportLine1 + "\r\n" + PassportLine2, root.Cards[1].Item1);
            Assert.Equal(TypeScan.Passport, passport.DataType);
            Assert.Equal(new[] { "L898902C3", "L898902C3", "ZE184226B", "UTO", "ERIKSSON" },
                new[] { passport.Number, passport.mrzPersonalNumber, passport.MrzOptionalNumber, passport.IssuedBy, passport.LastName });

            Card swiped = root.Cards[2].Item2;
            Assert.Equal(TypeScan.DriverLicense, swiped.DataType);
            Assert.Equal(new[] { "123456789", "QUINCY", "ALEXANDRIA" }, new[] { swiped.Number, swiped.MiddleName, swiped.City });

            // Text that is no document is still published, as an Unknown card, never as a parsing error.
            Assert.Equal("hello, not a document", root.Cards[3].Item1);
            Assert.Equal(TypeScan.Unknown, root.Cards[3].Item2.DataType);
            Assert.False(root.Cards[3].Item2.IsValid);
            Assert.Null(root.Cards[3].Item2.Number);
        }

        [Fact]
        public void ALicenceThatExpiredIn2019IsShownExpiredNotFailed()
        {
            var root = NewScanWorkItem();
            // Only the expiry element changes, from 2030 to 2019; the rest of the licence stays
            // valid.
            root.OnDataLoaded(Licence.Replace("DBA08312030", "DBA08312019"));

            // The verdict's flags as the main program's work item sets them from the card.
            Card card = root.Cards.Single().Item2;
            // An expired card is still a valid parse, so ParserValidationFailed stays false and
            // only Expired is set.
            var keeper = new ValidationResultKeeper { ParserValidationFailed = !card.IsValid, Expired = card.CheckExpiration() };
            // Item2 of the code result is the status text, and it shows EXPIRED because the parse
            // itself did not fail.
            Assert.Equal("EXPIRED", keeper.GetCodeResult().Item2);
        }

        [Fact]
        public void AReaderResultIsPublishedOnlyWhenItParsesIntoACard()
        {
            var root = NewScanWorkItem();

            // The four inputs are: a result that parses to null, a result that parses to a card,
            // an UnrecognizedResult, and an object the service ignores.
            root.OnDataLoaded(new ReaderResult { RawResult = "unreadable", Card = null });
            root.OnDataLoaded(new ReaderResult { RawResult = "P<UTO", Card = new Card { LastName = "ERIKSSON", DataType = TypeScan.MMM } });
            root.OnDataLoaded(new UnrecognizedResult());
            root.OnDataLoaded(42);

            // Only the unparsable reader result reports an error, with its RawResult as the text;
            // 42 leaves no trace in either list.
            Assert.Equal(new[] { "unreadable" }, root.Errors);
            // The parsed reader result keeps its RawResult; UnrecognizedResult is published with
            // an empty raw text and an Unknown card.
            Assert.Equal(new[] { "P<UTO", string.Empty }, root.Cards.Select(c => c.Item1));
            Assert.Equal("ERIKSSON", root.Cards[0].Item2.LastName);
            Assert.Equal(TypeScan.Unknown, root.Cards[1].Item2.DataType);
        }

        [Fact]
        public void TheErrorDetailsListEverySubscriberExceptionOfATopic()
        {
            var root = NewScanWorkItem();
            // The two failing subscribers are added to the root's items, so they join the
            // CardCreated topic next to the root's own handler.
            root.Items.AddNew<FailingSubscriber>();
            root.Items.AddNew<FailingSubscriber>();

            // The topic still calls every subscriber and then throws one EventTopicException
            // holding both failures; Assert.Single below shows the root's handler ran.
            var error = Assert.Throws<EventTopicException>(() => root.OnDataLoaded(Licence));
            string details = ErrorHelper.Instance.CreateExceptionDetails(error);

            Assert.Single(root.Cards);
            Assert.Contains("Exceptions Count: 2", details);
            Assert.Equal(2, CountOf(details, "Exception: System.InvalidOperationException"));
            Assert.Equal(2, CountOf(details, "no screen for PUBLIC"));
            // Only the last exception is followed by the loaded assemblies.
            Assert.Equal(1, CountOf(details, "Loaded Assemblies:"));
            Assert.True(details.IndexOf("Loaded Assemblies:") > details.LastIndexOf("no screen for PUBLIC"));
        }

        private static int CountOf(string text, string part)
        {
            int count = 0;
            // Each search resumes after the previous match, so overlapping matches are not
            // counted: CountOf("aaaa", "aa") is 2.
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + part.Length))
            {
                count++;
            }
            return count;
        }

        [Fact]
        public void TheSavingServicesKeepRawAndUnrecognizedScansAndReadThemBack()
        {
            string app = TestHost.NewTempDirectory();
            var cfg = MainWorkItemBaseSettings.Default;
            try
            {
                // Both services write to the same RawFiles and UnrecognizedFiles subfolders of
                // app, so each folder ends up with two .txt files.
                var plain = new SavingService(app);
                plain.SaveRaw("%B4111^PUBLIC/JOHN^30");
                plain.SaveUnrecognized("???");
                var secure = new SecureSavingService(app);
                secure.SaveRaw("@ANSI 636000 DL");
                secure.SaveUnrecognized("???");

                string[] raw = Directory.GetFiles(Path.Combine(app, cfg.RawFiles), "*.txt").Select(File.ReadAllText).ToArray();
                string[] unrecognized = Directory.GetFiles(Path.Combine(app, cfg.UnrecognizedFiles), "*.txt").Select(File.ReadAllText).ToArray();

                Assert.Equal(2, raw.Length);
                Assert.Contains("%B4111^PUBLIC/JOHN^30", raw);
                string encoded = raw.Single(t => t != "%B4111^PUBLIC/JOHN^30");
                // The secure service saves its text as upper-case hex digits, and only DecodeRaw
                // gives the scan back.
                Assert.Matches("^[0-9A-F]+$", encoded);
                Assert.Equal("@ANSI 636000 DL", secure.DecodeRaw(encoded));
                // The plain service's DecodeRaw hands the text back unchanged.
                Assert.Equal("%B4111^PUBLIC/JOHN^30", plain.DecodeRaw("%B4111^PUBLIC/JOHN^30"));

                Assert.Equal(2, unrecognized.Length);
                Assert.Contains("???", unrecognized);
                Assert.Equal("???", secure.DecodeUnrecognized(unrecognized.Single(t => t != "???")));
            }
            finally
            {
                Directory.Delete(app, true);
            }
        }

        [Fact]
        public void TheSecureEncodingIsAHexXorThatRoundTripsAndRefusesBrokenText()
        {
            string app = TestHost.NewTempDirectory();
            try
            {
                var secure = new SecureSavingService(app);
                // Both texts are three times longer than the key and hold every printable character, so a
                // repeating key stream shows: the XOR of the two encodings is the XOR of the texts.
                string a = new string(Enumerable.Range(32, 95).Select(i => (char)i).ToArray()) + "\r\n\t";
                string b = new string(a.Reverse().ToArray());
                secure.SaveRaw(a);
                secure.SaveUnrecognized(b);
                string encodedA = File.ReadAllText(Directory.GetFiles(Path.Combine(app, MainWorkItemBaseSettings.Default.RawFiles)).Single());
                string encodedB = File.ReadAllText(Directory.GetFiles(Path.Combine(app, MainWorkItemBaseSettings.Default.UnrecognizedFiles)).Single());

                // The 95 printable codes from 32 to 126, plus three control characters, make 98
                // characters, which are saved as 196 hex digits.
                Assert.Equal(2 * a.Length, encodedA.Length);
                // If both texts are XORed with the same key stream, that stream cancels out. Each
                // pair of decoded hex bytes therefore gives the XOR of the two original characters
                // at that position.
                Assert.Equal(Enumerable.Range(0, a.Length).Select(i => a[i] ^ b[i]),
                    Enumerable.Range(0, a.Length).Select(i => Convert.ToByte(encodedA.Substring(2 * i, 2), 16) ^ Convert.ToByte(encodedB.Substring(2 * i, 2), 16)));
                // The saved text differs from plain hex of the characters, so the key stream is
                // not zero throughout.
                Assert.NotEqual(string.Concat(a.Select(c => ((int)c).ToString("X2"))), encodedA);
                Assert.Equal(a, secure.DecodeRaw(encodedA));
                // Decoding accepts lower-case hex as well.
                Assert.Equal(b, secure.DecodeUnrecognized(encodedB.ToLowerInvariant()));
                // An empty text decodes to an empty string, not an error.
                Assert.Equal(string.Empty, secure.DecodeRaw(string.Empty));
                // An odd number of hex digits (three here) is refused with an ArgumentException
                // reading "Invalid padding".
                Assert.Equal("Invalid padding", Assert.Throws<ArgumentException>(() => secure.DecodeRaw("ABC")).Message);
                // A non-hex digit such as G raises an ArgumentException, with the FormatException
                // from parsing the byte kept as InnerException.
                Assert.IsType<FormatException>(Assert.Throws<ArgumentException>(() => secure.DecodeRaw("4G")).InnerException);
            }
            finally
            {
                Directory.Delete(app, true);
            }
        }

        /// <summary>
        /// This environment variable tells the page-reader SDK which folder to read its attached
        /// devices from. Tests set it per process and put the previous value back.
        /// </summary>
        private const string GlassVariable = "MMM_READER_GLASS";

        /// <summary>The page-reader SDK stand-in's device folder, with these readers attached.</summary>
        private static string NewGlass(string scanners, string swipePort)
        {
            string glass = TestHost.NewTempDirectory();
            // scanners.txt lists one page-reader serial per line; an empty file means no page
            // reader is attached.
            File.WriteAllText(Path.Combine(glass, "scanners.txt"), scanners);
            if (swipePort != null)
            {
                // swipe.txt is written only when a port is given, and makes the swipe reader
                // appear on that port number.
                File.WriteAllText(Path.Combine(glass, "swipe.txt"), "Connection.PortNumber=" + swipePort + "\n");
            }
            return glass;
        }

        [Fact]
        public void PageReaderSerialsAreKeptAsTheKindThatTheFactoryCreatesAsThePageReader()
        {
            string glass = NewGlass("7ABC\nPV50C1234\n", null);
            string previous = Environment.GetEnvironmentVariable(GlassVariable);
            string customization = Path.Combine(TestHost.CommonAppData, "Nautilus", "WizzForms", "Customization.cfg");
            // The real Customization.cfg is saved, or noted as absent, so the finally block can
            // restore it or delete the test's copy.
            string kept = File.Exists(customization) ? File.ReadAllText(customization) : null;
            Environment.SetEnvironmentVariable(GlassVariable, glass);
            try
            {
                var manager = new CardReadersManager();
                // Every serial listed in scanners.txt is active; which kind each becomes is asked
                // by serial, as below.
                Assert.Equal(new[] { "7ABC", "PV50C1234" }, manager.GetActiveReaders());
                Assert.Equal(eReader.Page, manager.GetBySerial("PV50C1234"));
                // This holds only if both enum members have the same underlying value as
                // eReader.Page, so a serial stored as either kind is one the factory creates as
                // the page reader.
                Assert.Equal(new[] { eReader.MagneticStripeReader, eReader.ReaderGemalto }, new[] { eReader.Page, eReader.Page });
                Assert.Equal(eReader.Undefined, manager.GetBySerial("IDS 7017/7027 Document Reader"));
                // While a page scanner is listed, the first connected reader is reported as
                // ReaderGemalto.
                Assert.Equal(eReader.ReaderGemalto, ReaderInfo.GetConnectedReaders().First());

                // The demo customization (its GUID in Customization.cfg, read by the work item)
                // adds the demo page reader.
                Directory.CreateDirectory(Path.GetDirectoryName(customization));
                File.WriteAllText(customization, ECustomization.DemoReader.ToString());
                // Only the constructor runs, and it reads Customization.cfg; the manager made
                // earlier then lists the demo serial too.
                new ScanWorkItem();
                Assert.Equal(new[] { "7ABC", "PV50C1234", "Demo" }, manager.GetActiveReaders());
                Assert.Equal(eReader.Page, manager.GetBySerial("Demo"));

                // A serial that is no longer attached is forgotten at the next listing.
                File.WriteAllText(customization, "not a guid");
                // With a text that is not a GUID, the demo customization is off again before the
                // scanners are cleared, so the empty listing below is not masked by the demo
                // reader.
                new ScanWorkItem();
                File.WriteAllText(Path.Combine(glass, "scanners.txt"), string.Empty);
                Assert.Empty(manager.GetActiveReaders());
                Assert.Equal(eReader.Undefined, manager.GetBySerial("7ABC"));
                Assert.DoesNotContain(eReader.ReaderGemalto, ReaderInfo.GetConnectedReaders());
            }
            finally
            {
                Environment.SetEnvironmentVariable(GlassVariable, previous);
                // Puts the customization mode back to Guid.Empty, since the work items built above
                // may have changed it.
                MainWorkItemBaseSettings.Default.CustomizationMode = Guid.Empty;
                if (kept == null)
                {
                    File.Delete(customization);
                }
                else
                {
                    File.WriteAllText(customization, kept);
                }
                Directory.Delete(glass, true);
            }
        }

        /// <summary>
        /// The page reader (DalviVia.Readers.Gemalto.PageReader.ProcessHandler), the Regula reader (DalviVia.RegulaModule) and the E-Seek M500 (DalviVia.EseekM500) own a scan
        /// processor, which holds a WPF window and cannot be loaded under Mono; the manager is run
        /// from a copy of the program's folder without them, the swipe reader's plug-in (DalviVia.Readers.Gemalto.SwipeReader)
        /// being there.
        /// </summary>
        [Fact]
        public void TheManagerCreatesThePluginReadersWhoseDevicesArePresentAndReportsReady()
        {
            // One page serial and a swipe reader on port 3; the expected report names that port as
            // COM3.
            string glass = NewGlass("7ABC\n", "3");
            // The copy keeps every other .dll, .exe and .config, so the manager there can only
            // load the swipe reader's plug-in.
            string program = ProgramFolderWithout("DalviVia.Readers.Gemalto.PageReader.ProcessHandler", "DalviVia.RegulaModule", "DalviVia.EseekM500");
            string previous = Environment.GetEnvironmentVariable(GlassVariable);
            Environment.SetEnvironmentVariable(GlassVariable, glass);
            try
            {
                // Environment variables belong to the process, so the new domain also sees the
                // glass folder set just above.
                string[] report = InProgramFolder(program, StartReaders, glass);

                // No page reader is created although 7ABC is listed, because its plug-in is
                // absent. After Dispose the swipe reader is gone as well.
                Assert.Equal(new[]
                {
                    "connected: " + (int)eReader.ReaderGemalto + ", " + (int)eReader.ReaderGemaltoSwipe,
                    "ready: True",
                    "page reader: none",
                    "swipe reader: COM3 available",
                    "swiped: %VAALEXANDRIA^PUBLIC$JOHN^123 MAIN ST^?;636000123456789=300719750715?%X",
                    "after dispose: none"
                }, report);
            }
            finally
            {
                Environment.SetEnvironmentVariable(GlassVariable, previous);
                Directory.Delete(glass, true);
                Directory.Delete(program, true);
            }
        }

        /// <summary>Runs in the program-folder copy: starts the manager and swipes one stripe.</summary>
        private static string[] StartReaders(string glass)
        {
            // Records the connected kinds as numbers before the manager exists, matching the casts
            // in the expected first line.
            var report = new List<string> { "connected: " + string.Join(", ", ReaderInfo.GetConnectedReaders().Select(r => (int)r)) };
            var manager = new CardReadersManager();
            var ready = new ManualResetEvent(false);
            var loaded = new System.Collections.Concurrent.BlockingCollection<object>();
            // Ready is set before Initialize, so a reader that reports ready during start-up is
            // not missed.
            manager.Ready = () => ready.Set();
            manager.ContexMenuIsLoaded = true;
            // Each scan the readers produce is added to loaded, where the test waits for it.
            manager.Initialize(loaded.Add);
            // Waits up to 30 seconds; "False" in the report means the manager never reported
            // ready.
            report.Add("ready: " + ready.WaitOne(30000));
            report.Add("page reader: " + (manager.GetReader(eReader.Page)?.ToString() ?? "none"));
            var swipe = manager.GetReader(eReader.ReaderGemaltoSwipe);
            // Available and unavailable are told apart only when the reader exists and is both
            // IsAvailable and Enabled; a missing reader prints an empty ID.
            report.Add("swipe reader: " + swipe?.ID + (swipe != null && swipe.IsAvailable && swipe.Enabled ? " available" : " unavailable"));

            string item = Path.Combine(glass, "swipe", "one");
            Directory.CreateDirectory(item);
            File.WriteAllLines(Path.Combine(item, "tracks.txt"), new[] { "VAALEXANDRIA^PUBLIC$JOHN^123 MAIN ST^", "636000123456789=300719750715", "X" });
            // The ready file is written after tracks.txt, so the tracks are complete by the time
            // ready exists.
            File.WriteAllText(Path.Combine(item, "ready"), string.Empty);
            object data;
            // Waits up to 20 seconds for the swiped data, and reports "nothing" if none came.
            report.Add("swiped: " + (loaded.TryTake(out data, 20000) ? data : "nothing"));

            manager.Dispose();
            // After Dispose the manager returns no swipe reader, which the report shows as "none".
            report.Add("after dispose: " + (manager.GetReader(eReader.ReaderGemaltoSwipe)?.ToString() ?? "none"));
            return report.ToArray();
        }

        /// <summary>
        /// A new folder with copies of the program's assemblies, programs and their configuration
        /// files but these assemblies. Copies, not links: Mono looks for an assembly loaded by name
        /// beside the real file of the assembly asking for it too.
        /// </summary>
        private static string ProgramFolderWithout(params string[] assemblies)
        {
            string folder = TestHost.NewTempDirectory();
            foreach (string file in Directory.GetFiles(TestHost.BinDirectory))
            {
                string name = Path.GetFileName(file);
                // Only assemblies, programs and configuration files are copied; a name is dropped
                // when its extensionless part is one of the listed assemblies.
                bool code = new[] { ".dll", ".exe", ".config" }.Any(e => name.EndsWith(e, StringComparison.OrdinalIgnoreCase));
                if (code && !assemblies.Contains(Path.GetFileNameWithoutExtension(name)))
                {
                    File.Copy(file, Path.Combine(folder, name));
                }
            }
            return folder;
        }

        private static T InProgramFolder<T>(string folder, Func<string, T> callback, string argument)
        {
            // The base of the new domain is the copied folder, so assemblies resolved there come
            // from the copy, not from the test's own bin folder.
            var domain = AppDomain.CreateDomain("program-" + Guid.NewGuid().ToString("N"), null, new AppDomainSetup { ApplicationBase = folder });
            try
            {
                // Runner is created inside the new domain; as a MarshalByRefObject it comes back
                // as a proxy, so Run executes there.
                var runner = (Runner)domain.CreateInstanceAndUnwrap(typeof(Runner).Assembly.FullName, typeof(Runner).FullName);
                // The result crosses back to the test's domain before the domain is unloaded; the
                // plug-in test returns a string array.
                return (T)runner.Run(callback, argument);
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private sealed class Runner : MarshalByRefObject
        {
            public object Run<T>(Func<string, T> callback, string argument) => callback(argument);
        }

        [Fact]
        public void TheM280HubSendsWhatItsDevicesCaptureOverTheManagersChannel()
        {
            string folder = TestHost.NewTempDirectory();
            string stripeImage = Path.Combine(folder, "stripe.png");
            string barcodeImage = Path.Combine(folder, "barcode.png");
            // Only the barcode image is written now; the stripe image is created later, when a
            // document arrives on that device.
            using (var bitmap = new System.Drawing.Bitmap(4, 3))
            {
                bitmap.Save(barcodeImage, System.Drawing.Imaging.ImageFormat.Png);
            }
            var messages = new System.Collections.Concurrent.BlockingCollection<ServerMessage>();
            var ipc = new InterprocessCommunicationService();
            // Every message the hub sends back over the channel is queued here, so the tests read
            // them in order with Next.
            var hub = new DeviceWorkerHandler(ipc, data => messages.Add((ServerMessage)data));
            try
            {
                ipc.Start();
                // The stripe device path is empty at start, so no stripe document can be picked up
                // before SetDevicePaths.
                hub.Start(string.Empty, barcodeImage);
                ipc.Send(new ClientMessage { Command = ClientEseekCommands.START_CAPTURE_IMAGE_BARCODE, Argument = ";" });
                ServerMessage captured = Next(messages);
                Assert.Equal(ServerEseekCommands.CaptureImage, captured.Command);
                // The capture's argument is the image in Base64, and EseekCardReaderResult gives
                // back the exact bytes of the PNG file.
                Assert.Equal(File.ReadAllBytes(barcodeImage), new EseekCardReaderResult(Convert.FromBase64String(captured.Argument)).GetImage());

                // New paths as the manager sends them; the barcode capture after them shows they arrived.
                hub.SetDevicePaths(stripeImage, barcodeImage);
                // The Refresh argument carries the stripe and barcode paths separated by ';', the
                // same pair just set on the hub.
                ipc.Send(new ClientMessage { Command = ClientEseekCommands.Refresh, Argument = stripeImage + ";" + barcodeImage });
                ipc.Send(new ClientMessage { Command = ClientEseekCommands.START_CAPTURE_IMAGE_BARCODE, Argument = ";" });
                Assert.Equal(ServerEseekCommands.CaptureImage, Next(messages).Command);

                // A document on the stripe reader's device: the hub asks for the reader, then
                // captures once it is allowed.
                File.Copy(barcodeImage, stripeImage);
                // The copied file is the new document; the hub first only asks for reader 1 and
                // does not send the image yet.
                Assert.Equal(ServerEseekCommands.RefreshReader1, Next(messages).Command);
                ipc.Send(new ClientMessage { Command = ClientEseekCommands.ALLOW_CAPTURE_IMAGE_MSR, Argument = ";" });
                // After ALLOW_CAPTURE_IMAGE_MSR the next message carries the stripe image's bytes
                // in Base64.
                Assert.Equal(File.ReadAllBytes(stripeImage), Convert.FromBase64String(Next(messages).Argument));

                hub.Dispose();
                // Ending the hub must also end the channel connection, within ten seconds.
                Assert.True(SpinWait.SpinUntil(() => !ipc.IsConnected, 10000), "the hub did not end");
                // No message came beyond the ones taken above.
                Assert.Empty(messages);
            }
            finally
            {
                // Runs again in the finally block so the hub and channel also close when an
                // assertion failed earlier.
                hub.Dispose();
                ipc.Dispose();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WithoutTheWindowsDeviceListThePortsAreListedWithoutDescriptionOrSiblingLoggedOnce()
        {
            string logs = TestHost.NewTempDirectory();
            // A fresh domain has its own static fields, so both calls below are the first ones in
            // that domain and only its logger is used.
            string[] ports = TestHost.InFreshDomain(folder =>
            {
                DalviVia.WF.Logging.GlobalLogger.Instance = new DalviVia.WF.Logging.SimpleFileLogger(folder);
                // The first listing is made only to log; the warning test then checks the second
                // listing did not log again.
                global::Shared.SerialReader.GetAvailablePorts().ToList();
                return global::Shared.SerialReader.GetAvailablePorts().Select(p => p.Name + "|" + p.Description + "|" + p.Sibling).ToArray();
            }, logs);

            // The ports match SerialPort.GetPortNames sorted by name, each with an empty
            // description and sibling, as in "COM1||".
            Assert.Equal(System.IO.Ports.SerialPort.GetPortNames().OrderBy(n => n).Select(n => n + "||"), ports);
            // The single log file holds exactly one line with the warning, even though the ports
            // were listed twice.
            Assert.Single(File.ReadAllLines(Directory.GetFiles(logs).Single()), l => l.Contains("[WRN]: SerialReader: the device list cannot be read"));
        }

        private static ServerMessage Next(System.Collections.Concurrent.BlockingCollection<ServerMessage> messages)
        {
            ServerMessage message;
            // Waits up to 20 seconds for each message; a timeout fails the test with "no message
            // from the hub".
            Assert.True(messages.TryTake(out message, 20000), "no message from the hub");
            return message;
        }
    }
}
