// Stand-in for the E-Seek M280 device hub: the helper program that works the M280's two devices
// (the magnetic-stripe reader's and the barcode scanner's image sides) for the main program. The
// device cannot be had here. This program connects to the program's pipe "solvario - wf - pipe",
// reads its client messages and answers with server messages; each device path it is given names
// an image file, which is what that device captures:
//   Refresh "path1;path2"          the device paths (sent by the handler when the hub connects)
//   Version                        logged
//   ALLOW_/START_CAPTURE_IMAGE_MSR      CaptureImage, Base64 of the file at path1
//   ALLOW_/START_CAPTURE_IMAGE_BARCODE  CaptureImage, Base64 of the file at path2
//   END_PROCESS                    the hub ends
// When the file at a device path appears or changes (a document put on the device), the hub sends
// RefreshReader1 or RefreshReader2, asking the program to free that serial reader before it
// allows the capture. The hub ends when the pipe closes. Log: M280Hub.log in the temp folder.
using System;
using System.IO;
using System.IO.Pipes;
using System.Text;
using System.Threading;
using DalviVia.Services;
using SELVARIA.Shared.Eseek280;

namespace M280Hub
{
    internal static class Program
    {
        private static readonly object Sync = new object();
        private static readonly string[] Paths = { string.Empty, string.Empty };
        private static readonly string[] Stamps = { null, null };
        private static StreamWriter _writer;

        /// <summary>
        /// Connects within ten seconds (exit code 1 otherwise) and serves until END_PROCESS (exit
        /// code 0) or the end of the pipe (exit code 0).
        /// </summary>
        private static int Main(string[] args)
        {
            using (var pipe = new NamedPipeClientStream(".", InterprocessCommunicationService.PipeName, PipeDirection.InOut, PipeOptions.Asynchronous))
            {
                try
                {
                    pipe.Connect(10000);
                }
                catch (Exception e)
                {
                    Log("cannot connect: " + e.Message);
                    return 1;
                }
                Log("connected");
                var encoding = new UTF8Encoding(false);
                var reader = new StreamReader(pipe, encoding);
                _writer = new StreamWriter(pipe, encoding) { AutoFlush = true, NewLine = "\n" };

                var watcher = new Thread(WatchDevices) { IsBackground = true };
                watcher.Start();

                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    ClientMessage message;
                    try
                    {
                        message = MessageSerializer.Deserialize<ClientMessage>(line);
                    }
                    catch (Exception e)
                    {
                        Log("not a message: " + e.Message);
                        continue;
                    }
                    if (message == null)
                    {
                        continue;
                    }
                    Log("received " + message.Command + " [" + message.Argument + "]");
                    if (!Handle(message))
                    {
                        return 0;
                    }
                }
                Log("the pipe has closed");
                return 0;
            }
        }

        /// <summary>
        /// Acts on one client message; false ends the hub.
        /// </summary>
        private static bool Handle(ClientMessage message)
        {
            switch (message.Command)
            {
                case ClientEseekCommands.Refresh:
                    SetPaths(message.Argument);
                    break;
                case ClientEseekCommands.Version:
                    Log("version " + typeof(Program).Assembly.GetName().Version);
                    break;
                case ClientEseekCommands.END_PROCESS:
                    Log("end");
                    return false;
                case ClientEseekCommands.ALLOW_CAPTURE_IMAGE_MSR:
                case ClientEseekCommands.START_CAPTURE_IMAGE_MSR:
                    Capture(0);
                    break;
                case ClientEseekCommands.ALLOW_CAPTURE_IMAGE_BARCODE:
                case ClientEseekCommands.START_CAPTURE_IMAGE_BARCODE:
                    Capture(1);
                    break;
            }
            return true;
        }

        /// <summary>
        /// Takes "path1;path2"; what lies at a path now is not news, only later changes are.
        /// </summary>
        private static void SetPaths(string argument)
        {
            string[] parts = (argument ?? string.Empty).Split(';');
            lock (Sync)
            {
                for (int i = 0; i < 2; i++)
                {
                    Paths[i] = i < parts.Length ? parts[i].Trim() : string.Empty;
                    Stamps[i] = Stamp(Paths[i]);
                }
            }
        }

        /// <summary>
        /// Sends the device's image file as CaptureImage; a device without a file sends nothing.
        /// </summary>
        private static void Capture(int device)
        {
            string path;
            lock (Sync)
            {
                path = Paths[device];
            }
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                Log("device " + (device + 1) + ": nothing to capture at [" + path + "]");
                return;
            }
            byte[] image = File.ReadAllBytes(path);
            Send(new ServerMessage { Command = ServerEseekCommands.CaptureImage, Argument = Convert.ToBase64String(image) });
            Log("device " + (device + 1) + ": captured " + path + " (" + image.Length + " bytes)");
        }

        /// <summary>
        /// Every quarter second: a device whose file has appeared or changed asks for its reader.
        /// </summary>
        private static void WatchDevices()
        {
            while (true)
            {
                Thread.Sleep(250);
                for (int i = 0; i < 2; i++)
                {
                    bool changed = false;
                    lock (Sync)
                    {
                        string stamp = Stamp(Paths[i]);
                        if (stamp != null && stamp != Stamps[i])
                        {
                            changed = true;
                        }
                        Stamps[i] = stamp;
                    }
                    if (changed)
                    {
                        Log("device " + (i + 1) + ": a document is on the device");
                        Send(new ServerMessage { Command = i == 0 ? ServerEseekCommands.RefreshReader1 : ServerEseekCommands.RefreshReader2, Argument = string.Empty });
                    }
                }
            }
        }

        private static string Stamp(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path))
            {
                return null;
            }
            var info = new FileInfo(path);
            return info.Length + "@" + info.LastWriteTimeUtc.Ticks;
        }

        private static void Send(ServerMessage message)
        {
            lock (Sync)
            {
                try
                {
                    _writer.WriteLine(MessageSerializer.Serialize(message));
                }
                catch (Exception e)
                {
                    Log("cannot send " + message.Command + ": " + e.Message);
                }
            }
        }

        private static void Log(string text)
        {
            try
            {
                File.AppendAllText(Path.Combine(Path.GetTempPath(), "M280Hub.log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + System.Diagnostics.Process.GetCurrentProcess().Id + "] " + text + Environment.NewLine);
            }
            catch (Exception)
            {
            }
        }
    }
}
