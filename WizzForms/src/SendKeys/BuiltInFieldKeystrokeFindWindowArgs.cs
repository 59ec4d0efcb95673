namespace WizzForms.SendKeys
{
    /// <summary>
    /// The value of the "Activate window" field: it types nothing; its expression ("Window name"
    /// or "Child window") brings the window to the front.
    /// </summary>
    public sealed class BuiltInFieldKeystrokeFindWindowArgs
    {
    }
}
