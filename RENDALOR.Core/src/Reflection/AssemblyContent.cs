/*
 * Indexes one assembly's types by lowercase simple name and lowercase full name, caches each
 * type's custom attributes, and registers marked types and methods with the running client.
 * Analyze reads the types and runs two passes. A sequential pass fills the indexes, registers
 * converters and controller capabilities, and caches attributes. A parallel pass then uses the
 * cached attributes to pick up an AssemblyLoader subclass, record cataloged types and build
 * function signature chains, so it relies on the first pass having cached every type. When both
 * passes end, the loader, if one is set, receives the attribute cache.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Helpers;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;

namespace RENDALOR.Reflection
{
    public class AssemblyContent
    {
        /// <summary>
        /// Several types can share a simple name across namespaces or nesting, so each lowercase
        /// simple name maps to a set.
        /// </summary>
        protected ConcurrentDictionary<string, HashSet<Type>> Types { get; } = new ConcurrentDictionary<string, HashSet<Type>>();
        /// <summary>
        /// Keyed by lowercase FullName; types whose FullName is null or empty are left out.
        /// </summary>
        protected ConcurrentDictionary<string, Type> FullyQualifiedTypes { get; } = new ConcurrentDictionary<string, Type>();
        /// <summary>
        /// Filled once per type in the sequential pass, then read by the parallel pass and handed
        /// to the loader.
        /// </summary>
        protected ConcurrentDictionary<Type, Attribute[]> Attributes { get; } = new ConcurrentDictionary<Type, Attribute[]>();
        private static readonly Type _assemblyLoaderType = typeof(RENDALOR.Runtime.AssemblyLoader);
        private static readonly Type _functionAttributeType = typeof(RENDALOR.Reflection.Attributes.FunctionAttribute);

        public AssemblyContent(IContentManager contentManager, Assembly assembly)
        {
            ContentManager = contentManager;
            Assembly = assembly;
        }

        protected IContentManager ContentManager { get; }
        protected Assembly Assembly { get; }
        protected internal AssemblyLoader Loader { get; set; }

        /// <summary>
        /// Lookup is case-insensitive. A dotted name is first tried as a full name. Otherwise the
        /// last segment after '+' or '.' is used, so "a.b+c" with no full-name match becomes "c".
        /// Returns null when nothing matches. The simple-name result is the set held in the index
        /// itself.
        /// </summary>
        public virtual HashSet<Type> Find(string typeName)
        {
            typeName = typeName.ToLowerInvariant();

            if (typeName.ContainsChar('.') && FullyQualifiedTypes.TryGetValue(typeName, out var type)) return new HashSet<Type> { type };

            if (typeName.ContainsChar('+'))
            {
                typeName = typeName.Split('+').Last();
            }
            else if (typeName.ContainsChar('.'))
            {
                typeName = typeName.Split('.').Last();
            }

            Types.TryGetValue(typeName, out var types);
            return types;
        }

        public virtual HashSet<Type> FindImplementations(Type type)
        {
            // Scans every fully qualified type, so the given type is included if indexed, while
            // types without a FullName never are.
            return new HashSet<Type>(FullyQualifiedTypes.Values.Where(t => type.IsAssignableFrom(t)));
        }

        public void Analyze()
        {
            Type[] types;

            try
            {
                types = Assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException typeLoadException)
            {
                // Types that loaded are still indexed; those that failed to load are skipped.
                types = typeLoadException.Types.Where(t => t != null).ToArray();
            }
            catch (Exception)
            {
                // If the types cannot be read at all, nothing from this assembly is indexed and
                // the loader is never notified.
                return;
            }

            // Parallel foreach is faster, but self-inflicts race-condition
            try
            {
                // This loop must finish first because Register reads Attributes[type] through the
                // indexer, and the per-name HashSets are filled only here.
                foreach (var type in types)
                    ThreadSafeRegister(type);

                Parallel.ForEach(types, Register);
            }
            catch (AggregateException aggregateException)
            {
                // Only exceptions from the parallel pass arrive here; they are merged into one
                // message naming the assembly, one inner exception per line.
                throw new Exception(Assembly.FullName + " loading failed: " + string.Join("\n", aggregateException.InnerExceptions.Select(e => e.ToString())));
            }

            // Loader is set either by AnalyzeType or beforehand through the setter.
            Loader?.OnCompletedAnalysis(Attributes);
        }

        protected virtual void ThreadSafeRegister(Type type)
        {
            var typeName = type.Name.ToLowerInvariant();
            // The HashSet has no locking of its own; this method is called only from the
            // sequential loop in Analyze.
            if (!Types.TryGetValue(typeName, out var types)) Types[typeName] = types = new HashSet<Type>();
            types.Add(type);

            var typeFullName = type.FullName;
            if (!string.IsNullOrEmpty(typeFullName))
                FullyQualifiedTypes[typeFullName.ToLowerInvariant()] = type;

            var attributes = new Attribute[0];
            try
            {
                attributes = type.GetCustomAttributes().ToArray();
            }
            catch (Exception)
            {
                // Attribute read failures are ignored for types outside the "RENDALOR." namespace,
                // which then keep an empty array; a null namespace counts as outside.
                if (type.Namespace?.StartsWith("RENDALOR.") == true) throw;
            }

            Attributes[type] = attributes;

            // Every type is offered for converter registration, whatever its attributes.
            Runtime.Client.Instance.Content.RegisterConverter(type);

            foreach (var attribute in attributes)
            {
                // Capability attributes count only on types implementing IControllerSubsystem;
                // implementation attributes also need a concrete class.
                if (attribute is ControllerCapabilityAttribute capability &&
                    typeof(RENDALOR.Control.Subsystems.IControllerSubsystem).IsAssignableFrom(type))
                {
                    Runtime.Client.Instance.ControllerConfigurationManager.RegisterCapability(type, capability);
                }

                if (attribute is ControllerCapabilityImplementationAttribute implementation &&
                    typeof(RENDALOR.Control.Subsystems.IControllerSubsystem).IsAssignableFrom(type) &&
                    type.IsClass && !type.IsAbstract)
                {
                    Runtime.Client.Instance.ControllerConfigurationManager.RegisterImplementation(type, implementation);
                }
            }
        }

        protected virtual void Register(Type type)
        {
            AnalyzeType(type, Attributes[type]);
        }

        protected virtual void AnalyzeType(Type type, Attribute[] attributes)
        {
            // Each concrete AssemblyLoader subclass found here is instantiated and bound to this
            // assembly.
            if (type.IsClass && !type.IsAbstract && _assemblyLoaderType.IsAssignableFrom(type))
            {
                // This runs inside Parallel.ForEach; a second loader type raises an alert, which
                // Analyze rethrows inside its wrapped exception.
                if (Loader != null)
                    throw new CorruptedApiAlert(AlertLevel.Error,
                            "Assembly loading failed.",
                            "An assembly cannot have multiple loaders.");

                Loader = (AssemblyLoader)New.Instance(type);
                Loader.Assembly = Assembly;
            }

            InterpretTypeAttributes(type, attributes);
            InterpretMethodAttributes(type);
        }

        protected virtual void InterpretTypeAttributes(Type type, Attribute[] attributes)
        {
            for (var i = 0; i < attributes.Length; ++i)
            {
                var attribute = attributes[i];
                // If several CatalogedAttributes are present, the last one read is kept.
                if (attribute is CatalogedAttribute catalogItem)
                    Runtime.Client.Instance.Content.CompiledCatalogItems[type] = catalogItem;
            }
        }

        protected virtual void InterpretMethodAttributes(Type type)
        {
            if (!ContentManager.LoadAPIFunctions) return;
            var members = new List<MethodBase>();
            // GetConstructors and GetMethods return public members only, including inherited
            // public methods.
            var constructors = type.GetConstructors().ToList();
            var methods = type.GetMethods().ToList();
            var contentManager = (RENDALOR.Reflection.ContentManager)Runtime.Client.Instance.Content;
            if (constructors != null) members.AddRange(constructors);
            if (methods != null) members.AddRange(methods);

            foreach (var method in members)
            {
                if (!method.IsDefined(_functionAttributeType)) continue;

                var attributes = method.GetCustomAttributes().ToArray();

                var function = attributes.OfType<FunctionAttribute>().FirstOrDefault();
                var obsolete = attributes.OfType<ObsoleteAttribute>().FirstOrDefault();
                var background = attributes.OfType<BackgroundAttribute>().FirstOrDefault();
                var view = attributes.OfType<ViewAttribute>().FirstOrDefault();
                var licensed = attributes.OfType<LicensedAttribute>().FirstOrDefault();
                var frontend = attributes.OfType<FrontendAgentAttribute>().FirstOrDefault();
                // Obsolete is passed only as a flag; the other attributes may be null.
                var implementation = new Function(method, function, obsolete != null, background, view, licensed, frontend);

                var functions = attributes.OfType<FunctionSetAttribute>().ToList();
                var suite = attributes.OfType<FunctionSuiteAttribute>().FirstOrDefault();

                // A registration equal to an existing one is rejected, so signatures are never
                // silently replaced.
                if (contentManager.FunctionSignatures.ContainsKey(implementation))
                {
                    throw new CorruptedApiAlert(AlertLevel.Error,
                            "Function registration failed.",
                            $"The function is already registered: {implementation}");
                }

                // Each function needs at least one function set or a suite to be placed under.
                if (functions.Count == 0 && suite == null)
                    throw new CorruptedApiAlert(AlertLevel.Error,
                            "Function registration failed.",
                            $"Missing parent function set and/or function suite {function}");

                // The extra room covers the optional suite, subcategory and category added after
                // the sets.
                var signatures = new List<ISignature>(functions.Count + 3);

                if (functions.Count == 1)
                {
                    signatures.AddRange(functions);
                }
                else if (functions.Count > 0)
                {
                    // Maps each set's Id to its Parent; duplicate Ids make ToDictionary throw.
                    var parentDictionary = functions.ToDictionary(p => p.Id, p => p.Parent);

                    // Verify uniqueness in P-C relationships:
                    var childs = parentDictionary.Values.Count(p => p.HasValue && parentDictionary.ContainsKey(p.Value));
                    var parents = parentDictionary.Keys.Count(p => parentDictionary.ContainsValue(p));
                    // The sets must form one chain. With A (no parent), B under A and C under B,
                    // childs = 2, parents = 2 and count - 1 = 2, so the check passes. With B and C
                    // both under A, parents = 1 and the check fails.
                    if (childs != parents || childs != functions.Count - 1)
                        throw new CorruptedApiAlert(AlertLevel.Error,
                            "Unresolvable function set nesting.",
                            $"Parent function set for {function} is ambiguous.");

                    var setDictionary = functions.ToDictionary(p => p.Id, p => p);

                    // Find root function set:
                    var rootDictionary = parentDictionary.FirstOrDefault(kvp => !kvp.Value.HasValue);
                    // When every set has a parent, the root is the set whose parent lies outside
                    // the group.
                    if (rootDictionary.Key == default(Guid))
                        rootDictionary = parentDictionary.FirstOrDefault(kvp => kvp.Value.HasValue && !parentDictionary.ContainsKey(kvp.Value.Value));

                    // Start chain from root:
                    var previous = setDictionary[rootDictionary.Key];
                    var sets = new List<FunctionSetAttribute>(functions.Count) { previous };

                    while (sets.Count < functions.Count)
                    {
                        // If no set names the previous one as its parent, the default key is not
                        // in setDictionary, and an alert is raised.
                        var child = parentDictionary.FirstOrDefault(kvp => kvp.Value == previous.Id);
                        if (!setDictionary.TryGetValue(child.Key, out previous))
                            throw new CorruptedApiAlert(AlertLevel.Error,
                                "Unresolvable function set nesting.",
                                $"Parent function set for {function} is ambiguous.");

                        sets.Add(previous);
                    }

                    // Innermost function set first:
                    sets.Reverse();
                    // For A ← B ← C the order becomes C, B, A, followed by suite, subcategory and
                    // category if present.
                    signatures.AddRange(sets);
                }

                if (suite != null) signatures.Add(suite);

                var subcategory = attributes.OfType<FunctionSubcategoryAttribute>().FirstOrDefault();
                if (subcategory != null) signatures.Add(subcategory);

                var category = attributes.OfType<FunctionCategoryAttribute>().FirstOrDefault();
                if (category != null) signatures.Add(category);

                // Stored per function; the duplicate check above ensures no earlier entry is
                // overwritten.
                contentManager.FunctionSignatures[implementation] = signatures;
            }
        }
    }
}
