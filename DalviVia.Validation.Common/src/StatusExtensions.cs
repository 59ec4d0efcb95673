namespace DalviVia.Validation.Common
{
    /// <summary>
    /// Values are implicit and follow declaration order, so reordering members changes their
    /// numbers.
    /// </summary>
    public enum EGeneralResult
    {
        Passed,
        Failed,
        Expired,
        Underage,
        Warning,
        Unrecognized,
        Unlicensed,
        Skipped,
        NoResult,
        None,
        Void,
        BadScan,

        // The validator's names (DalviVia.InternalValidation) and the result keeper's (DalviVia.ValidationServices) for the values above.
        Pass = Passed,
        Success = Passed,
        Fail = Failed,
        Failure = Failed,
        Skip = Skipped,
        Warnings = Warning,
        AgeFailed = Underage,
        // The engine's licence has expired.
        NotFound = Unlicensed,

        // The validation could not run (System), had nothing to check (Undefined), or has no
        // such check (Absent).
        System = 12,
        Undefined,
        Absent
    }

    /// <summary>
    /// Each test owns one bit, so several failed tests combine in one value; new members need an
    /// unused power of two.
    /// </summary>
    [System.Flags]
    public enum EFailedTests
    {
        Age = 1 << 0,
        Expired = 1 << 1,
        Dldv = 1 << 2,
        TreckString = 1 << 3,
        Uv = 1 << 4,
        Ir = 1 << 5,
        External = 1 << 6
    }

    [System.Flags]
    public enum ValidationStatusDetails
    {
        /// <summary>
        /// Zero-valued member, so a value with no flags set compares equal to None.
        /// </summary>
        None = 0 << 0,
        Void = 1 << 0,
        Expired = 1 << 1,
    }
}
