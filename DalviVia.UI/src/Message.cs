using System;
using System.Windows.Forms;

namespace DalviVia.UI
{
    /// <summary>
    /// Modal message boxes (WinForms, so that they also work in processes without WPF, such as
    /// the page-reader helper).
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// Shows a modal box as described by parameter and returns the button it was closed with.
        /// </summary>
        public static MessageResult Show(MessageParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            MessageBoxButtons buttons = parameter.ButtonsSet == InteractiveMessageButtonsSet.YesNo ? MessageBoxButtons.YesNo : MessageBoxButtons.OK;
            MessageBoxIcon icon;
            switch (parameter.Type)
            {
                case InteractiveMessageType.Question:
                    icon = MessageBoxIcon.Question;
                    break;
                case InteractiveMessageType.Warning:
                    icon = MessageBoxIcon.Warning;
                    break;
                default:
                    icon = MessageBoxIcon.Error;
                    break;
            }

            switch (MessageBox.Show(parameter.Message ?? string.Empty, parameter.Caption ?? string.Empty, buttons, icon))
            {
                case DialogResult.OK:
                    return MessageResult.Ok;
                case DialogResult.Yes:
                    return MessageResult.Yes;
                case DialogResult.No:
                    return MessageResult.No;
                default:
                    return MessageResult.None;
            }
        }

        /// <summary>
        /// Shows an error box with an OK button.
        /// </summary>
        public static void Error(string text, string caption)
        {
            Show(new MessageParameter { Message = text, Caption = caption, Type = InteractiveMessageType.Error, ButtonsSet = InteractiveMessageButtonsSet.Ok });
        }

        /// <summary>
        /// Shows a warning box with an OK button.
        /// </summary>
        public static void Warning(string text, string caption)
        {
            Show(new MessageParameter { Message = text, Caption = caption, Type = InteractiveMessageType.Warning, ButtonsSet = InteractiveMessageButtonsSet.Ok });
        }
    }
}
