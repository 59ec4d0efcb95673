namespace READERDEMO
{
    /// <summary>
    /// Result code of the document reader's calls (IDocReader, DocReader, tag_Cert.result).
    /// The type library's values are not part of this program: no caller names one, they pass
    /// between the server and the declarations above as plain integers.
    /// </summary>
    public enum eRPRC
    {
    }
}
