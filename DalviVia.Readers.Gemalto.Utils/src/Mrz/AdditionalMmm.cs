using System;
using System.Linq;

namespace DalviVia.Readers.Gemalto.Utils.Mrz
{
    public static class AdditionalMmm
    {
        /// <summary>
        /// Returns empty if the input is shorter than 42 characters or positions 17–24 hold no 'M'
        /// or 'F'. Otherwise reads up to 14 characters from 17 + offset + 8, e.g. offset 7 gives 32.
        /// </summary>
        public static string getPersonalNumber(string rawPersonalNumber)
        {
            if (rawPersonalNumber.Length < 42)
                return string.Empty;
            var length = 0;
            var valid = GetValidPosition(rawPersonalNumber.Substring(17, 8));
            if (valid > 0)
                length += 17 + valid + 8;
            else
                return string.Empty;
            var personalNumber = rawPersonalNumber.Substring(length, Math.Min(14, rawPersonalNumber.Length - length));
            var toRemove = personalNumber.Length;
            // Stops at the first '<' filler; with none, all characters read are kept.
            for (var i = 0; i < personalNumber.Length; i++)
            {
                if (personalNumber[i] == '<')
                {
                    toRemove = i;
                    break;
                }
            }
            return personalNumber.Substring(0, toRemove);
        }

        private static int GetValidPosition(string d)
        {
            // 'M' is preferred when both letters appear; -1 when neither does.
            return d.Contains('M') ? d.IndexOf('M') : (d.Contains('F') ? d.IndexOf('F') : -1);
        }
    }
}
