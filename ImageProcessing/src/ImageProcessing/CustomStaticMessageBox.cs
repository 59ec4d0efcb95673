/*
 * Shows a CustomMessageBox modally with the given text and title, then disposes it.
 */
using System.Windows.Forms;

namespace ImageProcessing
{
    public static class CustomStaticMessageBox
    {
        public static void Show(string _Text, string _Title)
        {
            using (CustomMessageBox mb = new CustomMessageBox(_Text, _Title))
            { mb.ShowDialog(); }
        }
    }
}
