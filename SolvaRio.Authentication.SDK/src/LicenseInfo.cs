namespace SolvaRio.Authentication.SDK
{
    /// <summary>
    /// What the client sends with a licence check. The host reads its own licence, so the program
    /// sends it empty.
    /// </summary>
    public class LicenseInfo
    {
    }
}
