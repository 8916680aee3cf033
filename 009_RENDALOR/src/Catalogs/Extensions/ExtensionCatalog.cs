using RENDALOR.Catalogs.Models;
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Extensions.Metadata;
using RENDALOR.Helpers;
using Microsoft.DotNet.PlatformAbstractions;
using Newtonsoft.Json;
using NuGet.Common;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Versioning;
using QuickGraph;
using QuickGraph.Algorithms.Observers;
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

namespace RENDALOR.Catalogs.Extensions
{
    public sealed partial class ExtensionCatalog : Catalog<ExtensionItem, Extension>, IAlertEmitter
    {
        #region fields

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

        private ConcurrentDictionary<string, List<InstallationModifier>> Modifiers { get; } = new ConcurrentDictionary<string, List<InstallationModifier>>();
        private ExtensionCatalog(params ExtensionRepository[] repositories) : base(repositories) { }

        public static async Task<ExtensionCatalog> GetInstanceAsync()
        {
            // The first call sets up assembly redirection before it loads the configuration and
            // builds the two repositories. Later calls return the same instance and do not refresh
            // the configuration.
            if (_instance == null)
            {
                NuGetFolder.AssemblyRedirection();

                Configuration = await new RENDALOR_InstallationConfiguration().RefreshAsync();
                _defaultExtensionRepository = new ExtensionRepository(NuGetFolder.ExtensionsRepository, Constants.OfficialFeedSource);
                _nugetHomeExtensionRepository = new ExtensionRepository(NuGetFolder.HomePath, Constants.OfficialFeedSource);
                _instance = new ExtensionCatalog(_defaultExtensionRepository, _nugetHomeExtensionRepository);
            }
            return _instance;
        }

        private static RENDALOR_InstallationConfiguration Configuration { get; set; }

        #endregion Properties
        public bool IncludePrerelease
        {
            get => Repositories.OfType<INuGetRepository>().Any(repo => repo.IncludePrerelease);
            set
            {
                foreach (INuGetRepository repo in Repositories.OfType<INuGetRepository>())
                {
                    repo.ConfigureSearch(includePrerelease: value);
                }
            }
        }

        public AlertRegistry Alerts => _alerts ?? (_alerts = new AlertRegistry());
        private AlertRegistry _alerts;

        public static ILogger Logger { get; }

        /// <summary>
        /// Save the loaded configuration
        /// </summary>
        public async Task SaveConfigurationAsync()
        {
            await Configuration.ConfigureAsync(false, true);
        }

        #region Public Methods

        public async Task CleanAsync()
        {
            // Waits for the catalog itself before it reads InstalledItems.
            await this;
            // Uninstalls every installed item, then installs everything again through
            // InstallAllAsync.
            InstalledItems.ConsumeEach(async id =>
            {
                await this[id].UninstallAsync(CancellationToken.None, false);
            }, true);
            await InstallAllAsync();
        }

        public override void Add(IRepository repository)
        {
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
            return from kv in ItemCache
                   where kv.Value.Title.InvEndsWith(extensionGroupSuffix)
                   select kv.Value;
        }

        public Version GetInstalledVersion(string id)
        {
            // The lookup uses the lower-cased id. An unknown id gives null, not an exception.
            id = id.ToLowerInvariant();
            var item = ItemCache.TryGetValue(id, out var extensionItem) ? extensionItem : null;
            return item?.InstalledVersion;
        }

        public async Task<bool> EnsureAccessAsync(bool discardUserRepositories)
        {
            // If the default repository already exists, nothing else is done. Otherwise the
            // repository copy is asserted first, and the user feeds are replaced only when feeds
            // are configured or the caller asks to discard them.
            if (_defaultExtensionRepository?.Exists ?? false)
            {
                return true;
            }

            await NuGetFolder.AssertRepositoryCopyAsync();
            if ((Configuration.InstallationConfiguration.ExtensionFeeds?.Any() ?? false) || discardUserRepositories)
            {
                ReplaceUserExtensionRepositories();
            }
            return _defaultExtensionRepository?.Exists ?? false;
        }

        public override async Task UpdateAsync(bool forceUpdate = false, CancellationToken? cancel = null)
        {
            if (forceUpdate || (await GetRENDALOR_Version_IsUpdated() is false))
            {
                var tcs = new CancellationTokenSource();
                var procede = NetworkDependency.AskUserWhenRequiredAsync("Extensions", new Uri(Constants.OfficialFeedSource), cancel, () => tcs.Cancel());
                // Waits for the user's consent, but for no longer than 30 * 60 * 10 = 18000 ms (18
                // s). After that the update runs anyway, unless the consent callback has cancelled
                // tcs.
                await Task.WhenAny(procede, Task.Delay(30 * 60 * 10));

                if (!tcs.IsCancellationRequested)
                {
                    await base.UpdateAsync(forceUpdate, cancel);
                    // Items that the bundled extensions repository also holds are reinstalled.
                    // They are recorded in _forceInstalledItems so that InstallAllAsync starts
                    // them again even when they look installed.
                    foreach (var item in from item in InstalledItems where NuGetFolder.ExtensionsRepositoryHasPackage(item.Id) select item)
                    {
                        _forceInstalledItems.Add(item.Id);

                        await InstallAsync(item.Id, CancellationToken.None);
                    }

                    // The configuration is saved only when at least one item was forced.
                    if (_forceInstalledItems.Count > 0)
                    {
                        await Configuration.ConfigureAsync(false, true);
                    }
                }
            }
        }

        public async Task InstallAllAsync(CancellationToken? cancel = null)
        {
            await UpdateAsync(false, cancel);
            foreach (ExtensionItem item in Items)
            {
                // Installed items with a valid hash are skipped, except forced ones. Those are
                // started without being awaited.
                if (item.IsInstalled && item.LocalFileHashValid)
                {
                    _ = _forceInstalledItems.Contains(item.Id) ? InstallAsync(item.Id, CancellationToken.None) : Task.CompletedTask;
                    continue;
                }
                // When cancel is null this comparison is false, so the loop returns at the first
                // item that still needs installing.
                if (cancel?.IsCancellationRequested == false)
                {
                    await InstallAsync(item.Id, cancel.Value);
                    continue;
                }                
                return;
            }
        }

        public void AddModifier(InstallationModifier modifier)
        {
            // Modifiers are keyed by the lower-cased id. A modifier with a null or empty id is
            // dropped.
            var id = modifier.Id?.ToLowerInvariant();
            if (!(!string.IsNullOrEmpty(id)))
                return;

            if (!Modifiers.TryGetValue(id, out var modifiers))
                Modifiers[id] = modifiers = new List<InstallationModifier>();

            // Duplicates are kept. Adding the same modifier twice makes it appear twice in the
            // list.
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
                    // First throws when no file name ends with the modifier part. That is logged
                    // and rethrown by the catch below. Forward slashes become backslashes so the
                    // path combines with installDirectory.
                    var file = item.Files.First(str => str.InvEndsWith(Constants.InstallationModifierFileNamePart)).Replace("/", "\\");

                    // The assembly is loaded from its bytes, not from the path. Each concrete
                    // InstallationModifier type is instantiated and registered again on every
                    // call.
                    foreach (var type in Assembly.Load(File.ReadAllBytes(Path.Combine(installDirectory, file))).GetTypes()
                        .Where(type => !type.IsAbstract && type.IsClass && typeof(InstallationModifier).IsAssignableFrom(type)))
                    {
                        AddModifier((InstallationModifier)New.Instance(type));
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError($"Installation modifier loading failed for the following item: {item}\n{e.Message}\n {e.StackTrace}");
                    throw;
                }
            }
            // Returns false when no modifiers are registered for the id, including when the item
            // has no modifier file.
            return TryGetExtendedModifier(item.Id?.ToLowerInvariant(), out modifiers);
        }

        public async Task OnChangesApplied(CancellationToken cancel)
        {
            // The shared package's extension json is refreshed only when that package is
            // installed.
            if (InstalledItems.Any(item => item.Id.EqualOrdinalCI(Constants.SharedPackageName)))
                await this[Constants.SharedPackageName].GetExtensionJsonAsync();
        }

        public async Task InstallAsync(string id, CancellationToken cancel, bool asClient = false, string downloadPath = null, Action<string, int, int> progress = null)
        {
            // An id missing from ItemCache is ignored without error.
            if (ItemCache.TryGetValue(id, out var item))
            {
                if (item.IsInstalled && item.LocalFileHashValid)
                {
                    return;
                }

                await NetworkDependency.AskUserWhenRequiredAsync(item.Title, item.ProjectUri, cancel);

                // Installation goes ahead only when the call is not cancelled and no assembly
                // redirect lock is held. Otherwise the method only waits.
                if ((cancel.IsCancellationRequested || PkgPack.AssemblyRedirectLock) is false)
                {
                    // The dependency ids leave out the requested id and then get item.Id inserted.
                    // Every id, the item's own included, is added to _forceInstalledItems.
                    var dependencies = (from dep in item.AllIncludedDependencies
                                        where !id.EqualOrdinalCI(dep.Key)
                                        select dep.Key).InsertAt(item.Id).ConsumeEach(childId => this._forceInstalledItems.Add(childId));

                    // Dependency ids that are not in ItemCache are dropped.
                    var dependencyItems = (from childId in dependencies where ItemCache.ContainsKey(childId)
                                           select ItemCache[childId]).StoreAllNoWait();

                    await ItemLockBox.ConsumeAsync(Localization.Catalogs.Installing_, item.Title, async () =>
                    {
                        await item.InstallAsync(cancel, true, asClient, downloadPath, install =>
                        {
                            // Runs inside the install callback. Dependencies that the resolved
                            // install does not already include are installed as dependencies, and
                            // this blocks until all of them finish.
                            Task.WaitAll((from depItem in dependencyItems where !install.AllIncludedDependencies.ContainsKey(depItem.Id) select depItem.InstallAsync(cancel, forceInstallAsDependency: true)).ToArray());
                        });
                    });
                }
                else
                {
                    await Task.Delay(1 * Constants.MegaByte);
                }
            }
        }

        #endregion Public Methods
    }
}
