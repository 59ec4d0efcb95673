/*
 * Runs the host side of the page reader against the real helper process. ProcessController starts
 * the helper, PipeDataReceiver and PipeCommandSender each wait for it on their own pipe, and
 * commands then follow in the order a reader server sends them, while a document folder written
 * into the glass comes back as a ScanRawResult. Each process test runs through OnGlass, which
 * prepares the glass, a sleeping host program and the environment, runs the job in a fresh
 * application domain, and undoes all of it afterwards. The remaining tests check how
 * MmmPageReaderResult parses into a Card, builds raw zone text and names images. Runs that write
 * settings are wrapped in WithSettingsKept.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using DalviVia.Configuration.WizzForms;
using DalviVia.PageReader;
using DalviVia.Readers.Core;
using DalviVia.Readers.Gemalto.PageReader.ProcessHandler;
using DalviVia.Readers.Gemalto.PageReader.ProcessHandler.DataInteraction.Command;
using DalviVia.Readers.Gemalto.PageReader.ProcessHandler.DataInteraction.Data;
using SELVARIA.Parsers;
using SELVARIA.Shared;
using Xunit;

namespace WizzForms.Tests.PageReaderHost
{
    /// <summary>
    /// The host side of the page reader (DalviVia.Readers.Gemalto.PageReader.ProcessHandler) without its ReaderServer, which owns a ScanProcessor
    /// and so cannot be loaded under Mono: its process controller and its two pipe ends, run with
    /// the real helper (bin/GemaltoPageReader.exe, started by ProcessFactory) against the SDK
    /// stand-in's glass, in the order ReaderServer calls them; then the rules of its result,
    /// MmmPageReaderResult. Runs that parse write the holder's details to the WizzForms settings:
    /// they happen in a fresh application domain and the settings file is put back.
    /// </summary>
    public class PageReaderHostTests
    {
        /// <summary>
        /// The settings file that parsing writes to; WithSettingsKept saves it and puts it back.
        /// </summary>
        private static readonly string SettingsFile =
            Path.Combine(TestHost.CommonAppData, "Nautilus\\WizzForms\\Settings", "Configuration.xml");

        // The specimen passport zone of ICAO 9303.
        private static readonly string[] Passport =
        {
            "P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<",
            "L898902C36UTO7408122F1204159ZE184226B<<<<<10"
        };

        [Fact]
        public void TheHostStartsTheHelperConnectsTheReaderAndAPassportOnTheGlassParsesIntoItsCard()
        {
            // HostRun parses a card, which writes the holder's details, so the run is wrapped to
            // restore the settings.
            string[] seen = WithSettingsKept(() => OnGlass(HostRun));
            // The entries come in the order of HostRun's steps, from the connect reply to the
            // planned exit.
            Assert.Equal(new[]
            {
                "connected PV40",
                "scan started",
                "scan 2 images, two sides True, mrz valid",
                "card L898902C3|ERIKSSON|ANNA|MARIA|F|UTO|P<|PASSPORT|1974-08-12|2012-04-15|MMM",
                "settings L898902C3 ANNA ERIKSSON",
                "led passed True",
                "exit: helper alive False, restart asked False"
            }, seen);
        }

        [Fact]
        public void AKilledHelperIsReportedToTheRestartCallback()
        {
            // Nothing is parsed in this run, so the settings need no guard.
            string[] seen = OnGlass(KillRun);
            Assert.Equal(new[] { "started True", "restart asked True, helper alive False" }, seen);
        }

        [Fact]
        public void AStartWithTheBarcodePlugInsOffEnablesThemAndAnswersConnected()
        {
            // Deleting plugins.txt starts the reader with the barcode plug-ins off; the connect
            // reply must still arrive.
            Assert.Equal(new[] { "connected PV40" }, OnGlass(glass => { File.Delete(Path.Combine(glass, "plugins.txt")); return Started(glass); }));
        }

        [Fact]
        public void ThePassportsChipDataAreNotCarriedToTheNextDocument()
        {
            // The card comes after the passport with no rf.txt, so its RfidData must be null
            // rather than the passport's chip data.
            Assert.Equal(new[] { "connected PV40", "chip ERIKSSON, detected False", "chip none, detected False" }, OnGlass(glass => Started(glass, "passport", "card")));
        }

        [Fact]
        public void StartsWithADocumentOnTheGlassGetTheConnectReply()
        {
            // The reply and the document's messages are written at once from two threads.
            for (int i = 0; i < 3; i++)
            {
                // Repeated three times, because a clash between the two writers may not show up on
                // every run.
                Assert.Equal(new[] { "connected PV40" }, OnGlass(glass => { PutOnGlass(glass, "passport"); return Started(glass); }));
            }
        }

        [Fact]
        public void AZoneWithoutValidCheckDigitsParsesIntoNothingAndABlankOneIsAnOcrError()
        {
            // A null zone parses to null, and so does a zone whose check digits are not valid.
            Assert.Null(new MmmPageReaderResult(null).Parse());
            MrzData bad = Zone();
            bad.ValidCheckSum = false;
            Assert.Null(new MmmPageReaderResult(bad).Parse());

            // A blank zone that claims valid check digits throws OcrException before any setting
            // is written, so Number keeps the marker set by ParseBlankZone.
            string[] seen = WithSettingsKept(() => TestHost.InFreshDomain(ParseBlankZone, string.Empty));
            Assert.Equal(new[] { "OcrException", "settings unchanged" }, seen);
        }

        [Fact]
        public void TheRawZoneJoinsItsLinesAndImagesGetTheirFileNames()
        {
            var result = new MmmPageReaderResult(Zone());
            // MRZ joins the lines with Environment.NewLine, and RawResult is the same text.
            Assert.Equal(Passport[0] + Environment.NewLine + Passport[1], result.MRZ);
            Assert.Equal(result.MRZ, result.RawResult);
            MrzData three = Zone();
            three.LineCount = 3;
            three.Line3 = "X";
            // GetRawMRZ adds Line3 when LineCount is 3; a count of 4 gives an empty string.
            Assert.Equal(Passport[0] + Environment.NewLine + Passport[1] + Environment.NewLine + "X", result.GetRawMRZ(three));
            three.LineCount = 4;
            Assert.Equal(string.Empty, result.GetRawMRZ(three));

            // AddImages names each image type: Normal becomes Scan_Front and UvBack becomes
            // UV_Back.
            result.AddImages(new Dictionary<ImagesType, byte[]> { { ImagesType.Normal, new byte[] { 1 } }, { ImagesType.UvBack, new byte[] { 2 } } });
            Assert.Equal(new[] { "Scan_Front", "UV_Back" }, new List<string>(result.GetImages.Keys));
        }

        [Fact]
        public void AVisaOrResidenceCodeGivesTheDocumentTypeOfTheCode()
        {
            // V< gives VISA and C< gives RESIDENCE PERMIT whatever DocType says, while I< keeps ID
            // CARD and turns a null DocType into IDENTITY CARD.
            string[] seen = WithSettingsKept(() => TestHost.InFreshDomain(ParseDocumentTypes, string.Empty));
            Assert.Equal(new[] { "VISA", "RESIDENCE PERMIT", "ID CARD", "IDENTITY CARD" }, seen);
        }

        [Fact]
        public void AValidIdCardZoneGivesACardThatTheVerdictPasses()
        {
            string[] seen = WithSettingsKept(() => TestHost.InFreshDomain(VerdictOfIdCard, string.Empty));
            Assert.Equal(new[] { "PASSED" }, seen);
        }

        /// <summary>
        /// The ICAO TD1 specimen, valid to 2034, through the parser service that publishes the
        /// reader's card, then the verdict's flags as the main program's work item sets them.
        /// </summary>
        private static string[] VerdictOfIdCard(string unused)
        {
            MrzData mrz = Zone();
            // Three card lines replace the passport's two, and the fields below match these lines.
            mrz.Line1 = "I<UTOD231458907<<<<<<<<<<<<<<<";
            mrz.Line2 = "7408122F3404159UTO<<<<<<<<<<<2";
            mrz.Line3 = "ERIKSSON<<ANNA<MARIA<<<<<<<<<<";
            mrz.LineCount = 3;
            mrz.DocNumber = "D23145890";
            mrz.DocTypeCode = "I<";
            mrz.DocType = "ID CARD";
            // Expiry lies in 2034, so CheckExpiration is expected to report the card as current.
            mrz.ExpiryDate = new DateTime(2034, 4, 15);
            Card card = null;
            var service = new CardIssuingService();
            // The card is read as soon as Process returns, so CardCreated must have been raised by
            // then; Item2 of the event data is the Card.
            service.CardCreated += (sender, e) => card = e.Data.Item2;
            service.Process(new MmmPageReaderResult(mrz));
            // The keeper's flags come from the card's validity and expiry, and the second item of
            // GetCodeResult is the verdict text.
            var keeper = new ValidationResultKeeper { ParserValidationFailed = !card.IsValid, Expired = card.CheckExpiration() };
            return new[] { keeper.GetCodeResult().Item2 };
        }

        private static MrzData Zone()
        {
            // A passport zone already decoded, with every field the parser reads; each test takes
            // a new copy and changes single fields.
            return new MrzData
            {
                Line1 = Passport[0],
                Line2 = Passport[1],
                LineCount = 2,
                DocNumber = "L898902C3",
                Surname = "ERIKSSON",
                Forename = "ANNA",
                SecondName = "MARIA",
                Gender = "F",
                IssuingState = "UTO",
                DocType = "PASSPORT",
                DocTypeCode = "P<",
                DateOfBirth = new DateTime(1974, 8, 12),
                ExpiryDate = new DateTime(2012, 4, 15),
                ValidCheckSum = true
            };
        }

        private static string[] ParseBlankZone(string unused)
        {
            // A marker value that shows afterwards whether parsing reached the settings.
            ExternalConfig.Number = "unchanged";
            try
            {
                // Lines and fields are empty, and only the check flag and line count are set.
                new MmmPageReaderResult(new MrzData { ValidCheckSum = true, LineCount = 2 }).Parse();
                return new[] { "parsed" };
            }
            catch (OcrException e)
            {
                return new[] { e.GetType().Name, "settings " + ExternalConfig.Number };
            }
        }

        private static string[] ParseDocumentTypes(string unused)
        {
            var seen = new List<string>();
            // Each pair gives the code and DocType of one zone.
            foreach (var zone in new[] { new[] { "V<", "PASSPORT" }, new[] { "C<", "ID CARD" }, new[] { "I<", "ID CARD" }, new[] { "I<", null } })
            {
                MrzData mrz = Zone();
                mrz.DocTypeCode = zone[0];
                mrz.DocType = zone[1];
                seen.Add(new MmmPageReaderResult(mrz).Parse().DocType);
            }

            return seen.ToArray();
        }

        private static string[] WithSettingsKept(Func<string[]> run)
        {
            // The bytes are read before the run so the file can be restored exactly, or removed
            // when it did not exist.
            byte[] settings = File.Exists(SettingsFile) ? File.ReadAllBytes(SettingsFile) : null;
            try
            {
                // The finally block runs even when run throws.
                return run();
            }
            finally
            {
                if (settings != null)
                {
                    File.WriteAllBytes(SettingsFile, settings);
                }
                else
                {
                    File.Delete(SettingsFile);
                }
            }
        }

        /// <summary>
        /// Gives the helper what it needs from its surroundings: a glass with two readers, a
        /// running program named WizzForms (a link to /bin/sleep; the helper ends when it ends)
        /// and no display (a message box it tries to show fails instead of waiting). Runs the
        /// job in a fresh domain with the glass folder.
        /// </summary>
        private static string[] OnGlass(Func<string, string[]> job)
        {
            string glass = TestHost.NewTempDirectory();
            // Two readers are listed on the glass; only PV40-0001 is ever connected.
            File.WriteAllText(Path.Combine(glass, "scanners.txt"), "PV40-0001\n50-0002\n");
            // PDF417 is listed as the enabled plug-in.
            File.WriteAllText(Path.Combine(glass, "plugins.txt"), "PDF417\n");
            string hostFolder = TestHost.NewTempDirectory();
            string link = Path.Combine(hostFolder, "WizzForms");
            // A symbolic link to /bin/sleep gives a running process with the program name the
            // helper watches.
            using (var ln = Process.Start(new ProcessStartInfo("ln", "-s /bin/sleep \"" + link + "\"") { UseShellExecute = false }))
            {
                ln.WaitForExit();
            }

            string display = Environment.GetEnvironmentVariable("DISPLAY");
            string previousGlass = Environment.GetEnvironmentVariable("MMM_READER_GLASS");
            // sleep 600 keeps the host alive for the whole job; it is killed in finally.
            var host = Process.Start(new ProcessStartInfo(link, "600") { UseShellExecute = false });
            // The variables are set after the host starts and before the job, so the helper
            // launched in the job sees the glass and no display.
            Environment.SetEnvironmentVariable("MMM_READER_GLASS", glass);
            Environment.SetEnvironmentVariable("DISPLAY", null);
            try
            {
                return TestHost.InFreshDomain(job, glass);
            }
            finally
            {
                // The environment is put back and the host killed before the two folders are
                // deleted.
                Environment.SetEnvironmentVariable("DISPLAY", display);
                Environment.SetEnvironmentVariable("MMM_READER_GLASS", previousGlass);
                host.Kill();
                host.WaitForExit(5000);
                host.Dispose();
                Directory.Delete(glass, true);
                Directory.Delete(hostFolder, true);
            }
        }

        /// <summary>ReaderServer's Init, Connect, OnScanHandler, ChangeLed and DeInit, without the ScanProcessor.</summary>
        private static string[] HostRun(string glass)
        {
            var seen = new List<string>();
            var events = new BlockingCollection<string>();
            var scans = new BlockingCollection<ScanRawResult>();
            // The controller's exit callback sets this; it should stay unset when the exit is a
            // planned one.
            var restartAsked = new ManualResetEvent(false);

            var proc = new ProcessController(() => restartAsked.Set());
            Assert.True(proc.Init());
            var receiver = new PipeDataReceiver
            {
                OnScanStart = () => events.Add("scan started"),
                OnReadyConnected = reader => events.Add("connected " + reader),
                OnScan = scans.Add
            };
            var commander = new PipeCommandSender();
            try
            {
                // Both pipe ends wait for the helper at the same time, with 20 seconds each.
                var r0 = receiver.InitAsync();
                var r1 = commander.InitAsync();
                Assert.True(r0.Wait(20000) && r1.Wait(20000) && receiver.Connected && commander.Connected, "the helper did not connect to both pipes");

                commander.Execute("ConnectReader", "PV40-0001");
                // Take blocks until the helper's connected reply arrives.
                seen.Add(Take(events));
                // No calibration mode and no chip reading, set before any document goes on the
                // glass.
                commander.Execute("Calibrate", ECalibration.CALIBRATION_NONE.ToString(), "false");

                string document = Path.Combine(glass, "passport");
                Directory.CreateDirectory(document);
                SaveImage(Path.Combine(document, "visible_front.png"));
                SaveImage(Path.Combine(document, "visible_rear.png"));
                File.WriteAllLines(Path.Combine(document, "mrz.txt"), Passport);
                File.WriteAllText(Path.Combine(document, "ready"), string.Empty);
                // The scan-started message arrives before the scan itself is added to scans.
                seen.Add(Take(events));
                Assert.True(scans.TryTake(out ScanRawResult raw, 20000), "no scan");
                // OnScanHandler's test for a two-sided reader, on the grey 4000 (visible) pair.
                bool twoSides = raw.RawImages.ContainsKey(ImagesType.Normal) && raw.RawImages.ContainsKey(ImagesType.NormalBack);
                // Two images: the front and rear visible pictures written above.
                seen.Add("scan " + raw.RawImages.Count + " images, two sides " + twoSides + ", mrz " + (raw.Mrz.ValidCheckSum ? "valid" : "invalid"));
                var result = new MmmPageReaderResult(raw.Mrz);
                Card card = result.Parse();
                seen.Add("card " + string.Join("|", card.Number, card.LastName, card.FirstName, card.MiddleName, card.Gender, card.IssuedBy,
                    card.DocTypeCode, card.DocType, card.Birthdate?.ToString("yyyy-MM-dd"), card.ExpirationDate?.ToString("yyyy-MM-dd"), card.DataType));
                // Parse has written the holder's number and names into the settings by this point.
                seen.Add("settings " + ExternalConfig.Number + " " + ExternalConfig.FirstName + " " + ExternalConfig.LastName);
                commander.Execute("ReleaseDocument");

                // ChangeLed(true)
                commander.Execute("LedSignal", true.ToString());
                // State 4 in led.txt shows the reader's device took the LED command.
                seen.Add("led passed " + WaitForGlassFile(Path.Combine(glass, "led.txt"), "state=4 "));
            }
            finally
            {
                // DeInit
                receiver.Dispose();
                // The exit subscription is removed before Exit, so the planned end of the helper
                // does not reach the restart callback; the final line checks this.
                proc.UnsubscribeOnExit();
                commander.Execute("Exit");
                proc.Dispose();
                commander.Dispose();
            }

            // WaitOne with 500 ms returns false when no restart was asked.
            seen.Add("exit: helper alive " + proc.IsAlive + ", restart asked " + restartAsked.WaitOne(500));
            return seen.ToArray();
        }

        /// <summary>
        /// ReaderServer's Init and Connect to PV40-0001, then the documents put on the glass one
        /// by one (a passport has a zone and a chip), each read before the next, then DeInit: the
        /// reply and each scan's chip names.
        /// </summary>
        private static string[] Started(string glass, params string[] documents)
        {
            var seen = new List<string>();
            var connected = new BlockingCollection<ReaderType>();
            var scans = new BlockingCollection<ScanRawResult>();
            // No restart callback is given to the controller here.
            var proc = new ProcessController(null);
            Assert.True(proc.Init());
            var receiver = new PipeDataReceiver { OnReadyConnected = connected.Add, OnScan = scans.Add };
            var commander = new PipeCommandSender();
            try
            {
                var r0 = receiver.InitAsync();
                var r1 = commander.InitAsync();
                Assert.True(r0.Wait(20000) && r1.Wait(20000) && receiver.Connected && commander.Connected, "the helper did not connect to both pipes");
                commander.Execute("ConnectReader", "PV40-0001");
                // A missing reply is recorded rather than asserted, so the returned list shows it.
                seen.Add(connected.TryTake(out ReaderType reader, 10000) ? "connected " + reader : "no reply");
                foreach (string document in documents)
                {
                    PutOnGlass(glass, document);
                    Assert.True(scans.TryTake(out ScanRawResult scan, 20000), "no scan");
                    // A null RfidData is listed as none; otherwise the chip's property values are
                    // joined.
                    seen.Add("chip " + (scan.RfidData == null ? "none" : string.Join(" ", scan.RfidData.Properties.Values)) + ", detected " + scan.RfidDetected);
                }
            }
            finally
            {
                receiver.Dispose();
                proc.UnsubscribeOnExit();
                commander.Execute("Exit");
                proc.Dispose();
                commander.Dispose();
            }

            return seen.ToArray();
        }

        private static void PutOnGlass(string glass, string name)
        {
            string document = Path.Combine(glass, name);
            Directory.CreateDirectory(document);
            SaveImage(Path.Combine(document, "visible_front.png"));
            // Only a passport gets a zone and chip data; any other name makes an image-only
            // document.
            if (name == "passport")
            {
                File.WriteAllLines(Path.Combine(document, "mrz.txt"), Passport);
                File.WriteAllText(Path.Combine(document, "rf.txt"), "DT_RF_LASTNAME=ERIKSSON\n");
            }

            // Written last so the document is complete when the ready marker appears.
            File.WriteAllText(Path.Combine(document, "ready"), string.Empty);
        }

        /// <summary>ReaderServer's InitProcess, then the helper is killed from outside.</summary>
        private static string[] KillRun(string glass)
        {
            var restartAsked = new ManualResetEvent(false);
            var proc = new ProcessController(() => restartAsked.Set());
            var seen = new List<string> { "started " + proc.Init() };
            // The helper Process is read from the controller's non-public proc field through
            // reflection, so it can be killed outside the controller.
            var helper = (Process)typeof(ProcessController).GetField("proc", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(proc);
            helper.Kill();
            // Waits up to 15 seconds for the restart callback, then records whether the controller
            // still counts the helper as alive.
            seen.Add("restart asked " + restartAsked.WaitOne(15000) + ", helper alive " + proc.IsAlive);
            return seen.ToArray();
        }

        private static string Take(BlockingCollection<string> events)
        {
            // Waits up to 25 seconds for the next message from the helper.
            Assert.True(events.TryTake(out string item, 25000), "no message from the helper");
            return item;
        }

        /// <summary>Waits until the glass file holds text, as the stand-in's device writes it.</summary>
        private static bool WaitForGlassFile(string path, string text)
        {
            // Polls every 100 ms for up to 100 tries, about 10 seconds, and then returns false.
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(path) && File.ReadAllText(path).Contains(text))
                {
                    return true;
                }

                Thread.Sleep(100);
            }

            return false;
        }

        private static void SaveImage(string path)
        {
            // A blank 60 by 40 PNG; only the presence of the visible image files matters in these
            // runs.
            using (var bitmap = new System.Drawing.Bitmap(60, 40))
            {
                bitmap.Save(path, System.Drawing.Imaging.ImageFormat.Png);
            }
        }
    }
}
