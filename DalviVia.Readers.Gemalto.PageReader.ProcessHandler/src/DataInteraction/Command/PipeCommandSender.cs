/*
 * Turns command names and their arguments into text lines and writes them to the outgoing command
 * pipe, which a PipeServer owns and opens. Callers create the sender, wait on InitAsync until a
 * client connects, and then call Execute. While no client is connected, Execute logs a warning and
 * drops the command. Failures inside Execute are logged, not thrown.
 */
using System;
using DalviVia.WF.Logging;

namespace DalviVia.Readers.Gemalto.PageReader.ProcessHandler.DataInteraction.Command
{
    class PipeCommandSender
    {
        /// <summary>
        /// The command-direction pipe; the sender's Connected simply reports this server's state.
        /// </summary>
        private readonly PipeServer server;

        internal bool Connected => server.Connected;

        internal PipeCommandSender()
        {
            server = new PipeServer();
        }


        /// <summary>
        /// Completes once a client has connected and the writer exists; the task is null when the
        /// pipe could not be created, so callers use ?. before waiting.
        /// </summary>
        public System.Threading.Tasks.Task InitAsync()
        {
            return server.InitAsync();
        }

        public void Init()
        {
            server.InitAsync();
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// args[0] is the command name and args[1], when present, its payload; names not in the
        /// switch write nothing. An empty args array throws before the try block, so that error is
        /// not logged here.
        /// </summary>
        public void Execute(params string[] args)
        {
            string cmdName = args[0];
            try
            {
                if (!server.Connected)
                {
                    GlobalLogger.Instance.Warning($"GemaltoReaderServer: Disconnected: {cmdName}");
                    return;
                }
                // A missing payload becomes an empty string, so "ConnectReader" with no argument
                // writes "ConnectReader:".
                string data = args.Length > 1 ? args[1] : string.Empty;
                switch (cmdName)
                {
                    // ConnectReader, LedSignal and ScanResult go out as "Name:payload";
                    // DisconnectReader, ReleaseDocument and Exit go out as the bare name.
                    case "ConnectReader":
                        server.Write(cmdName + ":" + data);
                        break;
                    case "DisconnectReader":
                        server?.WriteLineAsync(cmdName);
                        break;
                    case "ReleaseDocument":
                        server?.Write(cmdName);
                        break;
                    case "LedSignal":
                        server?.Write(cmdName + ":" + data);
                        break;
                    case "ScanResult":
                        server?.Write(cmdName + ":" + data);
                        break;
                    case "Calibrate":
                        // The flag is only read when exactly three arguments are given; e.g.
                        // ("Calibrate", "CALIBRATION_NONE", "false") writes
                        // "Calibrate:CALIBRATION_NONE:False". Text other than true or false makes
                        // Convert.ToBoolean throw, which the catch logs.
                        bool shouldUpdate = ((args.Length == 3) && System.Convert.ToBoolean(args[2]));
                        server?.Write($"{cmdName}:{data}:{shouldUpdate}");
                        break;
                    // The write is only started, so Execute can return before the Exit line has
                    // reached the pipe.
                    case "Exit":
                        server?.WriteLineAsync(cmdName);
                        break;
                }
                
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e, "Command:" + cmdName);
            }
        }
    }
}
