using WizzForms.Settings;

namespace WizzForms.SendKeys
{
    /// <summary>
    /// Reads and writes keystroke profiles by file name.
    /// </summary>
    public interface IKeystrokeRepository
    {
        /// <summary>
        /// The profile kept in the file; null when there is no such file.
        /// </summary>
        KeystrokeProfile Get(string fileName);

        /// <summary>
        /// Writes the profile to the file, creating the file (and its folder) or replacing it.
        /// </summary>
        void CreateOrUpdate(string fileName, KeystrokeInfoList keystrokes, string windowCaption);
    }
}
