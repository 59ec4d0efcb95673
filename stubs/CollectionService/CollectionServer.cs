// Stand-in for the collection web service that DalviVia.DocumentCollector (CloudService)
// uploads scan packages to; the real service is outside this program and cannot be had here.
// It listens on http://127.0.0.1:<port>/, takes the POST of api/UtilityLog, stores the package
// (the decoded fileBase64String bytes) and the request JSON under a new reference id, and answers
// {"referenceId":"<id>"}. A request it cannot take gets {"message":"..."}. It does not decrypt
// the packages: it has no private key.
using System;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CollectionService
{
    public static class CollectionServer
    {
        /// <summary>The path of the upload, as in the collector's default address.</summary>
        public const string UploadPath = "/api/UtilityLog";

        public const string PackageFileName = "package.bin";

        public const string RequestFileName = "request.json";

        private static readonly ManualResetEvent Stop = new ManualResetEvent(false);

        public static int Main(string[] args)
        {
            if (args.Length != 2 || !int.TryParse(args[0], out int port) || port <= 0 || port > 65535)
            {
                Console.Error.WriteLine("usage: CollectionService <port> <folder>");
                Console.Error.WriteLine("  listens on http://127.0.0.1:<port>/ and stores each package in <folder>/<reference id>/");
                return 2;
            }

            string folder = Path.GetFullPath(args[1]);
            Directory.CreateDirectory(folder);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            try
            {
                listener.Start();
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("CollectionService: cannot listen on port " + port + ": " + ex.Message);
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

            new Thread(() => Serve(listener, folder)) { IsBackground = true }.Start();
            Console.WriteLine("CollectionService ready on http://127.0.0.1:" + port + UploadPath + ", storing in " + folder);

            Stop.WaitOne();
            listener.Close();
            Console.WriteLine("CollectionService stopped");
            return 0;
        }

        private static void Serve(HttpListener listener, string folder)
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
                    Answer(context, folder);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine("CollectionService: " + ex.Message);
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

        private static void Answer(HttpListenerContext context, string folder)
        {
            var request = context.Request;
            if (request.Url.AbsolutePath.TrimEnd('/') != UploadPath)
            {
                Reply(context, 404, "message", "There is no " + request.Url.AbsolutePath + " here.");
                return;
            }

            if (request.HttpMethod != "POST")
            {
                Reply(context, 405, "message", "The upload is a POST.");
                return;
            }

            string authorization = request.Headers["Authorization"];
            if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.Ordinal))
            {
                Reply(context, 401, "message", "A bearer token is required.");
                return;
            }

            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding ?? Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            byte[] package;
            try
            {
                var json = JObject.Parse(body);
                string base64 = (string)json["fileBase64String"];
                if (string.IsNullOrEmpty(base64))
                {
                    Reply(context, 400, "message", "The request has no fileBase64String.");
                    return;
                }

                package = Convert.FromBase64String(base64);
            }
            catch (Exception ex) when (ex is JsonException || ex is FormatException || ex is InvalidCastException || ex is ArgumentException)
            {
                Reply(context, 400, "message", "The request is not a package upload: " + ex.Message);
                return;
            }

            string referenceId = Guid.NewGuid().ToString("N");
            string packageFolder = Path.Combine(folder, referenceId);
            Directory.CreateDirectory(packageFolder);
            File.WriteAllBytes(Path.Combine(packageFolder, PackageFileName), package);
            File.WriteAllText(Path.Combine(packageFolder, RequestFileName), body, new UTF8Encoding(false));
            Console.WriteLine("CollectionService stored " + referenceId + " (" + package.Length + " bytes)");

            Reply(context, 200, "referenceId", referenceId);
        }

        private static void Reply(HttpListenerContext context, int status, string key, string value)
        {
            var sb = new StringBuilder();
            using (var writer = new JsonTextWriter(new StringWriter(sb)))
            {
                writer.WriteStartObject();
                writer.WritePropertyName(key);
                writer.WriteValue(value);
                writer.WriteEndObject();
            }

            byte[] bytes = Encoding.UTF8.GetBytes(sb.ToString());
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
