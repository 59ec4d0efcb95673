namespace SolvaRio.Authentication.Enums
{
    /// <summary>
    /// How a test takes part in scoring (Test.ScoringEffect); only Default tests get a "Document"
    /// scoring value.
    /// </summary>
    public enum TestEffect
    {
        Default = 0,
    }
}
