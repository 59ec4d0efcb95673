namespace SELVARIA.MainWorkItemBase
{
    /// <summary>
    /// The mouse message handler that MainWorkItemBase keeps for its main screen. Nothing in the
    /// program calls into it (MainWorkItemBase has no subclass), so it has no members beyond its
    /// constructor.
    /// </summary>
    public class MouseMessageHandler
    {
    }
}
