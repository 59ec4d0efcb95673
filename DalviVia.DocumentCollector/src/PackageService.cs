/*
 * Packages one scan into an in-memory zip, encrypts it and uploads it, returning the service's
 * status text. SaveScanResult adds text entries for the reader data. It also adds an info entry
 * with the computer id, app version and IPv4 address, and one entry for each non-null image.
 * AddEntry skips empty text, so no empty files appear. The zip is closed before encryption so that
 * its central directory is written; EncryptAes then reads the whole stream from the start, and
 * CloudService posts the result.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

using DalviVia.DocumentCollector.Encryption;
using DalviVia.DocumentCollector.Online;
using DalviVia.Readers.Core;
using DalviVia.WF.Logging;

namespace DalviVia.DocumentCollector
{
    public class PackageService
    {
        public static string SaveScanResult(ScanResult result, string lic)
        {
            using (MemoryStream dataOutputStream = new MemoryStream())
            {
                // leaveOpen is true, so disposing the archive completes the zip without closing
                // dataOutputStream, which is still read afterwards.
                using (var archive = new ZipArchive(dataOutputStream, ZipArchiveMode.Create, true))
                {
                    if (!string.IsNullOrEmpty(result.Mrz))
                    {
                        AddEntry(archive, "MrzRawData.txt", result.Mrz);
                    }
                    if (!string.IsNullOrEmpty(result.Pdf417))
                    {
                        AddEntry(archive, "Pdf417RawData.txt", result.Pdf417);
                    }
                    // When there is no Pdf417 text, RawData fills the same entry name, so at most
                    // one Pdf417RawData.txt is written.
                    if (string.IsNullOrEmpty(result.Pdf417))
                    {
                        if (!string.IsNullOrEmpty(result.RawData?.ToString()))
                        {
                            AddEntry(archive, "Pdf417RawData.txt", result.RawData.ToString());
                        }
                    }

                    AddEntry(archive, "Barcode128RawData.txt", result.Barcode128);

                    var readerInfo = string.Empty;

                    // Example: a reader type with a serial number gives two lines, type then
                    // serial; with no serial, only the type is written.
                    if (!string.IsNullOrEmpty(result.ReaderType.ToString()))
                    {
                        readerInfo += result.ReaderType.ToString();
                    }

                    if (!string.IsNullOrEmpty(result.ReaderSerialNumber))
                    {
                        readerInfo += Environment.NewLine + result.ReaderSerialNumber;
                    }

                    AddEntry(archive, "ReaderType.txt", readerInfo);

                    var appVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    var ipAdress = GetLocalIPAddress();
                    var utilityData = string.Concat("Computer Id: ", lic, Environment.NewLine, "App Version: ", appVersion, Environment.NewLine, "IP Address: ", ipAdress);
                    AddEntry(archive, "Info.txt", utilityData);

                    if (result.RawImages != null)
                    {
                        foreach (var item in result.Images)
                        {
                            if (item.Value != null)
                            {
                                // Each image entry is named from its key plus ".jpg", and its
                                // bytes are copied as they are, without re-encoding.
                                var file = archive.CreateEntry(item.Key.ToString() + ".jpg");
                                using (var fileImage = new MemoryStream(item.Value))
                                {
                                    using (var entryStream = file.Open())
                                    {
                                        fileImage.CopyTo(entryStream);
                                    }
                                }
                            }
                        }
                    }
                }

                byte[] encryptedData = EncryptAes.EncryptData(dataOutputStream);
                // Local time at upload, sent to the service as the scan time.
                DateTime now = DateTime.Now;

                return CloudService.UploadLogs(encryptedData, now, lic);
            }
        }

        /// <summary>
        /// Write failures are logged and swallowed, so the caller is not told when the file was not
        /// saved.
        /// </summary>
        private static void SaveFile(string name, byte[] file)
        {
            try
            {
                File.WriteAllBytes(name, file);
            }
            catch (Exception ex)
            {
                GlobalLogger.Instance.Exception(ex, "", "SaveFile");
            }

        }

        private static string GetLocalIPAddress()
        {
            // Returns the first IPv4 address in this host's DNS entry, skipping IPv6 ones, or a
            // fixed message when there is none.
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            return "No network adapters with an IPv4 address in the system!";
        }

        private static void AddEntry(ZipArchive archive, string filename, string data)
        {
            // Null or empty data adds no entry; Barcode128, for example, is passed without a check
            // and relies on this.
            if (string.IsNullOrEmpty(data)) return;

            using (var entryStream = archive.CreateEntry(filename).Open())
            {
                // WriteLine adds a newline after the data, and disposing the writer flushes it
                // into the entry.
                using (var streamWriter = new StreamWriter(entryStream))
                {
                    streamWriter.WriteLine(data);
                }
            }
        }
    }
}
