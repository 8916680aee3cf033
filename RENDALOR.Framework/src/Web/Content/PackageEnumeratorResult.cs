/*
 * Holds one page of mapped items, whether another page may follow, and the token for requesting
 * that page.
 */
using RENDALOR.Catalogs.Items;
using System.Collections.Generic;

namespace RENDALOR.Web.Content
{
    public class PackageEnumeratorResult<TItem> where TItem : CatalogItem, new()
    {
        public bool HasMoreResults { get; set; }

        public PackageEnumeratorContinuationToken ContinuationToken { get; set; }

        public IReadOnlyList<TItem> ItemIdentities { get; set; }
    }
}
