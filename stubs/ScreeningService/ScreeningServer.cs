// Stand-in for the ID screening web service that DalviVia.Screening.WebClient (its
// ScreeningClient) calls; the real service is outside this program and cannot be had here.
// It listens on http://127.0.0.1:<port>/ and serves the client's routes:
//   GET  api/Customer/Services   the services of the data file, with the customer's status
//   POST api/Customer/Services   makes the posted services the customer's active ones
//   POST api/Check               searches the offenders of each requested, active service
// Every request must carry "Authorization: Guid <token>" with the token given at start (else
// 401) and "api-version: 1.0" (else 400). The data file is JSON:
//   { "services":  [ { "id", "friendlyName", "description", "status", "isAvailable" } ],
//     "offenders": [ { "service": "<service id>", <a profile as the client reads it:
//                      firstName, middleName, lastName, dateOfBirths, street1, city, state,
//                      zipCode, offenses: [ { title, code, ... } ] ...> } ] }
// A check finds the offenders of a service whose first and last names equal the request's
// (case aside) and, when both give one, whose date of birth (one of "dateOfBirths", separated
// by commas) equals the request's. Service changes are kept in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ScreeningService
{
    public static class ScreeningServer
    {
        public const string ApiVersion = "1.0";

        private static readonly ManualResetEvent Stop = new ManualResetEvent(false);
        private static readonly object Sync = new object();

        private static JArray _services;
        private static JArray _offenders;
        private static Guid _token;

        public static int Main(string[] args)
        {
            if (args.Length != 3 || !int.TryParse(args[0], out int port) || port <= 0 || port > 65535 || !Guid.TryParse(args[2], out _token))
            {
                Console.Error.WriteLine("usage: ScreeningService <port> <offenders-file> <token>");
                Console.Error.WriteLine("  listens on http://127.0.0.1:<port>/; <token> is the customer's GUID");
                return 2;
            }

            try
            {
                var data = JObject.Parse(File.ReadAllText(args[1]));
                _services = data["services"] as JArray ?? new JArray();
                _offenders = data["offenders"] as JArray ?? new JArray();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ScreeningService: cannot read " + args[1] + ": " + ex.Message);
                return 1;
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            try
            {
                listener.Start();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("ScreeningService: cannot listen on port " + port + ": " + ex.Message);
                return 1;
            }

            Console.CancelKeyPress += (sender, e) =>
            {
                e.Cancel = true;
                Stop.Set();
            };
            if (StandardInputIsPipe())
            {
                // The program that started it closed its end: stop with it.
                new Thread(() =>
                {
                    try
                    {
                        while (Console.In.ReadLine() != null)
                        {
                        }
                    }
                    catch (Exception)
                    {
                    }

                    Stop.Set();
                }) { IsBackground = true }.Start();
            }

            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            Console.WriteLine("ScreeningService ready on http://127.0.0.1:" + port + "/ with " + _services.Count + " services and " + _offenders.Count + " offenders");

            Stop.WaitOne();
            listener.Close();
            Console.WriteLine("ScreeningService stopped");
            return 0;
        }

        private static void Serve(HttpListener listener)
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    // The listener was closed.
                    Stop.Set();
                    return;
                }

                try
                {
                    Answer(context);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("ScreeningService: " + ex.Message);
                    try
                    {
                        context.Response.Abort();
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        private static void Answer(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/');
            bool services = string.Equals(path, "/api/Customer/Services", StringComparison.OrdinalIgnoreCase);
            bool check = string.Equals(path, "/api/Check", StringComparison.OrdinalIgnoreCase);
            if (!services && !check)
            {
                Reply(context, 404, Message("There is no " + request.Url.AbsolutePath + " here."));
                return;
            }

            if (!Authorized(request.Headers["Authorization"]))
            {
                Reply(context, 401, Message("The customer token is missing or unknown."));
                return;
            }

            if (request.Headers["api-version"] != ApiVersion)
            {
                Reply(context, 400, Message("Only API version " + ApiVersion + " is served."));
                return;
            }

            JToken body = null;
            if (request.HttpMethod == "POST")
            {
                try
                {
                    using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
                    {
                        body = JToken.Parse(reader.ReadToEnd());
                    }
                }
                catch (JsonException ex)
                {
                    Reply(context, 400, Message("The body is not JSON: " + ex.Message));
                    return;
                }
            }

            lock (Sync)
            {
                if (services && request.HttpMethod == "GET")
                {
                    Reply(context, 200, _services);
                }
                else if (services && request.HttpMethod == "POST")
                {
                    SetServices(context, body as JArray);
                }
                else if (check && request.HttpMethod == "POST" && body is JObject person)
                {
                    Reply(context, 200, Check(person));
                }
                else
                {
                    Reply(context, request.HttpMethod == "POST" ? 400 : 405, Message(request.HttpMethod + " " + path + " is not served this way."));
                }
            }
        }

        private static bool Authorized(string authorization)
        {
            const string scheme = "Guid ";
            return authorization != null
                && authorization.StartsWith(scheme, StringComparison.OrdinalIgnoreCase)
                && Guid.TryParse(authorization.Substring(scheme.Length).Trim(), out Guid token)
                && token == _token;
        }

        /// <summary>
        /// The posted services become the active ones, all others inactive; an unknown or
        /// unavailable id refuses the whole list.
        /// </summary>
        private static void SetServices(HttpListenerContext context, JArray posted)
        {
            if (posted == null)
            {
                Reply(context, 400, Message("The body must be a list of services."));
                return;
            }

            var ids = posted.Select(x => (string)x["id"]).ToList();
            var refused = ids.Where(id => Service(id) == null || (bool?)Service(id)["isAvailable"] == false).ToList();
            if (refused.Count > 0)
            {
                Reply(context, 400, Message("These services cannot be set: " + string.Join(", ", refused)));
                return;
            }

            foreach (JObject service in _services)
            {
                service["status"] = ids.Contains((string)service["id"]) ? "Active" : "Inactive";
            }

            var set = new JArray(ids.Select(id => new JObject
            {
                ["id"] = id,
                ["friendlyName"] = Service(id)["friendlyName"],
                ["description"] = Service(id)["description"]
            }));
            Reply(context, 200, new JObject
            {
                ["statusCode"] = 200,
                ["message"] = set.Count + " service(s) set.",
                ["services"] = set
            });
        }

        /// <summary>
        /// One answer per requested service: its matching offenders, or why it could not check.
        /// </summary>
        private static JArray Check(JObject person)
        {
            string firstName = Text(person["firstName"]), lastName = Text(person["lastName"]), birth = Text(person["dateOfBirth"]);
            var answers = new JArray();
            foreach (string id in (person["services"] as JArray ?? new JArray()).Select(x => (string)x))
            {
                var service = Service(id);
                var answer = new JObject { ["serviceId"] = id };
                answers.Add(answer);
                if (service == null)
                {
                    answer["success"] = false;
                    answer["error"] = "There is no service " + id + ".";
                    continue;
                }

                answer["serviceName"] = service["friendlyName"];
                answer["serviceDescription"] = service["description"];
                if ((string)service["status"] != "Active")
                {
                    answer["success"] = false;
                    answer["error"] = "The service " + service["friendlyName"] + " is not active for this customer.";
                    continue;
                }

                if (lastName == null || firstName == null)
                {
                    answer["success"] = false;
                    answer["error"] = "A first and a last name are needed.";
                    continue;
                }

                var profiles = _offenders.OfType<JObject>()
                    .Where(x => (string)x["service"] == id
                        && Same(Text(x["firstName"]), firstName)
                        && Same(Text(x["lastName"]), lastName)
                        && (birth == null || Text(x["dateOfBirths"]) == null
                            || Text(x["dateOfBirths"]).Split(',').Any(d => d.Trim() == birth)))
                    .Select(x =>
                    {
                        var profile = (JObject)x.DeepClone();
                        profile.Remove("service");
                        profile["source"] = service["friendlyName"];
                        return profile;
                    });
                answer["success"] = true;
                answer["profiles"] = new JArray(profiles);
            }

            return answers;
        }

        private static JObject Service(string id)
        {
            return _services.OfType<JObject>().FirstOrDefault(x => (string)x["id"] == id);
        }

        private static string Text(JToken token)
        {
            string text = token?.Type == JTokenType.Null ? null : (string)token;
            return string.IsNullOrWhiteSpace(text) ? null : text.Trim();
        }

        private static bool Same(string a, string b)
        {
            return a != null && string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        private static JObject Message(string text)
        {
            return new JObject { ["message"] = text };
        }

        private static void Reply(HttpListenerContext context, int status, JToken json)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(json.ToString(Formatting.None));
            var response = context.Response;
            response.StatusCode = status;
            response.ContentType = "application/json; charset=utf-8";
            response.ContentLength64 = bytes.Length;
            response.OutputStream.Write(bytes, 0, bytes.Length);
            response.OutputStream.Close();
        }

        /// <summary>
        /// Whether standard input is a pipe, whose closing means the starter has gone. Input from
        /// a terminal (stopped with Ctrl+C), from /dev/null or from a file is not watched, so the
        /// service also runs in the background of a shell.
        /// </summary>
        private static bool StandardInputIsPipe()
        {
            if (!Console.IsInputRedirected)
            {
                return false;
            }

            try
            {
                var target = new byte[256];
                int length = readlink("/proc/self/fd/0", target, target.Length);
                if (length > 0)
                {
                    return Encoding.UTF8.GetString(target, 0, length).StartsWith("pipe:", StringComparison.Ordinal);
                }
            }
            catch (Exception)
            {
                // Not Linux: a redirected input is taken to be a pipe.
            }

            return true;
        }

        [DllImport("libc", SetLastError = true)]
        private static extern int readlink(string path, byte[] buffer, int size);
    }
}
