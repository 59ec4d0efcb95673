/*
 * Decodes barcode payloads reported by the reader SDK into a ScanRawResult. HandlePdf417 records
 * which side the code came from, the decoded text and the raw bytes; Handle1D records only the
 * decoded text. Both choose the decoding by the payload's declared DataFormat and log failures
 * instead of throwing them.
 */
using DalviVia.Readers.Core;
using DalviVia.WF.Logging;
using MMM.Readers.FullPage;
using System;
using System.Text;

namespace DalviVia.Readers.GemaltoPageReader.Process.ReaderSdk.Data
{
    internal class BarcodePlaginDecoder
    {
        internal void HandlePdf417(ScanRawResult scan, PluginData data)
        {
            try
            {
                if (!string.IsNullOrEmpty(data.puFieldName))
                {
                    // Swap becomes true for any non-empty field name other than "side2", compared
                    // without case: "SIDE2" gives false and "side1" gives true. With no field
                    // name, Swap keeps its earlier value.
                    scan.Swap = !data.puFieldName.Equals("side2", StringComparison.InvariantCultureIgnoreCase);
                }
                // If decoding throws, for example when a byte format's payload is not a byte
                // array, the catch clears Pdf417 but leaves RawPDF417 as it was.
                scan.Pdf417 = GetDataFromBarcode(data);
                scan.RawPDF417 = GetRawPdf417(data);
                var txt = string.Format("ReaderData: PDF417; Format: {0}; CodeName:{1}", data.puDataFormat, data.puFeatureName);
                GlobalLogger.Instance?.Info("ReaderData: Handle2D: " + txt);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Error("ReaderData: HandlePDF417:" + ex.Message);
                scan.Pdf417 = null;
            }            
        }

        internal void Handle1D(ScanRawResult scan, PluginData data) 
        {
            try
            {
                // Each 1D code overwrites Barcode128, so only the last one decoded in a scan is
                // kept; after a failure the earlier value stays.
                scan.Barcode128 = GetDataFromBarcode(data);
                var txt = string.Format("ReaderData: 1D; Format: {0}; CodeName: {1}", data.puDataFormat, data.puFeatureName);
                GlobalLogger.Instance?.Info(txt);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance?.Error("ReaderData: Handle1D:" + ex.Message);
            }
        }

        private string GetDataFromBarcode(PluginData data)
        {
            if (data.puDataFormat == DataFormat.DF_ISO8859_1 || data.puDataFormat == DataFormat.DF_UTF8)
            {
                // UTF-8 payloads are decoded as UTF-8 and ISO-8859-1 payloads as Latin-1.
                var utfData = (byte[])data.puData;
                // Both casts throw when the SDK supplies something other than a byte array for
                // these formats; the calling handlers catch that.
                return data.puDataFormat == DataFormat.DF_UTF8 ? Encoding.UTF8.GetString(utfData) : Encoding.GetEncoding(28591).GetString(utfData);
            }
            else if (data.puDataFormat == DataFormat.DF_ASCII || data.puDataFormat == DataFormat.DF_TEXT)
            {
                // Text formats already arrive as strings and are returned unchanged.
                return (string)data.puData;
            }
            else if (data.puDataFormat == DataFormat.DF_UTF16)
            {
                // convert to ASCII Encoding
                var destEncoding = Encoding.ASCII;
                var srcEncoding = Encoding.Unicode;
                var srcBytes = srcEncoding.GetBytes((string)data.puData);
                // Encoding.Convert replaces each character that ASCII cannot hold with '?', so
                // "Müller" becomes "M?ller".
                var destBytes = Encoding.Convert(srcEncoding, destEncoding, srcBytes);
                var destChars = new char[destEncoding.GetCharCount(destBytes, 0, destBytes.Length)];
                destEncoding.GetChars(destBytes, 0, destBytes.Length, destChars, 0);
                return new string(destChars);
            }
            else
            {
                // Any other format yields null, which is then stored as the decoded text.
                return null;
            }
        }

        private byte[] GetRawPdf417(PluginData data)
        {
            if (data.puDataFormat == DataFormat.DF_ISO8859_1 || data.puDataFormat == DataFormat.DF_UTF8)
            {
                // A byte-format payload that is not a byte array gives null instead of throwing.
                if (data.puData is byte[] barcodeData)
                {
                    return barcodeData;
                }
            }
            else if (data.puDataFormat == DataFormat.DF_UTF16)
            {
                // UTF-16 text is returned as little-endian bytes, two per character: "A" gives
                // 0x41 0x00.
                return Encoding.Unicode.GetBytes((string)data.puData);
            }

            // ASCII and text formats, like unknown ones, have no raw bytes.
            return null;
        }
    }
}
