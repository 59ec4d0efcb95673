namespace SolvaRio.Authentication.Enums
{
    /// <summary>
    /// Tests that are processed together (Test.Group); a catalogue entry without a group has
    /// None.
    /// </summary>
    public enum TestGroup
    {
        None = 0,

        /// <summary>
        /// Comparisons of the data read from a code with the scanned document.
        /// </summary>
        OtherValidation = 1,
    }
}
