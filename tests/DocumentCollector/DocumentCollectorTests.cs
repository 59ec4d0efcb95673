using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using DalviVia.DocumentCollector;
using DalviVia.Readers.Core;
using Newtonsoft.Json.Linq;
using Xunit;

namespace WizzForms.Tests.DocumentCollector
{
    /// <summary>
    /// The collector uploads each scan, zipped and encrypted, to the collection service; here that
    /// is the stand-in (stubs/CollectionService) on 127.0.0.1, and the tests read what it stored
    /// with the private half of the key whose public half the collector ships.
    /// </summary>
    public class DocumentCollectorTests
    {
        /// <summary>
        /// The private key sits in the test sources and is reached from the bin folder.
        /// </summary>
        private static readonly string PrivateKeyFile =
            Path.Combine(TestHost.BinDirectory, "..", "tests", "DocumentCollector", "collector-private-key.xml");

        /// <summary>
        /// Every text entry in the package ends with this newline.
        /// </summary>
        private static readonly string NewLine = Environment.NewLine;

        [Fact]
        public void AScanIsPackedEncryptedAndUploadedAndTheServiceReferenceIdIsReturned()
        {
            var scan = new ScanResult(ReaderType.M500) { Mrz = "P<UTOERIKSSON<<ANNA<MARIA", Pdf417 = "@ANSI 636000", ReaderSerialNumber = "SN-42" };
            // Each image starts with the JPEG start marker FF D8 and ends with the end marker FF
            // D9. The bytes must come back unchanged.
            byte[] front = { 0xFF, 0xD8, 1, 2, 3, 0xFF, 0xD9 }, back = { 0xFF, 0xD8, 4, 5, 0xFF, 0xD9 }, ir = { 0xFF, 0xD8, 6, 0xFF, 0xD9 };
            scan.Images[ImagesType.Normal] = front;
            scan.Images[ImagesType.NormalBack] = back;
            scan.Images[ImagesType.Ir] = ir;

            using (var service = new StandIn())
            {
                string reply = Upload(scan, "ABCD-0123", service.Url);

                // The service stores each upload in a folder named by its id, and the reply is
                // "RefID" followed by that id.
                string id = Assert.Single(Directory.GetDirectories(service.Folder)).Split(Path.DirectorySeparatorChar).Last();
                Assert.Equal("RefID" + id, reply);
                Assert.Equal("WizzForms Desktop", (string)JObject.Parse(File.ReadAllText(Path.Combine(service.Folder, id, "request.json")))["productName"]);

                var entries = Unpack(File.ReadAllBytes(Path.Combine(service.Folder, id, "package.bin")));
                // Entry order is not fixed, so both lists are sorted ordinally before comparing.
                Assert.Equal(Sorted("Info.txt", "Ir.jpg", "MrzRawData.txt", "Normal.jpg", "NormalBack.jpg", "Pdf417RawData.txt", "ReaderType.txt"), Sorted(entries.Keys.ToArray()));
                Assert.Equal("P<UTOERIKSSON<<ANNA<MARIA" + NewLine, Text(entries["MrzRawData.txt"]));
                Assert.Equal("@ANSI 636000" + NewLine, Text(entries["Pdf417RawData.txt"]));
                // ReaderType.txt holds the reader type, then the serial number when there is one.
                Assert.Equal("M500" + NewLine + "SN-42" + NewLine, Text(entries["ReaderType.txt"]));
                Assert.StartsWith("Computer Id: ABCD-0123" + NewLine + "App Version: " + typeof(PackageService).Assembly.GetName().Version + NewLine + "IP Address: ", Text(entries["Info.txt"]));
                Assert.Equal(front, entries["Normal.jpg"]);
                Assert.Equal(back, entries["NormalBack.jpg"]);
                Assert.Equal(ir, entries["Ir.jpg"]);
            }
        }

        [Fact]
        public void WithoutMrzPdf417AndImagesThePackageHoldsTheRawDataTheBarcodeTheReaderAndTheInfo()
        {
            // With no Pdf417, the raw data is stored as Pdf417RawData.txt. With no serial number,
            // ReaderType.txt holds the type alone.
            var scan = new ScanResult(ReaderType.CR5400) { RawData = new StringBuilder("%B6360001234^DOE$JOHN?"), Barcode128 = "DL 0042" };

            using (var service = new StandIn())
            {
                Upload(scan, "ID-7", service.Url);

                var entries = Unpack(File.ReadAllBytes(Path.Combine(Assert.Single(Directory.GetDirectories(service.Folder)), "package.bin")));
                Assert.Equal(Sorted("Barcode128RawData.txt", "Info.txt", "Pdf417RawData.txt", "ReaderType.txt"), Sorted(entries.Keys.ToArray()));
                Assert.Equal("%B6360001234^DOE$JOHN?" + NewLine, Text(entries["Pdf417RawData.txt"]));
                Assert.Equal("DL 0042" + NewLine, Text(entries["Barcode128RawData.txt"]));
                Assert.Equal("CR5400" + NewLine, Text(entries["ReaderType.txt"]));
                Assert.StartsWith("Computer Id: ID-7" + NewLine, Text(entries["Info.txt"]));
            }
        }

        [Fact]
        public void WhenTheServiceCannotBeReachedTheErrorTextIsReturned()
        {
            // Nothing listens on the free port, so the upload fails and its error text is returned
            // instead of an exception being thrown.
            string reply = Upload(new ScanResult(ReaderType.CR5400) { Mrz = "I<UTO" }, "ID-7", "http://127.0.0.1:" + FreePort() + "/api/UtilityLog");

            Assert.Equal("Cannot upload diagnostic data. Check your internet connection", reply);
        }

        /// <summary>
        /// Points the collector at the address for one upload (in memory: nothing is saved).
        /// </summary>
        private static string Upload(ScanResult scan, string computerId, string url)
        {
            // The address is put back in finally, even when the upload throws.
            string before = AssemblySettings.Default.CollectionServiceUrl;
            AssemblySettings.Default.CollectionServiceUrl = url;
            try
            {
                return PackageService.SaveScanResult(scan, computerId);
            }
            finally
            {
                AssemblySettings.Default.CollectionServiceUrl = before;
            }
        }

        /// <summary>
        /// [int32 key length][int32 IV length][RSA-wrapped AES key][IV][AES-CBC zip] back to the
        /// zip's entries.
        /// </summary>
        private static Dictionary<string, byte[]> Unpack(byte[] package)
        {
            // The header is two int32 values in BitConverter's byte order: the wrapped key's
            // length, then the IV's length.
            int keyLength = BitConverter.ToInt32(package, 0), ivLength = BitConverter.ToInt32(package, 4);
            byte[] key, iv = new byte[ivLength];
            using (var rsa = RSA.Create())
            {
                rsa.FromXmlString(File.ReadAllText(PrivateKeyFile));
                // The padding must match the one used to wrap the key, or Decrypt throws.
                key = rsa.Decrypt(package.Skip(8).Take(keyLength).ToArray(), RSAEncryptionPadding.Pkcs1);
            }

            Array.Copy(package, 8 + keyLength, iv, 0, ivLength);
            // AesManaged defaults to CBC with PKCS7 padding. The ciphertext is everything after
            // the header, the key and the IV.
            using (var aes = new AesManaged { Key = key, IV = iv })
            using (var cipher = new MemoryStream(package, 8 + keyLength + ivLength, package.Length - 8 - keyLength - ivLength))
            using (var zip = new ZipArchive(new CryptoStream(cipher, aes.CreateDecryptor(), CryptoStreamMode.Read), ZipArchiveMode.Read))
            {
                // The entries are copied out before the archive is disposed. ToDictionary throws
                // if two entries share a name.
                return zip.Entries.ToDictionary(e => e.FullName, e =>
                {
                    using (var data = new MemoryStream())
                    using (var stream = e.Open())
                    {
                        stream.CopyTo(data);
                        return data.ToArray();
                    }
                });
            }
        }

        private static string Text(byte[] bytes) => Encoding.UTF8.GetString(bytes);

        private static string[] Sorted(params string[] names) => names.OrderBy(n => n, StringComparer.Ordinal).ToArray();

        private static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener is stopped again to release
            // it.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// The stand-in collection service on a free port, storing in a new folder; it stops when
        /// its standard input closes.
        /// </summary>
        private sealed class StandIn : IDisposable
        {
            private readonly Process _process;

            public StandIn()
            {
                Folder = TestHost.NewTempDirectory();
                int port = FreePort();
                Url = "http://127.0.0.1:" + port + "/api/UtilityLog";

                string exe = Path.Combine(TestHost.BinDirectory, "CollectionService.exe");
                // Under Mono the service executable is started through mono, with its path as the
                // first argument.
                bool mono = Type.GetType("Mono.Runtime") != null;
                _process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + port + " \"" + Folder + "\"")
                {
                    UseShellExecute = false,
                    RedirectStandardInput = true,
                    RedirectStandardOutput = true,
                    WorkingDirectory = TestHost.BinDirectory
                });
                // The constructor waits for the ready line so that no upload is sent before the
                // service listens. Any other line, or the end of output, stops the process and
                // fails.
                string line = _process.StandardOutput.ReadLine();
                if (line == null || !line.StartsWith("CollectionService ready"))
                {
                    Dispose();
                    throw new InvalidOperationException("The stand-in collection service did not start: " + line);
                }
            }

            public string Folder { get; }

            public string Url { get; }

            public void Dispose()
            {
                // Closing standard input tells the service to stop. If it has not stopped within
                // ten seconds it is killed.
                _process.StandardInput.Close();
                if (!_process.WaitForExit(10000))
                {
                    _process.Kill();
                }

                _process.Dispose();
                // The storage folder is deleted with everything inside it.
                Directory.Delete(Folder, true);
            }
        }
    }
}
