using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DalviVia.Configuration.WizzForms;
using DataStore.CsvImport;
using SELVARIA.Shared;

namespace DataStore.LogExport
{
    /// <summary>
    /// The scan log: each processed card is appended to a log file in the folder
    /// ExportLogFolderPath, in the format ExternalConfig.LogExportFileFormat (0 CSV "ScanLog.csv",
    /// 1 XML "ScanLog.xml", 2 delimited text "ScanLog.txt"), one file for all scans or, with
    /// IsCreateSingleFileForEachScan, one file per scan. CSV and text use the chosen delimiter and
    /// start with the column names when IncludeColumnHeaders is on; with EnableCustomCsvFile they
    /// follow the custom template instead (see GetCustomTemplatePath).
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The name of the custom template file in the settings folder.
        /// </summary>
        public const string CustomTemplateFileName = "CustomLogTemplate.txt";

        private const string LogFileName = "ScanLog";

        private static readonly object _sync = new object();

        /// <summary>
        /// The columns of the default layout: the column name and its value from the card.
        /// </summary>
        internal static readonly KeyValuePair<string, Func<Card, string>>[] Columns =
        {
            Column("ScanTime", c => c.Created.ToString("MM/dd/yyyy HH:mm:ss", CultureInfo.InvariantCulture)),
            Column("DocType", c => c.DocType),
            Column("Number", c => c.Number),
            Column("LastName", c => c.LastName),
            Column("FirstName", c => c.FirstName),
            Column("MiddleName", c => c.MiddleName),
            Column("Birthdate", c => FormatDate(c.Birthdate)),
            Column("Age", c => c.Age.HasValue ? c.Age.Value.ToString(CultureInfo.InvariantCulture) : string.Empty),
            Column("Gender", c => c.Gender),
            Column("Address", c => c.Address),
            Column("City", c => c.City),
            Column("State", c => c.JurisdictionCodeAbbr),
            Column("PostalCode", c => c.PostalCode),
            Column("Country", c => c.Country),
            Column("IssueDate", c => FormatDate(c.IssueDate)),
            Column("ExpirationDate", c => FormatDate(c.ExpirationDate)),
            Column("IssuedBy", c => c.IssuedBy),
            Column("Class", c => c.ClassOfDriversLicense)
        };

        /// <summary>
        /// The custom template file: its first line is the header line, its second line the record,
        /// in which {Property} or {Property:format} is replaced with that property of the card
        /// (any public Card property; dates take a .NET date format). Made with the default columns
        /// when it is missing.
        /// </summary>
        public static string GetCustomTemplatePath()
        {
            var path = Path.Combine(AssemblySettings.Default.SettingsDirectory, CustomTemplateFileName);
            if (!File.Exists(path))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                var header = string.Join(";", Columns.Select(c => c.Key));
                var record = "{Created:MM/dd/yyyy HH:mm:ss};{DocType};{Number};{LastName};{FirstName};{MiddleName};" +
                    "{Birthdate:MM/dd/yyyy};{Age};{Gender};{Address};{City};{JurisdictionCodeAbbr};{PostalCode};{Country};" +
                    "{IssueDate:MM/dd/yyyy};{ExpirationDate:MM/dd/yyyy};{IssuedBy};{ClassOfDriversLicense}";
                File.WriteAllText(path, header + Environment.NewLine + record + Environment.NewLine);
            }
            return path;
        }

        /// <summary>
        /// Appends the card to the scan log and returns the log file's path.
        /// </summary>
        public static string ToCsvXml(Card card)
        {
            if (card == null)
                throw new ArgumentNullException(nameof(card));

            var folder = DalviVia.Configuration.WizzForms.AssemblySettings.Default.ExportLogFolderPath;
            if (string.IsNullOrEmpty(folder))
                throw new InvalidOperationException("No CSV/XML log folder is set.");
            Directory.CreateDirectory(folder);

            int format = ExternalConfig.LogExportFileFormat;
            var fileName = LogFileName;
            if (DalviVia.Configuration.WizzForms.AssemblySettings.Default.IsCreateSingleFileForEachScan)
            {
                fileName += "_" + DateTime.Now.ToString("yyyyMMdd_HHmmss_fff", CultureInfo.InvariantCulture);
            }
            var path = Path.Combine(folder, fileName + Extension(format));

            lock (_sync)
            {
                if (format == 1)
                {
                    AppendXml(path, card);
                }
                else
                {
                    AppendDelimited(path, card);
                }
            }
            return path;
        }

        /// <summary>
        /// The file extension of a log format: 1 ".xml", 2 ".txt", anything else ".csv".
        /// </summary>
        internal static string Extension(int format)
        {
            switch (format)
            {
                case 1: return ".xml";
                case 2: return ".txt";
                default: return ".csv";
            }
        }

        /// <summary>
        /// The delimiter of the CSV and text logs.
        /// </summary>
        internal static string Delimiter
        {
            get { return AssemblySettings.Default.CsvColumnDelimeneter == (int)EDelimeter.tab ? "\t" : ","; }
        }

        private static void AppendDelimited(string path, Card card)
        {
            bool isNew = !File.Exists(path) || new FileInfo(path).Length == 0;
            bool headers = AssemblySettings.Default.IncludeColumnHeaders;
            var text = new StringBuilder();

            if (ExternalConfig.EnableCustomCsvFile)
            {
                var lines = File.ReadAllLines(GetCustomTemplatePath());
                if (isNew && headers && lines.Length > 0)
                    text.AppendLine(lines[0]);
                text.AppendLine(ApplyTemplate(lines.Length > 1 ? lines[1] : string.Empty, card));
            }
            else
            {
                var delimiter = Delimiter;
                if (isNew && headers)
                    text.AppendLine(string.Join(delimiter, Columns.Select(c => Quote(c.Key, delimiter))));
                text.AppendLine(string.Join(delimiter, Columns.Select(c => Quote(c.Value(card), delimiter))));
            }

            File.AppendAllText(path, text.ToString(), new UTF8Encoding(false));
        }

        private static void AppendXml(string path, Card card)
        {
            XDocument doc = File.Exists(path) && new FileInfo(path).Length > 0
                ? XDocument.Load(path)
                : new XDocument(new XElement("ScanLog"));
            doc.Root.Add(new XElement("Scan", Columns.Select(c => new XElement(c.Key, c.Value(card) ?? string.Empty))));
            doc.Save(path);
        }

        /// <summary>
        /// A field as CSV writes it: enclosed in double quotes (inner quotes doubled) when it
        /// holds the delimiter, a quote, a line break or leading or trailing spaces; otherwise as it is.
        /// </summary>
        internal static string Quote(string value, string delimiter)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;
            bool needs = value.Contains(delimiter) || value.IndexOfAny(new[] { '"', '\r', '\n' }) >= 0 ||
                value[0] == ' ' || value[value.Length - 1] == ' ';
            return needs ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
        }

        /// <summary>
        /// The template line with each {Property[:format]} replaced by the card's value; unknown
        /// names stay as they are.
        /// </summary>
        internal static string ApplyTemplate(string template, Card card)
        {
            return Regex.Replace(template, @"\{(\w+)(?::([^}]*))?\}", m =>
            {
                var property = typeof(Card).GetProperty(m.Groups[1].Value);
                if (property == null)
                    return m.Value;
                var value = property.GetValue(card, null);
                if (value == null)
                    return string.Empty;
                var formattable = value as IFormattable;
                var text = m.Groups[2].Success && formattable != null
                    ? formattable.ToString(m.Groups[2].Value, CultureInfo.InvariantCulture)
                    : Convert.ToString(value, CultureInfo.InvariantCulture);
                return text.Replace("\r", " ").Replace("\n", " ");
            });
        }

        private static string FormatDate(DateTime? date)
        {
            return date.HasValue ? date.Value.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) : string.Empty;
        }

        private static KeyValuePair<string, Func<Card, string>> Column(string name, Func<Card, string> value)
        {
            return new KeyValuePair<string, Func<Card, string>>(name, value);
        }
    }
}
