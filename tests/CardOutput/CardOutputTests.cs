/*
 * Checks the ways a scanned card leaves the program: the scan log (CSV, XML, tabbed text or a
 * custom template), the COM writer's text line, the TWAIN dialog's scan text through the event
 * broker, the database check, field encryption and the credit card window's controller. xUnit
 * builds a new instance for each test, so the field initializers capture the shared settings and
 * record which settings files existed before the test runs. Dispose writes those settings back and
 * deletes only the files the test created. Most tests share NewCard, whose last name holds both a
 * double quote and a comma to exercise quoting.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Xml.Linq;
using DalviVia.Configuration.WizzForms;
using DalviVia.TechTrex;
using DataStore.Cryptography;
using DataStore.CsvImport;
using DataStore.DatabaseSqlExpress;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using SELVARIA.Parsers;
using SELVARIA.Shared;
using WizzForms.ComWriter;
using WizzForms.Controls;
using Xunit;
using LogUtils = DataStore.LogExport.Utils;
using StoreSettings = DataStore.AssemblySettings;
using WizzSettings = DalviVia.Configuration.WizzForms.AssemblySettings;

namespace WizzForms.Tests.CardOutput
{
    // WizzForms.WorkItem (the root work item) would be found first inside WizzForms.*.
    using WorkItem = Microsoft.Practices.CompositeUI.WorkItem;

    /// <summary>
    /// The card's ways out of the main program: the CSV/XML scan log, the COM writer's text,
    /// the TWAIN scan, the database check, the encryption of stored fields and the credit card
    /// window's controller. Settings are changed in memory and put back; the settings files the
    /// tests make are removed.
    /// </summary>
    public class CardOutputTests : IDisposable
    {
        /// <summary>
        /// The program's settings folder under TestHost.CommonAppData, where the files listed in
        /// OwnFiles are written.
        /// </summary>
        private static readonly string SettingsDir = Path.Combine(TestHost.CommonAppData, "Nautilus", "WizzForms", "Settings");
        private static readonly string[] OwnFiles = { "DataStore.xml", "ComWriter.xml", LogUtils.CustomTemplateFileName };
        /// <summary>
        /// Records, in OwnFiles order, whether each file existed before the test, so that Dispose
        /// deletes a file only if the test created it.
        /// </summary>
        private readonly bool[] _existed = OwnFiles.Select(f => File.Exists(Path.Combine(SettingsDir, f))).ToArray();

        /// <summary>
        /// These values are captured at construction, before the test body changes them, and
        /// written back in Dispose.
        /// </summary>
        private readonly string _folder = WizzSettings.Default.ExportLogFolderPath;
        private readonly bool _single = WizzSettings.Default.IsCreateSingleFileForEachScan;
        private readonly int _format = ExternalConfig.LogExportFileFormat;
        private readonly bool _custom = ExternalConfig.EnableCustomCsvFile;
        private readonly int _delimiter = StoreSettings.Default.CsvColumnDelimeneter;
        private readonly bool _headers = StoreSettings.Default.IncludeColumnHeaders;
        private readonly string _dataSource = StoreSettings.Default.DataSource;

        public void Dispose()
        {
            WizzSettings.Default.ExportLogFolderPath = _folder;
            WizzSettings.Default.IsCreateSingleFileForEachScan = _single;
            ExternalConfig.LogExportFileFormat = _format;
            ExternalConfig.EnableCustomCsvFile = _custom;
            StoreSettings.Default.CsvColumnDelimeneter = _delimiter;
            StoreSettings.Default.IncludeColumnHeaders = _headers;
            StoreSettings.Default.DataSource = _dataSource;
            for (int i = 0; i < OwnFiles.Length; i++)
            {
                var path = Path.Combine(SettingsDir, OwnFiles[i]);
                if (!_existed[i] && File.Exists(path))
                    File.Delete(path);
            }
        }

        private static Card NewCard()
        {
            // The values are fixed so log and COM lines can be compared as exact strings. The last
            // name mixes a double quote with a comma and space. DocType is never set and comes out
            // as an empty log column.
            return new Card
            {
                DataType = TypeScan.DriverLicense,
                Created = new DateTime(2024, 5, 6, 7, 8, 9),
                Number = "D1234567",
                FirstName = "JOHN",
                MiddleName = "Q",
                LastName = "O\"NEIL, JR",
                Birthdate = new DateTime(1980, 1, 2),
                Gender = "Male",
                Address = "1 MAIN ST",
                City = "SPRINGFIELD",
                JurisdictionCodeAbbr = "IL",
                PostalCode = "62701",
                ExpirationDate = new DateTime(2030, 1, 2)
            };
        }

        private static void LogTo(string folder, int format, EDelimeter delimiter, bool headers)
        {
            // Format 0 writes ScanLog.csv, 1 an .xml file and 2 a .txt file, as the tests below
            // check. One shared file is used, with no custom template, unless a test turns those
            // on afterwards.
            WizzSettings.Default.ExportLogFolderPath = folder;
            WizzSettings.Default.IsCreateSingleFileForEachScan = false;
            ExternalConfig.LogExportFileFormat = format;
            ExternalConfig.EnableCustomCsvFile = false;
            StoreSettings.Default.CsvColumnDelimeneter = (int)delimiter;
            StoreSettings.Default.IncludeColumnHeaders = headers;
        }

        [Fact]
        public void CsvLog_AppendsEachCardUnderOneHeader()
        {
            var folder = TestHost.NewTempDirectory();
            LogTo(folder, 0, EDelimeter.comma, true);

            // Both calls append to the same ScanLog.csv in the given folder, so it ends with one
            // header and two identical rows.
            var path = LogUtils.ToCsvXml(NewCard());
            LogUtils.ToCsvXml(NewCard());

            Assert.Equal(Path.Combine(folder, "ScanLog.csv"), path);
            var lines = File.ReadAllLines(path);
            Assert.Equal(3, lines.Length);
            Assert.StartsWith("ScanTime,DocType,Number,LastName,FirstName,", lines[0]);
            Assert.Equal(lines[1], lines[2]);
            // The creation time is written month/day/year on a 24-hour clock, and DocType is
            // empty. The last name is quoted because it holds the comma delimiter, and its inner
            // quote is doubled.
            Assert.StartsWith("05/06/2024 07:08:09,,D1234567,\"O\"\"NEIL, JR\",JOHN,Q,01/02/1980,", lines[1]);
        }

        [Fact]
        public void LogFormats_XmlAndTabbedTextWithoutHeaders()
        {
            var folder = TestHost.NewTempDirectory();
            LogTo(folder, 1, EDelimeter.comma, true);
            var xml = LogUtils.ToCsvXml(NewCard());
            LogUtils.ToCsvXml(NewCard());
            // The XML log holds one Scan element per write under one root, with the last name
            // stored unquoted.
            var scans = XDocument.Load(xml).Root.Elements("Scan").ToList();
            Assert.Equal(".xml", Path.GetExtension(xml));
            Assert.Equal(2, scans.Count);
            Assert.Equal("O\"NEIL, JR", (string)scans[0].Element("LastName"));

            LogTo(folder, 2, EDelimeter.tab, false);
            var txt = LogUtils.ToCsvXml(NewCard());
            var lines = File.ReadAllLines(txt);
            Assert.Equal(".txt", Path.GetExtension(txt));
            Assert.Single(lines);
            // With tab as the delimiter and headers off, the file holds only the row. The last
            // name is still quoted, here because of its double quote, since a comma needs no
            // quoting under a tab delimiter.
            Assert.StartsWith("05/06/2024 07:08:09\t\tD1234567\t\"O\"\"NEIL, JR\"\tJOHN\t", lines[0]);
        }

        [Fact]
        public void LogRules_QuotingCustomTemplateAndOneFilePerScan()
        {
            // Quote wraps a value only when it contains the delimiter, a double quote (which is
            // then doubled), a leading space or a newline.
            Assert.Equal("plain", LogUtils.Quote("plain", ","));
            Assert.Equal("\"a,b\"", LogUtils.Quote("a,b", ","));
            Assert.Equal("a,b", LogUtils.Quote("a,b", "\t"));
            Assert.Equal("\"say \"\"hi\"\"\"", LogUtils.Quote("say \"hi\"", ","));
            Assert.Equal("\" x\"", LogUtils.Quote(" x", ","));
            Assert.Equal("\"two\nlines\"", LogUtils.Quote("two\nlines", ","));

            var folder = TestHost.NewTempDirectory();
            LogTo(folder, 0, EDelimeter.comma, true);
            ExternalConfig.EnableCustomCsvFile = true;
            // The template's first line is copied as the header. On the second line, {Field} and
            // {Field:format} are filled from the card, and an unknown name such as {Nope} stays as
            // written; values go in without CSV quoting.
            File.WriteAllText(LogUtils.GetCustomTemplatePath(), "Who|When\n{LastName}/{FirstName}|{Birthdate:yyyy-MM-dd}|{Nope}\n");
            var lines = File.ReadAllLines(LogUtils.ToCsvXml(NewCard()));
            Assert.Equal(new[] { "Who|When", "O\"NEIL, JR/JOHN|1980-01-02|{Nope}" }, lines);

            var other = TestHost.NewTempDirectory();
            LogTo(other, 0, EDelimeter.comma, true);
            WizzSettings.Default.IsCreateSingleFileForEachScan = true;
            var first = LogUtils.ToCsvXml(NewCard());
            // A short pause so the second scan is not written in the same instant, giving each
            // scan its own file.
            System.Threading.Thread.Sleep(5);
            var second = LogUtils.ToCsvXml(NewCard());
            Assert.NotEqual(first, second);
            // A per-scan file holds the header and its one row.
            Assert.Equal(2, File.ReadAllLines(second).Length);
        }

        [Fact]
        public void ComWriter_BuildsTheCardTextInTheConfiguredFormat()
        {
            var cfg = ComWriterSettings.Default;
            var fields = cfg.Fields;
            var delimiter = cfg.Delimiter;
            try
            {
                // The default line lists last, first and middle name, number, birth date, gender,
                // address, city, state, postal code and expiry, joined by commas and ended with
                // CRLF. The comma inside the last name becomes a space, leaving two spaces there.
                Assert.Equal("O\"NEIL  JR,JOHN,Q,D1234567,01/02/1980,Male,1 MAIN ST,SPRINGFIELD,IL,62701,01/02/2030\r\n",
                    ComWriterService.BuildText(NewCard(), cfg));

                // Spaces after the commas in the field list are ignored, and an unknown field
                // gives an empty column. The text backslash-t is taken as a tab, and under a tab
                // delimiter the last name keeps its comma.
                cfg.Fields = "Number, LastName,Unknown,ExpirationDate";
                cfg.Delimiter = "\\t";
                Assert.Equal("D1234567\tO\"NEIL, JR\t\t01/02/2030\r\n", ComWriterService.BuildText(NewCard(), cfg));
            }
            finally
            {
                // ComWriterSettings.Default is shared, so its fields and delimiter are put back
                // even when an assertion fails.
                cfg.Fields = fields;
                cfg.Delimiter = delimiter;
            }
        }

        [Fact]
        public void ComWriter_WritesACreditCardScanAsCreditCard()
        {
            var cfg = ComWriterSettings.Default;
            var fields = cfg.Fields;
            var card = NewCard();
            card.DataType = TypeScan.CreditCard;
            try
            {
                cfg.Fields = "DataType,Number";
                // A credit card scan's DataType is written as "CreditCard".
                Assert.Equal("CreditCard,D1234567\r\n", ComWriterService.BuildText(card, cfg));
            }
            finally
            {
                cfg.Fields = fields;
            }
        }

        [Fact]
        public void Database_CheckFailsCleanlyWithoutServer()
        {
            // Loopback port 1, in SQL Server's host,port form, with no server expected there.
            StoreSettings.Default.DataSource = "127.0.0.1,1";
            var watch = Stopwatch.StartNew();
            Assert.False(Database.Instance.CheckConnection());
            // The check must give up and return false within 30 seconds, while PrepareDatabase
            // reports the failure by throwing.
            Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30));
            Assert.ThrowsAny<Exception>(() => Database.Instance.PrepareDatabase());
        }

        [Fact]
        public void Encrypt_RoundTripsUnderThisInstallationsKey()
        {
            // Two encryptions of the same text differ, yet each decrypts to the original. Null
            // stays null and an empty string stays empty.
            var encrypted = "D1234567".Encrypt();
            Assert.NotEqual("D1234567", encrypted);
            Assert.NotEqual(encrypted, "D1234567".Encrypt());
            Assert.Equal("D1234567", encrypted.Decrypt());
            Assert.Null(((string)null).Encrypt());
            Assert.Equal(string.Empty, string.Empty.Encrypt());
            Assert.False(string.IsNullOrEmpty(StoreSettings.Default.EncryptionKey));

            var bytes = Convert.FromBase64String(encrypted);
            // Flipping one bit of byte 20 in the decoded ciphertext makes Decrypt throw
            // CryptographicException instead of returning altered text.
            bytes[20] ^= 1;
            Assert.Throws<CryptographicException>(() => Convert.ToBase64String(bytes).Decrypt());
        }

        public class ScanPublisher
        {
            /// <summary>
            /// Published globally on the event broker, so any subscriber to the same topic in the
            /// work item tree receives it.
            /// </summary>
            [EventPublication("event://DataLoaded", PublicationScope.Global)]
            public event EventHandler<DataEventArgs<string>> DataLoaded;

            /// <summary>
            /// Hands out the event's current delegate, which the broker attaches when the object is
            /// added to a work item, so the dialog can raise DataLoaded itself.
            /// </summary>
            public EventHandler<DataEventArgs<string>> Handler
            {
                get { return DataLoaded; }
            }
        }

        public class ScanSink
        {
            public string Received;

            [EventSubscription("event://DataLoaded")]
            public void OnDataLoaded(object sender, DataEventArgs<string> e)
            {
                // Stores the text of each DataLoaded event for the test to read.
                Received = e.Data;
            }
        }

        [Fact]
        public void TwainScan_DeliversTheScanTextToDataLoaded()
        {
            var scan = Path.Combine(TestHost.NewTempDirectory(), "scan.txt");
            // The dialog takes its scan from the file named by the environment variable set below.
            File.WriteAllText(scan, "@\nANSI 636014040002DL00410288ZC03290024DLDCSDOE\n");
            var root = new WorkItem();
            // AddNew on an initialized root work item builds both objects and wires the
            // publication to the subscription.
            root.InitializeRootWorkItem();
            var publisher = root.Items.AddNew<ScanPublisher>();
            var sink = root.Items.AddNew<ScanSink>();

            Environment.SetEnvironmentVariable(AcquireDialog.ScanFileVariable, scan);
            try
            {
                using (var dialog = new AcquireDialog(publisher.Handler))
                {
                    // By the time ShowDialog returns, the dialog has raised DataLoaded with the
                    // file's text, and the broker has passed it on to the sink.
                    dialog.ShowDialog();
                }
            }
            finally
            {
                // Cleared in finally so later dialogs are not pointed at this file.
                Environment.SetEnvironmentVariable(AcquireDialog.ScanFileVariable, null);
            }
            Assert.Equal(File.ReadAllText(scan), sink.Received);
        }

        [Fact]
        public void CreditCardController_GenderOfAScannedLicence()
        {
            // The licence's sex is 1; the parser service publishes its card, the window's controller reads it.
            Card card = null;
            var service = new CardIssuingService();
            // CardCreated delivers a pair whose second item is the parsed card.
            service.CardCreated += (sender, e) => card = e.Data.Item2;
            service.Process(Selvaria.SelvariaTests.Licence);
            Assert.True(new CardSubmitController(card).Gender);
        }

        [Fact]
        public void CreditCardController_FieldsFromCardAndCreditCardScan()
        {
            Assert.Equal(PreFillingType.Id, PreFillingType.PrevScan);

            var id = new CardSubmitController(NewCard());
            // "Male" reads as true, the birth date shows as MM/dd/yy, and this card counts as
            // having its important fields. A bare "M" leaves Gender without a value.
            Assert.True(id.Gender);
            Assert.Equal("01/02/80", id.strDOB);
            Assert.False(id.IsEmtpyImportantFields());
            Assert.Equal("Authentication - Id", id.Authentication);
            Assert.False(new CardSubmitController(new Card { Gender = "M", Number = "1" }).Gender.HasValue);
            // A null card counts as empty; a number and a last name are enough for it not to be.
            Assert.True(new CardSubmitController(null).IsEmtpyImportantFields());
            Assert.False(new CardSubmitController(new Card { Number = "1", LastName = "X" }).IsEmtpyImportantFields());

            // The card type is chosen from the number, and a number containing a hyphen gives an
            // empty type. getLast4Digit needs more than four characters, and GetValidateName
            // removes the slash and the asterisk.
            Assert.Equal("VISA", id.GeyTypeCreditCard("4111111111111111"));
            Assert.Equal("MasterCard", id.GeyTypeCreditCard("5500000000000004"));
            Assert.Equal("American Express", id.GeyTypeCreditCard("340000000000009"));
            Assert.Equal(string.Empty, id.GeyTypeCreditCard("4111-1111"));
            Assert.Equal("2345", id.getLast4Digit("12345"));
            Assert.Equal(string.Empty, id.getLast4Digit("1234"));
            Assert.Equal("ab.txt", id.GetValidateName("a/b*.txt"));

            var controller = new CardSubmitController(new Card { FirstName = "John", LastName = "Smith", Number = "D1" });
            using (var window = new CreditCardInterface())
            {
                // Setting Controller also sets the controller's View to the window.
                window.Controller = controller;
                Assert.Same(window, controller.View);
                window.FillSpecialFiled();

                // A credit card scan fills the window's holder name, card type and last four
                // digits.
                controller.OnDataLoaded(new Card { FullName = "JOHN SMITH", FirstName = "JOHN", LastName = "SMITH", Number = "4111111111111111" });
                Assert.Equal("JOHN SMITH", window.CardHolderName);
                Assert.Equal("VISA", window.CreditCardType);
                Assert.Equal("1111", window.Last4CreditNumber);

                // NamesComparison colours the first text box beside the card image pink here. It
                // returns to the normal window colour once the controller's names are set to the
                // scanned card's spelling.
                controller.NamesComparison();
                Assert.Equal(System.Drawing.Color.LightPink, window.CreditCardImage.Parent.Controls.OfType<System.Windows.Forms.TextBox>().First().BackColor);
                controller.FirstName = "JOHN";
                controller.LastName = "SMITH";
                controller.NamesComparison();
                Assert.Equal(System.Drawing.SystemColors.Window, window.CreditCardImage.Parent.Controls.OfType<System.Windows.Forms.TextBox>().First().BackColor);
            }
        }
    }
}
