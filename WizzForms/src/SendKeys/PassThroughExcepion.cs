using System;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// Thrown by the keystroke service for a scan that was not parsed and cannot be passed through
    /// either (the profile has no pass-through field); the program then treats the raw text as a
    /// parsing error.
    /// </summary>
    public class PassThroughExcepion : Exception
    {
        public PassThroughExcepion(string rawData)
            : base("The scan was not recognized and the profile does not pass raw scans through.")
        {
            RawData = rawData;
        }

        /// <summary>
        /// The raw scan text.
        /// </summary>
        public string RawData { get; private set; }
    }
}
