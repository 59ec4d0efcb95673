namespace SolvaRio.Authentication.Enums
{
    /// <summary>
    /// Field groups that have their own confidence limit (AuthenticationTestResult.Limits,
    /// AuthenticationTestSettings.Confidences); they travel as dictionary keys by name.
    /// </summary>
    public enum ConfidenceType
    {
        /// <summary>
        /// Names of the holder.
        /// </summary>
        Personal = 0,

        /// <summary>
        /// Number and dates of the document.
        /// </summary>
        Document = 1,

        /// <summary>
        /// Every other field.
        /// </summary>
        Common = 2,

        /// <summary>
        /// The test as a whole.
        /// </summary>
        Total = 3,
    }
}
