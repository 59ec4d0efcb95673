namespace SELVARIA.Shared
{
    /// <summary>
    /// Outcome of the last parse: null before any scan, false when the last scan could not be
    /// parsed.
    /// </summary>
    public static class Parsing
    {
        public static bool? Success { get; set; }
    }
}
