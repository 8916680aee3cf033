/*
 * Pages through a NuGet package search and turns each hit into a catalog item of type TItem.
 * GetInitialResult captures the current SearchTerm, TypeFilter, IncludePrerelease and
 * NumResultsPerPage in a first continuation token with no items. The caller passes that token to
 * GetPageAsync, which runs the search, drops tagged packages that match none of the requested
 * types, maps the rest, and returns a token whose Skip has moved ahead by Take. Tokens carry their
 * own settings, so changing properties affects only tokens built by later GetInitialResult calls.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Helpers;
using NuGet.Common;
using NuGet.Protocol.Core.Types;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Web.Content
{
    public class PackageEnumerator<TItem> where TItem : CatalogItem, new()
    {
        private readonly PackageSearchResource _packageSearchResource;
        private ILogger _logger;
        /// <summary>
        /// Page size, copied into Take of the first token and kept by every token after it.
        /// </summary>
        public int NumResultsPerPage { get; set; } = 50;

        public string SearchTerm { get; set; } = string.Empty;

        public TypeTag TypeFilter { get; set; }

        public bool IncludePrerelease { get; set; }

        public PackageEnumerator(PackageSearchResource packageSearchResource, ILogger logger)
        {
            _packageSearchResource = packageSearchResource;
            _logger = logger;
        }

        /// <summary>
        /// Only SearchTerm is cleared; TypeFilter, IncludePrerelease and the page size keep their
        /// values.
        /// </summary>
        public void Reset()
        {
            SearchTerm = string.Empty;
        }

        /// <summary>
        /// HasMoreResults starts true with no items so the caller fetches the first page.
        /// PackageTypes is empty without a TypeFilter, otherwise it holds the filter's Title, which
        /// GetPageAsync also matches against tags.
        /// </summary>
        public PackageEnumeratorResult<TItem> GetInitialResult()
        {
            return new PackageEnumeratorResult<TItem>
            {
                HasMoreResults = true,

                ContinuationToken = new PackageEnumeratorContinuationToken
                {
                    SearchTerm = SearchTerm,
                    SearchFilters = new SearchFilter(IncludePrerelease)
                    {
                        PackageTypes = TypeFilter == null ? Array.Empty<string>() : new[] { TypeFilter?.Title }
                    },
                    Skip = 0,
                    Take = NumResultsPerPage,
                },
                ItemIdentities = Array.Empty<TItem>()
            };
        }

        public async Task<PackageEnumeratorResult<TItem>> GetPageAsync(PackageEnumeratorContinuationToken continuationToken, CancellationToken token)
        {
            var results = await _packageSearchResource.SearchAsync(
                continuationToken.SearchTerm,
                continuationToken.SearchFilters,
                continuationToken.Skip,
                continuationToken.Take,
                _logger,
                token).ConfigureAwait(false);

            var identities = new List<TItem>();
            var numResults = 0;
            foreach (var result in results)
            {
                // Counts every hit, including those filtered out below, so hasMoreResults reflects
                // how full the server's page was.
                numResults++;
                // Tags split on spaces and commas, lowercased and deduplicated; for example "Foo,
                // bar baz" gives {foo, bar, baz}, and null Tags gives an empty set.
                var tags = (result.Tags ?? string.Empty).Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(t => t.ToLower()).ToHashSet();
                // Untagged packages are kept even when a type filter is set; only tagged packages
                // that contain none of the requested types are skipped.
                if (tags.Count > 0 && continuationToken.SearchFilters?.PackageTypes?.Count() > 0)
                {
                    var found = false;
                    foreach (var tagtitle in continuationToken.SearchFilters.PackageTypes)
                    {
                        if (tags.Contains(tagtitle.ToLower()))
                        {
                            found = true;
                        }
                    }

                    if (!found)
                    {
                        continue;
                    }
                }

                // LicenseUrl falls back to the license metadata's URL, and acceptance is required
                // whenever any license URL or metadata is present.
                var identity = new TItem
                {
                    Identity = new ItemIdentifier(result.Title, result.Identity.Id),
                    Version = (RENDALOR.Catalogs.Version)result.Identity.Version,
                    TagTitles = tags.ToList(),
                    Description = result.Description,
                    IllustrationPath = result.IconUrl,
                    LicenseUrl = result.LicenseUrl ?? result.LicenseMetadata?.LicenseUrl,
                    RequiresLicenseAcceptance = result.RequireLicenseAcceptance || result.LicenseUrl != null || result.LicenseMetadata != null,
                    URL = result.ProjectUrl,
                    Summary = result.Summary,
                    Metadata = result
                };

                // ", " becomes a space before splitting on commas, so "x, y,z" yields "x y" and
                // "z".
                var authors = result.Authors?.Replace(", ", " ").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim());
                if (authors != null) identity.Authors.AddRange(authors);

                var owners = result.Owners?.Replace(", ", " ").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim());
                if (owners != null) identity.Owners.AddRange(owners);

                identities.Add(identity);
            }

            // A full page counts as possibly having more; with Take 50, 50 hits gives true and 37
            // gives false.
            var hasMoreResults = numResults >= continuationToken.Take;

            // Skip advances by Take, not by the number of items kept, so Skip 0 and Take 50 give a
            // next Skip of 50.
            var skipResults = continuationToken.Skip + continuationToken.Take;

            // Setup continuation token for next search (if one is performed)
            var nextContinuationToken = new PackageEnumeratorContinuationToken
            {
                SearchTerm = continuationToken.SearchTerm,
                SearchFilters = continuationToken.SearchFilters,
                Skip = skipResults,
                Take = continuationToken.Take
            };

            return new PackageEnumeratorResult<TItem>
            {
                HasMoreResults = hasMoreResults,
                ItemIdentities = identities,
                ContinuationToken = nextContinuationToken

            };
        }
    }
}
