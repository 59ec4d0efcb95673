namespace DalviVia.UI
{
    /// <summary>
    /// The kind of a message box, shown by its icon.
    /// </summary>
    public enum InteractiveMessageType
    {
        /// <summary>
        /// A question to the user.
        /// </summary>
        Question,

        /// <summary>
        /// A warning.
        /// </summary>
        Warning,

        /// <summary>
        /// An error.
        /// </summary>
        Error
    }
}
