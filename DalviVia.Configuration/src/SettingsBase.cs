using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml.Linq;
using DalviVia.Configuration.Materializers;
using DalviVia.WF.Common.FileSystem;

namespace DalviVia.Configuration
{
    /// <summary>
    /// Typed settings of one assembly, kept in the XML file GetFileNamePrefix().xml in
    /// GetDirectoryPath(). Keys are declared with their type, group and default by AddSetting or by
    /// [SettingAutoRegistration] properties; stored values replace the defaults when the file is
    /// read, unknown keys in the file are skipped. When there is no file yet, ImportSettings brings
    /// in older settings. Storage errors are gathered for the whole process while SaveErrors is on.
    /// </summary>
    public abstract class SettingsBase
    {
        private static readonly List<string> _errors = new List<string>();

        private readonly Dictionary<string, Setting> _settings = new Dictionary<string, Setting>();
        private readonly Dictionary<Type, ITypeMaterializer> _materializers = new Dictionary<Type, ITypeMaterializer>();
        private readonly object _sync = new object();

        protected SettingsBase()
        {
            RegisterCustomTypesMaterializers();
            RegisterSettings();
            RegisterAutoSettings();

            if (!Load())
            {
                try
                {
                    ImportSettings();
                }
                catch (Exception ex)
                {
                    AddError("Cannot import the settings of " + FilePath + ": " + ex.Message);
                }
            }

            OnInitialized();
        }

        /// <summary>
        /// While true (the default), storage errors are recorded for HasErrors and PrintErrors.
        /// </summary>
        public static bool SaveErrors { get; set; } = true;

        public static bool HasErrors
        {
            get
            {
                lock (_errors)
                {
                    return _errors.Count > 0;
                }
            }
        }

        public static string PrintErrors()
        {
            lock (_errors)
            {
                return string.Join(Environment.NewLine, _errors);
            }
        }

        public object this[string key]
        {
            get
            {
                lock (_sync)
                {
                    return GetSetting(key).Value;
                }
            }
            set
            {
                lock (_sync)
                {
                    GetSetting(key).Value = value;
                }
            }
        }

        private string FilePath => Path.Combine(GetDirectoryPath(), GetFileNamePrefix() + ".xml");

        protected abstract AssemblyName GetCurrentAssemblyName();

        protected abstract string GetDirectoryPath();

        protected abstract string GetFileNamePrefix();

        protected abstract void ImportSettings();

        protected virtual void RegisterSettings()
        {
        }

        /// <summary>
        /// Types without a materializer of their own are kept as invariant text (strings, numbers,
        /// booleans, enums).
        /// </summary>
        protected virtual void RegisterCustomTypesMaterializers()
        {
        }

        protected virtual void OnInitialized()
        {
        }

        protected void AddTypeMaterializer(ITypeMaterializer materializer)
        {
            _materializers[materializer.Type] = materializer;
        }

        protected void AddSetting(string key, Type type, string group, object defaultValue)
        {
            if (defaultValue != null && !type.IsInstanceOfType(defaultValue))
            {
                defaultValue = Convert.ChangeType(defaultValue, type, CultureInfo.InvariantCulture);
            }

            _settings[key] = new Setting(type, group, defaultValue);
        }

        /// <summary>
        /// True when every setting still holds its registered default.
        /// </summary>
        protected bool IsDefault()
        {
            lock (_sync)
            {
                foreach (var setting in _settings.Values)
                {
                    if (!Equals(setting.Value, setting.DefaultValue))
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Writes the settings, creating the settings folder when it is missing (Save(true)).
        /// </summary>
        public void Save()
        {
            Save(true);
        }

        /// <summary>
        /// Writes every setting to the file. With createDirectory the settings folder is created
        /// when missing. A failure is recorded, not thrown.
        /// </summary>
        public void Save(bool createDirectory)
        {
            try
            {
                if (createDirectory && !Directory.Exists(GetDirectoryPath()))
                {
                    DirectryCreator.CreateDirWithPermissions(GetDirectoryPath());
                }

                var root = new XElement("settings",
                    new XAttribute("assembly", GetCurrentAssemblyName().Name),
                    new XAttribute("version", GetCurrentAssemblyName().Version.ToString()));

                lock (_sync)
                {
                    var groups = new Dictionary<string, XElement>();
                    foreach (var pair in _settings)
                    {
                        string groupName = pair.Value.Group ?? string.Empty;
                        if (!groups.TryGetValue(groupName, out XElement group))
                        {
                            groups[groupName] = group = new XElement("group", new XAttribute("name", groupName));
                            root.Add(group);
                        }

                        var element = new XElement("setting", new XAttribute("key", pair.Key));
                        if (pair.Value.Value == null)
                        {
                            element.Add(new XAttribute("null", true));
                        }
                        else
                        {
                            element.Value = Serialize(pair.Value.Type, pair.Value.Value);
                        }

                        group.Add(element);
                    }
                }

                new XDocument(root).Save(FilePath);
            }
            catch (Exception ex)
            {
                AddError("Cannot save the settings to " + FilePath + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Sets a registered key from an older settings store, converting the value to the
        /// registered type; keys this store does not have are left out.
        /// </summary>
        internal void Import(string key, object value)
        {
            lock (_sync)
            {
                if (!_settings.TryGetValue(key, out Setting setting))
                {
                    return;
                }

                if (value != null && !setting.Type.IsInstanceOfType(value))
                {
                    value = Materialize(setting.Type, Convert.ToString(value, CultureInfo.InvariantCulture));
                }

                setting.Value = value;
            }
        }

        /// <summary>
        /// Returns false when there is no file to read. An unreadable file keeps the defaults and
        /// is recorded; so is a stored value that does not fit its type.
        /// </summary>
        private bool Load()
        {
            string path;
            try
            {
                path = FilePath;
                if (!File.Exists(path))
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                AddError("Cannot find the settings file: " + ex.Message);
                return false;
            }

            XDocument document;
            try
            {
                document = XDocument.Load(path);
            }
            catch (Exception ex)
            {
                AddError("Cannot read the settings from " + path + ": " + ex.Message);
                return true;
            }

            foreach (var element in document.Root.Descendants("setting"))
            {
                string key = (string)element.Attribute("key");
                if (key == null || !_settings.TryGetValue(key, out Setting setting))
                {
                    continue;
                }

                try
                {
                    setting.Value = (bool?)element.Attribute("null") == true ? null : Materialize(setting.Type, element.Value);
                }
                catch (Exception ex)
                {
                    AddError("The setting " + key + " in " + path + " is not a " + setting.Type.Name + ": " + ex.Message);
                }
            }

            return true;
        }

        private void RegisterAutoSettings()
        {
            var flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var property in GetType().GetProperties(flags))
            {
                var attribute = property.GetCustomAttribute<SettingAutoRegistrationAttribute>();
                if (attribute != null)
                {
                    AddSetting(property.Name, property.PropertyType, attribute.Group, attribute.DefaultValue);
                }
            }
        }

        private Setting GetSetting(string key)
        {
            if (!_settings.TryGetValue(key, out Setting setting))
            {
                throw new KeyNotFoundException("The setting \"" + key + "\" is not registered in " + GetType().FullName + ".");
            }

            return setting;
        }

        private string Serialize(Type type, object value)
        {
            if (_materializers.TryGetValue(type, out ITypeMaterializer materializer))
            {
                return materializer.Serialize(value);
            }

            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private object Materialize(Type type, string text)
        {
            if (_materializers.TryGetValue(type, out ITypeMaterializer materializer))
            {
                return materializer.Materialize(text);
            }

            if (type.IsEnum)
            {
                return Enum.Parse(type, text);
            }

            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static void AddError(string error)
        {
            if (!SaveErrors)
            {
                return;
            }

            lock (_errors)
            {
                _errors.Add(error);
            }
        }

        private sealed class Setting
        {
            public Setting(Type type, string group, object defaultValue)
            {
                Type = type;
                Group = group;
                DefaultValue = defaultValue;
                Value = defaultValue;
            }

            public Type Type { get; }

            public string Group { get; }

            public object DefaultValue { get; }

            public object Value { get; set; }
        }
    }
}
