namespace DalviVia.Validation.Common
{
    /// <summary>
    /// Backed by a byte with implicit values from zero, so inserting a member in the middle
    /// renumbers those after it.
    /// </summary>
    public enum ValidationEngine : byte
    {
        SolvaRioValidation,
        General,
        Veridocs,
        Screening,

        // The on-board (SolvaRio) engine under the validator's and the page reader's names.
        OnBoard = SolvaRioValidation,
        SEX = SolvaRioValidation,
        VeriDocs = Veridocs,
        // Tests that the readers themselves report, and the APD ID engine.
        Readers = 4,
        APD_ID
    }

    /// <summary>
    /// <para>
    /// This enum indicates the validation results ordered by priority.<br />
    /// These enum values are mapped into DalviVia DB tables to indicate the validation results.
    /// </para>
    /// <para>
    /// Note: This enum is common across all bulletin reports. If you need to have a different amount of results, please add a new enum class.
    /// </para>
    /// </summary>
    /// <remarks>Do not change the numerical values, in order to preserve compatibility with the DB</remarks>
    public enum ValidationResultCode : int
    {
        /// <summary >
        /// No issues found.
        /// </summary>
        Passed = 0,

        /// <summary >
        /// Issues are found.
        /// </summary>
        Failed = 1,

        /// <summary >
        /// Test is skipped
        /// </summary>
        Skipped = 2,

        /// <summary >
        /// Should be used if issues are significant enough to return a failed result in most cases, but
        /// the expert believes that this ID must pass
        /// </summary>
        Warning = 3,

        /// <summary >
        /// A valid license is not found for the test.
        /// </summary>
        Unlicensed = 4,

        /// <summary>
        /// The test could not be made, its outcome is unclear, or it failed to run.
        /// </summary>
        NotAvailable = 5,
        Inconclusive = 6,
        Error = 7
    }
}
