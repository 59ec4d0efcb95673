using DalviVia.Configuration.WizzForms;
using DalviVia.Utils;

namespace WizzForms.Controls
{
    /// <summary>
    /// Edits the station name (AssemblySettings.NameStation), stored with each access log entry and
    /// usable in image file names (FileNameFormatter.NameStation, set with it).
    /// </summary>
    public class EditNameStation : TextSettingForm
    {
        public EditNameStation()
            : base("Name station", "The name of this station:", AssemblySettings.Default.NameStation, value =>
            {
                AssemblySettings.Default.NameStation = value;
                FileNameFormatter.NameStation = value;
                AssemblySettings.Default.Save();
            })
        {
        }
    }
}
