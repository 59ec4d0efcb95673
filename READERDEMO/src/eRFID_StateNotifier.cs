namespace READERDEMO
{
    /// <summary>
    /// Card state asked for by IDocReader.QueryStateOfCard.
    /// The type library's values are not part of this program: no caller names one, they pass
    /// between the server and the declarations above as plain integers.
    /// </summary>
    public enum eRFID_StateNotifier
    {
    }
}
