/*
 * Keeps extension repositories and a shared installation configuration in step, adding or removing
 * each accepted repository in both. It also answers lookups over the cached items and installs
 * every item that is not already installed with a valid local file hash. Installation modifiers
 * are grouped per lowercased id. When an item declares modifiers, its modifier assembly is loaded
 * from the install directory and registered before the lookup. Add, Remove and
 * SaveConfigurationAsync all use the static Configuration, so it has to be set before any of them
 * is called.
 */
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Helpers;
using Microsoft.DotNet.PlatformAbstractions;
using Newtonsoft.Json;
using NuGet.Common;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Versioning;
using QuikGraph;
using QuikGraph.Algorithms.Observers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using RENDALOR.Alerts;
using RENDALOR.Catalogs;

using ILogger = NuGet.Common.ILogger;

namespace RENDALOR.Catalogs.Extensions
{
    public sealed partial class ExtensionCatalog : Catalog<ExtensionItem, Extension>, IAlertEmitter
    {
        #region fields

        /// <summary>
        /// InstallAllAsync reinstalls ids listed here even when they are already installed with a
        /// valid hash. That reinstall is started without being awaited and without the caller's
        /// token. Matching is by exact string, so case matters.
        /// </summary>
        public readonly List<string> _forceInstalledItems = new List<string>();

        private static readonly HashSet<string> _ignoredExtensions = new HashSet<string> {
            "primitives",
            "extensions"
        };
        private static readonly HashSet<string> _clientDependencies = new HashSet<string> {
            "haul.extensions"
        };
        private static readonly HashSet<string> _externalHeavyDependencies = new HashSet<string> {
            "protobuf-dotnet",
            "protobuf-dotnet-net45"
        };

        private static ExtensionRepository _defaultExtensionRepository;
        private static ExtensionRepository _nugetHomeExtensionRepository;
        private static ExtensionCatalog _instance;
        private static readonly Action<string> _throwCancellationException;

        #endregion fields

        #region Properties

        /// <summary>
        /// Keys are lowercased ids. Each key holds every modifier added for that id, in the order
        /// it was added.
        /// </summary>
        private ConcurrentDictionary<string, List<InstallationModifier>> Modifiers { get; } = new ConcurrentDictionary<string, List<InstallationModifier>>();
        private ExtensionCatalog(params ExtensionRepository[] repositories) : base(repositories) { }

        private static RENDALOR_InstallationConfiguration Configuration { get; set; }

        #endregion Properties
        public bool IncludePrerelease
        {
            // Returns false when there are no NuGet repositories. Otherwise it is true as soon as
            // any one of them includes prereleases.
            get => Repositories.OfType<INuGetRepository>().Any(repo => repo.IncludePrerelease);
            set
            {
                // Only NuGet repositories are reconfigured; other repository types keep their
                // current search settings.
                foreach (INuGetRepository repo in Repositories.OfType<INuGetRepository>())
                {
                    repo.ConfigureSearch(includePreRelease: value);
                }
            }
        }

        /// <summary>
        /// The registry is created on first access and then reused.
        /// </summary>
        public AlertRegistry Alerts => _alerts ?? (_alerts = new AlertRegistry());
        private AlertRegistry _alerts;

        public static ILogger Logger { get; } = new Web.Content.DebugLogger();

        /// <summary>
        /// Save the loaded configuration
        /// </summary>
        public async Task SaveConfigurationAsync()
        {
            await Configuration.WriteAsync();
        }

        #region Public Methods

        public override void Add(IRepository repository)
        {
            // Any other repository type is ignored, so neither the base catalog nor the
            // configuration records it.
            if (repository is ExtensionRepository extensionRepository)
            {
                base.Add(extensionRepository);
                Configuration.Add(extensionRepository);
            }
        }

        public override void Remove(CatalogRepository<ExtensionItem, Extension> repository)
        {
            if (!(repository is ExtensionRepository extensionRepository))
                return;

            base.Remove(extensionRepository);
            Configuration.Remove(extensionRepository);
        }

        public IEnumerable<ExtensionItem> GetExtensionGroups(string extensionGroupSuffix)
        {
            // The query is deferred, so ItemCache is read when the result is enumerated, not when
            // this method returns.
            return from kv in ItemCache
                   where kv.Value.Title.InvEndsWith(extensionGroupSuffix)
                   select kv.Value;
        }

        public Version GetInstalledVersion(string id)
        {
            // Lowercasing makes "Foo" and "foo" look up the same key. A null id throws here, and
            // an id that is not cached yields null.
            id = id.ToLowerInvariant();
            var item = ItemCache.TryGetValue(id, out var extensionItem) ? extensionItem : null;
            return item?.InstalledVersion;
        }

        public async Task InstallAllAsync(CancellationToken? cancel = null)
        {
            // Items are refreshed first, so the loop below works on the updated list.
            await UpdateAsync(false, cancel);
            foreach (ExtensionItem item in Items)
            {
                if (item.IsInstalled && item.LocalFileHashValid)
                {
                    // The discard means any failure of this install is never observed by the
                    // caller.
                    _ = _forceInstalledItems.Contains(item.Id) ? InstallAsync(item.Id, CancellationToken.None) : Task.CompletedTask;
                    continue;
                }
                // Without a token every item that still needs installing is installed; with one,
                // the loop returns at the first item once cancellation is requested.
                if (cancel?.IsCancellationRequested != true)
                {
                    await InstallAsync(item.Id, cancel ?? CancellationToken.None);
                    continue;
                }                
                return;
            }
        }

        public void AddModifier(InstallationModifier modifier)
        {
            // For example, a modifier with Id "MyExt" is stored under "myext". A null or empty id
            // is dropped without any error.
            var id = modifier.Id?.ToLowerInvariant();
            if (string.IsNullOrEmpty(id))
                return;

            // The first modifier for an id creates its list; later ones append to that same list.
            if (!Modifiers.TryGetValue(id, out var modifiers))
                Modifiers[id] = modifiers = new List<InstallationModifier>();

            modifiers.Add(modifier);
        }

        private bool TryGetExtendedModifier(string id, out List<InstallationModifier> modifiers)
        {
            modifiers = null;
            id = id?.ToLowerInvariant();
            if (string.IsNullOrEmpty(id))
                return false;

            return Modifiers.TryGetValue(id, out modifiers);
        }

        private bool TryGetModifiers(ExtensionItem item, string installDirectory, out List<InstallationModifier> modifiers)
        {
            if (item.HasInstallationModifiers)
            {
                try
                {
                    // First throws if no listed file ends with the marker. That exception is
                    // logged and rethrown below like any other failure.
                    var file = item.Files.First(str => str.InvEndsWith(Constants.InstallationModifierFileNamePart)).Replace("/", "\\");

                    // The assembly is loaded from its bytes. Every concrete class assignable to
                    // InstallationModifier is instantiated and registered through AddModifier.
                    foreach (var type in Assembly.Load(File.ReadAllBytes(Path.Combine(installDirectory, file))).GetTypes()
                        .Where(type => !type.IsAbstract && type.IsClass && typeof(InstallationModifier).IsAssignableFrom(type)))
                    {
                        AddModifier((InstallationModifier)New.Instance(type));
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError($"Installation modifier loading failed for the following item: {item}\n{e.Message}\n {e.StackTrace}");
                    // A bare throw rethrows with the original stack, so the caller still sees the
                    // load failure after logging.
                    throw;
                }
            }
            // Items without declared modifiers still find any that were registered earlier through
            // AddModifier.
            return TryGetExtendedModifier(item.Id?.ToLowerInvariant(), out modifiers);
        }

        #endregion Public Methods
    }
}
