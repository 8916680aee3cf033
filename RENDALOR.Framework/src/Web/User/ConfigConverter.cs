using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace RENDALOR.Web.User
{
    public class ConfigConverter<I, T> : JsonConverter
    {
        public override bool CanWrite => false;
        public override bool CanRead => true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(I);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Use default serialization.");
        }

        /// <summary>
        /// The token must be a JSON object for JObject.Load to succeed. T needs a public
        /// parameterless constructor for Activator.CreateInstance, and existingValue is ignored.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            T target = default(T);
            JObject jObject = JObject.Load(reader);

            target = (T)Activator.CreateInstance(typeof(T));
            serializer.Populate(jObject.CreateReader(), target);

            return target;
        }
    }
}
