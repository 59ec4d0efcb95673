/*
 * Contract for controlling a host: install check, start, stop, restart, settings updates and host
 * error events.
 */
using System;

namespace SolvaRio.Authentication.SDK
{
    public interface IAuthenticationHostController : IDisposable
    {
        bool IsInstalled { get; }
      
        void UpdateSettings(AuthenticationServiceSettings settings, string pcnc = null);

        void Restart();

        void Start();

        void Stop();

        event EventHandler<string> HostError;
    }
}
