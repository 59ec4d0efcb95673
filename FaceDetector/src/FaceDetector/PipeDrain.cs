using System;
using System.Diagnostics;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Threading;

namespace FaceDetector
{
    /// <summary>
    /// PipeStream.WaitForPipeDrain on every platform. Mono on Linux has no such call (it throws
    /// PlatformNotSupportedException); there a pipe is a Unix socket, and the wait is until the
    /// socket holds no byte that the reader has not read (ioctl TIOCOUTQ), so that the program
    /// does not end before the host has its reply.
    /// </summary>
    internal static class PipeDrain
    {
        private const uint TIOCOUTQ = 0x5411;

        /// <summary>
        /// As long as the host waits for a face at most.
        /// </summary>
        private static readonly TimeSpan Limit = TimeSpan.FromSeconds(60);

        [DllImport("libc", SetLastError = true)]
        private static extern int ioctl(int fd, UIntPtr request, out int pending);

        internal static void WaitForDrain(this PipeStream pipe)
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                pipe.WaitForPipeDrain();
                return;
            }

            int socket = pipe.SafePipeHandle.DangerousGetHandle().ToInt32();
            var watch = Stopwatch.StartNew();
            while (ioctl(socket, (UIntPtr)TIOCOUTQ, out int pending) == 0 && pending > 0 && watch.Elapsed < Limit)
            {
                Thread.Sleep(10);
            }
        }
    }
}
