using System;
using System.Diagnostics;

namespace SolvaRio.Authentication.SDK.Hosting
{
    /// <summary>
    /// The overloads accept the same process as a native handle, an id or a Process object.
    /// </summary>
    public interface IChildProcessTracker : IDisposable
    {
        /// <summary>
        /// Add native process handle.
        /// </summary>
        void AddProcess(IntPtr processHandle);

        /// <summary>
        /// Add simple process by process id.
        /// </summary>
        void AddProcess(int processId);

        /// <summary>
        /// Add simple process.
        /// </summary>
        void AddProcess(Process process);
    }
}
