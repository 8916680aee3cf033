/*
 * Describes a catalog that exposes repositories, items and a tag graph, and raises a
 * collection-change event when either repositories or items change. Callers update it, optionally
 * forcing the update, find an item by id within an optional NuGet VersionRange, or retrieve a
 * cataloguable object by id.
 */
using RENDALOR.Catalogs.Repositories;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Extensibility;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using NuGet.Versioning;

namespace RENDALOR.Catalogs
{
    public interface ICatalog
    {
        event NotifyCollectionChangedEventHandler RepositoriesChanged;
        event NotifyCollectionChangedEventHandler ItemsChanged;
        IEnumerable<IRepository> Repositories { get; }
        IEnumerable<CatalogItem> Items { get; }
        ITagGraph Tags { get; }

        Task UpdateAsync(bool forceUpdate = false, CancellationToken? cancel = default);
        Task<CatalogItem> FindAsync(string id, VersionRange versionRange = default, CancellationToken? cancel = default);
        Task<ICataloguable> RetrieveAsync(string id, CancellationToken? cancel = default);
    }
}
