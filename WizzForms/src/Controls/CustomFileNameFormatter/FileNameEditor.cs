using DalviVia.Utils;

namespace WizzForms.Controls.CustomFileNameFormatter
{
    /// <summary>
    /// Edits the custom image file-name format (AssemblyUtilsSettings.CustomFileNameFormat), used
    /// while custom file names are on.
    /// </summary>
    public class FileNameEditor : TextSettingForm
    {
        public FileNameEditor()
            : base("Custom file names", "The custom file-name format (see FileNameFormatter):",
                AssemblyUtilsSettings.Default.CustomFileNameFormat, value =>
                {
                    AssemblyUtilsSettings.Default.CustomFileNameFormat = value;
                    AssemblyUtilsSettings.Default.Save();
                })
        {
        }
    }
}
