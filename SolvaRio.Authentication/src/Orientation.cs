namespace SolvaRio.Authentication
{
    /// <summary>
    /// How the engine found a processed side turned. The values are the engine's; the program
    /// only passes them on as a byte (ValidationTestResult's "Orientation" entry).
    /// </summary>
    public enum Orientation : byte
    {
    }
}
