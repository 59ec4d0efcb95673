// Stand-in for the licence service that the program asks whether this computer holds a licence.
// The real service is outside this program and cannot be had here; this one always refuses: no
// computer is registered, every edition is the basic one, and nothing has an expiry date.
using System;

namespace DalviVia.LicenseService
{
    public enum LicenseEdition
    {
        Basic,
        Plus,
        Professional
    }

    /// <summary>
    /// The service's answer for one computer.
    /// </summary>
    public class LicenseAnswer
    {
        public bool Registered { get; set; }

        public LicenseEdition Edition { get; set; }

        public DateTime? ExpirationDate { get; set; }
    }

    public static class LicenseServer
    {
        /// <summary>
        /// Always the refusal: not registered, basic edition, no expiry. A licence key, where one
        /// is sent, is traced with the computer id.
        /// </summary>
        public static LicenseAnswer Check(string computerId, string key = null)
        {
            System.Diagnostics.Trace.WriteLine("Licence service: computer " + computerId + ", key " + (key ?? "none") + ": refused");
            return new LicenseAnswer { Registered = false, Edition = LicenseEdition.Basic, ExpirationDate = null };
        }
    }
}
