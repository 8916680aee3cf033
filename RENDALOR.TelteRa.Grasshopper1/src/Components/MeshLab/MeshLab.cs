/*
 * Connects Rhino geometry to the pymeshlab Python library. It turns a text listing of MeshLab
 * filters into FilterSignature objects, builds FilterScript objects from them, and runs either a
 * FilterScript or raw Python text against mesh files. Running works by writing a generated Python
 * program into a fresh GUID-named folder under the system temp path. That program is launched
 * through PythonHelpers with the mesh paths, an output base path and, for a FilterScript, the
 * exported filter file as command-line arguments. The geometry overloads first export each Rhino
 * mesh or cloud to PLY through the active document, then import every PLY the program saved and
 * copy the results out. Every temp folder is deleted in a finally block, so outputs are read
 * before the enclosing folder goes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RENDALOR.TelteRa.Grasshopper1.Components.Utilities;
using Rhino;
using Rhino.Collections;
using Rhino.DocObjects;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    /// <summary>
    /// Apart from the Filters property this holds only static entry points; the public overloads
    /// with a run flag leave every output null or empty when run is false.
    /// </summary>
    public class MeshLab
    {
        internal const string MeshLabSuite = "{936C1160-323B-47F0-B32A-40F6C41EB3DC}";
        internal const string MeshLabRunSet = "{4D614635-698B-4C59-BB5E-7C7B2AAF04CD}";
        
        internal const string MeshLabFiltersSet = "{846BEFBC-6760-4C0B-BE38-8FFC8CB9275B}";
        internal const string MeshLabScriptSet = "{CDC0D019-99AC-4B68-AAE6-8534763EB9E7}";
        
        /// <summary>
        /// Used for the names of the exported input files, for the suffix the generated Python
        /// appends to saved meshes, and for the filter that picks processed files back up, so all
        /// three stay in step.
        /// </summary>
        internal const string TemporaryGeometryFileExtension = ".ply";
        internal const string ProcessedPrefix = "processed-";
        /// <summary>
        /// Prefix of every output file: the output base path ends in this name and Python appends
        /// the mesh id and extension, giving for example "processed-geometry-0.ply".
        /// </summary>
        internal const string ProcessedGeometryBaseFileName = "processed-geometry-";
        
        /// <summary>
        /// sys.argv[0] holds the Python script path, so mesh arguments start at index 1.
        /// </summary>
        private const int _pythonArgsOffset = 1;
        
        /// <summary>
        /// Indentation of the loop body in the generated Python; it must equal the four spaces
        /// written literally in the other loop-body lines, or Python rejects the block.
        /// </summary>
        private const string _indent = "    ";

        /// <summary>
        /// Read only by the public ParseFilters, from a newly created instance, when no path is
        /// given.
        /// </summary>
        public List<FilterSignature> Filters { get; set; }
        
        /// <summary>
        /// With a null or empty path this yields the Filters property of a new MeshLab; otherwise
        /// it reads and parses the file at path, throwing FileNotFoundException if the file is
        /// absent.
        /// </summary>
        public static void ParseFilters(
            [RENDALOR.Reflection.Attributes.Default(null)]
            string path,
            out List<FilterSignature> filter)
        {
            var lab = new MeshLab();
            
            if (string.IsNullOrEmpty(path))
            {
                filter = lab.Filters;
                return;
            }

            filter = ParseFilters(path);
        }

        /// <summary>
        /// Wraps the given operations in a FilterScript named alias and returns both the object and
        /// the text its Render produces for an empty argument.
        /// </summary>
        public static void CreateFilterScript(
            string alias,
            [RENDALOR.Reflection.Attributes.Default(null)]
            string comment,
            List<FilterSignature> operation,
            out FilterScript script,
            out string mlx)
        {
            script = new FilterScript
            {
                Name = alias,
                Comment = comment
            };

            // Operations keep the order of the input list; a null list makes AddRange throw.
            script.Operations.AddRange(operation);

            mlx = script.Render("");
        }
        
        /// <summary>
        /// Guards the path-based FilterScript runner with the run flag; log and errorLog stay null
        /// when run is false.
        /// </summary>
        public static void RunScript(
            [RENDALOR.Reflection.Attributes.Signature("geometryPath", "geometryPath")]
            List<string> geometryPaths,
            [RENDALOR.Reflection.Attributes.Signature("outputPath", "outputPath")]
            string outputPath,
            FilterScript script,
            bool run,
            out string log,
            out string errorLog)
        {
            log = null;
            errorLog = null;
            
            if (!run)
            {
                return;
            }
            
            // The inner overload takes the script first, then the paths.
            RunScript(script, geometryPaths, outputPath, out log, out errorLog);
        }
        
        /// <summary>
        /// Same guard for raw Python text, which is inserted into the generated program in place of
        /// a filter file.
        /// </summary>
        public static void RunScript(
            [RENDALOR.Reflection.Attributes.Signature("geometryPath", "geometryPath")]
            List<string> geometryPaths,
            [RENDALOR.Reflection.Attributes.Signature("outputPath", "outputPath")]
            string outputPath,
            string script,
            bool run,
            out string log,
            out string errorLog)
        {
            log = null;
            errorLog = null;
            
            if (!run)
            {
                return;
            }
            
            RunScript(script, geometryPaths, outputPath, out log, out errorLog);
        }

        /// <summary>
        /// Round-trips Rhino meshes and point clouds through pymeshlab: each input is exported to
        /// PLY in a private temp folder, the script runs on those files, and every processed PLY is
        /// imported back and copied into meshes2 and clouds2.
        /// </summary>
        public static void RunScript(
            [RENDALOR.Reflection.Attributes.Default(null)]
            [RENDALOR.Reflection.Attributes.Signature("Mesh", "Mesh")]
            List<Mesh> meshes,
            [RENDALOR.Reflection.Attributes.Signature("cloud", "cloud")]
            [RENDALOR.Reflection.Attributes.Default(null)]
            List<PointCloud> clouds,
            FilterScript script,
            bool run,
            out string log,
            out string errorLog,
            [RENDALOR.Reflection.Attributes.Signature("Mesh", "Mesh")]
            out List<Mesh> meshes2,
            [RENDALOR.Reflection.Attributes.Signature("cloud", "cloud")]
            out List<PointCloud> clouds2)
        {
            log = null;
            errorLog = null;
            meshes2 = new List<Mesh>();
            clouds2 = new List<PointCloud>();
            
            if (!run)
            {
                return;
            }

            // With no input at all it returns the empty lists before touching the document or the
            // disk.
            if (meshes == null && clouds == null)
            {
                return;
            }

            // A GUID-named subfolder keeps this call's inputs and outputs apart from other runs,
            // which matters because the read step takes every file in the folder that carries the
            // processed prefix.
            var tempPath = Path.GetTempPath();
            var outputSubPath = Guid.NewGuid();
            var tempPathWithSubPath = Path.Combine(tempPath, outputSubPath.ToString());
            
            Directory.CreateDirectory(tempPathWithSubPath);
            
            try
            {
                var doc = RhinoDoc.ActiveDoc;

                // Export in WriteGeometriesToTemporaryFiles writes whatever is selected, so the
                // selection is cleared first to leave only the temporary object selected.
                doc.Objects.UnselectAll();
                var tempGeometryPaths = new List<string>();
            
                // Needed to get the actual Rhino ObjectIDs of whatever is being passed in since the GUID attribute on
                // many Rhino types is hidden.
                if(meshes != null) { WriteGeometriesToTemporaryFiles(meshes.Cast<GeometryBase>().ToList(), tempPathWithSubPath, doc, tempGeometryPaths); }
                if(clouds != null) { WriteGeometriesToTemporaryFiles(clouds.Cast<GeometryBase>().ToList(), tempPathWithSubPath, doc, tempGeometryPaths); }
                
                // The output base is the folder plus "processed-geometry-", to which Python
                // appends each mesh id and ".ply"; inputs are named mesh{i}.ply, so they never
                // match the prefix the read step filters on.
                RunScript(
                    script, 
                    tempGeometryPaths, 
                    Path.Combine(tempPathWithSubPath, ProcessedGeometryBaseFileName), 
                    out log,
                    out errorLog);
                
                // This must run inside the try, because the finally below deletes the folder
                // holding the processed files.
                ReadGeometriesFromTemporaryFiles(meshes2, clouds2, tempPathWithSubPath, doc);
            }
            finally
            {
                // The recursive delete removes the inputs, the processed outputs and the folder
                // itself; the nested RunScript has already removed its own separate folder.
                Directory.Delete(tempPathWithSubPath, true);
            }
        }
        
        /// <summary>
        /// Same pipeline for raw Python text; the only other difference is that clouds pass through
        /// the RENDALOR converter before export.
        /// </summary>
        public static void RunScript(
            [RENDALOR.Reflection.Attributes.Default(null)]
            [RENDALOR.Reflection.Attributes.Signature("Mesh", "Mesh")]
            List<Mesh> meshes,
            [RENDALOR.Reflection.Attributes.Default(null)]
            [RENDALOR.Reflection.Attributes.Signature("Cloud", "Cloud")]
            List<PointCloud> clouds,
            string script,
            bool run,
            out string log,
            out string errorLog,
            [RENDALOR.Reflection.Attributes.Signature("Mesh", "Mesh")]
            out List<Mesh> meshes2,
            [RENDALOR.Reflection.Attributes.Signature("Cloud", "Cloud")]
            out List<PointCloud> clouds2)
        {
            log = null;
            errorLog = null;
            meshes2 = new List<Mesh>();
            clouds2 = new List<PointCloud>();

            if (!run)
            {
                return;
            }

            if (meshes == null && clouds == null)
            {
                return;
            }

            var tempPath = Path.GetTempPath();
            var outputSubPath = Guid.NewGuid();
            var tempPathWithSubPath = Path.Combine(tempPath, outputSubPath.ToString());
            
            Directory.CreateDirectory(tempPathWithSubPath);
            
            try
            {
                var doc = RhinoDoc.ActiveDoc;

                doc.Objects.UnselectAll();
                var tempGeometryPaths = new List<string>();
            
                // Needed to get the actual Rhino ObjectIDs of whatever is being passed in since the GUID attribute on
                // many Rhino types is hidden.
                if(meshes != null) { WriteGeometriesToTemporaryFiles(meshes.Cast<GeometryBase>().ToList(), tempPathWithSubPath, doc, tempGeometryPaths); }
                if(clouds != null)
                {
                    // Each cloud is passed through the RENDALOR converter before being written, so
                    // this overload can be fed either cloud type.
                    WriteGeometriesToTemporaryFiles(
                        clouds
                            .Select(c => RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.PointCloud, PointCloud>.From(c))
                            .Cast<GeometryBase>()
                            .ToList(),
                        tempPathWithSubPath,
                        doc,
                        tempGeometryPaths);
                }
                
                RunScript(
                    script, 
                    tempGeometryPaths, 
                    Path.Combine(tempPathWithSubPath, ProcessedGeometryBaseFileName), 
                    out log,
                    out errorLog);

                ReadGeometriesFromTemporaryFiles(meshes2, clouds2, tempPathWithSubPath, doc);
            }
            finally
            {
                Directory.Delete(tempPathWithSubPath, true);
            }
        }

        /// <summary>
        /// Imports each processed PLY into the active document through Rhino's command line, takes
        /// the first mesh and first point cloud among the imported objects, adds them to the output
        /// lists and deletes the document objects again. Files are visited in the order
        /// Directory.EnumerateFiles returns them, which is not guaranteed to follow mesh ids.
        /// </summary>
        private static void ReadGeometriesFromTemporaryFiles(
            List<Mesh> meshes2,
            List<PointCloud> clouds2,
            string tempPath,
            RhinoDoc doc)
        {
            // Matches names such as "processed-geometry-3.ply"; the input files named mesh0.ply
            // and so on are skipped.
            using var processedTemporaryGeometryFiles =
                Directory
                    .EnumerateFiles(tempPath)
                    .Where(x => Path.GetFileNameWithoutExtension(x).StartsWith(ProcessedGeometryBaseFileName))
                    .Where(x => x.EndsWith(TemporaryGeometryFileExtension))
                    .GetEnumerator();

            while (processedTemporaryGeometryFiles.MoveNext())
            {
                var geometryTempPath = processedTemporaryGeometryFiles.Current;

                // Guards against a file that vanished between enumeration and import.
                if (!File.Exists(geometryTempPath))
                {
                    continue;
                }
                
                // Clearing the selection before import keeps older objects out of the set that
                // SelLast then selects.
                doc.Objects.UnselectAll();
                // The dash form runs Import from the command line without a dialog, and _Enter
                // accepts the remaining prompts; the path is quoted so spaces survive.
                RhinoApp.RunScript($"_-Import \"{geometryTempPath}\" _Enter", false);
                // SelLast selects the objects the import just created, which GetSelectedObjects
                // then reads.
                RhinoApp.RunScript("_-SelLast _Enter", false);

                var newState = doc.Objects.GetSelectedObjects(false, false).ToList();

                // Only the first mesh and the first point set of each imported file are taken into
                // the outputs.
                var newMesh = newState.FirstOrDefault(o => o.ObjectType == ObjectType.Mesh);
                var newCloud = newState.FirstOrDefault(o => o.ObjectType == ObjectType.PointSet);
                
                if (newMesh?.Geometry is Mesh asMesh)
                {
                    // A duplicate is stored because the document object is deleted a few lines
                    // below.
                    meshes2.Add(asMesh.DuplicateMesh());
                }
                
                var tempGeometry = newCloud == null ? null : newCloud.Geometry;
                var tempGeometryAsPointCloud = tempGeometry as PointCloud;

                if (tempGeometryAsPointCloud != null)
                {
                    clouds2.Add(new PointCloud(tempGeometryAsPointCloud));
                }

                doc.Objects.UnselectAll();
                // Removes the imported mesh and cloud from the document once their geometry has
                // been taken.
                doc.Objects.Delete(newMesh, false);
                doc.Objects.Delete(newCloud, false);
            }
        }

        /// <summary>
        /// Adds each geometry to the document, exports it to tempPath/mesh{i}.ply through Rhino's
        /// Export command, deletes the document object and records the path in tempGeometryPaths,
        /// whose order becomes the order of the Python arguments.
        /// </summary>
        private static void WriteGeometriesToTemporaryFiles(
            List<GeometryBase> geometries,
            string tempPath,
            RhinoDoc doc,
            List<string> tempGeometryPaths)
        {
            // A null list adds nothing.
            if (geometries != null)
            {
                for (var i = 0; i < geometries.Count; i++)
                {
                    var tempRef = doc.Objects.Add(geometries[i]);
                    // The name uses the list index, for example mesh0.ply and mesh1.ply, none of
                    // which start with the processed prefix.
                    var tempMeshPath = Path.Combine(tempPath, $"mesh{i}{TemporaryGeometryFileExtension}");
                
                    // Export writes the selected objects, so the object must be selected here.
                    doc.Objects.Select(tempRef);
                    RhinoApp.RunScript($"_-Export \"{tempMeshPath}\" _Enter", false);
                    // Deleting right after export keeps this object out of the selection for the
                    // next export.
                    doc.Objects.Delete(tempRef, true);
                
                    tempGeometryPaths.Add(tempMeshPath);
                }
            }
        }
        
        /// <summary>
        /// Reads the whole file and hands its lines to the parser; a missing file raises
        /// FileNotFoundException with the path in the message.
        /// </summary>
        private static List<FilterSignature> ParseFilters(string pathToFilterDocumentation)
        {
            if (!File.Exists(pathToFilterDocumentation))
            {
                throw new FileNotFoundException(
                    $"The MeshLab filter list was not found at the specified location: {pathToFilterDocumentation}");
            }

            return ParseFilters(File.ReadAllLines(pathToFilterDocumentation));
        }

        /// <summary>
        /// Parses in two passes. First, every line starting with ".. data:: " opens a block keyed
        /// by the quote-stripped name that follows, and later non-blank lines join that block.
        /// Second, each block is read by position: entry 0 holds the MeshLab filter name, entry 2
        /// the description, and from entry 4 on come parameters, each opened by a line beginning
        /// with "``".
        /// </summary>
        private static List<FilterSignature> ParseFilters(IEnumerable<string> filterDocumentation)
        {
            var filters = new List<FilterSignature>();
            var filtersRaw = new Dictionary<string, List<string>>();

            const string dataTypePrefix = ".. data:: ";
            
            // Holds the block being collected; it stays null until the first header, so stray
            // leading lines are ignored.
            KeyValuePair<string, List<string>>? temp = null;
            string tempEntry;
            foreach (var filterLine in filterDocumentation)
            {
                if (filterLine.StartsWith(dataTypePrefix))
                {
                    if (temp.HasValue)
                    {
                        // Dictionary.Add throws ArgumentException if two headers give the same
                        // name, which aborts the whole parse.
                        filtersRaw.Add(temp.Value.Key, temp.Value.Value);
                    }

                    // Every single quote is removed, so ".. data:: 'smooth'" yields the key
                    // smooth.
                    var nameRaw = filterLine.Replace(dataTypePrefix, "").Replace("'", "").Trim();

                    temp = new KeyValuePair<string, List<string>>(nameRaw, new List<string>());
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(filterLine))
                    {
                        continue;
                    }
                    
                    if(!temp.HasValue) { continue; }

                    tempEntry = filterLine;
                    
                    temp.Value.Value.Add(tempEntry);
                }
            }

            // The last block has no following header to flush it, so it is added here.
            if (temp.HasValue)
            {
                filtersRaw.Add(temp.Value.Key, temp.Value.Value);
            }

            var infoIndicator = "*MeshLab filter name*: ";

            foreach (var filterRaw in filtersRaw)
            {
                // Each block needs at least three entries, or these indexers throw and the whole
                // parse fails.
                var name = filterRaw.Value[0].Trim().Replace(infoIndicator, "").Replace("'", "").Trim();
                var description = filterRaw.Value[2].Trim().Replace("</p>", "");

                var paramsRaw = new Dictionary<string, List<string>>();
                
                var paramKeystore = "``";
                
                KeyValuePair<string, List<string>>? currentParam = null;
                // Entries before index 4 are never read as parameters.
                foreach (var paramLine in filterRaw.Value.Skip(4))
                {
                    var line = paramLine.Trim();
                    
                    // A parameter header such as "``iterations`` : int = 3" loses its backticks.
                    // The text before the first ':' becomes the alias, and the rest, rejoined with
                    // ':', becomes the first entry, " int = 3".
                    if (line.StartsWith(paramKeystore))
                    {
                        line = line.Replace(paramKeystore, "");
                        
                        if(currentParam.HasValue) 
                        {
                            paramsRaw.Add(currentParam.Value.Key, currentParam.Value.Value);
                        }
                        
                        var aliasRaw = line.Split(':');
                        
                        currentParam = new KeyValuePair<string, List<string>>(
                            aliasRaw[0].Trim(),
                            new List<string> { string.Join(":", aliasRaw.Skip(1)) });
                    }
                    else
                    {
                        if(!currentParam.HasValue) { continue; }
                        
                        // Continuation lines are stored untrimmed; the last one later becomes the
                        // description.
                        currentParam.Value.Value.Add(paramLine);
                    }
                }
                
                if (currentParam.HasValue)
                {
                    paramsRaw.Add(currentParam.Value.Key, currentParam.Value.Value);
                }

                // One unsupported type, or a percentage without '%', marks the whole filter
                // unknown, and the filter is left out of the result.
                var isUnknown = false;
                var parameters = new List<FilterParameter>();
                
                foreach (var paramRaw in paramsRaw)
                {
                    FilterParameter parameter = null;

                    var alias = paramRaw.Key;
                    // Text before the first '=' is the type name and the rest is rejoined with '='
                    // as the default, so "str = 'a' (or int = 0)" gives type "str" and default
                    // "'a' (or int = 0)".
                    var assign = paramRaw.Value[0].Split('=');
                    var typeName = assign[0].Trim();
                    var defaultValue = string.Join("=", assign.Skip(1)).Trim();

                    Type type;

                    // Only the type lookup is guarded; a default that fails to parse below
                    // (bool.Parse, int.Parse and so on) throws out of ParseFilters altogether.
                    try
                    {
                        type = GetParameterType(typeName, alias, defaultValue);
                    }
                    catch (Exception)
                    {
                        isUnknown = true;
                        break;
                    }

                    if (type == typeof(BoolParameter))
                    {
                        parameter = new BoolParameter(alias, bool.Parse(defaultValue));
                    }
                    else if (type == typeof(IntParameter))
                    {
                        parameter = new IntParameter(
                            alias,
                            int.Parse(defaultValue, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else if (type == typeof(MeshParameter))
                    {
                        parameter = new MeshParameter(
                            alias,
                            int.Parse(defaultValue, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else if (type == typeof(FloatParameter))
                    {
                        parameter = new FloatParameter(
                            alias,
                            float.Parse(defaultValue, System.Globalization.CultureInfo.InvariantCulture));
                    }
                    else if (type == typeof(BoundedFloatParameter))
                    {
                        // For example, "0.5 [min: 0; max: 1]" splits into value "0.5", min "0" and
                        // max "1", all passed on as strings.
                        var boundedRaw = defaultValue.Split('[');
                        var value = boundedRaw[0].Trim();
                        var bounds = boundedRaw[1].Replace("]", "").Trim().Split(';');
                        var min = bounds[0].Replace("min: ", "").Trim();
                        var max = bounds[1].Replace("max: ", "").Trim();
                        parameter = new BoundedFloatParameter(alias, min, max, value);
                    }
                    else if (type == typeof(AbsolutePercentageParameter))
                    {
                        // A percentage default without '%' drops the filter, and "inf%" is mapped
                        // to "100". Otherwise the sign is stripped, so "2.5%" becomes "2.5", with
                        // fixed bounds "0" and "100".
                        var percentSign = '%';

                        if (!defaultValue.Contains(percentSign))
                        {
                            isUnknown = true;
                            break;
                        }

                        if (defaultValue == "inf%")
                        {
                            defaultValue = "100";
                        }

                        parameter = new AbsolutePercentageParameter(
                            alias,
                            0.ToString(),
                            100.ToString(),
                            defaultValue.Replace(percentSign.ToString(), ""));
                    }
                    else if (type == typeof(Matrix4Parameter))
                    {
                        // All brackets are stripped and every comma-separated number is parsed
                        // with the invariant culture, so nested rows are flattened in reading
                        // order.
                        var mData = defaultValue.Replace("[", "").Replace("]", "").Split(',')
                            .Select(
                                v => float.Parse(v.Trim(), System.Globalization.CultureInfo.InvariantCulture));
                        parameter = new Matrix4Parameter(alias, mData.ToArray());
                    }
                    else if (type == typeof(ColorParameter))
                    {
                        // Colour components are separated by ';' and must fit in a byte. The
                        // fourth is passed first, so "[10; 20; 30; 255]" becomes (255, 10, 20,
                        // 30), and fewer than four values throw IndexOutOfRangeException.
                        var bData = defaultValue.Replace("[", "").Replace("]", "").Split(';')
                            .Select(v => byte.Parse(v.Trim(), System.Globalization.CultureInfo.InvariantCulture))
                            .ToArray();

                        parameter = new ColorParameter(alias, bData[3], bData[0], bData[1], bData[2]);
                    }
                    else if (type == typeof(DirectionParameter))
                    {
                        // Three comma-separated floats are required; any further values are
                        // ignored.
                        var dData = defaultValue.Replace("[", "").Replace("]", "").Split(',')
                            .Select(v => float.Parse(v.Trim(), System.Globalization.CultureInfo.InvariantCulture))
                            .ToArray();

                        parameter = new DirectionParameter(alias, dData[0], dData[1], dData[2]);
                    }
                    else if (type == typeof(PositionParameter))
                    {
                        var pData = defaultValue.Replace("[", "").Replace("]", "").Split(',')
                            .Select(v => float.Parse(v.Trim(), System.Globalization.CultureInfo.InvariantCulture))
                            .ToArray();

                        parameter = new PositionParameter(alias, pData[0], pData[1], pData[2]);
                    }
                    else if (type == typeof(StringParameter))
                    {
                        // Every single quote is removed, including any inside the text.
                        parameter = new StringParameter(alias, defaultValue.Replace("'", ""));
                    }
                    else if (type == typeof(FileNameParameter))
                    {
                        parameter = new FileNameParameter(alias, defaultValue.Replace("'", ""));
                    }
                    else if (type == typeof(EnumParameter))
                    {
                        var options = new List<KeyValuePair<int, string>>();

                        // For an enum, the entries after the first two and before the last two are
                        // option lines, each shaped like "0. ``label``".
                        var optionLines = paramRaw.Value.Skip(2).Reverse().Skip(2).Reverse();

                        // From "'a' (or int = 0)" the part after '=', minus ')', gives the
                        // selected value 0.
                        var selected = defaultValue.Split('=')[1].Replace(")", "").Trim();

                        foreach (var optionLine in optionLines)
                        {
                            // Splitting on '.' takes the integer before the first dot; the rest is
                            // rejoined so labels containing dots survive, then backticks and
                            // quotes are removed.
                            var comp = optionLine.Split('.');
                            var value = int.Parse(comp[0], System.Globalization.CultureInfo.InvariantCulture);
                            var label = string.Join(".", comp.Skip(1)).Replace("``", "").Replace("'", "").Trim();
                            options.Add(new KeyValuePair<int, string>(value, label));
                        }
                        
                        parameter = new EnumParameter(
                            alias,
                            options,
                            int.Parse(selected, System.Globalization.CultureInfo.InvariantCulture));
                    }

                    // The last entry of the parameter is its description with <i> tags stripped;
                    // for a single-entry parameter that is the type line itself.
                    parameter.Description = paramRaw.Value.Last().Replace("<i>", "").Replace("</i>", "").Trim();
                    parameters.Add(parameter);
                }

                if(isUnknown) { continue; }
                
                // filterRaw.Key, the ".. data::" name, is kept beside the MeshLab filter name.
                var signature = new FilterSignature(name, filterRaw.Key, description, parameters);

                filters.Add(signature);
            }

            return filters;
        }

        /// <summary>
        /// Maps a documented type string to a parameter class, using the name or default to split
        /// types that share a string. An unrecognised type throws NotSupportedException, which the
        /// parser catches to drop the filter.
        /// </summary>
        private static Type GetParameterType(string type, string name, string defaultValue)
        {
            if (type == "bool")
            {
                return typeof(BoolParameter);
            }

            if (type == "int")
            {
                // An int whose name contains "mesh" becomes a MeshParameter instead of an
                // IntParameter.
                if (name.Contains("mesh"))
                {
                    return typeof(MeshParameter);
                }

                return typeof(IntParameter);
            }

            if (type == "float")
            {
                return typeof(FloatParameter);
            }

            if (type == "float (bounded)")
            {
                return typeof(BoundedFloatParameter);
            }

            if (type == "Percentage")
            {
                return typeof(AbsolutePercentageParameter);
            }

            if (type == "numpy.ndarray[numpy.float64[4, 4]]")
            {
                return typeof(Matrix4Parameter);
            }

            if (type == "Color")
            {
                return typeof(ColorParameter);
            }

            if (type == "numpy.ndarray[numpy.float64[3]]")
            {
                if (new[] {"axis", "dir"}.Any(kw => kw.Contains(name)))
                {
                    return typeof(DirectionParameter);
                }

                return typeof(PositionParameter);
            }

            if (type == "str")
            {
                // The enum check comes before the file check, so a str default containing "or int
                // =" yields an enum even when the name contains "file".
                if (defaultValue.Contains("or int ="))
                {
                    return typeof(EnumParameter);
                }

                if (name.Contains("file"))
                {
                    return typeof(FileNameParameter);
                }

                return typeof(StringParameter);
            }
            
            throw new NotSupportedException(
                "The parameter type could not be identified from specified data: " + name + " : " + type + " = " + defaultValue);
        }

        /// <summary>
        /// Runs a FilterScript on mesh files by writing the generated Python and the exported
        /// filter script into a temp folder of its own, then launching Python. Saved meshes go to
        /// outputBasePath plus id and ".ply", not into this freshly named folder, so they survive
        /// its deletion.
        /// </summary>
        public static void RunScript(
            FilterScript script, 
            List<string> meshPaths,
            string outputBasePath,
            out string output,
            out string errors)
        {
            errors = null;
            output = null;
            
            var tempPath = Path.GetTempPath();
            var outputSubPath = Guid.NewGuid();
            
            var tempPathWithSubPath = Path.Combine(tempPath, outputSubPath.ToString());
            Directory.CreateDirectory(tempPathWithSubPath);

            try
            {
                var pythonScriptFile = Path.Combine(tempPathWithSubPath, "RunMeshLab.py");

                // meshPaths.Count fixes the argument indices written into the program, so the
                // argument list below must hold exactly these paths in this order.
                File.WriteAllText(pythonScriptFile, CreateMeshLabFilterScript(meshPaths.Count));

                var filterScriptFile = script.Export(tempPathWithSubPath);

                // For two meshes, argv becomes [script, mesh0, mesh1, outputBasePath, filterFile],
                // matching sys.argv[3] for the output base and sys.argv[4] for the filter script.
                var concatMeshPath = new List<string>(meshPaths) { outputBasePath, filterScriptFile };
                
                PythonHelpers.RunPythonCommand(out output, out errors, pythonScriptFile, null, concatMeshPath.ToArray());
            }
            finally
            {
                // The generated program and the filter file are removed whether or not Python
                // succeeds.
                Directory.Delete(tempPathWithSubPath, true);
            }
        }
        
        /// <summary>
        /// Same as the FilterScript runner but for raw Python text; no filter file is passed, so
        /// the output base is the last argument.
        /// </summary>
        public static void RunScript(
            string script,
            List<string> meshPaths,
            string outputBasePath,
            out string output,
            out string errors)
        {
            errors = null;
            output = null;
            
            var tempPath = Path.GetTempPath();
            var outputSubPath = Guid.NewGuid();
            
            var tempPathWithSubPath = Path.Combine(tempPath, outputSubPath.ToString());
            Directory.CreateDirectory(tempPathWithSubPath);

            try
            {
                var pythonScriptFile = Path.Combine(tempPathWithSubPath, "RunMeshLab.py");

                File.WriteAllText(pythonScriptFile, CreateMeshSetScript(meshPaths.Count, script));

                // With two meshes, argv is [script, mesh0, mesh1, outputBasePath].
                var concatMeshPath = new List<string>(meshPaths) { outputBasePath };
                
                PythonHelpers.RunPythonCommand(out output, out errors, pythonScriptFile, null, concatMeshPath.ToArray());
            }
            finally
            {
                Directory.Delete(tempPathWithSubPath, true);
            }
        }

        /// <summary>
        /// Builds the Python program for a filter script: load each mesh from its argument, load
        /// and apply the filter file, then save every mesh in the set.
        /// </summary>
        private static string CreateMeshLabFilterScript(int numberOfMeshes)
        {
            var script = new StringBuilder();
            
            script.Append("import sys\n");
            script.Append("import pymeshlab as ml\n");
            script.Append("ms = ml.MeshSet()\n");
            
            var argumentIndex = _pythonArgsOffset;
            // With numberOfMeshes 2, the loop emits loads for sys.argv[1] and sys.argv[2].
            while (argumentIndex < numberOfMeshes + _pythonArgsOffset)
            {
                script.Append($"ms.load_new_mesh(sys.argv[{argumentIndex}])\n");
                argumentIndex++;
            }
            
            // The filter file sits one past the output base at index n + 2, for example 4 for two
            // meshes.
            script.Append($"ms.load_filter_script(sys.argv[{numberOfMeshes + _pythonArgsOffset + 1}])\n");
            script.Append($"ms.apply_filter_script()\n");
            
            // Every mesh in the set is saved, including any the filters added, and each id is
            // printed to standard output first.
            script.Append("for mesh in ms.__iter__():\n");
            script.Append("    print(mesh.id())\n");
            script.Append("    ms.set_current_mesh(mesh.id())\n");
            // Each output path is the output base plus the mesh id and ".ply", for example
            // ".../processed-geometry-0.ply".
            script.Append(
                $"{_indent}ms.save_current_mesh(sys.argv[{numberOfMeshes + _pythonArgsOffset}] + str(mesh.id()) + \"{TemporaryGeometryFileExtension}\")\n");

            return script.ToString();
        }
        
        /// <summary>
        /// Same program as CreateMeshLabFilterScript except that custom Python replaces the
        /// filter-file lines. It is appended unindented at top level, so it must be valid top-level
        /// code, and it can use the MeshSet ms.
        /// </summary>
        private static string CreateMeshSetScript(int numberOfMeshes, string customScript)
        {
            var script = new StringBuilder();
            
            script.Append("import sys\n");
            script.Append("import pymeshlab as ml\n");
            script.Append("ms = ml.MeshSet()\n");
            
            var argumentIndex = _pythonArgsOffset;
            while (argumentIndex < numberOfMeshes + _pythonArgsOffset)
            {
                script.Append($"ms.load_new_mesh(sys.argv[{argumentIndex}])\n");
                argumentIndex++;
            }

            // The custom text runs once the meshes are loaded into "ms", before they are saved.
            script.Append(customScript + "\n");

            // Saving reads the output base from argv index n + 1, which is the last argument here.
            script.Append("for mesh in ms.__iter__():\n");
            script.Append("    print(mesh.id())\n");
            script.Append("    ms.set_current_mesh(mesh.id())\n");
            script.Append(
                $"{_indent}ms.save_current_mesh(sys.argv[{numberOfMeshes + _pythonArgsOffset}] + str(mesh.id()) + \"{TemporaryGeometryFileExtension}\")\n");

            return script.ToString();
        }
    }
}
