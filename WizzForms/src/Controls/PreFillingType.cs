namespace WizzForms.Controls
{
    /// <summary>
    /// How the credit card window starts, sent as the sender of event://CreditCardWindow: filled
    /// from the last ID scan, or empty for manual entry.
    /// </summary>
    public enum PreFillingType
    {
        /// <summary>
        /// Filled from the last ID scan (the handler's name for it).
        /// </summary>
        Id = 0,

        /// <summary>
        /// The same choice under the hotkey's name: the previous scan fills the window.
        /// </summary>
        PrevScan = Id,

        /// <summary>
        /// An empty window for manual entry.
        /// </summary>
        Empty = 1
    }
}
