/*
 * A read-only Json.NET converter that turns string tokens into Guid values. It is attached through
 * JsonConverter attributes to the id properties of the address, organization, user and user view
 * model types, and writing falls back to default serialization.
 */
using Newtonsoft.Json;
using System;

namespace RENDALOR.Web.User
{
    public class GuidConverter : JsonConverter
    {
        /// <summary>
        /// With CanWrite false, Json.NET writes Guid values itself, so WriteJson is not reached
        /// during normal serialization.
        /// </summary>
        public override bool CanWrite => false;
        public override bool CanRead => true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(string) || objectType == typeof(Guid);
        }


        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Use default serialization.");
        }


        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Guid id;
            
            // Parses the reader's token; a token that is not a Guid string leaves existingValue
            // unchanged.
            if(Guid.TryParse(reader.Value as string, out id))
                return id;
            return existingValue;
        }
    }
}
