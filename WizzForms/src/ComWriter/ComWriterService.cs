using System;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DalviVia.WF.Logging;
using SELVARIA.Shared;

namespace WizzForms.ComWriter
{
    /// <summary>
    /// Writes processed cards (or short raw scans) to the serial port of ComWriterSettings: the
    /// port is opened for each write with the configured line settings and closed again.
    /// </summary>
    public class ComWriterService
    {
        private static readonly Lazy<ComWriterService> _instance = new Lazy<ComWriterService>(() => new ComWriterService());
        private readonly object _sync = new object();

        public static ComWriterService Instance
        {
            get { return _instance.Value; }
        }

        private ComWriterService()
        {
        }

        /// <summary>
        /// Sends the card's fields in the configured format.
        /// </summary>
        public void Write(Card card)
        {
            Send(BuildText(card, ComWriterSettings.Default));
        }

        /// <summary>
        /// Sends the text as it is, followed by the configured line ending.
        /// </summary>
        public void Write(string text)
        {
            Send((text ?? string.Empty) + Regex.Unescape(ComWriterSettings.Default.LineEnding ?? string.Empty));
        }

        /// <summary>
        /// The text sent for a card: its Fields joined by Delimiter (line breaks and delimiters inside
        /// a value become spaces), dates in DateFormat, unknown field names left empty, then LineEnding.
        /// </summary>
        internal static string BuildText(Card card, ComWriterSettings cfg)
        {
            if (card == null)
                throw new ArgumentNullException(nameof(card));

            var delimiter = Regex.Unescape(cfg.Delimiter ?? string.Empty);
            var names = (cfg.Fields ?? string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(n => n.Trim()).Where(n => n.Length > 0);

            var values = names.Select(name =>
            {
                var property = typeof(Card).GetProperty(name);
                var value = property == null ? null : property.GetValue(card, null);
                string text;
                if (value == null)
                    text = string.Empty;
                else if (value is DateTime)
                    text = ((DateTime)value).ToString(cfg.DateFormat, CultureInfo.InvariantCulture);
                else
                    text = Convert.ToString(value, CultureInfo.InvariantCulture);

                text = text.Replace("\r", " ").Replace("\n", " ");
                if (delimiter.Length > 0)
                    text = text.Replace(delimiter, " ");
                return text;
            });

            return string.Join(delimiter, values) + Regex.Unescape(cfg.LineEnding ?? string.Empty);
        }

        /// <summary>
        /// Opens the configured port, writes the text (ASCII) and closes the port; failures are
        /// logged and passed on.
        /// </summary>
        private void Send(string text)
        {
            var cfg = ComWriterSettings.Default;
            lock (_sync)
            {
                try
                {
                    using (var port = new SerialPort(cfg.PortName, cfg.BaudRate,
                        (Parity)Enum.Parse(typeof(Parity), cfg.Parity, true), cfg.DataBits,
                        (StopBits)Enum.Parse(typeof(StopBits), cfg.StopBits, true)))
                    {
                        port.Encoding = Encoding.ASCII;
                        port.WriteTimeout = 3000;
                        port.Open();
                        port.Write(text);
                    }
                    GlobalLogger.Instance.Info("ComWriterService: " + text.Length + " characters written to " + cfg.PortName);
                }
                catch (Exception ex)
                {
                    GlobalLogger.Instance.Exception(ex, "Cannot write to " + cfg.PortName, "ComWriterService.Send");
                    throw;
                }
            }
        }
    }
}
