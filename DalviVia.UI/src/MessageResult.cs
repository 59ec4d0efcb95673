namespace DalviVia.UI
{
    /// <summary>
    /// The button a user closed a message box with.
    /// </summary>
    public enum MessageResult
    {
        /// <summary>
        /// The box was closed without one of the buttons below.
        /// </summary>
        None,

        /// <summary>
        /// OK.
        /// </summary>
        Ok,

        /// <summary>
        /// Yes.
        /// </summary>
        Yes,

        /// <summary>
        /// No.
        /// </summary>
        No
    }
}
