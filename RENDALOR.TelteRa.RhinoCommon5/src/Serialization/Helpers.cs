using System;
using System.Reflection;
using Newtonsoft.Json;
using Rhino;
using Rhino.Display;
using Rhino.FileIO;
using Rhino.Geometry;
using Rhino.Runtime;
using System.Collections.Generic;

namespace RENDALOR.TelteRa.RhinoCommon5.Serialization
{
	public static class Helpers
	{
		/// <summary>
		/// Serializer/deserializer/converter for RhinoCommon objects that utilize RhinoCommon's own 
		/// JSON serialization mechanisms.
		/// </summary>
		/// <remarks>
		/// This functionality is natively available in Rhino 7 but may not exist/work in previous
		/// versions. As such, this problem has been mitigated using a custom serialization process 
		/// where reading/writing is disabled in Rhino versions 6 and prior.
		/// </remarks>
		public class GeometryBaseConverter : JsonConverter
		{
			/// <summary>
			/// Never assigned, so each access of RhinoObjectFromJson repeats the reflection lookup.
			/// </summary>
			private static readonly MethodInfo _rhinoObjectFromJson;

			/// <summary>
			/// Determines if reading a JSON string is supported.
			/// </summary>
			public override bool CanRead => IsRhino7OrAbove;

			/// <summary>
			/// Determines if writing a JSON string is supported.
			/// </summary>
			public override bool CanWrite => IsRhino7OrAbove;

			/// <summary>
			/// Determines if the version of Rhino is 7 or above, which supports RhinoCommon serialization.
			/// </summary>
			private bool IsRhino7OrAbove => RhinoApp.ExeVersion >= 7;


			/// <summary>
			/// Gets the instance of <see cref="Type.GetMethod(string, Type[])"/> using reflection.
			/// </summary>
			private static MethodInfo RhinoObjectFromJson => _rhinoObjectFromJson ?? GetRhinoObjectFromJson();

			/// <summary>
			/// Serializes any <see cref="Rhino.Geometry.GeometryBase"/> to a JSON string.
			/// </summary>
			/// <param name="writer">The JSON writer.</param>
			/// <param name="value">The value.</param>
			/// <param name="serializer">The serializer.</param>
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
			{
				string encoded;
				SerializationOptions options = new SerializationOptions();
				// The cast to dynamic defers binding of ToJSON to run time, so this compiles
				// against RhinoCommon builds that lack the method; it is only reached when
				// CanWrite is true.
				encoded = (string)((dynamic)(Rhino.Geometry.GeometryBase)value).ToJSON(options);
				// The geometry travels as a JSON string value holding Rhino's own encoding, not as
				// a nested object.
				serializer.Serialize(writer, encoded);
			}

			/// <summary>
			/// Determines if the object being converted is a Rhino geometry object derived from
			/// <see cref="Rhino.Geometry.GeometryBase"/>.
			/// </summary>
			/// <param name="objectType">Type of the object.</param>
			public override bool CanConvert(Type objectType)
			{
				return typeof(Rhino.Geometry.GeometryBase).IsAssignableFrom(objectType);
			}

			/// <summary>
			/// Deserializes a Rhino object serialized using Rhino's <see cref="
			/// Rhino.Runtime.CommonObject.FromJSON(System.Collections.Generic.Dictionary{string, string})
			/// "/> serializer.
			/// </summary>
			/// <param name="reader">The reader.</param>
			/// <param name="objectType">Type of the object.</param>
			/// <param name="existingValue">The existing value of object being read.</param>
			/// <param name="serializer">The serializer.</param>
			public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
				JsonSerializer serializer)
			{
				// Expects the token to be the string written by WriteJson; its content is parsed
				// again as a string-to-string dictionary.
				var val = JsonConvert.DeserializeObject<Dictionary<string, string>>((string)reader.Value);
				// Yields null when FromJSON is not found by reflection, so missing support gives a
				// null value rather than an exception.
				return RhinoObjectFromJson?.Invoke(null, new dynamic[] { val });
			}

			/// <summary>
			/// Gets an instance of <see cref="Type.GetMethod(string, Type[])"/> using reflection.
			/// </summary>
			private static MethodInfo GetRhinoObjectFromJson()
			{
				// Looked up by name and exact parameter type so the assembly loads on Rhino
				// versions where FromJSON does not exist.
				return typeof(Rhino.Runtime.CommonObject).GetMethod("FromJSON",
					new[] { typeof(Dictionary<string, string>) });
			}
		}
	}
}
