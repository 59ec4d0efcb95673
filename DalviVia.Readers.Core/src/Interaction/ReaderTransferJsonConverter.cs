/*
 * Turns a JSON object of the form {Key, Data} into a ReaderTransferObject, giving Data a concrete
 * type chosen by the Key string. Only reading is supported, and WriteJson throws
 * NotImplementedException.
 */
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static DalviVia.Readers.Core.Interaction.DataSignals;

namespace DalviVia.Readers.Core.Interaction
{
    public class ReaderTransferJsonConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotImplementedException();
        }

        public override bool CanConvert(Type objectType)
        {
            // Matches ReaderTransferObject and any class derived from it.
            return typeof(ReaderTransferObject).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Non-object tokens, such as a JSON null, yield a null result.
            if (reader.TokenType != JsonToken.StartObject)
            {
                return null;
            }

            // Loading the whole object first lets Key be inspected before Data is converted.
            JObject jObject = JObject.Load(reader);
            string key = jObject["Key"].ToString();
            // Without this switch, the object-typed Data would come back as a raw JToken, and each
            // case restores its real type. The case labels are the DataSignals constants, imported
            // statically.
            switch (key)
            {
                case ScanStarted:
                    return new ReaderTransferObject
                    {
                        Key = key,
                        Data = jObject["Data"].Value<string>()
                    };
                case ScanReady:
                    return new ReaderTransferObject
                    {
                        Key = key,
                        Data = jObject["Data"].ToObject<ScanRawResult>(serializer)
                    };
                // Here Data holds a ReaderType: for example, 10 becomes ReaderType.M280.
                case ConnectedToReader:
                    return new ReaderTransferObject
                    {
                        Key = key,
                        Data = jObject["Data"].ToObject<ReaderType>(serializer)
                    };
                case Error:
                    return new ReaderTransferObject
                    {
                        Key = key,
                        Data = jObject["Data"].Value<string>()
                    };
                case EndListening:
                    return new ReaderTransferObject
                    {
                        Key = key,
                        Data = jObject["Data"].Value<string>()
                    };
                // An unknown Key gives null rather than an exception.
                default:
                    return null;
            }
        }
    }
}
