/*
 * Supplies a read-only Json.NET converter for DisplaySettings that fills in the instance resolved
 * from the client's Unity container instead of constructing a new one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using RENDALOR.Runtime;
using RENDALOR.UI.Display;
using Unity;

namespace RENDALOR.UI.WPF.Serialization
{
    public static class Helpers
    {
        public class DisplaySettingsConverter : JsonConverter
        {
            /// <summary>
            /// With CanWrite false, Json.NET writes DisplaySettings in its default way and does not
            /// call WriteJson.
            /// </summary>
            public override bool CanWrite => false;

            public override bool CanRead => true;

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                // Load JObject from stream.
                JObject jObject = JObject.Load(reader);

                // Populate the value.
                var display = Client.Instance.Container.Resolve<RENDALOR.UI.Display.DisplaySettings>(); 
                // Copies the JSON properties onto the resolved object; existingValue is ignored,
                // and the object returned is whatever the container resolved.
                serializer.Populate(jObject.CreateReader(), display);

                return display;
            }

            public override bool CanConvert(Type objectType)
            {
                // Matches DisplaySettings and any type derived from it.
                return objectType == typeof(RENDALOR.UI.Display.DisplaySettings) || typeof(RENDALOR.UI.Display.DisplaySettings).IsAssignableFrom(objectType);
            }
        }
    }
}
