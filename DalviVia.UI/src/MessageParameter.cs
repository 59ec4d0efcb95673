namespace DalviVia.UI
{
    /// <summary>
    /// What <see cref="Message.Show" /> shows: caption, text, kind and buttons.
    /// </summary>
    public class MessageParameter
    {
        /// <summary>
        /// Gets or sets the title of the box.
        /// </summary>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the text of the box.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the kind of the message, shown by its icon.
        /// </summary>
        public InteractiveMessageType Type { get; set; }

        /// <summary>
        /// Gets or sets the buttons offered; OK when not set.
        /// </summary>
        public InteractiveMessageButtonsSet ButtonsSet { get; set; }
    }
}
