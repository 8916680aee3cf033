/*
 * Carries the query, filters and paging window from one GetPageAsync call to the next.
 */
using NuGet.Protocol.Core.Types;

namespace RENDALOR.Web.Content
{
    public class PackageEnumeratorContinuationToken
    {
        public string SearchTerm { get; set; }
        public SearchFilter SearchFilters { get; set; }
        public int Skip { get; set; }
        public int Take { get; set; }
    }
}
