/*
 * Manages a catalog of extensions gathered from several repositories: refreshing them, checking
 * they can be reached, copying files under a root folder, removing redundant extensions and
 * looking items up by id or pattern. UpdateAsync and the pattern searches call EnsureAccessAsync
 * before they touch repository contents. The repository updates and the pattern searches run
 * concurrently and are joined with Task.WhenAll.
 */
using RENDALOR.Catalogs.Repositories;
using RENDALOR.Alerts;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs.Extensions
{
    public sealed class ExtensionCatalog : Catalog<ExtensionItem, Extension>, IAlertEmitter
    {
        /// <summary>
        /// Returns false only when DiscardCachedRepositoriesAsync reports true. Otherwise it
        /// returns true once the selected repositories have finished updating.
        /// </summary>
        public async override Task<bool> UpdateAsync(bool forceUpdate, bool discardUserRepositories, System.Threading.CancellationToken? cancel = null)
        {
            // Discard cached repositories if needed.
            if (await DiscardCachedRepositoriesAsync(discardUserRepositories))
                return false;

            await EnsureAccessAsync().ConfigureAwait(false);
            // Without forceUpdate, only repositories whose IsUpToDate is false are updated, and
            // those run in parallel.
            await Task.WhenAll(Repositories.Cast<ExtensionRepository>()
                .Where(r => forceUpdate || !r.IsUpToDate)
                .Select(async r => await r.UpdateAsync(cancel).ConfigureAwait(false))).ConfigureAwait(false);
            return true;
        }

        /// <summary>
        /// Ensures that the repositories of the catalog can be accessed.
        /// </summary>
        /// <returns> Whether every repository could be accessed. </returns>
        public async Task<bool> EnsureAccessAsync(bool discardUserRepositories = false)
        {
            IEnumerable<CatalogRepository<ExtensionItem, Extension>> repositories;
            // Only the first two repositories are checked in this case, in their enumeration
            // order.
            if (discardUserRepositories)
                repositories = Repositories.Take(2);
            else
                repositories = Repositories;

            var results = await Task.WhenAll(repositories.Cast<ExtensionRepository>().ToList()
                .Select(async r => await r.EnsureAccessAsync().ConfigureAwait(false))).ConfigureAwait(false);
            // All returns true for an empty result set, so having no repositories counts as
            // success.
            return results.All(x => x);
        }

        #region Intelligent extension extraction methods
        /// <summary>
        /// Moves a file to the RENDALOR solutions root directory.
        /// </summary>
        /// <returns> The new file location or an empty string. </returns>
        private static string MoveFileToRootDirectory(string rootDirectory, string filePath, Uri basePath)
        {
            string dirUrl = Path.GetDirectoryName(filePath);
            string fileUrl = Path.GetFileName(filePath);

            // The file's folder is made relative to basePath. For example, basePath C:/src/ and
            // file C:/src/a/b.dll give a/, so the copy lands at rootDirectory\a\b.dll.
            Uri uri = basePath.MakeRelativeUri(new Uri(basePath, dirUrl + Path.DirectorySeparatorChar));
            // Uri.ToString uses forward slashes, so they are swapped for backslashes here.
            string routePath = Path.Combine(rootDirectory, uri.ToString()).Replace("/", "\\");

            try
            {
                Directory.CreateDirectory(routePath);
                string newFilePath = Path.Combine(routePath, fileUrl);
                File.Copy(filePath, newFilePath, true);
                return newFilePath;
            }
            catch
            {
                // Any failure while creating the folder or copying the file is reported as an
                // empty string instead of an exception.
                return string.Empty;
            }
        }
        #endregion
        #region Redundant extensions extraction methods
        /// <summary>
        /// Attempts to remove all redundant extensions.
        /// </summary>
        public async Task UninstallRedundantExtensionsAsync()
        {
            foreach (var extension in Configuration.GetRedundantDependencies())
            {
                // Each uninstall is awaited in turn, so removals happen one at a time.
                await TryUninstallAsync(extension.Id).ConfigureAwait(false);
            }

            // Roll up empty catalog directories.
            FileSystemHelpers.DeleteEmptyDirectories(RENDALOR_InstallationPaths.SharedInstallationFolder, true);
        }
        #endregion

        /// <summary>
        /// The id comparison is ordinal and ignores case. The method returns true when Find
        /// produced a non-null item, which is also assigned to the out parameter.
        /// </summary>
        public bool TryFindItem(string id, out ExtensionItem item) =>
            (item = Find(c => string.Equals(c.Id, id, StringComparison.OrdinalIgnoreCase))) != null;

        private async Task<ExtensionItem[]> FindItemsAsync(Func<ExtensionItem, bool> predicate)
        {
            await EnsureAccessAsync().ConfigureAwait(false);
            // Flattens the matching entries from every element of Observers into a single array.
            return Observers.SelectMany(r => r.Observers.Where(predicate)).ToArray();
        }
        /// <summary>
        /// An exact match is a culture-invariant, case-insensitive equality test. Otherwise the
        /// decision is left to StringHelpers.Matches.
        /// </summary>
        public Task<ExtensionItem[]> FindItemsAsync(string pattern, bool exactMatch = false) =>
            FindItemsAsync(i => exactMatch ? string.Compare(i.Id, pattern, StringComparison.InvariantCultureIgnoreCase) == 0 : StringHelpers.Matches(pattern, i.Id, false));
        /// <summary>
        /// Runs one search per pattern concurrently, then merges the results and drops items
        /// matched by more than one pattern.
        /// </summary>
        public Task<HashSet<ExtensionItem>> FindItemsAsync(IEnumerable<string> patterns) =>
            Task.WhenAll(patterns.Select(p => FindItemsAsync(p))).ContinueWith(res => res.Result.SelectMany(i => i).Distinct().ToHashSet());
    }
}
