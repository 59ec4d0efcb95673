/*
 * Runs the screening client against a local ScreeningService.exe process that ScreeningStandIn
 * starts on a free loopback port with offenders.json and a fixed token. Each test opens that
 * process first and then PointSettings, so the shared AssemblySettings and AssemblyUtilsSettings
 * values are put back before the process is stopped. The tests check a listed and an unlisted
 * person, a bad token, listing and saving the customer's services, and services that cannot check.
 * The last test instead answers every request from an in-test HttpListener with one fixed status
 * per URL, to pin down the client's error messages, and makes the internet check fail to get the
 * network message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using DalviVia.Screening;
using DalviVia.Screening.WebClient;
using DalviVia.Screening.WebClient.Interaction;
using DalviVia.Utils;
using DalviVia.Validation.Common;
using SELVARIA.Shared;
using Xunit;

namespace WizzForms.Tests.Screening
{
    /// <summary>
    /// The screening (DalviVia.Screening over the web client, DalviVia.Screening.WebClient) against the stand-in screening
    /// service (stubs/ScreeningService) on 127.0.0.1, which searches tests/Screening/offenders.json;
    /// the settings point the client there in memory only.
    /// </summary>
    public class ScreeningTests
    {
        /// <summary>
        /// The client joins the two sentences of each message with Environment.NewLine, so the
        /// expected texts are built with the same separator on every platform.
        /// </summary>
        private static readonly string NewLine = Environment.NewLine;

        [Fact]
        public async Task AListedPersonFailsWithTheOffenseAndAnUnlistedOnePasses()
        {
            // The usings dispose in reverse order, so PointSettings restores the settings before
            // ScreeningStandIn closes the process.
            using (var service = new ScreeningStandIn())
            using (service.PointSettings("sex-offenders"))
            {
                var screening = new ScreeningService();
                // Card gives the name in capitals; the third test uses mixed case ("Dana",
                // "Whitlock") and still finds its record.
                screening.CheckPerson(ScreeningStandIn.Card("VICTOR", "CRANE", new DateTime(1968, 12, 4)));
                var found = Assert.Single(await screening.GetResultsAsync());

                Assert.Equal(EGeneralResult.Failure, screening.Result);
                Assert.Equal(("Sex Offenders", ValidationResultCode.Failed, ValidationEngine.Screening), (found.Name, found.CodeResult, found.ValidationSource));
                // The record lists two birth dates, and the card's 1968-12-04 is the second one;
                // 1970-01-01 below matches neither and so passes.
                Assert.Equal("Victor Alan Crane, born 1968-04-12, 1968-12-04, Springfield, IL: Indecent exposure (720-5/11-30, convicted 2003-09-17)", found.ResultInfo);

                // The same ScreeningService is reused: the second CheckPerson leaves exactly one
                // result, so earlier results do not pile up, and Result follows the latest check.
                screening.CheckPerson(ScreeningStandIn.Card("VICTOR", "CRANE", new DateTime(1970, 1, 1)));
                var clean = Assert.Single(await screening.GetResultsAsync());

                Assert.Equal(EGeneralResult.Passed, screening.Result);
                Assert.Equal((ValidationResultCode.Passed, "No records found."), (clean.CodeResult, clean.ResultInfo));
            }
        }

        [Fact]
        public async Task AnUnknownTokenGivesTheClientsUnauthorizedMessageAsAWarning()
        {
            using (var service = new ScreeningStandIn())
            using (service.PointSettings("sex-offenders"))
            {
                // The token is changed after PointSettings has saved the old value, so disposing
                // it also restores the token and the random one does not reach later tests.
                AssemblySettings.Default.OffendersCheckToken = Guid.NewGuid().ToString();
                var screening = new ScreeningService();
                screening.CheckPerson(ScreeningStandIn.Card("VICTOR", "CRANE", new DateTime(1968, 12, 4)));
                var error = Assert.Single(await screening.GetResultsAsync());

                // A request the service rejects gives a result coded Error, and an Error alone
                // makes the overall result Warnings, not Failure.
                Assert.Equal(EGeneralResult.Warnings, screening.Result);
                Assert.Equal(ValidationResultCode.Error, error.CodeResult);
                Assert.Equal("Request failed authorization on the service." + NewLine + "Please check your authorization token.", error.ResultInfo);
            }
        }

        [Fact]
        public async Task TheServicesAreListedChosenAndSavedAndTheChosenOnesCheck()
        {
            using (var service = new ScreeningStandIn())
            using (service.PointSettings("wanted"))
            {
                // The client is built by hand with the token and URL, without going through
                // AssemblySettings, so these calls depend only on the running process.
                var client = new ScreeningClient { Token = ScreeningStandIn.Token, BaseUrl = service.Url };
                var rows = client.GetCustomerServices().Select(x => new AvailableCustomerServices(x)).ToList();
                // TextInfo is the friendly name followed by the status in brackets; IsAvailable is
                // false only for the watch list, so an inactive service may still be offered.
                Assert.Equal(new[] { "Sex Offenders (Active)", "Wanted Persons (Inactive)", "Watch List (Inactive)" }, rows.Select(x => x.TextInfo));
                Assert.Equal(new[] { true, true, false }, rows.Select(x => x.IsAvailable));

                // Leaves out the watch list, the one row that is not available, and maps each
                // remaining row back into the Service shape that SetCustomerServices takes.
                var chosen = rows.Where(x => x.Id != "watch-list").Select(x => new Service { Id = x.Id, Name = x.FriendlyName, Description = x.Description }).ToList();
                var saved = client.SetCustomerServices(chosen);
                Assert.Equal(HttpStatusCode.OK, saved.StatusCode);
                Assert.Equal(new[] { "sex-offenders", "wanted" }, saved.Services.Select(x => x.Id));
                // After saving, both chosen services report Active on a new listing, so the save
                // reached the service and was not just echoed back.
                Assert.All(client.GetCustomerServices().Take(2), x => Assert.Equal("Active", x.Status));

                // Services is part of the tuple that PointSettings saves, so this value is also
                // put back when the using ends.
                AssemblySettings.Default.Services = string.Join(",", saved.Services.Select(x => x.Id));
                var screening = new ScreeningService();
                screening.CheckPerson(ScreeningStandIn.Card("Dana", "Whitlock", new DateTime(1985, 11, 2)));
                var results = await screening.GetResultsAsync();
                // The results follow the order of Services: "sex-offenders" passes and "wanted"
                // finds Dana Whitlock.
                Assert.Equal(new[] { ValidationResultCode.Passed, ValidationResultCode.Failed }, results.Select(x => x.CodeResult).ToArray());
                Assert.Contains("Failure to appear", results[1].ResultInfo);
            }
        }

        [Fact]
        public async Task AServiceThatCannotCheckMakesAWarningAndAFoundPersonStillFails()
        {
            using (var service = new ScreeningStandIn())
            using (service.PointSettings("wanted,sex-offenders,no-such"))
            {
                var screening = new ScreeningService();
                // No birth date: a person who is not listed still passes every service that can
                // check.
                screening.CheckPerson(ScreeningStandIn.Card("Jo", "Nobody", null));
                var results = await screening.GetResultsAsync();
                // The results follow the order in the Services list: "wanted" (inactive for this
                // customer), "sex-offenders", then "no-such". So an unknown id and an inactive
                // service each give one Error row and do not stop the other checks.
                Assert.Equal(new[] { ValidationResultCode.Error, ValidationResultCode.Passed, ValidationResultCode.Error }, results.Select(x => x.CodeResult).ToArray());
                Assert.Equal("The service Wanted Persons is not active for this customer.", results[0].ResultInfo);
                Assert.Equal(EGeneralResult.Warnings, screening.Result);

                // With no birth date, Victor Crane is still found by name. A found person beats
                // the two Error rows, so the overall result goes from Warnings to Failure.
                screening.CheckPerson(ScreeningStandIn.Card("Victor", "Crane", null));
                await screening.GetResultsAsync();
                Assert.Equal(EGeneralResult.Failure, screening.Result);
            }
        }

        [Fact]
        public void EachFailedStatusGivesItsMessageAndNoNetworkGivesTheNetworkMessage()
        {
            // The keys are the statuses the server returns. 200 with an empty body cannot be read;
            // 404 and 503 share one message. 418 takes the internal-error message plus its reason
            // phrase.
            var expected = new Dictionary<int, string>
            {
                [200] = "Can not process the result of the request from the service." + NewLine + "Please try again later or contact support.",
                [400] = "The service can not process the request." + NewLine + "Please try again later or contact support.",
                [404] = "Service temporarily unavailable." + NewLine + "Please try again later.",
                [503] = "Service temporarily unavailable." + NewLine + "Please try again later.",
                [500] = "The Service cannot return the result because of an internal error." + NewLine + "Please try again later or contact support.",
                [418] = "The Service cannot return the result because of an internal error." + NewLine + "Please try again later or contact support." + NewLine + "Additional info: Teapot"
            };
            // The port comes from FreePort and is bound here by HttpListener. The same number also
            // serves as the internet check address until the offline case.
            int port = ScreeningStandIn.FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            // Answers /<status>/api/Check with that status (reason "Teapot" for 418) and no body.
            var server = Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        context.Response.StatusCode = int.Parse(context.Request.Url.Segments[1].Trim('/'));
                        context.Response.StatusDescription = context.Response.StatusCode == 418 ? "Teapot" : context.Response.StatusDescription;
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                        // Closing the listener in the finally block makes GetContext throw, and
                        // this return ends the serving task.
                        return;
                    }
                }
            });
            string before = AssemblyUtilsSettings.Default.InternetCheckAddress;
            try
            {
                // The internet check is pointed at the live listener, so each status reaches the
                // client as a service answer and not as a lost connection.
                AssemblyUtilsSettings.Default.InternetCheckAddress = "127.0.0.1:" + port;
                foreach (var pair in expected)
                {
                    var client = new ScreeningClient { Token = ScreeningStandIn.Token, BaseUrl = "http://127.0.0.1:" + port + "/" + pair.Key + "/" };
                    Assert.Equal(pair.Value, Assert.Throws<ScreeningException>(() => client.CheckPerson(new CheckRequest())).Message);
                }

                // Nothing listens on a freshly freed port, so the internet check fails. The client
                // then reports a network issue even though the /500/ URL would answer.
                AssemblyUtilsSettings.Default.InternetCheckAddress = "127.0.0.1:" + ScreeningStandIn.FreePort();
                var offline = new ScreeningClient { Token = ScreeningStandIn.Token, BaseUrl = "http://127.0.0.1:" + port + "/500/" };
                Assert.Equal("Network issue. Please check your Internet connection and try again.", Assert.Throws<ScreeningException>(() => offline.GetCustomerServices()).Message);
            }
            finally
            {
                // Restores the global address, then closes the listener so the serving loop ends.
                // It waits at most five seconds for that loop.
                AssemblyUtilsSettings.Default.InternetCheckAddress = before;
                listener.Close();
                server.Wait(5000);
            }
        }
    }

    /// <summary>
    /// The stand-in screening service on a free port with tests/Screening/offenders.json; it stops
    /// when its standard input closes.
    /// </summary>
    internal sealed class ScreeningStandIn : IDisposable
    {
        /// <summary>
        /// The process receives this token as an argument, and the clients send it back. Any other
        /// value, as in the second test, fails authorization.
        /// </summary>
        public const string Token = "3f2504e0-4f89-11d3-9a0c-0305e82c3301";

        /// <summary>
        /// Resolves to tests/Screening/offenders.json from the folder above the test binaries.
        /// </summary>
        private static readonly string DataFile = Path.Combine(TestHost.BinDirectory, "..", "tests", "Screening", "offenders.json");

        private readonly Process _process;

        /// <summary>
        /// Starts ScreeningService.exe with the port, the data file and the token, then waits for
        /// its first output line before any test uses Url or Address.
        /// </summary>
        public ScreeningStandIn()
        {
            int port = FreePort();
            Url = "http://127.0.0.1:" + port + "/";
            Address = "127.0.0.1:" + port;
            string exe = Path.Combine(TestHost.BinDirectory, "ScreeningService.exe");
            // A Mono.Runtime type exists only under Mono, where the exe is started through "mono"
            // with its quoted path as the first argument.
            bool mono = Type.GetType("Mono.Runtime") != null;
            _process = Process.Start(new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + port + " \"" + DataFile + "\" " + Token)
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = TestHost.BinDirectory
            });
            // ReadLine blocks until the process prints a line, and returns null if the process
            // ends first. Both null and any line that does not announce readiness count as a
            // failed start.
            string line = _process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("ScreeningService ready"))
            {
                // Dispose closes the process before the exception leaves the constructor, since no
                // caller gets an object to dispose.
                Dispose();
                throw new InvalidOperationException("The stand-in screening service did not start: " + line);
            }
        }

        public string Url { get; }

        public string Address { get; }

        /// <summary>
        /// A card as the parser gives it, with the name and birth date to screen.
        /// </summary>
        public static Card Card(string firstName, string lastName, DateTime? birthdate)
        {
            // IsValid is set to true, and Springfield, IL is filled in, so the card looks like one
            // the parser accepted and screening takes it as given.
            return new Card { FirstName = firstName, LastName = lastName, Birthdate = birthdate, IsValid = true, City = "Springfield", JurisdictionCodeAbbr = "IL" };
        }

        /// <summary>
        /// Binding port 0 lets the system choose a free loopback port. The listener is stopped at
        /// once, so the number is free for the process or listener that binds it next.
        /// </summary>
        public static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Points the screening settings (services, token, address) and the internet check at this
        /// service, in memory, until disposed.
        /// </summary>
        public IDisposable PointSettings(string services)
        {
            var screening = AssemblySettings.Default;
            var utils = AssemblyUtilsSettings.Default;
            // Saves the four values as one tuple, so the Restore action can write all of them back
            // together.
            var before = (screening.Services, screening.OffendersCheckToken, screening.ScreeningServiceUrl, utils.InternetCheckAddress);
            screening.Services = services;
            screening.OffendersCheckToken = Token;
            screening.ScreeningServiceUrl = Url;
            utils.InternetCheckAddress = Address;
            // The returned object is the only way to undo the change, so callers keep it in a
            // using.
            return new Restore(() =>
            {
                (screening.Services, screening.OffendersCheckToken, screening.ScreeningServiceUrl, utils.InternetCheckAddress) = before;
            });
        }

        /// <summary>
        /// Closing standard input tells the process to stop. If it has not exited after ten seconds
        /// it is killed, so a hung process cannot block the tests.
        /// </summary>
        public void Dispose()
        {
            _process.StandardInput.Close();
            if (!_process.WaitForExit(10000))
            {
                _process.Kill();
            }

            _process.Dispose();
        }

        /// <summary>
        /// Runs the given action once for each Dispose call; PointSettings uses it to write the
        /// saved settings back.
        /// </summary>
        private sealed class Restore : IDisposable
        {
            private readonly Action _restore;

            public Restore(Action restore)
            {
                _restore = restore;
            }

            public void Dispose()
            {
                _restore();
            }
        }
    }
}
