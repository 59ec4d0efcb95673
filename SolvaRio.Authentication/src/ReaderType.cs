namespace SolvaRio.Authentication
{
    /// <summary>
    /// The reader a scan came from, as the engine knows them.
    /// </summary>
    public enum ReaderType
    {
        Magtek = 0,
        Magtek100 = 1,
        RflCard = 2,
        RflBin = 3,
        Idtech = 4,
        Plustek = 5,
        MfpScan = 6,
        MudraScan = 7,
        ManualMrz = 8,
        Samsung = 9,
    }
}
