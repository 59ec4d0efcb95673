using SELVARIA.Shared;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// Types a scan into the program the user works in, with the active keystroke profile.
    /// </summary>
    public interface ISendKeystrokeService
    {
        /// <summary>
        /// Types the card (or, for short or unparsed scans, the raw text) into the target window.
        /// Throws PassThroughExcepion when the card was not parsed and the raw text cannot be
        /// passed through.
        /// </summary>
        void SendMix(string rawData, Card card);
    }
}
