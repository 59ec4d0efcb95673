namespace SolvaRio.Authentication.Enums
{
    /// <summary>
    /// Outcome of one test. Zero is NotAvailable, so a test result whose status was never set
    /// does not read as passed.
    /// </summary>
    public enum TestStatus
    {
        /// <summary>
        /// The test could not run, e.g. no confidence was measured.
        /// </summary>
        NotAvailable = 0,
        Passed = 1,
        Failed = 2,

        /// <summary>
        /// The test ran but its result does not decide.
        /// </summary>
        Inconclusive = 3,

        /// <summary>
        /// The engine has no such test for this document.
        /// </summary>
        Unsupported = 4,

        /// <summary>
        /// Passed with a remark; the catalogue's error message is added to the response.
        /// </summary>
        Warning = 5,

        /// <summary>
        /// Failed with the catalogue's error message added to the response.
        /// </summary>
        Error = 6,

        /// <summary>
        /// The test threw.
        /// </summary>
        Exception = 7,
    }
}
