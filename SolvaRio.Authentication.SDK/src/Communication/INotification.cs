namespace SolvaRio.Authentication.SDK.Communication
{
    /// <summary>
    /// A message the host sends unasked (an error, a processing stage, a finished device scan);
    /// it is matched to no request.
    /// </summary>
    public interface INotification : MediatR.INotification
    {
    }
}
