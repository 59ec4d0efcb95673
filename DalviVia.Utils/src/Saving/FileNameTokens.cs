using System;
using System.Globalization;
using System.Text;

namespace DalviVia.Utils.Saving
{
    /// <summary>
    /// The words that file-name templates and custom formats are made of. A template is text in
    /// which these words stand bare (as WizzForms replaces "TimeAMPM" in its names); at each place the
    /// longest word wins, so "TimeAMPM" is never read as "Time" and "AMPM". Everything else is
    /// kept, less the characters a Windows file name cannot hold and the braces (a name is later
    /// used as a format string, where "{0}" is the only placeholder).
    /// </summary>
    internal static class FileNameTokens
    {
        internal const string FirstName = "FirstName";
        internal const string LastName = "LastName";
        internal const string Number = "Number";
        internal const string NameStation = "NameStation";
        internal const string ScanCount = "ScanCount";
        internal const string Time = "Time";
        internal const string TimeAMPM = "TimeAMPM";
        internal const string StartWithImageType = "StartWithImageType";
        internal const string EndWithImageType = "EndWithImageType";

        /// <summary>
        /// The template used when none is set.
        /// </summary>
        internal const string DefaultTemplate = LastName + "_" + FirstName + "_" + Number + "_" + Time;

        /// <summary>
        /// The placeholder left in a name for the caller's string.Format.
        /// </summary>
        internal const string Placeholder = "{0}";

        /// <summary>
        /// Longest first, so that a longer word is matched before a word it starts with.
        /// </summary>
        private static readonly string[] Words =
        {
            StartWithImageType, EndWithImageType, NameStation, FirstName, ScanCount, LastName, TimeAMPM, Number, Time
        };

        private static readonly char[] Invalid = { '\\', '/', ':', '*', '?', '"', '<', '>', '|', '{', '}' };

        /// <summary>
        /// Replaces every word with valueOf(word); a null value keeps the word as it stands.
        /// Values are taken as they are (they may hold the placeholder); text is cleaned.
        /// </summary>
        internal static string Render(string template, Func<string, string> valueOf)
        {
            var name = new StringBuilder();
            int i = 0;
            while (i < template.Length)
            {
                string word = WordAt(template, i);
                if (word != null)
                {
                    name.Append(valueOf(word) ?? word);
                    i += word.Length;
                    continue;
                }

                char c = template[i++];
                if (!IsInvalid(c))
                {
                    name.Append(c);
                }
            }

            return name.ToString();
        }

        /// <summary>
        /// True when the template says where the image type goes.
        /// </summary>
        internal static bool HasImageType(string template)
        {
            return template.Contains(StartWithImageType) || template.Contains(EndWithImageType);
        }

        /// <summary>
        /// A field value fit for a file name: null gives "", unfit characters are dropped.
        /// </summary>
        internal static string Clean(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            var clean = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                if (!IsInvalid(c))
                {
                    clean.Append(c);
                }
            }

            return clean.ToString();
        }

        /// <summary>
        /// The Time token: a 24-hour, day-first stamp such as "13-12-2026_15-40-12".
        /// </summary>
        internal static string Stamp(DateTime time)
        {
            return time.ToString("dd-MM-yyyy_HH-mm-ss", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The TimeAMPM token: a 12-hour, month-first stamp such as "12-13-2026_034012PM".
        /// </summary>
        internal static string StampAmPm(DateTime time)
        {
            return time.ToString("MM-dd-yyyy_hhmmsstt", CultureInfo.InvariantCulture);
        }

        private static string WordAt(string template, int index)
        {
            foreach (string word in Words)
            {
                if (string.CompareOrdinal(template, index, word, 0, word.Length) == 0)
                {
                    return word;
                }
            }

            return null;
        }

        private static bool IsInvalid(char c)
        {
            return c < ' ' || Array.IndexOf(Invalid, c) >= 0;
        }
    }
}
