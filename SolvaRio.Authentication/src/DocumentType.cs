namespace SolvaRio.Authentication
{
    /// <summary>
    /// The kind of document a request asks the engine to authenticate. The values are the
    /// engine's; the program names none of them and sends the default.
    /// </summary>
    public enum DocumentType
    {
    }
}
