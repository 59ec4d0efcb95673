using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace DalviVia.Services
{
    /// <summary>
    /// The wire form of the messages between the program and the device hub: one JSON object a
    /// line, commands by name, e.g. {"Command":"Refresh","Argument":"/dev/a;/dev/b"}.
    /// </summary>
    public static class MessageSerializer
    {
        private static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings
        {
            Converters = { new StringEnumConverter() },
            Formatting = Formatting.None
        };

        /// <summary>
        /// The message as one line of JSON (no line break inside: line breaks in the argument are
        /// escaped).
        /// </summary>
        public static string Serialize(object message)
        {
            return JsonConvert.SerializeObject(message, JsonSettings);
        }

        /// <summary>
        /// The message read from one line; throws JsonException when the line is not a message.
        /// </summary>
        public static T Deserialize<T>(string line)
        {
            return JsonConvert.DeserializeObject<T>(line, JsonSettings);
        }
    }
}
