/*
 * Turns two-digit MRZ years into four digits. Birth years are never later than the current year,
 * and expiry years may be up to 50 years ahead. For example, 85 gives 2085 and so becomes 1985.
 */
using System;

namespace DalviVia.Readers.Gemalto.Utils.Mrz
{
    public static class DateUtils
    {
        public static int Convert2DigitsDob(int year)
        {
            var currentYear = DateTime.Now.Year;
            var dob = 2000 + year;
            return (dob <= currentYear) ? dob : dob - 100;
        }

        public static int Convert2DigitsExpDate(int year)
        {
            var currentYear = DateTime.Now.Year + 50;
            var dob = 2000 + year;
            return (dob <= currentYear) ? dob : dob - 100;
        }
    }
}
