/*
 * Lists the connected page scanners through the Gemalto SDK and maps serial numbers to reader
 * types. When the SDK reports an error, the list is returned empty and the overload without an out
 * parameter logs the error code as a warning.
 */
using DalviVia.WF.Logging;
using MMM.Readers.FullPage;
using System;

using DalviVia.Readers.Core;

namespace DalviVia.Readers.Gemalto.Utils
{
    public static class ReaderUtils
    {
        public static string[] GetAvailablePageReaders()
        {
            var err = 0;
            var readers = GetAvailablePageReaders(out err);
            if (err != 0)
                GlobalLogger.Instance.Warning($"Gemalto SDK: Get available readers error code: {err}");
            return readers;
        }

        public static string[] GetAvailablePageReaders(out int errCode)
        {
            var readers = new string[0];
            // The SDK status is returned to the caller as an int, and any nonzero value discards
            // whatever readers were filled in.
            errCode = (int)Reader.GetConnectedScanners(ref readers);
            if (errCode != 0)
                return new string[0];

            // A single empty name is treated the same as having no scanner at all.
            if (readers.Length == 0 || readers.Length == 1 && readers[0] == string.Empty)
                return new string[0];
            else
                return readers;
        }

        public static ReaderType GetReaderBySerialNumber(string serial)
        {
            if (string.IsNullOrEmpty(serial))
                return ReaderType.Unknown;

            if (serial == "Auto")
                return ReaderType.AutoSelectedGemalto;

            // Prefixes are tested in order, so the first match decides. A serial starting with "7"
            // matches only after all the two-digit prefixes have failed.
            if (serial.StartsWith("PV40") || serial.StartsWith("40"))
                return ReaderType.PV40;

            if (serial.StartsWith("PV50") || serial.StartsWith("50"))
                return ReaderType.PV50C;

            if (serial.StartsWith("55"))
                return ReaderType.XPress15G;

            if (serial.StartsWith("54"))
                return ReaderType.Xpress15C;

            if (serial.StartsWith("PV60") || serial.StartsWith("60"))
                return ReaderType.PV60C;

            if (serial.StartsWith("7"))
                return ReaderType.UltraLite;

            //If everything has failed then just try to detect
            return ReaderType.UNDEFINED_NEEDDETECT;
        }

    }
}
