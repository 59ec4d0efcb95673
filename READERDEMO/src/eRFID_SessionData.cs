namespace READERDEMO
{
    /// <summary>
    /// Part of the chip session that IDocReader.GetRFIDSessionData reports.
    /// The type library's values are not part of this program: no caller names one, they pass
    /// between the server and the declarations above as plain integers.
    /// </summary>
    public enum eRFID_SessionData
    {
    }
}
