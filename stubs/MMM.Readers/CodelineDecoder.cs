// Stands in for the page-reader SDK (namespace MMM.Readers): its reading of the machine-readable
// zone. Decodes ICAO 9303 lines (TD1: 3 x 30, TD2 and MRV-B: 2 x 36, TD3 and MRV-A: 2 x 44) into
// CodelineData and computes every check digit (weights 7, 3, 1; '<' = 0, A = 10 ... Z = 35).
using System;
using System.Collections.Generic;
using System.Linq;

namespace MMM.Readers
{
    internal static class CodelineDecoder
    {
        /// <summary>
        /// Lines of another length or count keep only the raw lines; their result is NotChecked.
        /// </summary>
        internal static CodelineData Decode(string[] lines, bool onRearSide, int imageSource)
        {
            lines = lines.Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
            var data = new CodelineData
            {
                Data = string.Join("\r", lines),
                LineCount = lines.Length,
                Line1 = lines.Length > 0 ? lines[0] : null,
                Line2 = lines.Length > 1 ? lines[1] : null,
                Line3 = lines.Length > 2 ? lines[2] : null,
                MrzOnRearSide = onRearSide,
                ImageSource = imageSource
            };
            var checks = new List<CodelineCheckDigitData>();

            if (lines.Length == 3 && lines.All(l => l.Length == 30))
            {
                DecodeTd1(lines, ref data, checks);
            }
            else if (lines.Length == 2 && lines[0].Length == lines[1].Length && (lines[0].Length == 36 || lines[0].Length == 44))
            {
                DecodeTwoLines(lines, ref data, checks);
            }

            data.CheckDigitDataList = checks.ToArray();
            data.CheckDigitDataListCount = checks.Count;
            data.CodelineValidationResult = checks.Count == 0
                ? CheckDigitResult.NotChecked
                : checks.All(c => c.Result == CheckDigitResult.Correct) ? CheckDigitResult.Correct : CheckDigitResult.Incorrect;
            data.ShortSex = string.IsNullOrEmpty(data.Sex) ? (byte)0 : (byte)data.Sex[0];
            data.DocId = data.DocNumber;
            data.ExpiredDocumentFlag = IsExpired(data.ExpiryDate);
            return data;
        }

        /// <summary>The check digit of text: the sum of its values weighted 7, 3, 1, modulo 10.</summary>
        internal static char CheckDigit(string text)
        {
            int[] weights = { 7, 3, 1 };
            int sum = 0;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                int value = char.IsDigit(c) ? c - '0' : c >= 'A' && c <= 'Z' ? c - 'A' + 10 : 0;
                sum += value * weights[i % 3];
            }

            return (char)('0' + sum % 10);
        }

        private static void DecodeTd1(string[] lines, ref CodelineData data, List<CodelineCheckDigitData> checks)
        {
            string l1 = lines[0], l2 = lines[1], l3 = lines[2];
            SetDocumentType(ref data, l1.Substring(0, 2));
            data.IssuingState = Clean(l1.Substring(2, 3));
            string optional1 = l1.Substring(15, 15);
            data.DocNumber = DocumentNumber(l1.Substring(5, 9), l1[14], ref optional1, checks);
            data.OptionalData1 = optional1.TrimEnd('<');
            data.DateOfBirth = ReadDate(l2.Substring(0, 6));
            Check(checks, "DateOfBirth", l2.Substring(0, 6), l2[6]);
            data.Sex = Sex(l2[7]);
            data.ExpiryDate = ReadDate(l2.Substring(8, 6));
            Check(checks, "ExpiryDate", l2.Substring(8, 6), l2[14]);
            data.Nationality = Clean(l2.Substring(15, 3));
            data.OptionalData2 = l2.Substring(18, 11).TrimEnd('<');
            Check(checks, "Composite", l1.Substring(5, 25) + l2.Substring(0, 7) + l2.Substring(8, 7) + l2.Substring(18, 11), l2[29]);
            SetNames(ref data, l3);
        }

        /// <summary>TD2/TD3, and the visas MRV-B/MRV-A, which have no optional-data or composite check.</summary>
        private static void DecodeTwoLines(string[] lines, ref CodelineData data, List<CodelineCheckDigitData> checks)
        {
            string l1 = lines[0], l2 = lines[1];
            bool visa = l1[0] == 'V';
            bool td3 = l1.Length == 44;
            SetDocumentType(ref data, l1.Substring(0, 2));
            data.IssuingState = Clean(l1.Substring(2, 3));
            SetNames(ref data, l1.Substring(5));
            string optional = l2.Substring(28, visa ? l1.Length - 28 : td3 ? 14 : 7);
            data.DocNumber = td3 || visa
                ? Number(l2.Substring(0, 9), l2[9], checks)
                : DocumentNumber(l2.Substring(0, 9), l2[9], ref optional, checks);
            data.Nationality = Clean(l2.Substring(10, 3));
            data.DateOfBirth = ReadDate(l2.Substring(13, 6));
            Check(checks, "DateOfBirth", l2.Substring(13, 6), l2[19]);
            data.Sex = Sex(l2[20]);
            data.ExpiryDate = ReadDate(l2.Substring(21, 6));
            Check(checks, "ExpiryDate", l2.Substring(21, 6), l2[27]);
            data.OptionalData1 = optional.TrimEnd('<');
            data.OptionalData2 = string.Empty;
            if (visa)
            {
                return;
            }

            if (td3)
            {
                // An optional field of fillers only may carry '<' as its check digit.
                string personal = l2.Substring(28, 14);
                if (!(l2[42] == '<' && personal.Trim('<').Length == 0))
                {
                    Check(checks, "OptionalData", personal, l2[42]);
                }
            }

            int last = l2.Length - 1;
            Check(checks, "Composite", l2.Substring(0, 10) + l2.Substring(13, 7) + l2.Substring(21, last - 21), l2[last]);
        }

        private static string Number(string field, char printed, List<CodelineCheckDigitData> checks)
        {
            Check(checks, "DocNumber", field, printed);
            return Clean(field);
        }

        /// <summary>
        /// A number longer than 9 characters has '<' in place of its check digit and goes on in the
        /// optional data up to the first filler, whose last character is then the check digit.
        /// </summary>
        private static string DocumentNumber(string field, char printed, ref string optional, List<CodelineCheckDigitData> checks)
        {
            if (printed != '<' || optional.Length == 0 || optional[0] == '<')
            {
                return Number(field, printed, checks);
            }

            int end = optional.IndexOf('<');
            if (end < 0)
            {
                end = optional.Length;
            }

            string tail = optional.Substring(0, end - 1);
            Check(checks, "DocNumber", field + tail, optional[end - 1]);
            optional = optional.Substring(end);
            return Clean(field) + tail;
        }

        private static void Check(List<CodelineCheckDigitData> checks, string field, string text, char printed)
        {
            char computed = CheckDigit(text);
            checks.Add(new CodelineCheckDigitData
            {
                Field = field,
                Printed = printed,
                Computed = computed,
                Result = printed == computed ? CheckDigitResult.Correct : CheckDigitResult.Incorrect
            });
        }

        private static void SetDocumentType(ref CodelineData data, string code)
        {
            switch (code[0])
            {
                case 'P':
                    data.DocType = "PASSPORT";
                    break;
                case 'V':
                    data.DocType = "VISA";
                    break;
                case 'I':
                case 'A':
                case 'C':
                    data.DocType = "ID CARD";
                    break;
                default:
                    data.DocType = string.Empty;
                    break;
            }
        }

        /// <summary>"SURNAME&lt;&lt;GIVEN&lt;NAMES": the surname, all given names, the first and the others.</summary>
        private static void SetNames(ref CodelineData data, string field)
        {
            int split = field.IndexOf("<<", StringComparison.Ordinal);
            string surname = split < 0 ? field : field.Substring(0, split);
            string given = split < 0 ? string.Empty : field.Substring(split + 2);
            data.Surname = Words(surname);
            data.Forenames = Words(given);
            string[] names = data.Forenames.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            data.Forename = names.Length > 0 ? names[0] : string.Empty;
            data.SecondName = string.Join(" ", names.Skip(1));
        }

        private static string Words(string field)
        {
            return string.Join(" ", field.Split(new[] { '<' }, StringSplitOptions.RemoveEmptyEntries));
        }

        private static string Clean(string field)
        {
            return field.Replace("<", string.Empty);
        }

        private static string Sex(char c)
        {
            return c == 'M' || c == 'F' ? c.ToString() : "X";
        }

        /// <summary>YYMMDD; any other text gives an all-zero (unread) date.</summary>
        private static Date ReadDate(string text)
        {
            if (text.Length != 6 || !text.All(char.IsDigit))
            {
                return new Date();
            }

            return new Date
            {
                Year = int.Parse(text.Substring(0, 2)),
                Month = int.Parse(text.Substring(2, 2)),
                Day = int.Parse(text.Substring(4, 2))
            };
        }

        /// <summary>Expiry years run up to 50 years ahead of now; earlier ones are of this century.</summary>
        private static bool IsExpired(Date expiry)
        {
            if (expiry.Month < 1 || expiry.Month > 12 || expiry.Day < 1)
            {
                return false;
            }

            int year = 2000 + expiry.Year;
            if (year > DateTime.Now.Year + 50)
            {
                year -= 100;
            }

            int day = Math.Min(expiry.Day, DateTime.DaysInMonth(year, expiry.Month));
            return new DateTime(year, expiry.Month, day) < DateTime.Today;
        }
    }
}
