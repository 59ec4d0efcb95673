using System.Configuration;

namespace DalviVia.Configuration
{
    /// <summary>
    /// Brings the values of older .NET settings (Properties.Settings) into a settings store, for
    /// every key that both have.
    /// </summary>
    public static class SettingsImporter
    {
        public static void Import(SettingsBase target, ApplicationSettingsBase source)
        {
            foreach (SettingsProperty property in source.Properties)
            {
                target.Import(property.Name, source[property.Name]);
            }
        }
    }
}
