using System.Configuration;

namespace SELVARIA.MainWorkItemBase
{
    /// <summary>
    /// The older .NET user settings of this assembly, which MainWorkItemBaseSettings imports when
    /// it has no file yet. This version keeps no values there.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());
    }
}
