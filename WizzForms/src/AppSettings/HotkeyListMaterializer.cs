using System;
using System.IO;
using System.Xml.Serialization;
using CustomHotkey;
using DalviVia.Configuration.Materializers;

namespace WizzForms.AppSettings
{
    /// <summary>
    /// Keeps ApplicationSettings.CustomHotkeys in the settings file as the XML of the list, the
    /// same form in which a profile keeps a hotkey.
    /// </summary>
    internal sealed class HotkeyListMaterializer : ITypeMaterializer
    {
        private static readonly XmlSerializer Serializer = new XmlSerializer(typeof(HotkeyList));

        public Type Type
        {
            get { return typeof(HotkeyList); }
        }

        public string Serialize(object value)
        {
            using (var writer = new StringWriter())
            {
                Serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        public object Materialize(string text)
        {
            using (var reader = new StringReader(text))
            {
                return Serializer.Deserialize(reader);
            }
        }
    }
}
