using System;

namespace SolvaRio.Authentication
{
    /// <summary>
    /// Reasons that qualify a verdict (AuthenticationResult.Details). The program joins the names
    /// of the reasons reported true and looks for "Unsupported", "Void" and "BadScan" in the text.
    /// </summary>
    [Flags]
    public enum Details
    {
        /// <summary>
        /// The document is not one the engine knows.
        /// </summary>
        Unsupported = 1 << 0,

        /// <summary>
        /// The document is marked void.
        /// </summary>
        Void = 1 << 1,

        /// <summary>
        /// The images are too poor to check.
        /// </summary>
        BadScan = 1 << 2,

        /// <summary>
        /// Every reason above.
        /// </summary>
        All = Unsupported | Void | BadScan,
    }
}
