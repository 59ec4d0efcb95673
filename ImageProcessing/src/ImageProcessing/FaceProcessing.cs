/*
 * Runs an external face detector executable as a child process, writes one or two images to its
 * standard input and reads a cropped face back through a named pipe. A caller constructs it with
 * the command-line arguments, calls Init to set up the start info and handlers, then Start, then
 * reads FaceImg; Dispose stops and releases the process. Start launches the process, writes the
 * images, opens the pipe server task and waits for the process to exit within a clamped timeout,
 * cancelling the pipe wait through the shared token source if it has not finished. Any error
 * output switches the shared setting away from FaceDetector3.exe.
 */
using DalviVia.Utils;
using DalviVia.WF.Logging;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Threading.Tasks;

namespace ImageProcessing
{
    class FaceProcessing : IDisposable
    {
        private static AssemblyUtilsSettings _cfgutils = AssemblyUtilsSettings.Default;
        readonly Process process;
        readonly string procName;
        readonly ProcessStartInfo procInfo;
        readonly String args;
        readonly CancellationTokenSource cancelSource;
        /// <summary>
        /// Set just before launching, so Dispose only cancels error reading and kills a process
        /// when Start went past the busy check.
        /// </summary>
        bool processStarted;
        /// <summary>
        /// Set in Dispose before the token source is disposed, so StopWaitingForFaceImage and the
        /// pipe task stop using the token afterwards.
        /// </summary>
        bool TokenDisposed;
        /// <summary>
        /// Stays null when the detector was busy, sent a zero length, sent too few bytes or the
        /// wait was cancelled.
        /// </summary>
        internal byte[] FaceImg { get; private set; }

        internal FaceProcessing(string args)
        {
            this.args = args;
            process = new Process() { EnableRaisingEvents = true };
            procName = GetProcName();
            procInfo = new ProcessStartInfo(procName);
            cancelSource = new CancellationTokenSource();
        }

        public void Dispose()
        {
            try
            {
                if (processStarted)
                    process.CancelErrorRead();
                process.ErrorDataReceived -= ErrorOutHandler;
                process.Exited -= ExitHandler;
                if (processStarted && !process.HasExited)
                    process.Kill();
                process.Close();
                TokenDisposed = true;
                cancelSource.Dispose();
            }
            catch (Exception e)
            {
                GlobalLogger.Instance.Exception(e);
            }
        }

        /// <summary>
        /// Read once at construction, so a change to UseFaceDetector3 only affects instances
        /// created later.
        /// </summary>
        string GetProcName()
        {
            return
                _cfgutils.UseFaceDetector3
                    ? "FaceDetector3.exe"
                    : "FaceDetector.exe";
        }

        /// <summary>
        /// Skipped after Dispose because cancelling a disposed CancellationTokenSource throws.
        /// </summary>
        private void StopWaitingForFaceImage()
        {
            if (!TokenDisposed)
                cancelSource.Cancel();
        }

       internal void Init()
       {
           InitProcInfo();
           InitProcess();

       }

       void InitProcInfo()
       {
           procInfo.CreateNoWindow = true;
           procInfo.WindowStyle = ProcessWindowStyle.Hidden;
           procInfo.Arguments = args;
           procInfo.RedirectStandardError = true;
           procInfo.RedirectStandardOutput = true;
           procInfo.RedirectStandardInput  = true;
           procInfo.UseShellExecute = false;
       }

       void InitProcess()
       {
            process.StartInfo = procInfo;
            process.ErrorDataReceived += ErrorOutHandler;
            process.Exited += ExitHandler;
        }

        void ErrorOutHandler(object obj, DataReceivedEventArgs e)
        {
            if (String.IsNullOrEmpty(e.Data))
                return;
            GlobalLogger.Instance.Error(procName + ": " + e.Data);
            _cfgutils.UseFaceDetector3 = false;
        }

        void ExitHandler(object obj, EventArgs e)
        {}

        internal void Start(List<byte[]> images = null)
        {
            String processName = procName.Split('.')[0];
            // If an instance is already running, waits 2 seconds and checks once more; if it is
            // still there, returns without launching.
            if(Process.GetProcessesByName(processName).Length != 0)
            {
                Thread.Sleep(2000);

                if (Process.GetProcessesByName(processName).Length != 0)
                {
                    GlobalLogger.Instance.Warning("Face Detector is busy");
                    return;
                }
            }
            processStarted = true;

            process.Start();

           // The setting is in seconds: 90 is clamped to 60 and becomes 60000 ms for WaitForExit.
           int timeout = GetFaceTimeout();
           GlobalLogger.Instance.Info(string.Format("{0} Start. Timeout: {1} seconds", procName, timeout));
           timeout *= 1000;

           process.BeginErrorReadLine();
           if (images != null)
           {
               if (SendImagesToProcess(images))
               {
                   string pipeName = "FaceCropPipe";
                   if (procName == "FaceDetector3.exe")
                       pipeName = "FaceCropPipe3";
                   // The pipe server is created before the first await, so it exists before this
                   // thread blocks on WaitForExit.
                   Task waitFaceTask = TryToConnectAndGetFace(pipeName);
                   process.WaitForExit(timeout);
                   if (!waitFaceTask.IsCompleted)
                   {
                       StopWaitingForFaceImage();
                       GlobalLogger.Instance.Warning(procName + ": Canceled");
                   }
               }
           }
           else
           {
               process.WaitForExit();
           }
        }

       /// <summary>
       /// Returns false when stdin cannot be written or a write throws, including an empty list
       /// failing at images[0]; images after the second are never sent.
       /// </summary>
       bool SendImagesToProcess(List<byte[]> images)
       {
           try
           {
               Stream s = process.StandardInput.BaseStream;
               if (!s.CanWrite)
                   return false;
               s.Write(images[0], 0, images[0].Length);
               Thread.Sleep(20);
               if (images.Count == 2)
                   s.Write(images[1], 0, images[1].Length);
               return true;
           }
           catch (Exception e)
           {
               GlobalLogger.Instance.Exception(e, procName + ": Cannot send images to the sub process");
           }
           return false;
       }

       async Task TryToConnectAndGetFace(string pipeName)
       {
           using (NamedPipeServerStream pipe = new NamedPipeServerStream(pipeName, PipeDirection.In, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
           {
               try
               {
                   await pipe.WaitForConnectionAsync(cancelSource.Token);
                   if (pipe.IsConnected && !TokenDisposed)
                       ReadData(pipe);
               }
               catch (OperationCanceledException)
               { } //Task has been canceled
               catch (Exception e)
               {
                   GlobalLogger.Instance.Exception(e);
               }
           }
       }

       /// <summary>
       /// Reads a 4-byte length prefix in the machine's byte order, then that many image bytes,
       /// blocking on each async read with the shared token.
       /// </summary>
       void ReadData(NamedPipeServerStream pipe)
       {
           CancellationToken cToken = cancelSource.Token;

           Byte[] bLen = new byte[4];
           pipe.ReadAsync(bLen, 0, bLen.Length, cToken).Wait();
           int len = BitConverter.ToInt32(bLen, 0);

           if (len == 0)
           {
               GlobalLogger.Instance.Info("Face Detector: no face");
               return;
           }

           byte[] img = new byte[len];
           int total = 0;
           int read;
           // ReadAsync may return fewer bytes than asked, so reading continues from offset total
           // until len is reached or a read returns 0; for len 5000, reads of 4096 and 904 end the
           // loop with total 5000.
           do
           {
               Task<int> tsize = pipe.ReadAsync(img, total, img.Length - total, cToken);
               tsize.Wait();
               read = tsize.Result;
               total += read;
           } while (read > 0 && total < len);
           // If the pipe ends before all announced bytes arrive, it counts as a failure, and
           // FaceImg is cleared.
           if (total != len)
           {
               FaceImg = null;
               GlobalLogger.Instance.Warning(string.Format("{0}:Wrong size: {1}-{2}", procName, len, total));
               return;
           }
           FaceImg = img;
           GlobalLogger.Instance.Info("Face Detector: Success");
       }

       /// <summary>
       /// Clamps the configured seconds: above 60 gives 60, zero or negative gives 5, so 30 stays
       /// 30.
       /// </summary>
       int GetFaceTimeout()
       {
           int _Timeout = _cfgutils.FaceDetectionTimeout;
           if (_Timeout > 60)
               _Timeout = 60;
           else if (_Timeout <= 0)
               _Timeout = 5;

           return _Timeout;
       }
   }
}
