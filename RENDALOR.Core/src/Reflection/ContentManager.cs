/*
 * Keeps a registry of analysed assemblies keyed by full name, and answers type lookups by name and
 * implementation lookups across them. Name lookups are cached in SearchHistory.
 * FinalizeContentRegistration builds the function tree: categories hold subcategories, which hold
 * suites, which hold sets, which hold functions. It flattens the seeded FunctionCategories tree
 * into one dictionary per level, reads each function's signature attributes to record
 * parent-to-child id links, then resolves those links level by level from the top down. Assemblies
 * must be registered through Register before lookups or finalization can see their content.
 */
using RENDALOR.Runtime;
using RENDALOR.Catalogs.Items.Attributes;
using RENDALOR.Helpers;
using QuikGraph;
using QuikGraph.Algorithms;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using RENDALOR.Alerts;
using QuikGraph.Algorithms.Search;
using RENDALOR.Runtime.Converters;
using RENDALOR.Reflection.Attributes;
using System.Reflection.Emit;

namespace RENDALOR.Reflection
{
    /// <summary>
    /// The <see cref="ContentManager"/> is responsible for organizing the various content in RENDALOR such as <see cref="Action"/> and <see cref="IController"/> content through the use of reflection.
    /// </summary>
    public partial class ContentManager : IContentManager
    {
        #region Fields

        /// <summary>
        /// Caches the search history of the content manager.
        /// </summary>
        private Dictionary<string, Type> SearchHistory { get; } = new Dictionary<string, Type>();

        /// <summary>
        /// Used by RegisterConverter, which accepts only concrete types assignable to this
        /// interface.
        /// </summary>
        private readonly Type _converterType = typeof(IConverter);

        #endregion

        #region Properties

        /// <summary>
        /// The <see cref="AssemblyContent"/> for all assemblies that are loaded.
        /// </summary>
        protected Dictionary<string, AssemblyContent> Assemblies { get; } = new Dictionary<string, AssemblyContent>();

        /// <summary>
        /// Catalog items cached by type. This field is populated when the RENDALOR application  loads content.
        /// </summary>
        public ConcurrentDictionary<Type, CatalogedAttribute> CompiledCatalogItems { get; } = new ConcurrentDictionary<Type, CatalogedAttribute>();

        /// <summary>
        /// The <see cref="FunctionCategory"/> collection of all loaded assemblies.
        /// </summary>
        public Dictionary<Guid, FunctionCategory> FunctionCategories { get; } = new Dictionary<Guid, FunctionCategory>
        {
            {
                Guid.Parse("21f4935c-521f-4deb-8f6b-f9580e897a03"),
                new FunctionCategory(
                    Guid.Parse("21f4935c-521f-4deb-8f6b-f9580e897a03"),
                    "Cell",
                    "Cell",
                    "Cell editing features.",
                    (int) Category.Cell,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("2f24a9bc-0658-4989-b7d2-7f1b9a7ac4a2"),
                            new FunctionSubcategory(
                                Guid.Parse("2f24a9bc-0658-4989-b7d2-7f1b9a7ac4a2"),
                                "Component Presets",
                                "Presets",
                                "Cell component preset catalogs.",
                                (int) Cell.SubCategory.Preset,
                                null)
                        },
                        {
                            Guid.Parse("fd2dfc1b-5fc9-467f-9ec2-982ccb6d55a3"),
                            new FunctionSubcategory(
                                Guid.Parse("fd2dfc1b-5fc9-467f-9ec2-982ccb6d55a3"),
                                "Components",
                                "Components",
                                "Cell component editing utilities.",
                                (int) Cell.SubCategory.Component,
                                null)
                        },
                        {
                            Guid.Parse("5c39c565-6fe6-47fe-9160-3cf2ad405cfc"),
                            new FunctionSubcategory(
                                Guid.Parse("5c39c565-6fe6-47fe-9160-3cf2ad405cfc"),
                                "Assembly",
                                "Assembly",
                                "Assembly editing utilities.",
                                (int) Cell.SubCategory.Assembly,
                                null)
                        },
                        {
                            Guid.Parse("dbee5c61-49fb-4d21-ba9f-2a79213e79b2"),
                            new FunctionSubcategory(
                                Guid.Parse("dbee5c61-49fb-4d21-ba9f-2a79213e79b2"),
                                "Utilities",
                                "Utilities",
                                "Cell component editing utilities.",
                                (int) Cell.SubCategory.Utilities,
                                null)
                        },
                    }
                }
            },
            {
                Guid.Parse("2c1ace9f-a7b3-4e68-8345-72af3bb9df29"),
                new FunctionCategory(
                    Guid.Parse("2c1ace9f-a7b3-4e68-8345-72af3bb9df29"),
                    "Motion",
                    "Motion",
                    "Motion editing features.",
                    (int) Category.Motion,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("cea176e0-4c43-45f7-ae14-63ab6f79009a"),
                            new FunctionSubcategory(
                                Guid.Parse("cea176e0-4c43-45f7-ae14-63ab6f79009a"),
                                "Target Editing",
                                "Targets",
                                "Target editing utilities.",
                                (int) Motion.SubCategory.Target,
                                null)
                        },
                        {
                            Guid.Parse("04cb0705-a2c6-4940-b7cf-eb28b7490887"),
                            new FunctionSubcategory(
                                Guid.Parse("04cb0705-a2c6-4940-b7cf-eb28b7490887"),
                                "Settings",
                                "Settings",
                                "Motion settings.",
                                (int) Motion.SubCategory.Settings,
                                null)
                        },
                        {
                            Guid.Parse("831ee9ca-1ede-430d-8c68-02eba8338fa6"),
                            new FunctionSubcategory(
                                Guid.Parse("831ee9ca-1ede-430d-8c68-02eba8338fa6"),
                                "Motion Settings",
                                "Motion",
                                "Motion settings editing utilities.",
                                (int) Motion.SubCategory.Motion,
                                null)
                        },
                        {
                            Guid.Parse("3ae71d0f-8745-41c5-b77e-2b7753cce124"),
                            new FunctionSubcategory(
                                Guid.Parse("3ae71d0f-8745-41c5-b77e-2b7753cce124"),
                                "Kinematic Settings",
                                "Kinematics",
                                "Kinematic settings editing utilities.",
                                (int) Motion.SubCategory.Kinematics,
                                null)
                        },
                    }
                }
            },
            {
                Guid.Parse("a1d340cf-f935-4134-b483-54de01828f3a"),
                new FunctionCategory(
                    Guid.Parse("a1d340cf-f935-4134-b483-54de01828f3a"),
                    "Procedure",
                    "Procedure",
                    "Procedure editing features.",
                    (int) Category.Procedure,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("329e8bdf-98c1-4080-8a23-75edad856691"),
                            new FunctionSubcategory(
                                Guid.Parse("329e8bdf-98c1-4080-8a23-75edad856691"),
                                "Composition",
                                "Composition",
                                "Procedure composition utilities.",
                                (int) Procedure.SubCategory.Composition,
                                null)
                        },
                        {
                            Guid.Parse("29a37701-d91a-4ca0-94b3-fc6d6c1da35e"),
                            new FunctionSubcategory(
                                Guid.Parse("29a37701-d91a-4ca0-94b3-fc6d6c1da35e"),
                                "Common Actions",
                                "Common",
                                "Common action editing utilities.",
                                (int) Procedure.SubCategory.Common,
                                null)
                        },
                        {
                            Guid.Parse("b4dd48ea-963c-4724-819a-45380b10ecc3"),
                            new FunctionSubcategory(
                                Guid.Parse("b4dd48ea-963c-4724-819a-45380b10ecc3"),
                                "Special Actions",
                                "Special",
                                "Special action editing utilities.",
                                (int) Procedure.SubCategory.Special,
                                null)
                        },
                        {
                            Guid.Parse("27824f0f-abd1-4b1e-a8f4-d169c7e97250"),
                            new FunctionSubcategory(
                                Guid.Parse("27824f0f-abd1-4b1e-a8f4-d169c7e97250"),
                                "Import",
                                "Import",
                                "Procedure import utilities.",
                                (int) Procedure.SubCategory.Import,
                                null)
                        },
                    }
                }
            },
            {
                Guid.Parse("8ed6cce6-5d86-4802-9bb4-88066e850535"),
                new FunctionCategory(
                    Guid.Parse("8ed6cce6-5d86-4802-9bb4-88066e850535"),
                    "Simulation",
                    "Simulation",
                    "Simulation features.",
                    (int) Category.Simulation,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("372c38a3-7119-4b7b-bd8a-67e2d37dd28e"),
                            new FunctionSubcategory(
                                Guid.Parse("372c38a3-7119-4b7b-bd8a-67e2d37dd28e"),
                                "Simulation",
                                "Simulation",
                                "Simulation utilities.",
                                (int) Simulation.SubCategory.Simulation,
                                null)
                        },
                        {
                            Guid.Parse("ee73076e-9855-4c6c-87aa-64cc7d5e2279"),
                            new FunctionSubcategory(
                                Guid.Parse("ee73076e-9855-4c6c-87aa-64cc7d5e2279"),
                                "Execution",
                                "Execution",
                                "Simulation execution utilities.",
                                (int) Simulation.SubCategory.Execution,
                                null)
                        },
                        {
                            Guid.Parse("3af6ad0b-c0ce-4d24-8a76-5e073d4ad8bf"),
                            new FunctionSubcategory(
                                Guid.Parse("3af6ad0b-c0ce-4d24-8a76-5e073d4ad8bf"),
                                "Diagnosis",
                                "Diagnosis",
                                "Diagnosis utilities.",
                                (int) Simulation.SubCategory.Diagnosis,
                                null)
                        },
                    }
                }
            },
            {
                Guid.Parse("9c7ddd29-e86d-477d-a447-f1ddfe491a67"),
                new FunctionCategory(
                    Guid.Parse("9c7ddd29-e86d-477d-a447-f1ddfe491a67"),
                    "Control",
                    "Control",
                    "Control features.",
                    (int) Category.Control,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("54445536-1826-42ae-949f-9a0056a3bfbc"),
                            new FunctionSubcategory(
                                Guid.Parse("54445536-1826-42ae-949f-9a0056a3bfbc"),
                                "Control",
                                "Control",
                                "Control utilities.",
                                (int) Control.SubCategory.Control,
                                null)
                        },
                        {
                            Guid.Parse("{544D0EE8-C037-4E03-B74F-0F52CC8C9164}"),
                            new FunctionSubcategory(
                                Guid.Parse("{544D0EE8-C037-4E03-B74F-0F52CC8C9164}"),
                                "Subsystems",
                                "Subsystems",
                                "Subsystem management.",
                                (int) Control.SubCategory.Subsystems,
                                null)
                        },
                        {
                            Guid.Parse("{724C2977-5DAD-4ADD-868B-975B5E70B619}"),
                            new FunctionSubcategory(
                                Guid.Parse("{724C2977-5DAD-4ADD-868B-975B5E70B619}"),
                                "Streaming",
                                "Streaming",
                                "Streaming data to devices.",
                                (int) Control.SubCategory.Stream,
                                null)
                        },
                    }
                }
            },
            {
                Guid.Parse("2e6f0a29-4f59-4be3-b5af-90763ad64f0a"),
                new FunctionCategory(
                    Guid.Parse("2e6f0a29-4f59-4be3-b5af-90763ad64f0a"),
                    "Sensing",
                    "Sensing",
                    "Sensors and sensing.",
                    (int) Category.Sensing,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("{C487A7EC-3237-406C-9FFF-D201E32C404C}"),
                            new FunctionSubcategory(
                                Guid.Parse("{C487A7EC-3237-406C-9FFF-D201E32C404C}"),
                                "Sensors",
                                "Sensors",
                                "Sensor management.",
                                (int) Sensing.SubCategory.Sensors,
                                null)
                        },
                    }
                }
            },
            {
                Guid.Parse("f9b928a4-a70e-4df0-9958-05e8a9d626b4"),
                new FunctionCategory(
                    Guid.Parse("f9b928a4-a70e-4df0-9958-05e8a9d626b4"),
                    "Monitoring",
                    "Monitoring",
                    "Monitoring features.",
                    (int) Category.Monitoring,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("906e695c-a038-4f92-9c12-c76afe8aadba"),
                            new FunctionSubcategory(
                                Guid.Parse("906e695c-a038-4f92-9c12-c76afe8aadba"),
                                "Execution",
                                "Execution",
                                "Execution monitoring utilities.",
                                (int) Monitoring.SubCategory.Execution,
                                null)
                        },
                        {
                            Guid.Parse("10ddcfed-6115-4db3-bf6c-56021117fc7c"),
                            new FunctionSubcategory(
                                Guid.Parse("10ddcfed-6115-4db3-bf6c-56021117fc7c"),
                                "Analysis",
                                "Analysis",
                                "Monitored execution analysis utilities.",
                                (int) Monitoring.SubCategory.Analysis,
                                null)
                        },
                    }
                }
            },
            {
                Guid.Parse("f5ad50d8-f6f7-4848-b86b-11cd198a7746"),
                new FunctionCategory(
                    Guid.Parse("f5ad50d8-f6f7-4848-b86b-11cd198a7746"),
                    "Maintenance",
                    "Maintenance",
                    "Maintenance features for remote controllers.",
                    (int) Category.Maintenance,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("765115ab-9ba3-49ed-abd6-7169287642d8"),
                            new FunctionSubcategory(
                                Guid.Parse("765115ab-9ba3-49ed-abd6-7169287642d8"),
                                "Maintenance",
                                "Maintenance",
                                "Maintenance utilities for remote controllers.",
                                (int) Maintenance.SubCategory.Maintenance,
                                null)
                        },
                    }
                }
            },
            {
                Guid.Parse("cbf6e3ca-9b89-4b65-ba82-ec5a56893ece"),
                new FunctionCategory(
                    Guid.Parse("cbf6e3ca-9b89-4b65-ba82-ec5a56893ece"),
                    "Utilities",
                    "Utilities",
                    "Additional tools and utilities.",
                    (int) Category.Utilities,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("79c0dc9d-80a6-4d7f-90e7-ffebf23a4368"),
                            new FunctionSubcategory(
                                Guid.Parse("79c0dc9d-80a6-4d7f-90e7-ffebf23a4368"),
                                "Geometry",
                                "Geometry",
                                "Geometry utilities.",
                                (int) Utilities.SubCategory.Geometry,
                                null)
                        },
                        {
                            Guid.Parse("81cbedaa-df84-4566-8acd-cd585625b740"),
                            new FunctionSubcategory(
                                Guid.Parse("81cbedaa-df84-4566-8acd-cd585625b740"),
                                "Feedback",
                                "Feedback",
                                "Feedback utilities.",
                                (int) Utilities.SubCategory.Feedback,
                                null)
                        },
                        {
                            Guid.Parse("26032133-3b20-4a55-8619-3c8fc20fb646"),
                            new FunctionSubcategory(
                                Guid.Parse("26032133-3b20-4a55-8619-3c8fc20fb646"),
                                "Presets",
                                "Presets",
                                "Preset editing utilities.",
                                (int) Utilities.SubCategory.Presets,
                                null)
                        },
                    }
                }
            },
            {
                Guid.Parse("6d59b084-7112-49b2-80c5-b3f5ca126fcc"),
                new FunctionCategory(
                    Guid.Parse("6d59b084-7112-49b2-80c5-b3f5ca126fcc"),
                    "Communication",
                    "Communication",
                    "Communication features.",
                    (int) Category.Communication,
                    null)
                {
                    Children = new Dictionary<Guid, FunctionSubcategory>
                    {
                        {
                            Guid.Parse("a324ac23-33e2-44ea-8bc0-c2a853962fa6"),
                            new FunctionSubcategory(
                                Guid.Parse("a324ac23-33e2-44ea-8bc0-c2a853962fa6"),
                                "Communication Assembly",
                                "Communication Assembly",
                                "Communication utilities.",
                                (int) Communication.SubCategory.Assembly,
                                null)
                        },
                    }
                }
            }
        };

        /// <summary>
        /// The <see cref="FunctionSignature"/> storage.
        /// </summary>
        protected internal ConcurrentDictionary<Function, List<ISignature>> FunctionSignatures
        {
            // Each list is read in its stored order by FinalizeContentRegistration, where the
            // order of attributes decides which signature becomes the child of which.
            get;
        } = new ConcurrentDictionary<Function, List<ISignature>>();

        /// <inheritdoc/>
        public bool LoadAPIFunctions { get; set; }

        #endregion

        #region Methods

        /// <inheritdoc/>
        protected virtual AssemblyContent GetAssemblyContent(Assembly assembly)
        {
            // Factory hook that Register calls once per newly seen assembly, so a subclass can
            // supply a derived AssemblyContent.
            return new AssemblyContent(this, assembly);
        }

        /// <inheritdoc/>
        public virtual Type Find(string typeName, Type hint = null, params Assembly[] assemblies)
        {
            // A null or empty name returns null at once and is never cached.
            if (!string.IsNullOrEmpty(typeName))
            {
                // The name is lowercased so that the cache key and every later comparison are
                // case-insensitive; "Geo.Vector" and "geo.vector" share one cache entry.
                typeName = typeName.ToLowerInvariant();
            }
            else
            {
                return null;
            }

            // A cached hit is returned regardless of the hint or assemblies passed now, because
            // the key is only the lowercased name.
            if (SearchHistory.TryGetValue(typeName, out var historicalType))
            {
                return historicalType;
            }

            // With no assemblies given, every registered assembly is searched; otherwise the given
            // assemblies are matched by FullName, and any that were never registered are skipped.
            var assemblyIdentifiers = assemblies == null || assemblies.Length == 0 ? Assemblies.Keys : assemblies.Select((a) => a.FullName);

            // Collects the candidates from every searched assembly, so one name can yield several
            // types.
            var analysis = new List<Type>();

            foreach (var identifier in assemblyIdentifiers)
            {
                if (!Assemblies.TryGetValue(identifier, out var content))
                {
                    continue;
                }

                // Each AssemblyContent does its own matching on the lowercased name; a null or
                // empty result adds nothing.
                var results = content.Find(typeName);

                if (results == null || results.Count == 0)
                {
                    continue;
                }

                analysis.AddRange(results);
            }

            // Only when no registered assembly matched does it fall back to the runtime's own
            // resolution.
            if (analysis.Count < 1)
            {
                // With throwOnError false and ignoreCase true, an unresolvable name gives null
                // instead of an exception.
                var internalSearch = Type.GetType(typeName, false, true);

                if (internalSearch != null)
                {
                    analysis.Add(internalSearch);
                }
            }

            // A single unambiguous match is cached and returned.
            if (analysis.Count == 1)
            {
                return SearchHistory[typeName] = analysis[0];
            }

            // With several candidates, or none, a hint picks the first assignable to it; this
            // result is not cached and may be null.
            if (hint != null)
            {
                return analysis.FirstOrDefault(hint.IsAssignableFrom);
            }

            // A dotted name with at least one candidate is settled by how close each candidate's
            // namespace is to the name's namespace part.
            if (typeName.Contains('.') && analysis.Count > 0)
            {
                // Takes everything before the last dot; for "geo.shapes.vector" the namespace part
                // is "geo.shapes".
                var nameSpace = typeName.Substring(0, typeName.LastIndexOf('.'));

                // A null namespace counts as an empty string. OrderBy is stable, so candidates
                // with equal distance keep their collection order and the earliest wins. The
                // winner is cached.
                var target = analysis.OrderBy((t) => (t.Namespace?.ToLowerInvariant() ?? string.Empty).LevenshteinDistance(nameSpace)).FirstOrDefault();

                return SearchHistory[typeName] = target;
            }

            // Reached only when no dotted-name branch applied and nothing matched.
            if (analysis.Count == 0)
            {
                return null;
            }

            // An undotted name with several candidates and no hint returns the last one collected,
            // without caching it.
            return analysis[analysis.Count - 1];
        }

        /// <inheritdoc/>
        public virtual HashSet<Type> FindImplementations(Type baseType, params Assembly[] assemblies)
        {
            // Same assembly selection as in Find: all registered ones by default, and unregistered
            // requested assemblies are ignored.
            var assemblyIdentifiers = assemblies == null || assemblies.Length == 0 ? Assemblies.Keys : assemblies.Select((a) => a.FullName);

            // A HashSet removes a type reported by more than one assembly's content.
            var validTypes = new HashSet<Type>();

            foreach (var identifier in assemblyIdentifiers)
            {
                if (!Assemblies.TryGetValue(identifier, out var content))
                {
                    continue;
                }

                // Each AssemblyContent decides what counts as an implementation of baseType.
                foreach (var validType in content.FindImplementations(baseType))
                {
                    validTypes.Add(validType);
                }
            }

            // Returns an empty set, never null, when nothing matches.
            return validTypes;
        }

        /// <inheritdoc/>
        public virtual AssemblyContent Register(Assembly assembly)
        {
            AssemblyContent content;

            // Registration is idempotent per FullName: a repeat call returns the existing content
            // and does not analyse it again.
            if (Assemblies.ContainsKey(assembly.FullName))
            {
                content = Assemblies[assembly.FullName];
            }
            else
            {
                // New content comes from the overridable factory.
                content = GetAssemblyContent(assembly);

                // The content is stored before Analyze runs, so it is already registered during
                // analysis, and the entry stays if Analyze throws.
                Assemblies[assembly.FullName] = content;

                content.Analyze();
            }

            return content;
        }

        /// <inheritdoc/>
        public virtual bool RegisterConverter(Type type)
        {
            // Interfaces, abstract types and types that do not implement IConverter are rejected
            // with false and are not registered.
            if (type.IsInterface || type.IsAbstract || !_converterType.IsAssignableFrom(type))
            {
                return false;
            }

            // Accepted types are added to the client's converter collection, where later use of
            // converters looks for them.
            Client.Instance.Converters.Add(type);

            return true;
        }

        /// <inheritdoc/>
        public virtual void FinalizeContentRegistration()
        {
            // These two steps run on every call, whether or not API functions are loaded.
            Client.Instance.Catalogs.RegisterCompiledItems();

            Client.Instance.ControllerConfigurationManager.Initialize();

            // When LoadAPIFunctions is false, FunctionCategories keeps only its seed and no
            // assembly loader is initialized.
            if (LoadAPIFunctions)
            {
                // Each level has a dictionary of objects by id and, for the levels above
                // functions, a map from a parent id to its child ids. Links are collected first
                // and resolved afterwards, so a parent can be referenced before it has been fully
                // built.
                var sets = new Dictionary<Guid, FunctionSet>();
                
                var setIds = new Dictionary<Guid, HashSet<Guid>>();
                
                // Holds every function by id, both from the seeded tree and from
                // FunctionSignatures. Sets resolve their children against it, and the suite
                // callback uses it to find functions attached directly to a suite.
                var setContent = new Dictionary<Guid, IdentifiableSignature>();
                
                var suites = new Dictionary<Guid, FunctionSuite>();
                
                var suiteIds = new Dictionary<Guid, HashSet<Guid>>(); 
                
                var subcategories = new Dictionary<Guid, FunctionSubcategory>();
                
                var subcategoryIds = new Dictionary<Guid, HashSet<Guid>>(); 
                
                var categories = new Dictionary<Guid, FunctionCategory>();
                
                var categoryIds = new Dictionary<Guid, HashSet<Guid>>();

                // Local constructors let one generic helper create the right signature type for
                // each level from its attribute.
                FunctionSet SetConstructor(FunctionSetAttribute attribute) => new FunctionSet(attribute);
                FunctionSuite SuiteConstructor(FunctionSuiteAttribute attribute) => new FunctionSuite(attribute);
                FunctionSubcategory SubcategoryConstructor(FunctionSubcategoryAttribute attribute) => new FunctionSubcategory(attribute);
                FunctionCategory CategoryConstructor(FunctionCategoryAttribute attribute) => new FunctionCategory(attribute);

                // Flattens the seeded tree into the per-level dictionaries, so that attributes
                // with the same ids merge into the seeded objects instead of creating second
                // copies.
                foreach (var category in FunctionCategories.Values)
                {
                    categories[category.Id] = category;

                    foreach (var subcategory in category.Children.Values)
                    {
                        subcategories[subcategory.Id] = subcategory;

                        foreach (var suite in subcategory.Children.Values)
                        {
                            suites[suite.Id] = suite;

                            foreach (var set in suite.Children.Values)
                            {
                                sets[set.Id] = set;

                                foreach (var setFunction in set.Children.Values)
                                {
                                    setContent[setFunction.Id] = setFunction;
                                }
                            }
                        }
                    }
                }

                // Walks each function's attributes in list order. Each attribute makes the
                // signature held in identifier a child of its own signature, working outward from
                // the function.
                foreach (var signatureCollection in FunctionSignatures)
                {
                    var function = signatureCollection.Key;

                    // Registers the function by id; a seeded entry with the same id is replaced.
                    setContent[function.Id] = function;

                    // Starts as the function itself and then tracks the signature most recently
                    // produced, which becomes the child for the next attribute. Example:
                    // attributes [set S, suite U, subcategory C, category K] record S→F, U→S, C→U
                    // and K→C.
                    IdentifiableSignature identifier = function;

                    foreach (var signature in signatureCollection.Value)
                    {
                        switch (signature)
                        {
                            // A category attribute links a child only when identifier is a
                            // subcategory, and it leaves identifier unchanged.
                            case FunctionCategoryAttribute categoryAttribute:
                                var category = AddOrUpdateHierarchicalFunctionSignature(categoryAttribute, categories, CategoryConstructor);

                                if (identifier is FunctionSubcategory childSubcategory)
                                {
                                    AddOrUpdateChildrenCache(category, categoryIds, childSubcategory);
                                }

                                break;
                            // A subcategory attribute links a child only when identifier is a
                            // suite; a set or function just before it is not linked.
                            case FunctionSubcategoryAttribute subcategoryAttribute:
                                var subcategory = AddOrUpdateHierarchicalFunctionSignature(subcategoryAttribute, subcategories, SubcategoryConstructor);

                                if (identifier is FunctionSuite childSuite)
                                {
                                    AddOrUpdateChildrenCache(subcategory, subcategoryIds, childSuite);
                                }

                                // From here on a later category attribute can link this
                                // subcategory.
                                identifier = subcategory;

                                break;
                            // A suite links whatever identifier holds, which may be the function
                            // itself. Such a function is not in the set dictionary and is placed
                            // in a default set later by the suite callback.
                            case FunctionSuiteAttribute suiteAttribute:
                                var suite = AddOrUpdateHierarchicalFunctionSignature(suiteAttribute, suites, SuiteConstructor);

                                if (identifier != null)
                                {
                                    AddOrUpdateChildrenCache(suite, suiteIds, identifier);
                                }

                                identifier = suite;

                                break;
                            case FunctionSetAttribute setAttribute:
                                // A set that declares a parent is stored with the current
                                // identifier as its child and is linked into that parent set. It
                                // then clears identifier, so any outer suite or set attribute for
                                // this function adds no further child.
                                if (setAttribute.Parent.HasValue)
                                {
                                    // The declared set is created or merged like any other set.
                                    var declaredSet = AddOrUpdateHierarchicalFunctionSignature(setAttribute, sets, SetConstructor);

                                    if (identifier != null)
                                    {
                                        AddOrUpdateChildrenCache(declaredSet, setIds, identifier);
                                    }
                                    // Looks up or creates the parent set through an attribute
                                    // built from the parent id's string form; an existing parent
                                    // set has that attribute merged into it.
                                    var parentSet = AddOrUpdateHierarchicalFunctionSignature(new FunctionSetAttribute(setAttribute.Parent.ToString()), sets, SetConstructor);

                                    // This link lets the set-level pass find the declared set as a
                                    // child of the parent set.
                                    AddOrUpdateChildrenCache(parentSet, setIds, declaredSet);

                                    identifier = null;

                                    break;
                                }

                                // A set without a declared parent takes the current identifier, a
                                // function or an inner set, as its child and becomes the new
                                // identifier.
                                var set = AddOrUpdateHierarchicalFunctionSignature(setAttribute, sets, SetConstructor);

                                if (identifier != null)
                                {
                                    AddOrUpdateChildrenCache(set, setIds, identifier);
                                }

                                identifier = set;

                                break;
                        }
                    }
                }

                // The loop runs the four levels strictly top-down. Because suites are merged into
                // their sets before sets are merged into their functions, each function also
                // receives what its set got from its suite.
                for (var iterations = 0; iterations < 4; iterations++)
                {
                    switch (iterations)
                    {
                        case 0:
                            // No callback is given at this level or the next, so a recorded child
                            // id with no matching subcategory or suite throws CorruptedApiAlert.
                            AddChildren(categories.Values, categoryIds, subcategories);
                            break;
                        case 1:
                            AddChildren(subcategories.Values, subcategoryIds, suites);
                            break;
                        case 2:
                            // Sets are merged with their suite. A child id that is not a set goes
                            // to the callback: a known function is wrapped into a default set, and
                            // anything else, such as a suite or subcategory that came before this
                            // suite attribute, is dropped.
                            AddChildren(suites.Values, suiteIds, sets, true, (parentSuite, childId) =>
                            {
                                if (!setContent.TryGetValue(childId, out var content))
                                {
                                    return null;
                                }

                                // The default set is keyed by the suite's own id in the suite's
                                // children, so every function attached directly to one suite lands
                                // in a single shared set.
                                if (!parentSuite.Children.TryGetValue(parentSuite.Id, out var defaultSet))
                                {
                                    defaultSet = new FunctionSet(parentSuite.Id);

                                    // A new default set takes the suite's values first, before any
                                    // function is added to it.
                                    defaultSet.Merge(parentSuite, true);

                                    parentSuite.Children[defaultSet.Id] = defaultSet;
                                }

                                // The function is merged with the suite directly, because the
                                // default set path skips the set-level merge that functions inside
                                // declared sets get.
                                content.Merge(parentSuite, true);

                                defaultSet.Children[childId] = content;

                                // AddChildren then merges the suite into this set again and stores
                                // it under the same key, which leaves it in place.
                                return defaultSet;
                            });
                            break;
                        case 3:
                            // Child ids missing from setContent are nested sets, which the
                            // callback finds in the set dictionary. Because the container is also
                            // a set, AddChildren then records ParentIdentity on the nested set.
                            AddChildren(sets.Values, setIds, setContent, true, (parentSet, childId) => sets.TryGetValue(childId, out var childSet) ? childSet : null);
                            break;
                    }
                }

                // Seeded categories are the same objects and are only re-stored. Categories first
                // declared by attributes are added here, so callers see the completed tree.
                foreach (var category in categories)
                {
                    FunctionCategories[category.Key] = category.Value;
                }

                // Loaders run only after the function tree is complete; assemblies without a
                // loader are skipped.
                foreach (var assembly in Assemblies.Values)
                {
                    assembly.Loader?.Initialize();
                }
            }
        }

        /// <summary>
        /// Connects cached signatures to their respective parents using one of two ways: 
        /// <para>1. If the child is an Identifiable signature, we expect to be able to successfully retrieve the child of a container.</para>
        /// <para>2. If the child is not an Identifiable signature and the call contained a callback, we will attempt to construct the signature with the callback and then add it to the children caches.</para>
        /// <para/>
        /// When <paramref name="mergeSignatures"/> is enabled, retrieved children will be merged with the signature to guarantee a complete implementation.
        /// </summary>
        /// <typeparam name="TContainer"></typeparam>
        /// <typeparam name="TChild"></typeparam>
        /// <param name="containers"></param>
        /// <param name="childrenIdentities"></param>
        /// <param name="children"></param>
        /// <param name="mergeSignatures"></param>
        /// <param name="unknownChildCallback"></param>
        private static void AddChildren<TContainer, TChild>(
            IEnumerable<TContainer> containers,
            Dictionary<Guid, HashSet<Guid>> childrenIdentities, 
            Dictionary<Guid, TChild> children, 
            bool mergeSignatures = false,
            Func<TContainer, Guid, TChild> unknownChildCallback = null) 
            where TContainer : HierarchicalSignatureBase<TChild> where TChild : IdentifiableSignature
        {
            // Attaches children to containers level by level. Children are added by reference and
            // replace any existing child with the same id.
            foreach (var container in containers)
            {
                // A container that recorded no children is left as it is.
                if (!childrenIdentities.TryGetValue(container.Id, out var currentChildrenIds))
                {
                    continue;
                }

                foreach (var childId in currentChildrenIds)
                {
                    // A child id missing from the given dictionary is either an error or goes to
                    // the callback, depending on whether a callback was supplied.
                    if (!children.TryGetValue(childId, out var child))
                    {
                        if (unknownChildCallback == null)
                        {
                            // Without a callback, an unresolved id stops the whole registration
                            // with an error alert.
                            throw new CorruptedApiAlert(AlertLevel.Error, "Function registration failed.", $"No parent was found for {childId}");
                        }

                        // The callback receives the container, so it can build or look up a
                        // suitable child, as the suite-level default set does.
                        child = unknownChildCallback.Invoke(container, childId);

                        // A null from the callback means the id is skipped.
                        if (child == null)
                        {
                            continue;
                        }
                    }

                    // Merging passes the container's values down into the child; the true argument
                    // is passed through to Merge unchanged.
                    if (mergeSignatures)
                    {
                        child.Merge(container, true);
                    }

                    container.Children[child.Id] = child;

                    // Only a set placed inside another set gets its parent id recorded; every
                    // other pairing stops here.
                    if (!(child is FunctionSet set) || !(container is FunctionSet))
                    {
                        continue;
                    }

                    set.ParentIdentity = container.Id;
                }
            }
        }

        /// <summary>
        /// Obtains the <paramref name="signatureCache"/> and <paramref name="constructor"/> callback to retrieve or create an instance of an <see cref="IdentifiableSignature"/> based on the supplied <paramref name="attribute"/>.
        /// </summary>
        /// <typeparam name="TAttribute"></typeparam>
        /// <typeparam name="TSignature"></typeparam>
        /// <param name="attribute"></param>
        /// <param name="signatureCache"></param>
        /// <param name="constructor"></param>
        /// <returns></returns>
        private static TSignature AddOrUpdateHierarchicalFunctionSignature<TAttribute, TSignature>(TAttribute attribute, Dictionary<Guid, TSignature> signatureCache, Func<TAttribute, TSignature> constructor) where TAttribute : IdentifiableSignatureAttribute where TSignature : IdentifiableSignature
        {
            // Collapses every attribute with the same id into one signature: the first creates it
            // with the constructor, and later ones merge into that same instance.
            if (!signatureCache.TryGetValue(attribute.Id, out var signature))
            {
                signature = constructor.Invoke(attribute);

                signatureCache[attribute.Id] = signature;
            }
            else
            {
                // Repeated declarations, across functions or from the seeded tree, add to the
                // existing signature rather than replacing it.
                signature.Merge(attribute, true);
            }

            return signature;
        }

        /// <summary>
        /// Records that child belongs to signature, keyed by the parent's id. A parent with no
        /// entry yet gets a new set.
        /// </summary>
        private static void AddOrUpdateChildrenCache(IIdentifiableSignature signature, Dictionary<Guid, HashSet<Guid>> childrenCache, IIdentifiableSignature child)
        {
            // The HashSet ignores duplicates, so a link declared by several functions is stored
            // once.
            if (childrenCache.TryGetValue(signature.Id, out var children))
            {
                children.Add(child.Id);
            }
            else
            {
                childrenCache[signature.Id] = new HashSet<Guid>
                {
                    child.Id
                };
            }
        }

        #endregion
    }
}
