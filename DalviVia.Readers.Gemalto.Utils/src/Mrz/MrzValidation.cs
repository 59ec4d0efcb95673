/*
 * Accepts an MRZ when the SDK reports its check digits as correct. Failing that, it requires all
 * three lines to be non-empty and checks their characters.
 */
using DalviVia.WF.Logging;
using MMM.Readers;

namespace DalviVia.Readers.Gemalto.Utils.Mrz
{
    public static class MrzValidation
    {
        public static bool CheckMrz(CodelineDataExtension data)
        {
            if (data.CodelineValidationResult == CheckDigitResult.Correct)
            {
                return true;
            }

            if (string.IsNullOrEmpty(data.Line1) || string.IsNullOrEmpty(data.Line2) || string.IsNullOrEmpty(data.Line3))
                return false;

            return CheckLine(data.Line1) && CheckLine(data.Line2) && CheckLine(data.Line3);
        }

        private static bool CheckLine(string line)
        {
            // Only the first two thirds of each line are checked. A 30-character line checks 20
            // characters, each of which must be a letter, a digit or '<'.
            var length = 2 * (line.Length / 3);
            for (var i = 0; i < length; ++i)
            {
                if (!char.IsDigit(line[i]) && !char.IsLetter(line[i]) && !char.IsNumber(line[i]) && line[i] != '<')
                    return false;
            }
            return true;
        }
    }
}
