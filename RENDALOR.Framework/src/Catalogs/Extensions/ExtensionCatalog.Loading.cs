/*
 * Builds the extension catalog once and caches it in _instance, so later calls return the same
 * object. The built-in default and NuGet-home repositories are set up first, then every repository
 * listed in the installation configuration. Each installed component is remapped from the client,
 * NuGet or debug locations onto a built-in repository, then added to the catalog repository whose
 * URI matches. FetchCatalogAsync then installs, one at a time, each cached item flagged as an
 * extension.
 */
using RENDALOR.Alerts;
using RENDALOR.Catalogs.Repositories;
using Microsoft.DotNet.PlatformAbstractions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NuGet.Packaging.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs.Extensions;

/// <summary>
/// Represents a catalog of extensions.
/// </summary>
public sealed partial class ExtensionCatalog : Catalog<ExtensionItem, Extension>, IAlertEmitter
{
    /// <summary>
    /// Gets the extension catalog instance from the cache.
    /// </summary>
    /// <returns></returns>
    public static async Task<ExtensionCatalog> GetInstanceAsync()
    {
        // Everything below runs only until the first completed call stores its result in
        // _instance.
        if (_instance is not null)
            return _instance;

        _defaultExtensionRepository = ExtensionRepository.CreateDefault();
        _nugetHomeExtensionRepository = ExtensionRepository.CreateNuGetHome();
        Configuration = await RENDALOR_InstallationConfiguration.GetInstance();

        ExtensionRepository clientRepository = Configuration.Remove(ExtensionRepository.ClientRepositoryLocation);
        ExtensionRepository nugetRepository = Configuration.Remove(ExtensionRepository.NuGetRepositoryLocation);
        // These three results are used only in the comparisons below: client and debug components
        // are moved to the default repository, NuGet components to the NuGet-home repository.
        ExtensionRepository debugRepository = Configuration.Remove(ExtensionRepository.DebugRepositoryLocation);

        // setup default repository first
        await _defaultExtensionRepository.SetupAsync(Logger).ConfigureAwait(false);
        await _nugetHomeExtensionRepository.SetupAsync(Logger).ConfigureAwait(false);

        // set up the remaining user repositories
        foreach (var configuredRepository in Configuration.Repositories)
        {
            await configuredRepository.SetupAsync(Logger).ConfigureAwait(false);
        }

        // The catalog's repository order is default, NuGet home, then the configured repositories
        // in configuration order.
        var instance = new ExtensionCatalog(new[] { _defaultExtensionRepository, _nugetHomeExtensionRepository }.Concat(Configuration.Repositories).ToArray());

        // resolve components to repositories
        var includePrerelease = false;
        foreach (var component in Configuration.Components)
        {
            // One prerelease installed version is enough: with 1.0.0 and 2.0.0-beta installed, the
            // flag ends up true and |= keeps it there.
            includePrerelease |= component.InstalledVersion.IsPrerelease;

            if (object.Equals(clientRepository, component.Repository))
            {
                component.Repository = _defaultExtensionRepository;
            }
            else if (object.Equals(nugetRepository, component.Repository))
            {
                component.Repository = _nugetHomeExtensionRepository;
            }
            else if (object.Equals(debugRepository, component.Repository))
            {
                component.Repository = _defaultExtensionRepository;
            }

            // add component to the catalog item cache
            var repository = instance.Repositories.FirstOrDefault(r => object.Equals(r.URI, component.Repository.URI));

            // A component whose repository URI matches no catalog repository is skipped and cached
            // nowhere.
            if (repository is null)
                continue;

            repository.Add(component, true);
        }

        // The property is only ever raised here, never set to false.
        if (includePrerelease)
        {
            instance.IncludePrerelease = includePrerelease;
        }

        _instance = instance;

        return instance;
    }

    /// <summary>
    /// Fetches and caches catalog information from the repositories.
    /// </summary>
    /// <returns></returns>
    public async Task FetchCatalogAsync(CancellationToken? cancel = null)
    {
        // load the extensions into the local catalog
        var extensions = from extension in ItemCache.Values
                         where extension.IsExtension
                         select extension;

        foreach (var extension in extensions)
        {
            // Each install is awaited before the next starts, and a null token becomes
            // CancellationToken.None.
            await InstallAsync(extension.Id, cancel.HasValue ? cancel.Value : CancellationToken.None, false).ConfigureAwait(false);
        }
    }
}
