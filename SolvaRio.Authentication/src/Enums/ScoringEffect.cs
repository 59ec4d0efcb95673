namespace SolvaRio.Authentication.Enums
{
    /// <summary>
    /// Effect of one scored field (ScoringValue, CrossMatch).
    /// </summary>
    public enum ScoringEffect
    {
        /// <summary>
        /// No confidence was measured, so the field is not scored.
        /// </summary>
        NotEvaluated = 0,

        /// <summary>
        /// The field is scored from the scan.
        /// </summary>
        Scan = 1,
    }
}
