/*
 * Exercises the authentication SDK and the validator built on it against three kinds of host: the
 * host program launched from the bin folder, a pipe server the test opens itself that accepts and
 * stays silent, and no host at all. Every call to the service goes through Within, which races it
 * against a 30-second delay so that a hang fails the test instead of blocking the run. Frames are
 * built with Frame and read back with Next. Later tests feed hand-built AuthenticationResponse
 * objects to ValidationState, the OCR card parser and Converter to check how engine results map to
 * the validator's types. The test that changes the host-folder environment variable restores it in
 * finally, because the variable is shared by the whole process.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using DalviVia.InternalValidation;
using DalviVia.Readers.Core;
using DalviVia.Validation.Common;
using SolvaRio.Authentication;
using SolvaRio.Authentication.Enums;
using SolvaRio.Authentication.SDK;
using SolvaRio.Authentication.SDK.Communication;
using SolvaRio.Authentication.SDK.Memory;
using Xunit;

using ReaderScanResult = DalviVia.Readers.Core.ScanResult;
using ReaderType = DalviVia.Readers.Core.ReaderType;
using ScanResult = SolvaRio.Authentication.ScanResult;

namespace WizzForms.Tests.Authentication
{
    /// <summary>
    /// The authentication SDK (SolvaRio.Authentication.SDK) talks to the Authentication Host over a named pipe in frames
    /// of a 4-byte length and a payload; here the host is the stand-in (stubs/AuthenticationHost),
    /// started from its install folder (bin) as the real one, or a pipe server of the test's own
    /// that never answers, or nothing at all. Each test has a pipe name of its own (a Unix socket
    /// file under /tmp on Linux, used again by the next run). The validator (DalviVia.InternalValidation) finds the host
    /// in the folder of the running program (bin) and uses the plain pipe name.
    /// </summary>
    public class AuthenticationTests
    {
        /// <summary>
        /// The host's pipe name is this prefix followed by the settings' Pcnc. The silent-server
        /// test shows this: it listens on PipeNamePrefix + pcnc, and a service given only pcnc
        /// reaches it.
        /// </summary>
        private const string PipeNamePrefix = "solvario_Authentication_sdk_host";

        [Fact]
        public async Task AFrameSplitOverSeveralReadsAndTwoFramesInOneReadArriveWhole()
        {
            // ClientConnection takes the full pipe name, unlike the service settings, which take
            // only the suffix.
            string pipeName = PipeNamePrefix + "-tests-frames";
            // Each decoded payload is copied into an array and queued, and Next takes them in
            // arrival order.
            var received = new BlockingCollection<byte[]>();
            using (var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            using (var client = new ClientConnection(pipeName, ".", payload => { received.Add(payload.ToArray()); return default; }, 1024))
            {
                // Listening starts before the client connects and is awaited afterwards, so the
                // connect finds a waiting server.
                var accepting = server.WaitForConnectionAsync();
                await Within(client.ConnectAsync(true));
                await accepting;

                // The first payload is 300 bytes counting 0 to 255 and then wrapping to 0 to 43,
                // so each byte's position shows in its value.
                byte[] first = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray(), second = { 1, 2, 3 }, third = { 4, 5, 6, 7, 8 };
                byte[] frame = Frame(first);
                // The 304-byte frame goes out in three pieces: 2 bytes (half the length prefix),
                // then 100 bytes (the other 2 prefix bytes and 98 payload bytes), then the last
                // 202 bytes. The reader must therefore carry both a partial prefix and a partial
                // payload across reads.
                foreach (var piece in new[] { frame.Take(2), frame.Skip(2).Take(100), frame.Skip(102) })
                {
                    await WriteAsync(server, piece.ToArray());
                    // The pause makes it likely that each piece reaches the reader in a read of
                    // its own.
                    await Task.Delay(200);
                }

                Assert.Equal(first, Next(received));

                // Two whole frames of 7 and 9 bytes in one write must come out as two payloads, in
                // order.
                await WriteAsync(server, Frame(second).Concat(Frame(third)).ToArray());
                Assert.Equal(second, Next(received));
                Assert.Equal(third, Next(received));

                // Three frames in one read, then a frame with the start of the next one.
                byte[] last = Frame(third);
                await WriteAsync(server, Frame(second).Concat(Frame(third)).Concat(Frame(second)).ToArray());
                await Task.Delay(200);
                // Frame(second) is 7 bytes, and last.Take(3) is three of the four length bytes of
                // the following frame. The next write supplies the fourth length byte and the five
                // payload bytes.
                await WriteAsync(server, Frame(second).Concat(last.Take(3)).ToArray());
                await Task.Delay(200);
                await WriteAsync(server, last.Skip(3).ToArray());
                // The five payloads come out in this order: the three from the triple write, the
                // whole frame from the split write, then the frame completed by the last write.
                foreach (byte[] expected in new[] { second, third, second, second, third })
                    Assert.Equal(expected, Next(received));
            }
        }

        [Fact]
        public async Task WithoutAHostInitializeGivesUpAndTheCallsReturnAtOnceAsNotConnected()
        {
            // A fresh, empty temp folder as HostDirectoryPath makes IsHostInstalled false, so
            // InitializeAsync has no host program to start.
            var notInstalled = new AuthenticationServiceSettings { IsLocal = true, HostDirectoryPath = TestHost.NewTempDirectory(), Pcnc = "-tests-absent" };
            using (var service = new AuthenticationService(notInstalled))
            {
                var errors = new List<string>();
                // Failures are also reported through ErrorReceived; they are collected here to
                // check that at least one arrived.
                service.ErrorReceived += (sender, error) => errors.Add(error.Text);
                Assert.False(service.IsHostInstalled);
                var watch = Stopwatch.StartNew();

                // With no host, InitializeAsync fails with FileNotFoundException. The later calls
                // return failure values (not connected, LicenseStatus.Error, a null response)
                // instead of throwing.
                await Assert.ThrowsAsync<FileNotFoundException>(() => Within(service.InitializeAsync()));
                Assert.False((await Within(service.CheckAuthenticationHostAsync())).IsConnected);
                Assert.Equal(LicenseStatus.Error, (await Within(service.CheckLicenseAsync(new LicenseInfo()))).Status);
                Assert.Null(await Within(service.ProcessAsync(new AuthenticationRequest())));
                // Five seconds bounds all four calls together, showing that none of them waits on
                // a connection that cannot exist.
                Assert.InRange(watch.Elapsed, TimeSpan.Zero, TimeSpan.FromSeconds(5));
                Assert.NotEmpty(errors);
            }

            // With IsLocal false the service starts no host and only tries the pipe, giving up
            // with TimeoutException after the one-second ConnectionTimeout.
            var nobodyListens = new AuthenticationServiceSettings { IsLocal = false, Pcnc = "-tests-nobody", ConnectionTimeout = TimeSpan.FromSeconds(1) };
            using (var service = new AuthenticationService(nobodyListens))
            {
                var watch = Stopwatch.StartNew();
                await Assert.ThrowsAsync<TimeoutException>(() => Within(service.InitializeAsync()));
                Assert.False((await Within(service.CheckAuthenticationHostAsync())).IsConnected);
                Assert.Null(await Within(service.ProcessAsync(new AuthenticationRequest())));
                // The one-second lower bound shows the connect waited out its timeout; ten seconds
                // leaves room for the two calls after it.
                Assert.InRange(watch.Elapsed, TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(10));
            }
        }

        [Fact]
        public async Task AHostThatAcceptsButNeverAnswersMakesEachCallTimeOut()
        {
            string pcnc = "-tests-silent";
            // Opened under the same name the service builds from Pcnc; it accepts one connection
            // and never writes.
            using (var silent = new NamedPipeServerStream(PipeNamePrefix + pcnc, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
            using (var service = new AuthenticationService(new AuthenticationServiceSettings { IsLocal = false, Pcnc = pcnc, RequestTimeout = TimeSpan.FromSeconds(1) }))
            {
                var accepting = silent.WaitForConnectionAsync();
                // The connect succeeds because the server accepts; only the requests go
                // unanswered.
                await Within(service.InitializeAsync());
                await accepting;
                var watch = Stopwatch.StartNew();

                Assert.False((await Within(service.CheckAuthenticationHostAsync())).IsConnected);
                Assert.Equal(LicenseStatus.Error, (await Within(service.CheckLicenseAsync(new LicenseInfo()))).Status);
                Assert.Null(await Within(service.ProcessAsync(new AuthenticationRequest())));
                // Three calls at a one-second RequestTimeout each come to about three seconds. The
                // 2.5-second floor proves each call waited rather than failing at once.
                Assert.InRange(watch.Elapsed, TimeSpan.FromSeconds(2.5), TimeSpan.FromSeconds(15));
            }
        }

        [Fact]
        public async Task TheHostStartedFromItsInstallFolderAnswersAsAnUnlicensedEngineAndEndsWithTheService()
        {
            string pcnc = "-tests-host";
            // Points at the build output folder, so IsHostInstalled is true and InitializeAsync
            // launches the host from there.
            var settings = new AuthenticationServiceSettings { IsLocal = true, HostDirectoryPath = TestHost.BinDirectory, Pcnc = pcnc };
            using (var service = new AuthenticationService(settings))
            {
                Assert.True(service.IsHostInstalled);
                await Within(service.InitializeAsync());

                var details = await Within(service.CheckAuthenticationHostAsync());
                Assert.True(details.IsConnected);
                // The host reports the version of the assembly holding Test as its DataVersion,
                // and a parseable version string as its HostVersion.
                Assert.Equal(typeof(Test).Assembly.GetName().Version, Version.Parse(details.DataVersion));
                Assert.True(Version.TryParse(details.HostVersion, out _));

                var licence = await Within(service.CheckLicenseAsync(new LicenseInfo()));
                Assert.NotEqual(LicenseStatus.Licensed, licence.Status);
                Assert.Null(licence.ExpirationDate);
                // The hardware id must be four groups of four upper-case hex digits joined by
                // hyphens.
                Assert.Matches("^[0-9A-F]{4}(-[0-9A-F]{4}){3}$", licence.HadrwareId);

                // A 200000-byte front image makes this request frame far larger than the small
                // payloads of the frames test.
                var request = new AuthenticationRequest
                {
                    Scan = new ScanResult { ScannedImages = new Dictionary<ImageType, byte[]> { [ImageType.ColorFront] = new byte[200000] } }
                };
                var response = await Within(service.ProcessAsync(request));
                // The response echoes the request's Id. An unlicensed engine still answers OK at
                // the operation level, reports ExpiredLicense as the authentication status and
                // returns no document.
                Assert.Equal(request.Id, response.Id);
                Assert.Equal(OperationStatus.Ok, response.OperationStatus);
                Assert.Equal(Status.ExpiredLicense, response.Result.AuthenticationStatus);
                Assert.Null(response.Document);
            }

            // Once the service is disposed, nothing listens on the pipe any more: a one-second
            // connect attempt times out, showing the host ended with the service.
            using (var probe = new NamedPipeClientStream(".", PipeNamePrefix + pcnc, PipeDirection.InOut))
            {
                Assert.Throws<TimeoutException>(() => probe.Connect(1000));
            }
        }

        [Fact]
        public async Task WithNoHostInstalledTheValidatorStaysDisabledAndSubmitAndWaitForInitReturn()
        {
            string saved = Environment.GetEnvironmentVariable(AuthenticationServiceSettings.HostDirectoryVariable);
            // The validator looks for the host in the folder this variable names, so an empty temp
            // folder makes it see no host.
            Environment.SetEnvironmentVariable(AuthenticationServiceSettings.HostDirectoryVariable, TestHost.NewTempDirectory());
            try
            {
                using (var validator = new SolvaRioValidator())
                {
                    Assert.False(validator.IsHostInstalled);
                    validator.Enable();
                    // WaitForInit and Submit block, so they run on the thread pool and go through
                    // Within, which turns a hang into a failure.
                    await Within(Task.Run(() => validator.WaitForInit()));
                    validator.AddRawImages(PageImages());

                    // Submit refuses the scan, the validator switches itself off, and SdkInfo says
                    // the host is not installed.
                    Assert.False(await Within(Task.Run(() => validator.Submit())));
                    Assert.False(validator.Enabled);
                    Assert.Contains("not installed", validator.SdkInfo);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable(AuthenticationServiceSettings.HostDirectoryVariable, saved);
            }
        }

        [Fact]
        public async Task APageReaderScanSubmittedThroughTheValidatorComesBackUnlicensedWithoutACard()
        {
            using (var validator = new SolvaRioValidator())
            {
                Assert.True(validator.IsHostInstalled);
                validator.Enable();
                // Enable connects to the host, then shows the WPF balloon "Authentication is
                // ready!" before it sets Enabled and reads the versions and the licence. Under Mono
                // that balloon throws, so the start-up ends there; the test leaves the validator
                // as Enable would have (enabled, start-up finished) and goes on with a scan.
                try
                {
                    validator.WaitForInit();
                }
                catch (AggregateException)
                {
                }

                // After the failed start-up a scan is refused, not thrown back.
                Assert.False(validator.Submit());
                // _enabled and _initTask are private fields. Setting them by name through
                // reflection leaves the validator as if Enable had finished, so Submit accepts the
                // next scan.
                SetField(validator, "_enabled", true);
                SetField(validator, "_initTask", Task.CompletedTask);

                // The scan is a page reader scan made of its reader type, the barcode text and the
                // two page images from PageImages.
                validator.SetReader(ReaderType.AT10k);
                validator.SetData(new ReaderScanResult(ReaderType.AT10k) { Pdf417 = "@ANSI 636000" });
                validator.AddRawImages(PageImages());
                Assert.True(validator.Submit());

                // The unlicensed engine returns no validation results, an empty status detail and
                // no OCR card.
                Assert.Empty(await Within(validator.GetResultsAsync()));
                Assert.Equal(EGeneralResult.NotFound, validator.Result);
                Assert.Equal(EGeneralResult.Unlicensed, validator.Result);
                Assert.Equal(string.Empty, validator.ValidationStatusDetails);
                Assert.Null(await Within(validator.GetOcrResultAsync()));
            }
        }

        [Fact]
        public async Task TestResultsMapToValidationResultsWithTheirParentConfidenceLimitsAndImages()
        {
            // uvGeneral is not passed in the results list and is reached only as uvFront's Parent,
            // so it does not appear among the tests; the count at the end is 2.
            var uvGeneral = new AuthenticationTestResult { Name = "UV General", Type = AuthenticationTestType.UVFluorescence, TestStatus = TestStatus.Failed, Order = 4 };
            var uvFront = new AuthenticationTestResult
            {
                Name = "UV Front", Description = "UV pattern", Response = "found", Type = AuthenticationTestType.UVFluorescence, TestStatus = TestStatus.Passed,
                Order = 5, Confidence = 90, Parent = uvGeneral,
                ImageData = new ImageAuthenticationData { ImageType = ImageType.UVFront, Frame = new ImageFrame(10, 10, 20, 10), ReferenceImage = new byte[] { 7 } }
            };
            var crossMatch = new AuthenticationTestResult
            {
                Name = "Cross Match", Type = AuthenticationTestType.DocumentCrossmatch, TestStatus = TestStatus.Unsupported,
                Limits = new Dictionary<ConfidenceType, int> { [ConfidenceType.Personal] = 70, [ConfidenceType.Document] = 90 },
                CrossMatches = new List<CrossMatch>
                {
                    Match("First Name", 75), Match("ID Number", 85), Match("Address", null)
                }
            };
            // Response starts with an empty ProcessedImages map; here it gets a 60×40 JPEG for the
            // UV front so the frame can be cut out of it.
            var response = Response(new[] { uvFront, crossMatch }, new DocumentModel());
            response.ProcessedInfo.ProcessedImages[ImageType.UVFront] = Jpeg(60, 40);
            // Orientation value 2 reaches the test's AdditionalData as a byte.
            response.ProcessedInfo.FrontDetails = new ImageDetails { Orientation = (Orientation)2 };
            // The result binary-serializes whole, its confidences included, as [Serializable] says.
            new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(Stream.Null, response.Result);

            // ValidationState takes the response as a task, as it would from the service, and
            // GetTests awaits it.
            var tests = await Within(new ValidationState(Task.FromResult(response)).GetTests());

            var uv = tests[0];
            // The test keeps the engine's Name, Description, Response and Order. It maps
            // UVFluorescence to "UV" and Passed to Passed, and is credited to
            // ValidationEngine.Readers.
            Assert.Equal(("UV Front", "UV pattern", "found", "UV", ValidationResultCode.Passed, ValidationEngine.Readers, 5), (uv.Name, uv.Description, uv.ResultInfo, uv.Type, uv.CodeResult, uv.ValidationSource, uv.OrdinalNo));
            // The parent is mapped too: its Failed status becomes ValidationResultCode.Failed.
            Assert.Equal(ValidationResultCode.Failed, uv.Parent.CodeResult);
            Assert.Equal(ImagesType.Uv, uv.ScanType);
            Assert.Equal((byte)2, uv.AdditionalData["Orientation"]);
            Assert.Equal(new Rectangle(10, 10, 20, 10), uv.ImageRectangle);
            // ScanImageCropped is the 20×10 region cut out of the processed 60×40 UV image by the
            // frame.
            using (var cropped = new Bitmap(new MemoryStream(uv.ScanImageCropped)))
            {
                Assert.Equal(new Size(20, 10), cropped.Size);
            }

            var match = tests[1];
            // Unsupported maps to Inconclusive, and DocumentCrossmatch maps to "OCR Crossmatch".
            Assert.Equal(("OCR Crossmatch", ValidationResultCode.Inconclusive), (match.Type, match.CodeResult));
            // The matches at confidence 75, 85 and none give codes 0, 1 and 2 in that order; a
            // match without a confidence gets 2.
            Assert.Equal(new int?[] { 0, 1, 2 }, match.CrossMatchResults.Select(x => x.CodeResult).ToArray());
            // Item2's source string "mrz" comes back upper-cased as Source2.
            Assert.Equal("MRZ", match.CrossMatchResults.First().Source2);
            Assert.Equal(2, tests.Count);
        }

        [Fact]
        public async Task DocumentDataWithoutACodeComparisonAddsTheCrossValidationWarning()
        {
            // The document has OCR values for type, number and endorsements, but no
            // AvailableSources.
            var document = new DocumentModel
            {
                DocumentTypes = new Dictionary<DataSource, string> { [DataSource.Ocr] = "DL" },
                Numbers = new Dictionary<DataSource, string> { [DataSource.Ocr] = "D1234567" },
                DocumentDetails = new Dictionary<DataSource, DocumentDetails> { [DataSource.Ocr] = new DocumentDetails { EndorsementsCode = "NONE" } }
            };
            var failedCompare = new AuthenticationTestResult { Name = "Id Compare", Type = AuthenticationTestType.IdCompare, TestStatus = TestStatus.Failed };

            // A failed IdCompare with document data present makes GetTests append a "Cross
            // Validation" warning. The warning has OrdinalNo 72 and type OtherValidation, lists
            // the OCR number as "Member ID", and carries the endorsements code under the
            // AdditionalData key shown.
            var warned = await Within(new ValidationState(Task.FromResult(Response(new[] { failedCompare }, document))).GetTests());
            var warning = warned.Last();
            Assert.Equal(("Cross Validation", ValidationResultCode.Warning, 72, "OtherValidation"), (warning.Name, warning.CodeResult, warning.OrdinalNo, warning.Type));
            Assert.Equal(("Member ID", "Ocr", "D1234567"), (warning.DocumentModelResults.Single().FieldName, warning.DocumentModelResults.Single().Source1, warning.DocumentModelResults.Single().Value1));
            Assert.Equal("NONE", warning.AdditionalData["Veridocs_CrossMatch_AddInfo"]);

            var passedCompare = new AuthenticationTestResult { Name = "Id Compare", Type = AuthenticationTestType.IdCompare, TestStatus = TestStatus.Passed };
            // When IdCompare passes, only the compare itself is returned and no warning is added.
            Assert.Single(await Within(new ValidationState(Task.FromResult(Response(new[] { passedCompare }, document))).GetTests()));
        }

        [Fact]
        public void TheOcrCardTakesEachFieldFromTheFirstSourceInPriorityOrder()
        {
            // Numbers exist for all three available sources and names for OCR and MRZ. The only
            // address is under Rfid, which is not among AvailableSources.
            var response = new AuthenticationResponse
            {
                Document = new DocumentModel
                {
                    AvailableSources = new HashSet<DataSource> { DataSource.Ocr, DataSource.MRZ, DataSource.PDF417 },
                    Numbers = new Dictionary<DataSource, string> { [DataSource.Ocr] = "O1", [DataSource.MRZ] = "M1", [DataSource.PDF417] = "P1" },
                    Names = new Dictionary<DataSource, Name> { [DataSource.Ocr] = new Name { LastName = "OCR" }, [DataSource.MRZ] = new Name { LastName = "ERIKSSON", NameSuffix = "JR", MiddleName = "MARIA" } },
                    DocumentTypes = new Dictionary<DataSource, string> { [DataSource.Ocr] = "DL" },
                    Addresses = new Dictionary<DataSource, Address> { [DataSource.Rfid] = new Address { City = "Nowhere" } }
                }
            };

            // The card parser reads response.PlainDocument; the first argument, "raw", is used as
            // the number when the document has none (see the last line).
            var card = new SolvaRioOcrResult("raw", response.PlainDocument, new Dictionary<ImagesType, byte[]> { [ImagesType.Normal] = new byte[] { 1 } }).Parse();

            // P1 wins over M1 and O1, so PDF417 ranks first for the number. The last name comes
            // from MRZ rather than OCR because PDF417 has none. MiddleName joins the MRZ middle
            // name and suffix with a space. DocType and DocTypeCode both take the OCR "DL".
            Assert.Equal(("P1", "ERIKSSON", "MARIA JR", "DL", "DL"), (card.Number, card.LastName, card.MiddleName, card.DocType, card.DocTypeCode));
            // The only address sits under Rfid, outside AvailableSources, and is not used.
            Assert.NotEqual("Nowhere", card.City);
            // With an empty document, the number falls back to the raw text.
            Assert.Equal("raw", new SolvaRioOcrResult("raw", new PlainDocumentModel(new DocumentModel()), new Dictionary<ImagesType, byte[]>()).Parse().Number);
        }

        [Fact]
        public void ReaderImagesStatusesAndTestTypesConvertToTheEnginesAndBack()
        {
            // Each reader image type maps to an engine image type. The IrBack entry is null and is
            // left out, so six of the seven come back, in the order given.
            var images = Converter.ConvertImages(new Dictionary<ImagesType, byte[]>
            {
                [ImagesType.Normal] = new byte[] { 1 }, [ImagesType.NormalBack] = new byte[] { 2 }, [ImagesType.Uv] = new byte[] { 3 },
                [ImagesType.UvBack] = new byte[] { 4 }, [ImagesType.Ir] = new byte[] { 5 }, [ImagesType.IrBack] = null, [ImagesType.Face] = new byte[] { 6 }
            });
            Assert.Equal(new[] { ImageType.ColorFront, ImageType.ColorBack, ImageType.UVFront, ImageType.UVBack, ImageType.IRFront, ImageType.Face }, images.Keys.ToArray());
            Assert.Equal(new byte[] { 1, 2, 3, 4, 5, 6 }, images.Values.Select(x => x[0]).ToArray());

            // Single image types also convert back. ImageType.Color has no reader counterpart and
            // throws ArgumentException.
            Assert.Equal(new[] { ImagesType.Normal, ImagesType.IrBack, ImagesType.MainBarcode, ImagesType.Barcode2D },
                new[] { ImageType.ColorFront, ImageType.IRBack, ImageType.PDF, ImageType.Raw2D }.Select(Converter.ConvertImageType).ToArray());
            Assert.Throws<ArgumentException>(() => Converter.ConvertImageType(ImageType.Color));

            // Engine statuses map to result codes, with Unsupported becoming Inconclusive and
            // Exception becoming Error. Warning has no mapping and throws.
            Assert.Equal(new[] { ValidationResultCode.Passed, ValidationResultCode.Failed, ValidationResultCode.NotAvailable, ValidationResultCode.Inconclusive, ValidationResultCode.Error },
                new[] { TestStatus.Passed, TestStatus.Failed, TestStatus.NotAvailable, TestStatus.Unsupported, TestStatus.Exception }.Select(Converter.ConvertStatus).ToArray());
            Assert.Throws<ArgumentException>(() => Converter.ConvertStatus(TestStatus.Warning));

            // Test types map to the type strings the validator uses.
            Assert.Equal(new[] { "UV", "IR", "Void", "OCR Crossmatch", "InvalidData", "TemplateMatch" },
                new[] { AuthenticationTestType.UVFluorescence, AuthenticationTestType.IRFluorescence, AuthenticationTestType.VoidPattern, AuthenticationTestType.DocumentCrossmatch, AuthenticationTestType.InvalidData, AuthenticationTestType.TemplateMatch }.Select(Converter.ConvertTestType).ToArray());
            // The validator's own TemplateMatch entry in Test.Tests carries the engine's enum
            // value as its Code and has a name containing "Template Match".
            Assert.Equal(AuthenticationTestType.TemplateMatch, (AuthenticationTestType)Test.Tests[TestConst.TemplateMatch].Code);
            Assert.Contains("Template Match", Test.Tests[TestConst.TemplateMatch].Name);
        }

        [Fact]
        public void TheRequestSentToTheHostNamesTheImagesByTheEnginesNames()
        {
            var scan = new ScanResult { ScannedImages = Converter.ConvertImages(new Dictionary<ImagesType, byte[]> { [ImagesType.NormalBack] = new byte[] { 1 }, [ImagesType.Uv] = new byte[] { 2 } }) };

            // The serializer writes ScannedImages as a JSON object keyed by the engine's image
            // type names, each image as a Base64 string, in the order of the converted map.
            Assert.Contains("\"ScannedImages\":{\"ColorBack\":\"AQ==\",\"UVFront\":\"Ag==\"}", Encoding.UTF8.GetString(ObjectSerializer.Serialize(scan)));
        }

        private static Dictionary<ImagesType, RawImage> PageImages()
        {
            // Two blank 60×40 JPEGs for front and back, enough for the validator to accept a page
            // scan.
            return new Dictionary<ImagesType, RawImage>
            {
                [ImagesType.Normal] = new RawImage(null) { ImageData = Jpeg(60, 40) },
                [ImagesType.NormalBack] = new RawImage(null) { ImageData = Jpeg(60, 40) }
            };
        }

        private static AuthenticationResponse Response(AuthenticationTestResult[] results, DocumentModel document)
        {
            // Builds a successful response carrying the given results and document, with a new
            // Guid as its Id and an empty processed-image map that a test may fill.
            var response = new AuthenticationResponse(Guid.NewGuid())
            {
                OperationStatus = OperationStatus.OK,
                Result = new AuthenticationResult { AuthenticationStatus = Status.Ok, Results = results.ToList() },
                ProcessedInfo = new ProcessedInfo { ProcessedImages = new Dictionary<ImageType, byte[]>() },
                Document = document
            };
            return response;
        }

        private static CrossMatch Match(string field, int? confidence)
        {
            // Each match compares a PDF417 value with an MRZ value; only the field name and the
            // confidence vary.
            return new CrossMatch
            {
                FieldName = field, Confidence = confidence,
                Item1 = new CrossMatchValue { DataSourceString = "pdf417", Value = "A" }, Item2 = new CrossMatchValue { DataSourceString = "mrz", Value = "B" }
            };
        }

        private static byte[] Jpeg(int width, int height)
        {
            // A blank bitmap saved as JPEG, which Bitmap can decode again when a test crops or
            // reads it.
            using (var bitmap = new Bitmap(width, height))
            using (var stream = new MemoryStream())
            {
                bitmap.Save(stream, ImageFormat.Jpeg);
                return stream.ToArray();
            }
        }

        private static void SetField(object target, string name, object value)
        {
            // GetField returns null for a missing name, so a renamed field makes this line throw
            // NullReferenceException.
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        /// <summary>
        /// A call that hangs fails the test instead of holding up the run.
        /// </summary>
        private static async Task<T> Within<T>(Task<T> task)
        {
            // The typed overload first runs the untyped race, then awaits the now-finished task
            // again to get its value.
            await Within((Task)task);
            return await task;
        }

        private static async Task Within(Task task)
        {
            // WhenAny returns whichever task finishes first; if the 30-second delay wins, the
            // assertion fails with the message. Awaiting the task afterwards rethrows its own
            // exception, so ThrowsAsync still sees the original exception type.
            Assert.True(await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(30))) == task, "the call did not return");
            await task;
        }

        private static byte[] Frame(byte[] payload)
        {
            // The length prefix is the payload size as a 4-byte int in the machine's byte order
            // (little-endian on x86 and x64); a 3-byte payload gives a 7-byte frame.
            return BitConverter.GetBytes(payload.Length).Concat(payload).ToArray();
        }

        private static async Task WriteAsync(Stream pipe, byte[] bytes)
        {
            await pipe.WriteAsync(bytes, 0, bytes.Length);
            // Flushing after each write sends the piece now, before any pause that follows.
            await pipe.FlushAsync();
        }

        private static byte[] Next(BlockingCollection<byte[]> received)
        {
            // Waits up to ten seconds for the next payload in arrival order and fails the test if
            // none comes.
            Assert.True(received.TryTake(out var payload, TimeSpan.FromSeconds(10)), "no frame arrived");
            return payload;
        }
    }
}
