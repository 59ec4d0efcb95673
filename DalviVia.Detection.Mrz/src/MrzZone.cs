using System;
using System.Collections.Generic;
using System.Linq;

namespace DalviVia.Detection.Mrz
{
    /// <summary>
    /// Finds an ICAO Doc 9303 machine-readable zone among recognised text lines: TD3 and MRV-A
    /// visas (2 lines of 44), TD2 and MRV-B visas (2 of 36), TD1 (3 of 30). A group of lines is kept
    /// only when it has the zone's shape and every check digit of its layout holds.
    /// </summary>
    internal static class MrzZone
    {
        internal const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789<";

        /// <summary>Line width and line count of each layout, tried in this order.</summary>
        private static readonly int[][] Layouts = { new[] { 44, 2 }, new[] { 36, 2 }, new[] { 30, 3 } };

        /// <summary>Letters OCR gives where only a digit can stand, and the digit they are.</summary>
        private static readonly Dictionary<char, char> ToDigit = new Dictionary<char, char>
        {
            { 'O', '0' }, { 'Q', '0' }, { 'D', '0' }, { 'I', '1' }, { 'L', '1' }, { 'Z', '2' },
            { 'S', '5' }, { 'G', '6' }, { 'B', '8' }
        };

        /// <summary>Digits OCR gives where only a letter can stand, and the letter they are.</summary>
        private static readonly Dictionary<char, char> ToLetter = new Dictionary<char, char>
        {
            { '0', 'O' }, { '1', 'I' }, { '2', 'Z' }, { '5', 'S' }, { '6', 'G' }, { '8', 'B' }
        };

        /// <summary>
        /// The zone's lines joined by '\n', or null when no group of consecutive lines is a zone.
        /// Blanks inside a line are dropped. A line that is a few fillers too long or too short
        /// at its end is fitted to the width, and characters that can only be digits (dates, check
        /// digits) or only letters (issuing state, nationality) are read as such.
        /// </summary>
        internal static string Find(IEnumerable<string> text)
        {
            var lines = text.Select(l => new string(l.Where(c => !char.IsWhiteSpace(c)).ToArray()).ToUpperInvariant())
                .Where(l => l.Length > 0)
                .ToList();
            foreach (var layout in Layouts)
            {
                int width = layout[0], count = layout[1];
                for (int i = 0; i + count <= lines.Count; i++)
                {
                    var group = lines.Skip(i).Take(count).Select(l => Fit(l, width)).ToArray();
                    if (group.All(l => l != null))
                    {
                        Correct(group);
                        if (IsValid(group))
                        {
                            return string.Join("\n", group);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// The ICAO 9303 check digit of a field: characters weigh 7, 3, 1 in turn, digits count as
        /// themselves, A-Z as 10-35 and '&lt;' as 0; the digit is the sum modulo 10.
        /// </summary>
        internal static char CheckDigit(string field)
        {
            int sum = 0;
            for (int i = 0; i < field.Length; i++)
            {
                char c = field[i];
                int value = c >= '0' && c <= '9' ? c - '0' : c >= 'A' && c <= 'Z' ? c - 'A' + 10 : 0;
                sum += value * (i % 3 == 0 ? 7 : i % 3 == 1 ? 3 : 1);
            }
            return (char)('0' + sum % 10);
        }

        /// <summary>
        /// The line at the given width, or null when it holds characters outside the MRZ alphabet
        /// or its length differs by more than two trailing fillers.
        /// </summary>
        private static string Fit(string line, int width)
        {
            if (line.Any(c => Alphabet.IndexOf(c) < 0) || Math.Abs(line.Length - width) > 2)
            {
                return null;
            }
            if (line.Length > width)
            {
                return line.Substring(width).All(c => c == '<') ? line.Substring(0, width) : null;
            }
            return line.Length < width && line.EndsWith("<") ? line.PadRight(width, '<') : line.Length == width ? line : null;
        }

        private static void Correct(string[] zone)
        {
            if (zone[0].Length == 30)
            {
                zone[0] = Letters(zone[0], 2, 3);
                zone[0] = Digits(zone[0], 14, 1);
                zone[1] = Digits(zone[1], 0, 7);
                zone[1] = Digits(zone[1], 8, 7);
                zone[1] = Letters(zone[1], 15, 3);
                zone[1] = Digits(zone[1], 29, 1);
            }
            else
            {
                int end = zone[0].Length - 1;
                zone[0] = Letters(zone[0], 2, 3);
                zone[1] = Digits(zone[1], 9, 1);
                zone[1] = Letters(zone[1], 10, 3);
                zone[1] = Digits(zone[1], 13, 7);
                zone[1] = Digits(zone[1], 21, 7);
                if (!IsVisa(zone))
                {
                    // The composite digit, and in TD3 the personal number's digit ('<' stays).
                    zone[1] = Digits(zone[1], end, 1);
                    zone[1] = end == 43 ? Digits(zone[1], 42, 1) : zone[1];
                }
            }
        }

        /// <summary>
        /// The zone's shape (a document code letter, a code or filler after it, an issuing state
        /// of letters or fillers) and all check digits of its layout. Visas have no composite
        /// digit; a TD3 personal number of fillers only may carry '&lt;' as its check digit.
        /// </summary>
        private static bool IsValid(string[] zone)
        {
            string l1 = zone[0], l2 = zone[1];
            if (!char.IsLetter(l1[0]) || !(char.IsLetter(l1[1]) || l1[1] == '<')
                || l1.Substring(2, 3).Any(c => !(char.IsLetter(c) || c == '<')))
            {
                return false;
            }
            if (l1.Length == 30)
            {
                string l3 = zone[2];
                string number = l1.Substring(5, 9), numberCheck = l1.Substring(14, 1);
                // A document number longer than nine characters goes on in the optional data up
                // to its check digit; the usual check position then holds '<'.
                if (numberCheck == "<")
                {
                    string rest = new string(l1.Substring(15).TakeWhile(c => c != '<').ToArray());
                    if (rest.Length == 0)
                    {
                        return false;
                    }
                    number += rest.Substring(0, rest.Length - 1);
                    numberCheck = rest.Substring(rest.Length - 1);
                }
                return Holds(number, numberCheck[0])
                    && Holds(l2.Substring(0, 6), l2[6])
                    && Holds(l2.Substring(8, 6), l2[14])
                    && Holds(l1.Substring(5, 25) + l2.Substring(0, 7) + l2.Substring(8, 7) + l2.Substring(18, 11), l2[29])
                    && l3.Any(c => c != '<');
            }
            int end = l1.Length - 1;
            bool checks = Holds(l2.Substring(0, 9), l2[9])
                && Holds(l2.Substring(13, 6), l2[19])
                && Holds(l2.Substring(21, 6), l2[27]);
            if (IsVisa(zone))
            {
                return checks;
            }
            if (l1.Length == 44)
            {
                string personal = l2.Substring(28, 14);
                checks &= Holds(personal, l2[42]) || (l2[42] == '<' && personal.All(c => c == '<'));
            }
            return checks && Holds(l2.Substring(0, 10) + l2.Substring(13, 7) + l2.Substring(21, end - 21), l2[end]);
        }

        private static bool IsVisa(string[] zone)
        {
            return zone[0][0] == 'V';
        }

        private static bool Holds(string field, char check)
        {
            return CheckDigit(field) == check;
        }

        private static string Digits(string line, int start, int length)
        {
            return Replace(line, start, length, ToDigit);
        }

        private static string Letters(string line, int start, int length)
        {
            return Replace(line, start, length, ToLetter);
        }

        private static string Replace(string line, int start, int length, Dictionary<char, char> map)
        {
            char[] chars = line.ToCharArray();
            for (int i = start; i < start + length; i++)
            {
                char replacement;
                if (map.TryGetValue(chars[i], out replacement))
                {
                    chars[i] = replacement;
                }
            }
            return new string(chars);
        }
    }
}
