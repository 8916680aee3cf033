/*
 * Defines repository contracts and a typed abstract base. IRepository combines alerts, identity
 * and equality against strings, URIs and other repositories. It exposes items, state flags and an
 * access level. Items change in memory through Add, Remove and Clear, and remotely through async
 * find, store, load and update calls. INuGetRepository adds an API key and prerelease search
 * settings. CatalogRepository narrows Repository to items whose payloads are ICataloguable objects
 * of type T.
 */
using RENDALOR.Alerts;
using RENDALOR.Catalogs.Items;
using RENDALOR.Collections;
using RENDALOR.Extensibility;
using NuGet.Frameworks;
using NuGet.Versioning;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs.Repositories
{
    public interface INuGetRepository : IRepository
    {
        string APIKey { get; }
        bool IncludePrerelease { get; }

        /// <summary>
        /// Both arguments default to null, so a call can pass only the setting it means to change.
        /// </summary>
        void ConfigureSearch(bool? includePreRelease = default, int? resultsPerPage = default);
    }
    public interface IRepository : IAlertEmitter, IIdentifiable, IEquatable<string>, IEquatable<Uri>, IEquatable<IRepository>
    {
        event NotifyCollectionChangedEventHandler ItemsChanged;
        Uri URI { get; }

        bool IsUserRepository { get; }
        bool IsConnected { get; }
        bool IsRemote { get; }
        bool IsUpToDate { get; }

        Permission Access { get; }
        IEnumerable<CatalogItem> Items { get; }

        void Add(CatalogItem item);
        void Add(IEnumerable<CatalogItem> items);
        void Remove(CatalogItem item);
        void Remove(IEnumerable<CatalogItem> items);
        void Clear();

        Task<CatalogItem> FindAsync(string id, VersionRange versionRange = default, CancellationToken? cancel = default);
        /// <summary>
        /// The two StoreAsync overloads differ in the payload they take: an object, or a set of
        /// file paths. Both default overwrite to false and autoVersion to true.
        /// </summary>
        Task<bool> StoreAsync(CatalogItem item, ICataloguable payload, bool overwrite = false, bool autoVersion = true, CancellationToken? cancel = default);
        Task<bool> StoreAsync(CatalogItem item, IEnumerable<string> payloadFiles, bool overwrite = false, bool autoVersion = true, CancellationToken? cancel = default);
        Task<ICataloguable> LoadAsync(string id, CancellationToken? cancel = default);
        Task UpdateAsync(CancellationToken? cancel = default);
    }
}
namespace RENDALOR.Catalogs.Repositories
{
    /// <summary>
    /// A repository of catalog items whose payloads are of type T.
    /// </summary>
    public abstract class CatalogRepository<TItem, T> : Repository<TItem>
        where TItem : CatalogItem<T>
        where T : ICataloguable
    {
        /// <summary>
        /// Passes alias, uri and access unchanged to Repository, with access defaulting to
        /// ReadAndWrite.
        /// </summary>
        protected CatalogRepository(string alias, string uri, Permission access = Permission.ReadAndWrite)
            : base(alias, uri, access)
        { }
    }
}
