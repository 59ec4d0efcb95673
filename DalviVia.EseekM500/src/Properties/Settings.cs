using System.Configuration;

namespace DalviVia.EseekM500.Properties
{
    /// <summary>
    /// The older .NET user settings of the M500 reader, which AssemblySettings imports when it has
    /// no file yet. This version keeps no values there.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        public static Settings Default { get; } = (Settings)Synchronized(new Settings());
    }
}
