// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: the base of geometry objects.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rhino.Runtime
{
    [Serializable]
    public abstract class CommonObject : IDisposable
    {
        public virtual bool IsValid => true;
        public bool IsDocumentControlled { get; internal set; }
        public Rhino.Collections.ArchivableDictionary UserDictionary { get; } = new Collections.ArchivableDictionary();
        public bool Disposed { get; private set; }

        public bool IsValidWithLog(out string log)
        {
            log = IsValid ? string.Empty : "The object is not valid.";
            return IsValid;
        }

        /// <summary>
        /// Without the host's archive format, objects are written as JSON by their callers; this reads nothing back.
        /// </summary>
        public static CommonObject FromJSON(Dictionary<string, string> jsonDictionary)
        {
            if (jsonDictionary == null || !jsonDictionary.TryGetValue("data", out var data) || string.IsNullOrEmpty(data)) return null;
            using (var stream = new System.IO.MemoryStream(Convert.FromBase64String(data)))
                return new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Deserialize(stream) as CommonObject;
        }

        /// <summary>
        /// The object as JSON, with the keys the host writes; its "data" holds the object in this stand-in's own
        /// binary form (the host's 3dm archive format is not available here).
        /// </summary>
        public virtual string ToJSON(FileIO.SerializationOptions options)
        {
            using (var stream = new System.IO.MemoryStream())
            {
                new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(stream, this);
                var dictionary = new Dictionary<string, string>
                {
                    ["version"] = "10000",
                    ["archive3dm"] = (options?.RhinoVersion ?? 7).ToString(System.Globalization.CultureInfo.InvariantCulture),
                    ["opennurbs"] = "0",
                    ["data"] = Convert.ToBase64String(stream.ToArray())
                };
                return "{" + string.Join(",", dictionary.Select(kv => "\"" + kv.Key + "\":\"" + kv.Value + "\"")) + "}";
            }
        }

        public void Dispose()
        {
            Disposed = true;
            GC.SuppressFinalize(this);
        }
    }
}

namespace Rhino.Collections
{
    [Serializable]
    public class ArchivableDictionary : Dictionary<string, object>
    {
        public ArchivableDictionary() { }
        protected ArchivableDictionary(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }

        public void Set(string key, object value) => this[key] = value;
        public bool TryGetString(string key, out string value)
        {
            value = TryGetValue(key, out var v) ? v as string : null;
            return value != null;
        }
    }
}
