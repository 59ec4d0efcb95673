using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace SolvaRio.Authentication.SDK.Memory
{
    /// <summary>
    /// The one payload format both ends of the pipe read and write: UTF-8 JSON of one message,
    /// whose root object names its type in "$type" ("full type name, assembly name"), so that the
    /// reader can dispatch on the object's type. Only types of the SolvaRio.Authentication
    /// assemblies (and exceptions, which responses may carry) are accepted.
    /// </summary>
    internal static class ObjectSerializer
    {
        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            TypeNameAssemblyFormatHandling = TypeNameAssemblyFormatHandling.Simple,
            SerializationBinder = new MessageTypesBinder()
        };

        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        public static byte[] Serialize(object obj)
        {
            return Utf8.GetBytes(JsonConvert.SerializeObject(obj, typeof(object), Settings));
        }

        /// <summary>
        /// The object a payload holds, as the type it names; null for a JSON null.
        /// </summary>
        public static object DeserializeObject(this Memory<byte> memory)
        {
            ArraySegment<byte> segment;
            if (!MemoryMarshal.TryGetArray<byte>(memory, out segment))
            {
                segment = new ArraySegment<byte>(memory.ToArray());
            }

            using (var reader = new StreamReader(new MemoryStream(segment.Array, segment.Offset, segment.Count, false), Utf8))
            using (var json = new JsonTextReader(reader))
            {
                return JsonSerializer.Create(Settings).Deserialize<object>(json);
            }
        }

        private sealed class MessageTypesBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                var type = base.BindToType(assemblyName, typeName);
                string assembly = type.Assembly.GetName().Name;
                if (assembly.StartsWith("SolvaRio.Authentication", StringComparison.Ordinal) || typeof(Exception).IsAssignableFrom(type))
                {
                    return type;
                }

                throw new JsonSerializationException("Type " + typeName + " is not a message type.");
            }
        }
    }
}
