namespace WizzForms.SendKeys
{
    /// <summary>
    /// The value of the "Delay" field: it types nothing; its expression ("Time" or "Key press")
    /// waits.
    /// </summary>
    public sealed class BuiltInFieldKeystrokeDelayArgs
    {
    }
}
