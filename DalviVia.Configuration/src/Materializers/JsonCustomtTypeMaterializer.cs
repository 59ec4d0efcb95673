using System;
using Newtonsoft.Json;

namespace DalviVia.Configuration.Materializers
{
    /// <summary>
    /// Keeps a complex type, such as PrinterSettings, in the settings file as JSON.
    /// </summary>
    public class JsonCustomtTypeMaterializer : ITypeMaterializer
    {
        public JsonCustomtTypeMaterializer(Type type)
        {
            Type = type;
        }

        public Type Type { get; }

        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value);
        }

        public object Materialize(string text)
        {
            return JsonConvert.DeserializeObject(text, Type);
        }
    }
}
