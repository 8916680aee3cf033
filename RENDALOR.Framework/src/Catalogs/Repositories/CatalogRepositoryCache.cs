/*
 * Keeps a catalog repository in a local folder that holds one subfolder per item id, each with one
 * subfolder per version, named by a parseable version string. UpdateAsync walks the id folders,
 * reads the header file from each one's highest version folder and adds the item to the in-memory
 * cache. FindAsync answers only from that cache, so LoadAsync finds nothing until an update or a
 * store has added the item. StoreAsync writes a version folder, moves the payload files into it
 * and, once it succeeds, deletes the other version folders of that id.
 */
using RENDALOR.Catalogs.Items;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using NuGet.Versioning;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs.Repositories
{
    public abstract class CatalogRepositoryCache<TItem, T> : CatalogRepository<TItem, T>
        where TItem : CatalogItem<T>, new()
        where T : ICataloguable
    {
        /// <summary>
        /// Set while UpdateAsync runs, so a second call made during a scan returns at once instead
        /// of scanning again.
        /// </summary>
        private bool _isUpdating;

        protected CatalogRepositoryCache(string alias, string uri, Permission access = Permission.ReadAndWrite)
            : base(alias, uri, access)
        { }


        /// <summary>
        /// 本地目录仓储查询资源.
        /// </summary>
        public override async Task<bool> ContainsAsync(string id, CancellationToken? cancel = default)
        {
            // The cache is checked before access and before lowercasing, so a cached id counts
            // even when the folder is unreachable, and the cache lookup keeps the caller's casing.
            if (ItemCache.ContainsKey(id)) return true;
            if (!await EnsureAccessAsync().ConfigureAwait(false)) return false;
            if (string.IsNullOrEmpty(id)) return false;
            id = id.ToLowerInvariant();
            return GetLatestVersionDirectory(id) != null;
        }

        public override async Task<bool> EnsureAccessAsync()
        {
            // For an existing folder no write is tried; the answer depends only on the configured
            // permission.
            if (Directory.Exists(URI?.OriginalString)) return Access == Permission.ReadAndWrite;
            // For a missing folder, access is probed by creating a randomly named subfolder.
            // CreateDirectory also creates the missing root, and the finally block removes only
            // the probe, ignoring any error.
            var path = Path.Combine(Uri.UnescapeDataString(URI.OriginalString), Path.GetRandomFileName());
            try
            {
                Directory.CreateDirectory(path);
                return true;
            }
            catch (UnauthorizedAccessException)
            { return false; }
            finally
            {
                try
                { Directory.Delete(path, true); }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// 查询目录资源.
        /// </summary>
        public override async Task<CatalogItem> FindAsync(string id, VersionRange versionRange = null, CancellationToken? cancel = default)
        {
            if (string.IsNullOrEmpty(id)) return null;

            // The cancellation token is not consulted; the version range is passed on to the cache
            // lookup.
            return TryGetCachedItem(id, versionRange, out var item) ? item : null;
        }

        /// <summary>
        /// 装载.
        /// </summary>
        public override async Task<ICataloguable> LoadAsync(string id, CancellationToken? cancel = default)
        {
            id = id?.ToLowerInvariant();
            // A null range takes the cached entry without a version filter.
            var item = await FindAsync(id, null, cancel).ConfigureAwait(false);
            if (item == null) return null;

            cancel?.ThrowIfCancellationRequested();
            // Compiled items are created from their type, and no file is read.
            if (item.IsCompiled)
            {
                var compiled = (T)New.Instance(item.CompiledType);
                cancel?.ThrowIfCancellationRequested();
                return compiled;
            }

            // The payload is read from the highest version folder on disk.
            var directory = GetLatestVersionDirectory(id);
            if (string.IsNullOrEmpty(directory)) return null;

            // EnumerateFiles guarantees no order, so with several payload files the one picked may
            // vary.
            var payloadPath = Directory.EnumerateFiles(directory, $"*.{FileExt.Payload}").FirstOrDefault();
            if (string.IsNullOrEmpty(payloadPath)) return null;

            // Deserialization runs on the thread pool, and cancellation is checked only after it
            // finishes.
            var payload = await Task.Run(() => Deserialize<T>(payloadPath));
            cancel?.ThrowIfCancellationRequested();
            return payload;
        }

        public override async Task<bool> StoreAsync(CatalogItem item, IEnumerable<string> payloadFiles, bool overwrite = false, bool incrementVersion = true, CancellationToken? cancel = default)
        {
            if (!await EnsureAccessAsync().ConfigureAwait(false)) return false;

            var itemDirectory = Path.Combine(Uri.UnescapeDataString(URI.OriginalString), item.Id);
            // Null when the id has no folder or no version folders yet.
            var current = GetCurrentVersion(item.Id);
            if (incrementVersion) item.Version = GetNextVersion(item, current);

            var version = item.Version.ToString();
            var versionDirectory = Path.Combine(itemDirectory, version);
            // An existing version folder is left alone unless overwrite is set, and the method
            // still returns true.
            if (!Directory.Exists(versionDirectory) || overwrite)
            {
                var stored = false;
                try
                {
                    Directory.CreateDirectory(versionDirectory);
                    // ReSharper disable once InvertIf
                    if (Serialize(Uri.UnescapeDataString(URI.OriginalString), item))
                    {
                        // An array is reused so the sequence is enumerated only once.
                        var files = (payloadFiles as string[]) ?? payloadFiles.ToArray();
                        for (var i = 0; i < files.Length; i++)
                        {
                            var path = files[i];
                            // Move, not copy, so the source files are gone afterwards. An existing
                            // target file throws, and the catch turns that into false.
                            File.Move(path, Path.Combine(versionDirectory, Path.GetFileName(path)));
                        }
                        Add(item as TItem, true);
                        stored = true;
                    }
                    else return false;
                }
                catch
                {
                    // With stored still false, the finally block deletes nothing, but a version
                    // folder created above stays.
                    return false;
                }
                finally
                {
                    // Once storing succeeded, every folder other than the target version folder
                    // under this id is deleted; after a failed store the other folders are kept.
                    var directories = Directory.EnumerateDirectories(itemDirectory).Where(directory => stored && !string.Equals(directory, versionDirectory, StringComparison.OrdinalIgnoreCase)).GetEnumerator();
                    try
                    {
                        while (directories.MoveNext()) Directory.Delete(directories.Current, true);
                    }
                    finally
                    {
                        directories?.Dispose();
                    }
                }
            }
            return true;
        }

        public override async Task UpdateAsync(CancellationToken? cancel = default)
        {
            if (string.IsNullOrEmpty(URI?.OriginalString) || !Directory.Exists(URI.OriginalString)) return;

            var directories = Directory.GetDirectories(URI.OriginalString);
            if (directories.Length < 1 || _isUpdating) return;

            try
            {
                // Reset to true only after a full scan; cancellation or an exception leaves it
                // false.
                IsUpToDate = false;
                _isUpdating = true;

                await Task.Run(() =>
                {
                    var i = 0;
                    while (i < directories.Length)
                    {
                        var directory = directories[i];
                        // Cancellation is checked between id folders, not inside one.
                        cancel?.ThrowIfCancellationRequested();
                        FetchHeader(directory);
                        i++;
                    }
                }, cancel ?? CancellationToken.None).ConfigureAwait(false);

                IsUpToDate = true;
            }
            finally
            {
                _isUpdating = false;
            }
        }

        private void FetchHeader(string directory)
        {
            var directories = Directory.GetDirectories(directory);
            // Last throws when an id folder has no version subfolders, and that ends the whole
            // update.
            SortVersionFolders(directories);
            var header = Directory
            .EnumerateFiles(directories.Last())
            .FirstOrDefault(path => RENDALOR_InstallationPaths.ItemExtensions.Contains(Path.GetExtension(path).TrimStart('.')));
            if (string.IsNullOrEmpty(header)) return;

            var item = SerializationHelpers.DeserializeCatalogItem<TItem>(header);
            if (item == null) return;

            item.IsFullyLoaded = true;
            Add(item, true);
        }

        private string GetLatestVersionDirectory(string id)
        {
            var idDirectory = Path.Combine(Uri.UnescapeDataString(URI.OriginalString), id);
            // Null when the id folder is missing, and also when it has no version folders.
            return !Directory.Exists(idDirectory) ? null : SortVersionFolders(Directory.GetDirectories(idDirectory)).LastOrDefault();
        }

        private static string[] SortVersionFolders(string[] paths) => SortVersionFolders(paths, out _);

        /// <summary>
        /// 目录名称为版本.
        /// </summary>
        private static string[] SortVersionFolders(string[] paths, out Version[] versions)
        {
            // Folder names are parsed as versions, so a name that is not a version throws
            // FormatException. Numeric order puts "1.10.0" after "1.9.0", where string order would
            // not.
            versions = paths.Select(d => Version.Parse(Path.GetFileName(d))).ToArray();
            // Sorts the paths in step with their parsed versions, so the last path is the highest
            // version.
            Array.Sort(versions, paths);
            return paths;
        }

        private Version GetCurrentVersion(string id)
        {
            // The trailing separator is trimmed so GetFileName returns the version name rather
            // than an empty string.
            var latestDirectory = GetLatestVersionDirectory(id)?.TrimEnd(Path.DirectorySeparatorChar);
            return string.IsNullOrEmpty(latestDirectory) ? null : Version.Parse(Path.GetFileName(latestDirectory));
        }

        public override string ToString() => $"[Cache] {base.ToString()}";
    }
}
