/*
 * Reads and writes program objects as JSON, plain or compressed, through SerializationHelpers:
 * sessions, tags with their icon files, machine languages, controllers and procedure solving
 * reports. Session and report saves that purge meshes first swap each part's Body for a clone and
 * restore the originals after the write, so only the saved graph differs. The Initialize… methods
 * hand back clones for callers to serialize, while TerminateMechanismSerialization removes a
 * mechanism's elements from the current session graph. The reflection lists, the content-aware
 * type binder and the Newtonsoft converters support deserialization by resolving types through the
 * running Client and building settings objects from its container.
 */
using RENDALOR.Catalogs;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Communications;
using RENDALOR.Control;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Kinematics;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Grammar;
using RENDALOR.Logic;
using RENDALOR.Numerics.Expressions;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units;
using MathNet.Numerics.LinearAlgebra.Double;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Unity;

namespace RENDALOR.Serialization
{
    public static partial class Helpers
    {
        #region Constants

        private const string SerializationSuite = "{01F8CA78-8D0A-44E5-994D-6CF1ECD5E816}";
        private const string JSONSet = "{9ADCED7F-3278-44CB-8776-BF119ECB65B1}";
        private const string JSONFileSet = "{DBC00FA6-BF14-4974-A51B-E1985E5C2D3B}";
        private const string JSONTextSet = "{637D491A-8C1E-4953-A664-B61CB4E80912}";
        private const string XMLSet = "{252F2D90-9E80-42A3-A04D-40DB1C173675}";
        private const string XMLFileSet = "{870EA0FB-12B5-411E-B7F7-D0C886F39E99}";
        private const string XMLTextSet = "{396AF7D1-337A-4A63-B6C8-0FE9FD02B5E7}";
        #endregion

        #region Helper functions
        /// <summary>
        /// Writes only when write is true; otherwise log stays null. The extension comes from
        /// fileName: "robot.zip" gives fileName "robot" and extension "zip", and a bare "robot"
        /// uses FileExt.Payload. On failure log gets the error text and the exception is rethrown,
        /// so the caller gets the exception and not a returned log.
        /// </summary>
        public static void Write(string fileName, string path, object value, [RENDALOR.Reflection.Attributes.Default(false)] bool write, out string log)
        {
            log = null;
            if (write)
            {
                try
                {
                    string ext = Path.GetExtension(fileName);
                    if (string.IsNullOrEmpty(ext)) ext = FileExt.Payload;
                    else
                    {
                        // GetExtension keeps the leading dot, so ".zip" becomes "zip".
                        // GetFileNameWithoutExtension also drops any folders in fileName, but only
                        // on this branch, because a name without an extension is used unchanged.
                        ext = ext.Replace(".", "");
                        fileName = Path.GetFileNameWithoutExtension(fileName);
                    }

                    RENDALOR.Helpers.SerializationHelpers.SerializeJsonAndCompress(fileName, path, value, ext);
                    log = "";
                    // On success log holds the written file's path. For example, path "out",
                    // fileName "robot" and ext "zip" give "out/robot.zip" with the platform
                    // separator.
                    log = Path.Combine(path, fileName + "." + ext) ?? log;

                }
                catch (Exception e)
                {
                    log = "Serialization failed:\n" + e.Message + ": " + e.Message;
                    throw;
                }
            }
        }

        /// <summary>
        /// Reads only when read is true; otherwise both outputs stay null. TryRead keeps
        /// throwOnFailure at true, so a failed read throws out of this method.
        /// </summary>
        public static void Read(string path, [RENDALOR.Reflection.Attributes.Default(false)] bool read, out string log, out object @object)
        {
            @object = null;
            log = null;
            if (read)
            {
                TryRead<object>(path, out @object, out log);
            }
        }

        /// <summary>
        /// Reads the file like Read, then places it only if the result is a Mechanism. For any
        /// other type, or when read is false, mechanism stays null and the loaded object is
        /// dropped.
        /// </summary>
        public static void ReadAndPlace(string path, [RENDALOR.Reflection.Attributes.Default(false)] bool read, out string log, [RENDALOR.Reflection.Attributes.Rendered] out Mechanism mechanism)
        {
            mechanism = null;
            log = null;
            if (read)
            {
                Read(path, read, out log, out object @object);
                // PlaceRobot gets a local copy of the mechanism by ref and every other input as
                // null. Its result becomes the rendered output.
                if (@object is Mechanism mech) Mechanism.PlaceRobot(ref mech, null, null, null, null, out mechanism);
            }
        }
        #endregion

        #region JSON
        /// <summary>
        /// With toRENDALOR, obj first goes through the client converters and is kept as is if none
        /// applies. The name defaults through EnsureName, and path is used unchanged as the folder.
        /// Otherwise a path that ends in a file name chooses the name and extension, as the helper
        /// below shows.
        /// </summary>
        public static void SerializeJSONToFile(object obj,
            [RENDALOR.Reflection.Attributes.Default(true)] bool toRENDALOR,
            string path,
            [RENDALOR.Reflection.Attributes.Default(null)] string name,
            [RENDALOR.Reflection.Attributes.Default("json")] string extension,
            out bool success)
        {
            if (toRENDALOR)
            {
                ConvertToRENDALOR(ref obj);
                name = EnsureName(name, obj);
                success = SerializationHelpers.SerializeJson(name, path, obj, extension);
                return;
            }
            // For "out/robot.json", name becomes "robot" and extension "json", replacing the
            // arguments. The next line then cuts path to "out". A path without an extension leaves
            // name, extension and path as passed.
            ExtractFilenameFromPath(path, ref name, ref extension);
            if (!string.IsNullOrEmpty(Path.GetExtension(path))) path = Path.GetDirectoryName(path);
            success = SerializationHelpers.SerializeJson(name, path, obj, extension);
        }


        /// <summary>
        /// Same as SerializeJSONToFile except for the compressed writer and the default extension
        /// "zip". A path such as "out/robot.json" still overrides the extension with "json".
        /// </summary>
        public static void SerializeCompressedJSONToFile(object obj,
            [RENDALOR.Reflection.Attributes.Default(true)] bool toRENDALOR,
            string path,
            [RENDALOR.Reflection.Attributes.Default(null)] string name,
            [RENDALOR.Reflection.Attributes.Default("zip")] string extension,
            out bool success)
        {
            if (toRENDALOR)
            {
                ConvertToRENDALOR(ref obj);
                name = EnsureName(name, obj);
                success = SerializationHelpers.SerializeJsonAndCompress(name, path, obj, extension);
                return;
            }
            ExtractFilenameFromPath(path, ref name, ref extension);
            if (!string.IsNullOrEmpty(Path.GetExtension(path))) path = Path.GetDirectoryName(path);
            success = SerializationHelpers.SerializeJsonAndCompress(name, path, obj, extension);
        }

        /// <summary>
        /// success is false when obj is null after the optional conversion, and json is then empty.
        /// It is also false when the serializer returns an empty or null string.
        /// </summary>
        public static void SerializeJSONToText(
            object obj,
            [RENDALOR.Reflection.Attributes.Default(true)] bool toRENDALOR,
            out bool success,
            out string json)
        {
            if (toRENDALOR) ConvertToRENDALOR(ref obj);
            if (obj == null)
            {
                success = false;
                json = string.Empty;
                return;
            }
            json = SerializationHelpers.SerializeJson(obj);
            success = !string.IsNullOrEmpty(json);
        }

        /// <summary>
        /// Differs from SerializeJSONToText only in using SerializeDefaultJson instead of
        /// SerializeJson.
        /// </summary>
        public static void SerializeRawJSONToText(
            object obj,
            [RENDALOR.Reflection.Attributes.Default(true)] bool toRENDALOR,
            out bool success,
            out string json)
        {
            if (toRENDALOR) ConvertToRENDALOR(ref obj);
            if (obj == null)
            {
                success = false;
                json = string.Empty;
                return;
            }
            json = SerializationHelpers.SerializeDefaultJson(obj);
            success = !string.IsNullOrEmpty(json);
        }

        /// <summary>
        /// Changes name and extension only when path has an extension. Otherwise the caller's
        /// values stay as they were.
        /// </summary>
        private static void ExtractFilenameFromPath(string path, ref string name, ref string extension)
        {
            if (!string.IsNullOrEmpty(Path.GetExtension(path)))
            {
                name = Path.GetFileNameWithoutExtension(path);
                extension = Path.GetExtension(path).TrimStart('.');
            }
        }
        /// <summary>
        /// Picks a name in order: the given name, then the Identity.Alias of an IIdentifiable
        /// object, then "Unnamed". An empty alias also falls through to "Unnamed".
        /// </summary>
        private static string EnsureName(string name, object obj)
        {
            if (string.IsNullOrEmpty(name) && obj is IIdentifiable identified) name = identified.Identity.Alias;
            if (string.IsNullOrEmpty(name)) name = "Unnamed";
            return name;
        }

        /// <summary>
        /// Replaces obj only when a converter reports success. A failed or missing conversion
        /// leaves the caller's object as it was, and null returns false without calling the
        /// converters.
        /// </summary>
        private static bool ConvertToRENDALOR(ref object obj)
        {
            if (obj == null) return false;
            // The converters' second output is discarded; only the converted object and the
            // success flag are used.
            bool converted = Client.Instance.Converters.Convert(obj, out object newObj, out _, true);
            if (converted) obj = newObj;
            return converted;
        }

        /// <summary>
        /// Reads compressed JSON as T. With throwOnFailure true, which is the default, the
        /// exception is rethrown after log is set. With false, value is default(T) and false is
        /// returned with the message in log.
        /// </summary>
        public static bool TryRead<T>(string path, out T value, out string log, bool throwOnFailure = true)
        {
            try
            {
                value = SerializationHelpers.DeserializeCompressedJson<T>(path);
                log = $"{typeof(T).Name} imported from {path}";
                return true;
            }
            catch (Exception e)
            {
                log = "Deserialization failed:\n" + e.Message + ": " + e.Message;
                if (throwOnFailure) throw;
                value = default;
                return false;
            }
        }
        #endregion

        #region Session
        /// <summary>
        /// Shortcut that saves Session.Current.
        /// </summary>
        public static byte[] SerializeSession(bool purgeMeshes = false)
        {
            return SerializeSession(Session.Current, purgeMeshes);
        }

        /// <summary>
        /// Saves a clone of the session. Part bodies are swapped before the write and restored
        /// right after it, so only the bytes reflect purgeMeshes.
        /// </summary>
        public static byte[] SerializeSession(Session session, bool purgeMeshes = false)
        {
            session = InitializeSessionSerialization(session, purgeMeshes, out Dictionary<Part, Body> parts);
            byte[] serialized = SerializationHelpers.SerializeJsonAndCompress(session);
            TerminateSessionSerialization(parts);
            return serialized;
        }

        public static bool SerializeSession(string path, string name = "", bool purgeMeshes = false)
        {
            return SerializeSession(Session.Current, path, name, purgeMeshes);
        }

        /// <summary>
        /// The file name is name if given, else the session alias, else its GUID as text. The file
        /// always gets FileExt.Session as its extension.
        /// </summary>
        public static bool SerializeSession(Session session, string path, string name = "", bool purgeMeshes = false)
        {
            session = InitializeSessionSerialization(session, purgeMeshes, out Dictionary<Part, Body> parts);
            bool success = SerializationHelpers.SerializeJsonAndCompress(string.IsNullOrEmpty(name) ? (!string.IsNullOrEmpty(session.Identity.Alias) ? session.Identity.Alias : session.Identity.GUID.ToString()) : name, path, session, FileExt.Session);
            TerminateSessionSerialization(parts);
            return success;
        }

        /// <summary>
        /// The session is cloned first, and the body swap then runs on the clone's object graph.
        /// </summary>
        private static Session InitializeSessionSerialization(Session session, bool purgeMeshes, out Dictionary<Part, Body> parts)
        {
            session = session.Clone();
            InitializeObjectGraphSerialization(session.ObjectGraph, purgeMeshes, out parts);
            return session;
        }

        private static void TerminateSessionSerialization(Dictionary<Part, Body> parts)
        {
            TerminateObjectGraphSerialization(parts);
        }

        /// <summary>
        /// Without purgeMeshes, parts stays empty and nothing is swapped. With it, every Part's
        /// Body is saved in parts and replaced by a clone made with maximumFidelity null. A part
        /// with a null Body keeps null and is still recorded.
        /// </summary>
        private static ObjectGraph InitializeObjectGraphSerialization(ObjectGraph objectGraph, bool purgeMeshes, out Dictionary<Part, Body> parts)
        {
            parts = new Dictionary<Part, Body>();
            if (purgeMeshes)
            {
                foreach (Part part in objectGraph.Vertices.OfType<Part>())
                {
                    parts[part] = part.Body;
                    part.Body = part.Body?.Clone(maximumFidelity: null);
                }
            }
            return objectGraph;
        }

        private static void TerminateObjectGraphSerialization(Dictionary<Part, Body> parts)
        {
            if (parts.Count == 0) return;
            // Puts each saved Body back on its part. Each entry writes a different part, so the
            // loop can run in parallel. An empty dictionary returns at once.
            Parallel.ForEach(parts, (part) => { part.Key.Body = part.Value; });
        }

        /// <summary>
        /// Both DeserializeSession overloads decode compressed JSON and then register the result
        /// with the client.
        /// </summary>
        public static Session DeserializeSession(string path, bool load = false)
        {
            return FinalizeSessionDeserialization(SerializationHelpers.DeserializeCompressedJson<Session>(path), load);
        }

        public static Session DeserializeSession(byte[] bytes, bool load = false)
        {
            return FinalizeSessionDeserialization(SerializationHelpers.DeserializeCompressedJson<Session>(bytes), load);
        }

        private static Session FinalizeSessionDeserialization(Session session, bool load)
        {
            // Registers the session under its GUID, passing load on to AddSession. The same
            // instance is returned to the caller.
            Client.Instance.AddSession(session.Identity.GUID, session, load);
            return session;
        }

        #endregion

        #region Tags

        /// <summary>
        /// Writes the tag as "&lt;GUID&gt;.&lt;FileExt.Tag&gt;" into path/Folders.Tags, creating
        /// the folder if needed, and stores its icon beside it. The icon gets the tag's GUID and
        /// its original extension: GUID g with "icon.png" gives "g.png".
        /// </summary>
        public static bool SerializeTag(Tag tag, string path = null)
        {
            /// If no path is given, get a default one for the installation
            if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(RENDALOR_InstallationPaths.SharedInstallationFolder, Folders.Catalog);
            string folder = System.IO.Path.Combine(path, Folders.Tags);
            if (!System.IO.Directory.Exists(folder)) System.IO.Directory.CreateDirectory(folder);

            string iconName = $"{tag.Identity.GUID}{System.IO.Path.GetExtension(tag.IllustrationPath.OriginalString)}";
            string iconOutputPath = System.IO.Path.Combine(folder, iconName);

            // Runs only when the current icon file exists; otherwise IllustrationPath is saved
            // unchanged.
            if (System.IO.File.Exists(tag.IllustrationPath.OriginalString))
            {
                // Copies only when source and target differ by full path, ignoring case. File.Copy
                // onto the same file would fail, and re-saving a tag whose icon is already in the
                // folder hits that case.
                if (!string.Equals(System.IO.Path.GetFullPath(tag.IllustrationPath.OriginalString), System.IO.Path.GetFullPath(iconOutputPath), StringComparison.OrdinalIgnoreCase))
                    System.IO.File.Copy(tag.IllustrationPath.OriginalString, iconOutputPath, overwrite: true);
                // The tag now points at the copy by absolute path. DeserializeTags relies on this
                // when it combines the stored path with the folder.
                tag.IllustrationPath = new Uri(iconOutputPath);

                // Forcing a collection and waiting for finalizers lets any unreachable object that
                // still holds a file in the folder open release it before the deletions below.
                System.GC.Collect();
                System.GC.WaitForPendingFinalizers();

                // Deletes every "<GUID>.*" file except the new icon, such as an older "g.jpg" when
                // "g.png" was just written. The tag's data file from an earlier save also matches
                // and is deleted here, then written again below.
                string[] existingIcons = System.IO.Directory.GetFiles(folder, $"{tag.Identity.GUID}.*");
                for (int i = 0; i < existingIcons.Length; i++)
                {
                    string oldItem = existingIcons[i];
                    string currentName = System.IO.Path.GetFileName(oldItem);

                    if (!iconName.Equals(currentName)) System.IO.File.Delete(oldItem);
                }
            }

            string name = tag.Identity.GUID.ToString();

            return SerializationHelpers.SerializeJsonAndCompress(name, folder, tag, FileExt.Tag);
        }

        /// <summary>
        /// Saves every tag in the client catalog. One failed tag does not stop the loop but makes
        /// the result false. Exceptions from SerializeTag still propagate.
        /// </summary>
        public static bool SerializeTags(string path = null)
        {
            bool success = true;
            /// If no path is given, get a default one for the installation
            if (string.IsNullOrEmpty(path)) path = System.IO.Path.Combine(RENDALOR_InstallationPaths.SharedInstallationFolder, Folders.Catalog);

            foreach (Tag tag in Client.Instance.Catalogs.Tags.Tags)
            {
                if (!SerializeTag(tag, path)) success = false;
            }

            return success;
        }

        /// <summary>
        /// A missing folder yields an empty list. With load true, even that empty list is passed to
        /// AddTags.
        /// </summary>
        public static List<Tag> DeserializeTags(string path, bool load)
        {
            List<Tag> loadedTags = new List<Tag>();

            if (System.IO.Directory.Exists(path))
            {
                string[] tagPaths = System.IO.Directory.GetFiles(path, $"*.{FileExt.Tag}");

                for (int i = 0; i < tagPaths.Length; i++)
                {
                    Tag tag = SerializationHelpers.DeserializeCompressedJson<Tag>(tagPaths[i]);
                    // Path.Combine returns the second part unchanged when it is absolute, so an
                    // absolute icon path saved by SerializeTag is used as is. A relative one is
                    // taken inside the folder.
                    string iconPath = System.IO.Path.Combine(path, tag.IllustrationPath.OriginalString);
                    // If that file is missing, the first "<GUID>.*" file that is not the tag file
                    // itself counts as the icon. If none is found, the tag gets a null
                    // IllustrationPath.
                    string icon = System.IO.File.Exists(iconPath) ? iconPath : System.IO.Directory.GetFiles(path, $"{tag.Identity.GUID}.*").FirstOrDefault(file => file != tagPaths[i]);
                    tag.IllustrationPath = icon != null ? new Uri(icon) : null;
                    loadedTags.Add(tag);
                }
            }

            if (load) Client.Instance.Catalogs.Tags.AddTags(loadedTags);
            return loadedTags;
        }

        #endregion

        #region Controller

        /// <summary>
        /// Writes a Clone() of the controller with its catalog item, so the controller passed in is
        /// not handed to the writer.
        /// </summary>
        public static bool SerializeController(string path, ControllerCatalogItem item, Controller controller)
        {
            Controller snapshot = controller.Clone();
            return SerializationHelpers.SerializeCatalogItem(path, item, snapshot);
        }
        public static Controller InitializeControllerSerialization(Controller controller)
        {
            return controller.Clone();
        }
        #endregion

        #region Mechanism

        /// <summary>
        /// Returns null for null. Otherwise it returns a clone, jogged to InitialJointPositions
        /// only when their count equals DegreesOfFreedom. For example, 6 positions on a 6-DOF
        /// mechanism are applied, while 5 leave the clone as cloned. The kinematic graph is built
        /// from the original, and only the clone is moved.
        /// </summary>
        public static Mechanism InitializeMechanismSerialization(Mechanism mechanism)
        {
            if (mechanism == null) return null;
            /// A mechanism must be always a clone of the current one
            Mechanism snapshot = (Mechanism)mechanism.Clone();

            /// If it has initial conditions, make sure they match the degrees of freedom
            if (mechanism.InitialJointPositions != null && mechanism.InitialJointPositions.Count == mechanism.DegreesOfFreedom)
                snapshot.Jog(mechanism.InitialJointPositions, new KinematicGraph(mechanism));

            return snapshot;
        }

        /// <summary>
        /// Removes each of the mechanism's edges, then each vertex, from the current session's
        /// object graph, so edges are gone before the vertices they join. The mechanism object
        /// itself is returned.
        /// </summary>
        public static Mechanism TerminateMechanismSerialization(Mechanism mechanism)
        {
            if (mechanism == null) return null;

            foreach (IObjectGraphEdge edge in mechanism.Edges)
                Session.Current.ObjectGraph.RemoveEdge(edge);

            foreach (IObjectGraphVertex vertex in mechanism.Vertices)
                Session.Current.ObjectGraph.RemoveVertex(vertex);

            return mechanism;
        }

        #endregion

        #region Part

        /// <summary>
        /// Hands back a clone for serialization.
        /// </summary>
        public static Part InitializePartSerialization(Part part)
        {
            return (Part)part.Clone();
        }
        #endregion

        #region Procedures

        /// <summary>
        /// Hands back a clone for serialization.
        /// </summary>
        public static Procedure InitializeProcedureSerialization(Procedure procedure)
        {
            return procedure.Clone();
        }

        #endregion

        #region Language

        /// <summary>
        /// Null gives false with nothing written. Otherwise the language goes to compressed JSON
        /// named by its concatenated identity, with FileExt.Language.
        /// </summary>
        public static bool SerializeLanguage(string path, MachineLanguage language)
        {
            if (language != null)
            {
                return SerializationHelpers.SerializeJsonAndCompress(language.Identity.ToConcatenatedString(), path, language, FileExt.Language);
            }
            return false;
        }

        /// <summary>
        /// String extension that reads compressed JSON. SetTemplateLanguages runs on the loaded
        /// language before it is returned.
        /// </summary>
        public static MachineLanguage DeserializeLanguage(this string path)
        {
            MachineLanguage reader = SerializationHelpers.DeserializeCompressedJson<MachineLanguage>(path);
            reader.SetTemplateLanguages();
            return reader;
        }

        /// <summary>
        /// Written as plain, uncompressed JSON. The file name comes from languageIdentifier and not
        /// from the settings object, and null settings give false.
        /// </summary>
        public static bool SerializeLanguageSettings(string path, LanguageSettings settings, LanguageIdentifier languageIdentifier)
        {
            if (settings != null)
            {
                return SerializationHelpers.SerializeJson(languageIdentifier.ToConcatenatedString(), path, settings, FileExt.LanguageSettings);
            }
            return false;
        }

        public static LanguageSettings DeserializeLanguageSettings(string path)
        {
            return SerializationHelpers.DeserializeJson<LanguageSettings>(path);
        }

        /// <summary>
        /// CleanSubVariables changes the caller's function before the write. The file is plain JSON
        /// named by the function's alias.
        /// </summary>
        public static bool SerializeSyntacticFunction(string path, SyntacticFunction nativeFunction)
        {
            nativeFunction.CleanSubVariables();
            return SerializationHelpers.SerializeJson(nativeFunction.Identity.Alias, path, nativeFunction, FileExt.LanguageComponent);
        }

        public static SyntacticFunction DeserializeSyntacticFunction(string path)
        {
            return SerializationHelpers.DeserializeJson<SyntacticFunction>(path);
        }
        #endregion 

        #region Collections of types
        /// <summary>
        /// Each Get…Types method lists the constructable types found for one base type or
        /// interface. The combined lists use Concat, which keeps duplicates, so a type found by
        /// both lookups appears twice.
        /// </summary>
        public static Type[] GetFrameTypes()
        {
            /// Collect all types that implement IFrame
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(IFrame<,,>)).ToArray();
        }

        public static Type[] GetExpressionTypes()
        {
            /// Collect all types that strictly descend from Expression
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(Expression)).ToArray();
        }

        public static Type[] GetActionTypes()
        {
            /// Collect all types that strictly descend from Action
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(Procedures.Actions.Action)).ToArray();
        }

        /// <summary>
        /// Action types followed by IEvaluable types.
        /// </summary>
        public static Type[] GetActionEdgeTypes()
        {
            return GetActionTypes().Concat(ReflectionHelpers.GetConstructableImplementingTypes(typeof(IEvaluable))).ToArray();
        }


        public static Type[] GetEvaluableTypes()
        {
            /// Collect all types that strictly descend from IEvaluable
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(IEvaluable)).ToArray();
        }

        /// <summary>
        /// Connection types first, then vertex types.
        /// </summary>
        public static Type[] GetGraphElementTypes()
        {
            return GetGraphConnectionTypes().Concat(GetGraphVertexTypes()).ToArray();
        }

        public static Type[] GetGraphConnectionTypes()
        {
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(IGraphConnection)).ToArray();
        }

        public static Type[] GetGraphVertexTypes()
        {
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(IGraphItem)).ToArray();
        }        

        public static Type[] GetObjectConnectionTypes()
        {
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(IObjectGraphEdge)).ToArray();
        }

        public static Type[] GetMeasurementTypes()
        {
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(IUnitizedValue)).ToArray();
        }

        public static Type[] GetMetaArgumentTypes()
        {
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(IHAL_MetaSyntaxArgument)).ToArray();
        }

        public static Type[] GetCommunicationGraphTypes()
        {
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(ISocket)).ToArray();
        }

        public static Type[] GetCommunicationEdgeTypes()
        {
            // Socket types followed by Bus types.
            return GetCommunicationGraphTypes().Concat(ReflectionHelpers.GetConstructableImplementingTypes(typeof(Bus))).ToArray();
        }

        public static Type[] GetObjectGraphTypes()
        {
            // Object graph vertex types plus every measurement type, so unitized values can be
            // read inside an object graph.
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(IObjectGraphVertex)).Concat(GetMeasurementTypes()).ToArray();
        }

        public static Type[] GetManagedPropertyTypes()
        {
            return ReflectionHelpers.GetConstructableImplementingTypes(typeof(Extensibility.IExtensible)).ToArray();
        }


        #endregion

        #region Solution

        /// <summary>
        /// Builds one ProcedureSolvingReport per procedure in the current executor and writes the
        /// list as compressed JSON with extension "procreport". Around the write, every part body
        /// in the current session is swapped for a clone made with maximumFidelity null and then
        /// put back, unlike the session path, where this depends on purgeMeshes.
        /// </summary>
        internal static bool SerializeSolvingReports(string path, string name, Simulation.Solution solution)
        {
            Dictionary<Part, Body> parts = new Dictionary<Part, Body>();
            foreach (Part part in Runtime.Session.Current.ObjectGraph.Vertices.OfType<Part>())
            {
                parts[part] = part.Body;
                part.Body = part.Body?.Clone(maximumFidelity: null);
            }

            List<Motion.Planning.ProcedureSolvingReport> reports = new List<Motion.Planning.ProcedureSolvingReport>();
            foreach (Procedure procedure in Runtime.Session.Current.ControlGroup.Executor.Procedures)
            {
                Motion.Planning.ProcedureSolvingReport report = new Motion.Planning.ProcedureSolvingReport(procedure);
                reports.Add(report);
            }

            bool success = RENDALOR.Helpers.SerializationHelpers.SerializeJsonAndCompress(name, path, reports, "procreport");

            foreach (KeyValuePair<Part, Body> part in parts)
            {
                part.Key.Body = part.Value;
            }
            return success;
        }

        internal static List<Motion.Planning.ProcedureSolvingReport> DeserializeSolvingReports(string path)
        {
            return SerializationHelpers.DeserializeCompressedJson<List<Motion.Planning.ProcedureSolvingReport>>(path);
        }
        #endregion

        /// <summary>
        /// Type binder that asks the client content catalog first. The base binder is used only
        /// when the client or its Content is null.
        /// </summary>
        internal class AssemblyTolerantContentBinder : SerializationHelpers.AssemblyTolerantBinder
        {
            /// <summary>
            /// Tries the full name, then only the last dotted segment: "A.B.Widget" falls back to
            /// "Widget". When Content exists and both fail, null is returned without calling the
            /// base binder.
            /// </summary>
            protected override Type GetType(string typeName)
            {
                return
                    Runtime.Client.Instance?.Content != null
                        ? Runtime.Client.Instance.Content.Find(typeName)
                          ?? (IsQualifiedTypeName(typeName, out string unqualifiedName)
                                  ? Runtime.Client.Instance.Content.Find(unqualifiedName)
                                  : null)
                        : base.GetType(typeName);
            }
            /// <summary>
            /// For "A.B.Widget", the last dot is at index 3, so unqualifiedName becomes "Widget".
            /// An empty name or one without a dot returns false and leaves unqualifiedName equal to
            /// the input.
            /// </summary>
            private static bool IsQualifiedTypeName(string typeName, out string unqualifiedName)
            {
                unqualifiedName = typeName;
                if (string.IsNullOrEmpty(typeName)) return false;
                int index = typeName.LastIndexOf('.');
                if (index < 0) return false;
                unqualifiedName = typeName.Substring(index + 1);
                return true;
            }
        }

        /// <summary>
        /// Custom converter that serializes colors through a surrogate and also reads the older "RENDALOR.Display.Color" format
        /// </summary>
        public partial class ColorConverter : Newtonsoft.Json.JsonConverter
        {
            public override bool CanWrite => true;

            public override bool CanRead => true;

            /// <summary>
            /// A Color is swapped for a ColorSurrogate before it is written. Any other value goes
            /// to the serializer unchanged.
            /// </summary>
            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
            {
                if (value is Color color)
                {
                    value = new ColorSurrogate(color);
                }
                serializer.Serialize(writer, value);
            }

            /// <summary>
            /// Reads in three ways: a "$ref" object resolves through the serializer's reference
            /// resolver, an older "RENDALOR.Display.Color" object is read from Alpha, Red, Green
            /// and Blue, and anything else fills a surrogate's A, R, G and B.
            /// </summary>
            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Load(reader);

                /// If it is a reference, resolve first
                if (jo["$ref"] != null)
                {
                    // The reference id is the string inside the "$ref" token, and the object
                    // already read under that id is returned.
                    string reference = (jo["$ref"] as Newtonsoft.Json.Linq.JValue).Value as string;

                    return serializer.ReferenceResolver.ResolveReference(serializer, reference);
                }

                /// If it's an older model...
                if (jo["$type"].Value<string>().Contains("RENDALOR.Display.Color"))
                {
                    // Each channel is read as a byte, so channel values must fit 0 to 255.
                    byte a = jo["Alpha"].Value<byte>();
                    byte r = jo["Red"].Value<byte>();
                    byte g = jo["Green"].Value<byte>();
                    byte b = jo["Blue"].Value<byte>();

                    return Color.FromArgb(a, r, g, b);
                }

                // Populate fills only the surrogate's DataMember properties from the JSON, and the
                // result is turned into a System.Drawing.Color.
                ColorSurrogate surrogate = new ColorSurrogate();
                serializer.Populate(jo.CreateReader(), surrogate);

                return surrogate.ToSystemColor();
            }

            /// <summary>
            /// Applies only to System.Drawing.Color itself.
            /// </summary>
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(System.Drawing.Color);
            }

            [DataContract]
            internal partial class ColorSurrogate
            {
                /// <summary>
                /// ReadJson creates the surrogate with this constructor and then populates it.
                /// </summary>
                public ColorSurrogate()
                {
                }

                /// <summary>
                /// The four channels are the only data members, so JSON holds just A, R, G and B.
                /// </summary>
                [DataMember]
                public byte A { get; set; }
                [DataMember]
                public byte R { get; set; }
                [DataMember]
                public byte G { get; set; }
                [DataMember]
                public byte B { get; set; }

                public System.Drawing.Color ToSystemColor()
                {
                    return Color.FromArgb(A, R, G, B);
                }
            }
        }

        /// <summary>
        /// Read-only converter. Since CanWrite is false, Newtonsoft writes SessionSettings its own
        /// way and never calls WriteJson.
        /// </summary>
        public class SessionSettingsConverter : Newtonsoft.Json.JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanRead => true;

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Load(reader);
                // The JSON fills the instance that the client's Unity container resolves instead
                // of a new object. The returned object is whatever the container supplies.
                SessionSettings settings = Runtime.Client.Instance.Container.Resolve<SessionSettings>();
                serializer.Populate(jo.CreateReader(), settings);
                
                return settings;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(SessionSettings) || typeof(SessionSettings).IsAssignableFrom(objectType);
            }
        }

        /// <summary>
        /// Same pattern as SessionSettingsConverter, for DefaultSettings and its subclasses.
        /// </summary>
        public class DefaultSettingsConverter : Newtonsoft.Json.JsonConverter
        {
            public override bool CanWrite => false;

            public override bool CanRead => true;

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Load(reader);
                // Values are written into the container-resolved DefaultSettings instance, and
                // that instance is returned.
                DefaultSettings settings = Runtime.Client.Instance.Container.Resolve<DefaultSettings>();
                serializer.Populate(jo.CreateReader(), settings);

                return settings;
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(DefaultSettings) || typeof(DefaultSettings).IsAssignableFrom(objectType);
            }
        }

        /// <summary>
        /// Custom converter that serializes controllers based on actual type
        /// </summary>
        public class RobotControllerConverter : Newtonsoft.Json.JsonConverter
        {
            /// <summary>
            /// Read-only. CanConvert accepts every IObjectGraphVertex, so this converter handles
            /// any such member where it is attached.
            /// </summary>
            public override bool CanWrite => false;

            public override bool CanRead => true;

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
            {
                // A null member (an empty graph has no root) reads back as null.
                if (reader.TokenType == Newtonsoft.Json.JsonToken.Null) return null;
                // Loading the whole object lets "$ref" and "$type" be checked and changed before
                // real deserialization.
                Newtonsoft.Json.Linq.JObject jo = Newtonsoft.Json.Linq.JObject.Load(reader);

                /// If it is a reference, resolve first
                if (jo["$ref"] is Newtonsoft.Json.Linq.JValue joValue)
                {
                    string reference = joValue.Value as string;
                    return serializer.ReferenceResolver.ResolveReference(serializer, reference);
                }

                // The check is a substring match on "$type". Any vertex JSON whose "$type" lacks
                // that text is rewritten to RobotController, so where the converter is attached
                // decides what it can read.
                if (!jo["$type"].Value<string>().Contains("RENDALOR.Control.Controller"))
                {
                    /// If we're here, the object cannot be anything more than a controller (abstract class),
                    /// So if it's not since it's serialized ontologically (pure, default object graph serialization),
                    /// Assume that it has to be a RobotController
                    jo["$type"] = typeof(Control.RobotController).AssemblyQualifiedName;
                }

                /// Normal deserialization
                return serializer.Deserialize(jo.CreateReader());
            }

            /// <summary>
            /// Matches IObjectGraphVertex and every type that implements it.
            /// </summary>
            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(IObjectGraphVertex) || typeof(IObjectGraphVertex).IsAssignableFrom(objectType);
            }
        }

    }
}
