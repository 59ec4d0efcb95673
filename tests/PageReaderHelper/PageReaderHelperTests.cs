/*
 * Exercises the page-reader helper in two ways. Whole-process tests drive it through a
 * HelperSession: the session connects a reader, sends commands, takes the helper's messages in
 * turn with Next, and waits on files the helper writes into the glass folder. Unit tests call the
 * helper's MRZ decoder, barcode decoder, data event handler and command receiver directly. A
 * document is placed on the glass as a subfolder of images and text files, and the empty ready
 * file is always written last, after everything else. Each session sits in a using block, so the
 * helper and its folder are disposed even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text;
using DalviVia.Readers.Core;
using DalviVia.Readers.GemaltoPageReader.Process.DataInteraction.Command;
using DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk.Data;
using MMM.Readers;
using MMM.Readers.FullPage;
using Xunit;

namespace WizzForms.Tests.PageReaderHelper
{
    /// <summary>
    /// The page-reader helper process (GemaltoPageReader) run as a process against the SDK stand-in's glass
    /// (HelperSession), then its decoding and command rules through its own classes.
    /// </summary>
    public class PageReaderHelperTests
    {
        // The specimen passport zone of ICAO 9303 (check digits 6, 2, 9, 1, 0).
        private static readonly string[] Passport =
        {
            "P<UTOERIKSSON<<ANNA<MARIA<<<<<<<<<<<<<<<<<<<",
            "L898902C36UTO7408122F1204159ZE184226B<<<<<10"
        };

        /// <summary>
        /// A PDF417 text that is never parsed here; it is only compared, as a string and as ASCII
        /// bytes, after the helper passes it through.
        /// </summary>
        private const string Licence = "@\n\u001e\rANSI 636000090002DL00410278ZV03190008DLDAQT64235789\nDCSSAMPLE\nDACMICHAEL\n";

        [Fact]
        public void ConnectReaderAnswersTheReaderTypeOfTheSerial()
        {
            using (var session = new HelperSession())
            {
                // The serial PV40-0001 is answered with the PV40 type.
                Assert.Equal(ReaderType.PV40, session.Connect("PV40-0001"));
            }
        }

        [Fact]
        public void ASerialThatIsNotConnectedAnswersTheNoneType()
        {
            using (var session = new HelperSession())
            {
                // A serial the glass does not list is answered with None instead of an error.
                Assert.Equal(ReaderType.None, session.Connect("99999"));
            }
        }

        [Fact]
        public void ADocumentOnTheGlassArrivesAsScanStartedThenScanReadyWithItsData()
        {
            using (var session = new HelperSession())
            {
                Assert.Equal(ReaderType.PV40, session.Connect("PV40-0001"));
                // Each subfolder of the glass is one document, and each file's name chooses the
                // side and light of an image, or the data item the file becomes.
                string document = Path.Combine(session.Glass, "passport");
                Directory.CreateDirectory(document);
                SaveImage(Path.Combine(document, "visible_front.png"), Color.Red);
                SaveImage(Path.Combine(document, "visible_rear.png"), Color.Blue);
                SaveImage(Path.Combine(document, "ir_front.png"), Color.Gray);
                SaveImage(Path.Combine(document, "uv_rear.png"), Color.Lime);
                File.WriteAllLines(Path.Combine(document, "mrz.txt"), Passport);
                File.WriteAllText(Path.Combine(document, "pdf417_rear.txt"), Licence);
                File.WriteAllText(Path.Combine(document, "barcode1d.txt"), "0123456789");
                // Chip data groups are carried as raw bytes, keyed by the file name without its
                // extension.
                File.WriteAllBytes(Path.Combine(document, "DT_RF_DATA_GROUP_1.bin"), new byte[] { 0x61, 0x5B, 0x5F, 0x1F });
                // The portrait is saved as PNG but is checked below under a .jpg key whose bytes
                // begin with the JPEG start-of-image marker FF D8.
                SaveImage(Path.Combine(document, "DT_RF_PORTRAIT.png"), Color.Yellow);
                // Each key=value line of rf.txt becomes one entry of the chip's Properties.
                File.WriteAllText(Path.Combine(document, "rf.txt"), "DT_RF_SOD_VALIDATION=Valid\nDT_RF_CHIP_AUTH_RESULT=True\nDT_RF_LASTNAME=ERIKSSON\n");
                // Written after all other files so that the document is complete when the ready
                // marker appears.
                File.WriteAllText(Path.Combine(document, "ready"), string.Empty);

                // ScanStarted comes first and carries empty data; ScanReady follows with the whole
                // ScanRawResult.
                Assert.Equal(string.Empty, session.Next("ScanStarted").Data);
                var scan = (ScanRawResult)session.Next("ScanReady").Data;
                session.Send("ReleaseDocument");

                Assert.Equal(ReaderType.PV40, scan.Reader);
                // Sorting by key makes the check independent of insertion order. visible_front
                // maps to Normal, visible_rear to NormalBack, ir_front to Ir and uv_rear to
                // UvBack.
                Assert.Equal(new[] { ImagesType.UvBack, ImagesType.NormalBack, ImagesType.Normal, ImagesType.Ir }, scan.RawImages.Keys.OrderBy(k => k).ToArray());
                // The images come back as JPEG bytes, so colours are compared only after
                // CentreColour snaps near-saturated channels.
                Assert.Equal(Color.Red.ToArgb(), CentreColour(scan.RawImages[ImagesType.Normal].ImageData));
                Assert.Equal(Color.Blue.ToArgb(), CentreColour(scan.RawImages[ImagesType.NormalBack].ImageData));

                MrzData mrz = scan.Mrz;
                // The document number loses its check digit, the name field splits into surname,
                // forename and second name, and the optional field becomes PersonNumber.
                Assert.Equal(new object[] { "L898902C3", "ERIKSSON", "ANNA", "MARIA", "UTO", "F", "ZE184226B", "P<", 2, true },
                    new object[] { mrz.DocNumber, mrz.Surname, mrz.Forename, mrz.SecondName, mrz.Nationality, mrz.Gender, mrz.PersonNumber, mrz.DocTypeCode, mrz.LineCount, mrz.ValidCheckSum });
                // The two-digit years 74 and 12 are widened to 1974 and 2012.
                Assert.Equal(new DateTime(1974, 8, 12), mrz.DateOfBirth);
                Assert.Equal(new DateTime(2012, 4, 15), mrz.ExpiryDate);
                // The raw zone is the two lines joined by one newline.
                Assert.Equal(Passport[0] + "\n" + Passport[1], mrz.RawMrz);

                Assert.Equal(Licence, scan.Pdf417);
                Assert.Equal(Encoding.ASCII.GetBytes(Licence), scan.RawPDF417);
                // The one-dimensional barcode text comes back as Barcode128.
                Assert.Equal("0123456789", scan.Barcode128);

                Assert.Equal(new byte[] { 0x61, 0x5B, 0x5F, 0x1F }, scan.RfidData.Files["DT_RF_DATA_GROUP_1"]);
                Assert.Equal(new byte[] { 0xFF, 0xD8 }, scan.RfidData.Files["DT_RF_PORTRAIT.jpg"].Take(2));
                // Each rf.txt value is looked up by its own key.
                Assert.Equal(new[] { "Valid", "True", "ERIKSSON" },
                    new[] { "DT_RF_SOD_VALIDATION", "DT_RF_CHIP_AUTH_RESULT", "DT_RF_LASTNAME" }.Select(k => scan.RfidData.Properties[k]));
            }
        }

        [Fact]
        public void LedSignalLightsTheReadersLed()
        {
            using (var session = new HelperSession())
            {
                session.Connect("PV40-0001");
                // The argument chooses the state the reader's device writes to led.txt: True gives
                // state 4 with timeout 20, False gives state 3 and null gives state 15.
                session.Send("LedSignal:True");
                // Here WaitForGlassFile returns the file's text, so the timeout can be checked as
                // well.
                Assert.Contains("timeout=20", session.WaitForGlassFile("led.txt", "state=4 "));
                session.Send("LedSignal:False");
                session.WaitForGlassFile("led.txt", "state=3 ");
                session.Send("LedSignal:null");
                session.WaitForGlassFile("led.txt", "state=15 ");
            }
        }

        [Fact]
        public void CalibrateWritesTheModesSettingsToTheReader()
        {
            using (var session = new HelperSession())
            {
                // The settings are seeded before connecting, so the helper starts from send=8192
                // and faceFind=True.
                File.WriteAllText(Path.Combine(session.Glass, "settings.txt"), "puDataToSend.send=8192\npuImageSettings.faceFind=True\n");
                session.Connect("PV40-0001");

                session.Send("Calibrate:CALIBRATION_ONLY_WITH_SHARP:False");
                // This mode writes compression 50, and waiting for that value waits for the whole
                // settings write.
                string settings = session.WaitForGlassFile("settings.txt", "puDataToSend.compression=50");
                // The chip bit is cleared and the colour-portrait bit set; the 8-bit mode zeroes black.
                foreach (string line in new[] { "puDataToSend.send=8", "puImageSettings.faceFind=False", "puCameraSettings.zeroBlack=1", "puCameraSettings.vis.gamma=0.6" })
                {
                    Assert.Contains(line + "\n", settings);
                }

                // CALIBRATION_NONE writes compression 100 instead.
                session.Send("Calibrate:CALIBRATION_NONE:False");
                session.WaitForGlassFile("settings.txt", "puDataToSend.compression=100");
            }
        }

        [Fact]
        public void ExitEndsTheHelperAfterEndListeningAndShutsTheReaderDown()
        {
            using (var session = new HelperSession())
            {
                session.Connect("PV40-0001");
                session.Send("Exit");
                // Exit is answered with EndListening carrying empty data, and the process then
                // ends with code 0.
                Assert.Equal(string.Empty, session.Next("EndListening").Data);
                // On a timeout the helper's output goes into the failure message.
                Assert.True(session.Helper.WaitForExit(10000), "the helper did not exit\n" + session.Output);
                Assert.Equal(0, session.Helper.ExitCode);
                // Shutting the reader down puts its LED back to the default state.
                session.WaitForGlassFile("led.txt", "state=15 ");
            }
        }

        [Fact]
        public void TheHelperEndsWhenTheHostProgramEnds()
        {
            using (var session = new HelperSession())
            {
                session.Connect("PV40-0001");
                // Host is the program the helper watches; killing it must end the helper, which
                // logs that the program has exited.
                session.Host.Kill();
                Assert.True(session.Helper.WaitForExit(10000), "the helper did not exit\n" + session.Output);
                Assert.Contains("ProcessHelper: WizzForms has exited", session.Log);
            }
        }

        [Fact]
        public void WithoutItsPeerTheHelperGivesUpAfterItsConnectWaitAndExits()
        {
            // With no peer on its pipes, the helper gives up waiting and exits within 20 seconds,
            // disposing its IPC and never running a command.
            using (var session = new HelperSession(withPeer: false))
            {
                Assert.True(session.Helper.WaitForExit(20000), "the helper did not exit\n" + session.Output);
                Assert.Contains("IPC: Dispose", session.Log);
                Assert.DoesNotContain("Command:", session.Log);
            }
        }

        [Fact]
        public void MrzDatesAreExpandedFromTwoDigitYearsAndUnreadDatesStayEmpty()
        {
            // The century window moves with today's year, so the two-digit years are built from
            // it.
            int year = DateTime.Now.Year;
            // A birth year equal to this year stays in this century, and so does an expiry year 50
            // years ahead.
            MrzData mrz = DecodeZone(CheckDigitResult.Correct, new Date { Year = year % 100, Month = 2, Day = 28 }, new Date { Year = (year + 50) % 100, Month = 1, Day = 31 }, Passport);
            Assert.Equal(new DateTime(year, 2, 28), mrz.DateOfBirth);
            Assert.Equal(new DateTime(year + 50, 1, 31), mrz.ExpiryDate);

            // One year further moves both back a century. With year 2025, birth 26 gives 1926 and
            // expiry 76 gives 1976.
            mrz = DecodeZone(CheckDigitResult.Correct, new Date { Year = (year + 1) % 100, Month = 2, Day = 28 }, new Date { Year = (year + 51) % 100, Month = 1, Day = 31 }, Passport);
            Assert.Equal(new DateTime(year + 1 - 100, 2, 28), mrz.DateOfBirth);
            Assert.Equal(new DateTime(year + 51 - 100, 1, 31), mrz.ExpiryDate);

            // Month 0 marks the birth date as unread and gives null; a default Date gives a null
            // expiry.
            mrz = DecodeZone(CheckDigitResult.Correct, new Date { Year = 74, Month = 0, Day = 12 }, new Date(), Passport);
            Assert.Null(mrz.DateOfBirth);
            Assert.Null(mrz.ExpiryDate);

            // An impossible date (31 April) drops the whole zone.
            Assert.Null(DecodeZone(CheckDigitResult.Correct, new Date { Year = 74, Month = 4, Day = 31 }, new Date(), Passport));
        }

        [Fact]
        public void MrzCheckResultFollowsTheSdkAndForThreeLinesTheirCharacters()
        {
            // A three-line card zone, 30 characters to a line.
            string[] card = { "I<UTOD231458907<<<<<<<<<<<<<<<", "7408122F1204159UTO<<<<<<<<<<<6", "ERIKSSON<<ANNA<MARIA<<<<<<<<<<" };
            // For a two-line zone, the SDK's check result is taken as it stands.
            Assert.True(Valid(CheckDigitResult.Correct, Passport));
            Assert.False(Valid(CheckDigitResult.Incorrect, Passport));
            // For three lines, an Incorrect SDK result is overridden by a test of the lines'
            // characters.
            Assert.True(Valid(CheckDigitResult.Incorrect, card));
            // Only the first two thirds of each line are looked at.
            Assert.False(Valid(CheckDigitResult.Incorrect, card[0], "7408122F12#4159UTO<<<<<<<<<<<6", card[2]));
            // The # sits in the last third of the line, so it is not looked at and the zone stays
            // valid.
            Assert.True(Valid(CheckDigitResult.Incorrect, card[0], card[1], "ERIKSSON<<ANNA<MARIA<<<<<<<#<<"));
            // A zone of 14 characters or fewer is not taken.
            Assert.Null(DecodeZone(CheckDigitResult.Correct, new Date(), new Date(), "P<UTO", "L8989"));
        }

        [Fact]
        public void BarcodeTextIsDecodedByItsDataFormat()
        {
            var decoder = new BarcodePlaginDecoder();
            var scan = new ScanRawResult();
            var latin = new byte[] { 0x41, 0xE9, 0x0A };
            var utf8 = new byte[] { 0x41, 0xC3, 0xA9, 0x0A };
            // Byte formats decode the bytes in their own encoding, and both arrays give the same
            // text; the bytes are kept unchanged as RawPDF417.
            foreach (var (bytes, data) in new[] { (DataFormat.DF_ISO8859_1, latin), (DataFormat.DF_UTF8, utf8) })
            {
                decoder.HandlePdf417(scan, new PluginData { puDataFormat = bytes, puData = data });
                Assert.Equal("A\u00e9\n", scan.Pdf417);
                Assert.Equal(data, scan.RawPDF417);
            }

            // Text formats pass the string through and set RawPDF417 to null, replacing the bytes
            // stored earlier in the loop.
            foreach (DataFormat text in new[] { DataFormat.DF_ASCII, DataFormat.DF_TEXT })
            {
                decoder.HandlePdf417(scan, new PluginData { puDataFormat = text, puData = "DAQ123" });
                Assert.Equal("DAQ123", scan.Pdf417);
                Assert.Null(scan.RawPDF417);
            }

            // UTF-16 input is stored as its little-endian bytes, while the text property is read
            // back as ASCII, so é becomes ?.
            decoder.HandlePdf417(scan, new PluginData { puDataFormat = DataFormat.DF_UTF16, puData = "A\u00e9" });
            Assert.Equal("A?", scan.Pdf417);
            Assert.Equal(new byte[] { 0x41, 0, 0xE9, 0 }, scan.RawPDF417);

            // Format 0 matches no known format and clears both fields.
            decoder.HandlePdf417(scan, new PluginData { puDataFormat = 0, puData = "x" });
            Assert.Null(scan.Pdf417);
            Assert.Null(scan.RawPDF417);

            decoder.Handle1D(scan, new PluginData { puDataFormat = DataFormat.DF_ASCII, puData = "0123456789" });
            Assert.Equal("0123456789", scan.Barcode128);
        }

        [Fact]
        public void APdf417FoundOnTheFrontSwapsTheSides()
        {
            // Only the exact lower-case side1 swaps the sides; SIDE2 and an empty name leave them
            // as they are.
            foreach (var side in new[] { "side1", "SIDE2", "" })
            {
                var handler = new DataEventHandler();
                // Each round uses a new handler with a refreshed scan, so no image carries over
                // between rounds.
                handler.Scan.Refresh();
                using (var red = Solid(Color.Red))
                using (var blue = Solid(Color.Blue))
                {
                    handler.DataCallback(DataType.DT_IMAGE_VISIBLE_FRONT, red);
                    handler.DataCallback(DataType.DT_IMAGE_VISIBLE_REAR, blue);
                    handler.DataCallback(DataType.DT_IMAGE_IR_FRONT, red);
                }

                // The RawImage objects are captured before the swap, so Assert.Same can show they
                // are moved, not rebuilt.
                RawImage front = handler.Scan.RawImages[ImagesType.Normal];
                RawImage rear = handler.Scan.RawImages[ImagesType.NormalBack];
                RawImage ir = handler.Scan.RawImages[ImagesType.Ir];
                handler.DataCallback(DataType.DT_PDF417, new PluginData { puFieldName = side, puDataFormat = DataFormat.DF_ASCII, puData = "DAQ1" });
                // The swap happens in PrepareImages, after the PDF417 field has reported its side.
                handler.Scan.PrepareImages();

                bool swapped = side == "side1";
                Assert.Same(swapped ? rear : front, handler.Scan.RawImages[ImagesType.Normal]);
                Assert.Same(swapped ? front : rear, handler.Scan.RawImages[ImagesType.NormalBack]);
                // When the sides swap, the infrared image moves to IrBack with them; there are
                // three images either way.
                Assert.Same(ir, handler.Scan.RawImages[swapped ? ImagesType.IrBack : ImagesType.Ir]);
                Assert.Equal(3, handler.Scan.RawImages.Count);
            }
        }

        [Fact]
        public void CommandsAreSplitIntoNameArgumentAndFlag()
        {
            var calls = new List<string>();
            var receiver = new PipeCommandReceiver
            {
                OnConnectToReader = serial => calls.Add("connect " + serial),
                OnDisconnectReader = () => calls.Add("disconnect"),
                OnSignal = valid => calls.Add("led " + (valid?.ToString() ?? "null")),
                OnRelease = () => calls.Add("release"),
                OnCalibrate = (mode, rfid) => calls.Add("calibrate " + mode + " " + rfid),
                OnExit = () => calls.Add("exit")
            };

            foreach (string command in new[]
            {
                "ConnectReader:PV40-0001", "ConnectReader", "DisconnectReader", "LedSignal:True", "LedSignal:False", "LedSignal:null",
                "LedSignal:maybe", "ReleaseDocument", "Calibrate:CALIBRATION_SOLVARIO_ID_CHECKED:True", "Calibrate:CALIBRATION_NONE",
                "ScanResult:x", "Exit"
            })
            {
                // Every well-formed command returns true, including ScanResult, which calls no
                // callback.
                Assert.True(receiver.Execute(command), command);
            }

            // Null, empty text and a flag that is not a boolean all return false.
            Assert.False(receiver.Execute(null));
            Assert.False(receiver.Execute(string.Empty));
            Assert.False(receiver.Execute("Calibrate:CALIBRATION_NONE:yes"));
            // A ConnectReader without an argument passes an empty serial, LedSignal:maybe is
            // treated as null, and a Calibrate without a flag gives False.
            Assert.Equal(new[]
            {
                "connect PV40-0001", "connect ", "disconnect", "led True", "led False", "led null", "led null", "release",
                "calibrate CALIBRATION_SOLVARIO_ID_CHECKED True", "calibrate CALIBRATION_NONE False", "exit"
            }, calls);
        }

        /// <summary>
        /// Builds the CodelineData the decoder receives, with lines joined by carriage returns,
        /// runs MrzDecoder.HandleMrz, and returns the scan's Mrz, which is null when the zone is
        /// dropped.
        /// </summary>
        private static MrzData DecodeZone(CheckDigitResult result, Date birth, Date expiry, params string[] lines)
        {
            var zone = new CodelineData
            {
                Line1 = lines[0],
                Line2 = lines[1],
                Line3 = lines.Length > 2 ? lines[2] : null,
                LineCount = lines.Length,
                Data = string.Join("\r", lines),
                CodelineValidationResult = result,
                DateOfBirth = birth,
                ExpiryDate = expiry
            };
            var scan = new ScanRawResult();
            new MrzDecoder().HandleMrz(scan, zone);
            return scan.Mrz;
        }

        private static bool Valid(CheckDigitResult result, params string[] lines)
        {
            return DecodeZone(result, new Date(), new Date(), lines).ValidCheckSum;
        }

        private static Bitmap Solid(Color colour)
        {
            // A 60 by 40 bitmap in one colour, so its centre pixel gives that colour.
            var bitmap = new Bitmap(60, 40);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                graphics.Clear(colour);
            }

            return bitmap;
        }

        private static void SaveImage(string path, Color colour)
        {
            using (Bitmap bitmap = Solid(colour))
            {
                bitmap.Save(path, ImageFormat.Png);
            }
        }

        private static int CentreColour(byte[] jpeg)
        {
            using (var stream = new MemoryStream(jpeg))
            using (var bitmap = new Bitmap(stream))
            {
                // Only the centre pixel is read, away from any edge effects of the compression.
                Color c = bitmap.GetPixel(bitmap.Width / 2, bitmap.Height / 2);
                // JPEG may shift a channel by a step or two.
                return Color.FromArgb(Round(c.R), Round(c.G), Round(c.B)).ToArgb();
            }
        }

        private static int Round(int channel)
        {
            // Channels above 240 snap to 255 and those below 15 snap to 0. For example, a decoded
            // red of 254, 1, 0 returns pure red, matching Color.Red at full alpha.
            return channel > 240 ? 255 : channel < 15 ? 0 : channel;
        }
    }
}
