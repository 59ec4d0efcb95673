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
        Screening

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
        Unlicensed = 4
    }
}
