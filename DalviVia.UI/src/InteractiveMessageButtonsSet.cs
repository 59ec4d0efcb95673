namespace DalviVia.UI
{
    /// <summary>
    /// The buttons a message box offers.
    /// </summary>
    public enum InteractiveMessageButtonsSet
    {
        /// <summary>
        /// OK only.
        /// </summary>
        Ok,

        /// <summary>
        /// Yes and No.
        /// </summary>
        YesNo
    }
}
