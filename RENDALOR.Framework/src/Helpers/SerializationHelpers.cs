using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Resources;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO.Compression;
using System.Text;

namespace RENDALOR.Helpers
{
    /// <summary>
    /// Reads and writes the project's files: JSON, optionally gzip-compressed, with the runtime
    /// types of polymorphic members recorded so payloads come back as the types they were saved as.
    /// </summary>
    public static class SerializationHelpers
    {
        private static readonly List<JsonConverter> _converters = new List<JsonConverter>();

        private static ISerializationBinder _binder = new AssemblyTolerantBinder();

        private static JsonSerializerSettings Settings => new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Auto,
            PreserveReferencesHandling = PreserveReferencesHandling.Objects,
            ReferenceLoopHandling = ReferenceLoopHandling.Serialize,
            SerializationBinder = _binder,
            Converters = _converters.ToList(),
        };

        /// <summary>
        /// Adds a converter to every later serialization.
        /// </summary>
        public static void AddConverter(JsonConverter converter)
        {
            lock (_converters)
                if (!_converters.Contains(converter)) _converters.Add(converter);
        }

        /// <summary>
        /// Sets the binder that resolves the type names recorded in files.
        /// </summary>
        public static void SetBinder(ISerializationBinder binder) => _binder = binder ?? new AssemblyTolerantBinder();

        /// <summary>
        /// Resolves recorded type names, and when the recorded assembly cannot be loaded (renamed,
        /// another version) looks for the type by its name among the loaded assemblies.
        /// </summary>
        public class AssemblyTolerantBinder : DefaultSerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                try
                {
                    return base.BindToType(assemblyName, typeName);
                }
                catch (JsonSerializationException)
                {
                    return GetType(typeName) ?? throw new JsonSerializationException($"Could not resolve type '{typeName}, {assemblyName}'.");
                }
            }

            protected virtual Type GetType(string typeName)
                => AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName, false)).FirstOrDefault(t => t != null);
        }

        /// <summary>
        /// Reads the type and assembly names out of an error about a type that could not be
        /// resolved, e.g. "... 'Some.Type, Some.Assembly' ...".
        /// </summary>
        public static bool TryParse(Exception exception, out string typeName, out string assemblyName)
        {
            var match = Regex.Match(exception?.Message ?? string.Empty, @"'([^',]+),\s*([^',]+)'");
            typeName = match.Success ? match.Groups[1].Value : null;
            assemblyName = match.Success ? match.Groups[2].Value : null;
            return match.Success;
        }

        public static string SerializeJson(object value) => JsonConvert.SerializeObject(value, Formatting.Indented, Settings);

        /// <summary>
        /// The file name for a name and an extension given with or without its leading dot.
        /// </summary>
        public static string BuildFilePath(string folder, string name, string extension)
            => Path.Combine(folder, name + "." + extension.TrimStart('.'));

        /// <summary>
        /// Plain JSON, as sent to the web API.
        /// </summary>
        public static string SerializeDefaultJson(object value) => JsonConvert.SerializeObject(value);

        /// <summary>
        /// Compresses a text with gzip, in UTF-8 unless another encoding is given.
        /// </summary>
        public static byte[] Zip(string text, Encoding encoding)
        {
            var bytes = (encoding ?? Encoding.UTF8).GetBytes(text);
            using (var output = new MemoryStream())
            {
                using (var zip = new GZipStream(output, CompressionMode.Compress))
                    zip.Write(bytes, 0, bytes.Length);
                return output.ToArray();
            }
        }

        public static byte[] SerializeJsonAndCompress(this object value)
        {
            var json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value, Settings));
            using (var output = new MemoryStream())
            {
                using (var zip = new GZipStream(output, CompressionMode.Compress))
                    zip.Write(json, 0, json.Length);
                return output.ToArray();
            }
        }

        public static T DeserializeCompressedJson<T>(byte[] data)
        {
            using (var input = new GZipStream(new MemoryStream(data), CompressionMode.Decompress))
            using (var reader = new StreamReader(input, Encoding.UTF8))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), Settings);
        }

        public static bool SerializeJson(string filename, string directory, object value, string extension)
        {
            try
            {
                Directory.CreateDirectory(directory);
                File.WriteAllText(BuildFilePath(directory, filename, extension), SerializeJson(value));
                return true;
            }
            catch (Exception) { return false; }
        }

        public static bool SerializeJsonAndCompress(string name, string folder, object value, string extension)
        {
            try
            {
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(BuildFilePath(folder, name, extension), value.SerializeJsonAndCompress());
                return true;
            }
            catch (Exception) { return false; }
        }

        public static T DeserializeJson<T>(string path) => JsonConvert.DeserializeObject<T>(File.ReadAllText(path), Settings);

        /// <summary>
        /// Reads an XML file into T; a file that does not read gives the default of T, or throws
        /// when throwOnFailure is set.
        /// </summary>
        public static T DeserializeXML<T>(string path, bool throwOnFailure = false)
        {
            using (var reader = new StreamReader(path))
                return DeserializeXML<T>(reader, throwOnFailure);
        }

        public static T DeserializeXMLString<T>(string text, bool throwOnFailure = false)
        {
            using (var reader = new StringReader(text))
                return DeserializeXML<T>(reader, throwOnFailure);
        }

        private static T DeserializeXML<T>(TextReader reader, bool throwOnFailure)
        {
            try
            {
                return (T)new System.Xml.Serialization.XmlSerializer(typeof(T)).Deserialize(reader);
            }
            catch (Exception) when (!throwOnFailure)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Reads a compressed JSON file; with settings given they replace the default ones.
        /// </summary>
        public static T DeserializeCompressedJson<T>(string path, JsonSerializerSettings settings = null)
        {
            using (var input = new GZipStream(File.OpenRead(path), CompressionMode.Decompress))
            using (var reader = new StreamReader(input, Encoding.UTF8))
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd(), settings ?? Settings);
        }

        /// <summary>
        /// With a payload, writes the payload into the folder; without one, writes the item's
        /// header into its id and version folder under the given root.
        /// </summary>
        public static bool SerializeCatalogItem(string path, CatalogItem item, ICataloguable payload = null)
        {
            if (payload != null)
                return SerializeJsonAndCompress(item.Id, path, payload, FileExt.Payload);
            return SerializeJson(item.Id, Path.Combine(path, item.Id, item.Version.ToString()), item, item.Extension);
        }

        public static TItem DeserializeCatalogItem<TItem>(string path) where TItem : CatalogItem
        {
            try { return DeserializeJson<TItem>(path); }
            catch (Exception) { return null; }
        }

        public static bool SerializeLicense(object user, string path)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllBytes(path, user.SerializeJsonAndCompress());
                return true;
            }
            catch (Exception) { return false; }
        }

        public static Web.User.User DeserializeLicense(string path)
        {
            try { return DeserializeCompressedJson<Web.User.User>(path); }
            catch (Exception) { return null; }
        }

        /// <summary>
        /// Whether another process holds the file open.
        /// </summary>
        public static bool IsFileLocked(string path)
        {
            if (!File.Exists(path)) return false;
            try
            {
                using (File.Open(path, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
                return false;
            }
            catch (IOException) { return true; }
        }
    }
}
