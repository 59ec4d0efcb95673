using System;
using DalviVia.WF.Logging;

namespace DalviVia.UI
{
    /// <summary>
    /// The host's questions, warnings and errors to the user, as modal message boxes
    /// (see <see cref="Message" />).
    /// </summary>
    public static class MessageService
    {
        /// <summary>
        /// Asks a Yes/No question; returns <see cref="MessageResult.Yes" /> or
        /// <see cref="MessageResult.No" />.
        /// </summary>
        public static MessageResult Question(string text, string caption)
        {
            return Message.Show(new MessageParameter { Message = text, Caption = caption, Type = InteractiveMessageType.Question, ButtonsSet = InteractiveMessageButtonsSet.YesNo });
        }

        /// <summary>
        /// Shows an error box.
        /// </summary>
        public static void Error(string text, string caption)
        {
            Message.Error(text, caption);
        }

        /// <summary>
        /// Logs the exception with its stack and shows its message in an error box.
        /// </summary>
        public static void Error(Exception exception)
        {
            GlobalLogger.Instance.Exception(exception, string.Empty, nameof(MessageService) + "." + nameof(Error));
            Message.Error(exception?.Message, "Error");
        }

        /// <summary>
        /// Shows a warning box.
        /// </summary>
        public static void Warning(string text, string caption)
        {
            Message.Warning(text, caption);
        }
    }
}
