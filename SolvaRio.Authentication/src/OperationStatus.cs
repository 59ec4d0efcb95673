namespace SolvaRio.Authentication
{
    /// <summary>
    /// Whether the engine carried out a request, whatever its verdict. OK is the second spelling
    /// the program uses. Zero is left unnamed, so a response whose status was never set does not
    /// read as done.
    /// </summary>
    public enum OperationStatus
    {
        Ok = 1,
        OK = Ok,
    }
}
