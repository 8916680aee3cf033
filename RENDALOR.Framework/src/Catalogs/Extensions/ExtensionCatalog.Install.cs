/*
 * Installs a catalog extension by id, along with its dependencies. The item is looked up in the
 * cache, its repository is checked, the package is downloaded into a temporary folder and its
 * versioned subfolder is located. Pre-installation modifiers then run, dependencies are installed
 * by recursion and any previous version is uninstalled. The package files are copied into the
 * shared or extension directory, post-installation modifiers run, and the configuration is updated
 * and written. Cancellation is checked between stages, and the downloaded package folder is
 * deleted in the finally block whether installation succeeds or fails.
 */
using NuGet.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Resources;
using System.Xml.Linq;
using NuGet.Packaging;
using System.Net.Http;
using System.Linq;

namespace RENDALOR.Catalogs.Extensions
{
    public sealed partial class ExtensionCatalog : Catalog<ExtensionItem, Extension>, IAlertEmitter
    {
        /// <summary>
        /// Some cases return without throwing: an unreachable repository, a development item that
        /// ShouldSkipReinstall rejects, or an item already installed with no update. An unknown id,
        /// a failed download or a missing package folder throws instead. Progress gets (id, 1, 0)
        /// when work starts and (id, 0, dependency count) once metadata is loaded; the same
        /// callback is passed to each dependency.
        /// </summary>
        public async Task InstallAsync(string id, CancellationToken cancel = default, bool asClient = false, string downloadPath = null, Action<string, int, int> progress = null)
        {
            // fix for mixing case in id strings provided by,
            // e.g. Nuget and Install-App
            id = id.ToLowerInvariant();

            // The lookup uses the lowercased id, so cache keys must be lowercase for it to match.
            if (!TryGetCachedItem(id, out var addInToInstall))
            {
                var exceptionString = "Item not found: " + id;
                Logger.LogError(exceptionString);
                throw new Exception(exceptionString);
            }

            string errorMessage = string.Format("Error installing {0} {1}:\n ", addInToInstall.Id, addInToInstall.Version);

            if (cancel.IsCancellationRequested)
            {
                _throwCancellationException(addInToInstall.Id);
            }

            var repository = addInToInstall?.Repository;
            // Returning here instead of throwing means a dependency on an unreachable repository
            // lets its parent's installation continue.
            if (repository == null || !await repository.EnsureAccessAsync().ConfigureAwait(false))
            {
                string errorString = $"{errorMessage}Repo not connected or none found: {repository}"; 
                Logger.LogError(errorString);

                return;
            }

            // This stays empty until the download succeeds, so the finally block deletes nothing
            // after an early return or a failed download.
            string packageFolder = string.Empty;
            bool isDevelopmentRepo = repository.IsDevelopmentRepository;
            // ShouldSkipReinstall is consulted only for development repositories; other
            // repositories use the installed-and-no-update check inside the try.
            if (isDevelopmentRepo && ShouldSkipReinstall(addInToInstall))
            {
                return;
            }

            try
            {
                progress?.Invoke(id, 1, 0);

                if (!isDevelopmentRepo && addInToInstall.IsInstalled && !addInToInstall.HasUpdate)
                {
                    Logger.LogInformation($"Skipping installation of {addInToInstall.Id}. {addInToInstall.InstalledVersion} already installed.");
                    return;
                }

                // Once true, asClient stays true and is passed down to every dependency.
                asClient = asClient || addInToInstall.IsInstalledAsClient();

                if (string.IsNullOrEmpty(downloadPath))
                {
                    downloadPath = Path.Combine(Path.GetTempPath(), "rendalor");
                }

                string jobType = asClient ? " as client" : string.Empty;
                Logger.LogInformation($"Starting Installation of {addInToInstall.Id} version {addInToInstall.Version}{jobType}");

                Logger.LogInformation($"Starting download of {addInToInstall.Id}.");
                try
                {
                    int attempts = 0;
                    bool downloaded = false;
                    
                    // Each failed attempt is counted and retried, up to three attempts: two
                    // failures followed by a success leave attempts at 2 and downloaded true. An
                    // exception from DownloadPackageAsync or the cancellation check is not
                    // retried; it goes straight to the catch below.
                    while (attempts < 3)
                    {
                        if (cancel.IsCancellationRequested)
                        {
                            _throwCancellationException(addInToInstall.Id);
                        }

                        downloaded = await repository.DownloadPackageAsync(addInToInstall, downloadPath, true, cancel).ConfigureAwait(false);

                        if (downloaded)
                        {
                            break;
                        }
                        else
                        {
                            attempts = attempts + 1;
                            Logger.LogInformation($"Download of {addInToInstall.Id} failed on attempt {attempts}");
                        }
                    }
                    
                    Logger.LogInformation(downloaded ? $"Download of {addInToInstall.Id} complete." : "Download failed.");

                    if (!downloaded)
                    {
                        // This exception is also caught below, so a download failure is logged
                        // there and again by the outer catch.
                        throw new Exception($"{errorMessage}Download failed.");
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError($"Download failed: {e}.");

                    // For a development repository, a failed download is ignored if the item is
                    // already installed with no update, unless its id starts with "RENDALOR".
                    // Those ids still rethrow.
                    if (isDevelopmentRepo && !addInToInstall.Id.StartsWith("RENDALOR") && addInToInstall.IsInstalled && !addInToInstall.HasUpdate)
                    {
                        return;
                    }

                    throw;
                }

                // The package is expected under downloadPath/id/<version>, and this folder is what
                // the finally block removes.
                packageFolder = Path.Combine(downloadPath, id);

                var newAddInToInstallVersion = addInToInstall.Version.ToString();
                var finalAddInFolder = Path.Combine(packageFolder, newAddInToInstallVersion);

                // The full version string is tried first, then the version formatted with 2, 3 and
                // 4 fields, and the loop stops at the first folder that exists. The matched folder
                // name is kept in newAddInToInstallVersion and later becomes part of the
                // non-client install path.
                int fieldCount = 2;
                while (fieldCount <= 4 && !Directory.Exists(finalAddInFolder))
                {
                    newAddInToInstallVersion = addInToInstall.Version.ToString(fieldCount);
                    finalAddInFolder = Path.Combine(packageFolder, newAddInToInstallVersion);
                    fieldCount++;
                }

                // If no candidate exists, finalAddInFolder holds the last one tried, the 4-field
                // form.
                if (!Directory.Exists(finalAddInFolder))
                {
                    var exceptionString = $"{errorMessage}Can't find installation files at {finalAddInFolder}";
                    Logger.LogInformation(exceptionString);
                    throw new Exception( exceptionString );
                }

                // Full metadata is merged in before Dependencies is read below, so the dependency
                // count and the dependency list use the repository's complete information.
                if (!addInToInstall.IsFullyLoaded)
                {
                    ExtensionItem newAddInToInstall = await repository.GetInfoAsync(id, true, false, null, cancel).ConfigureAwait(false);

                    addInToInstall.Merge(newAddInToInstall);
                }

                progress?.Invoke(id, 0, addInToInstall.Dependencies?.Count ?? 0);

                if (cancel.IsCancellationRequested)
                {
                    _throwCancellationException(addInToInstall.Id);
                }

                // All retrieved modifiers get Extension set, but only ExtendedInstallationModifier
                // instances take part in the pre-installation step and the as-client decision.
                List<ExtendedInstallationModifier> modifiers = new List<ExtendedInstallationModifier>();
                List<InstallationModifier> retrievedModifiers;
                if (TryGetExtendedModifier(id, out retrievedModifiers))
                {
                    foreach (InstallationModifier ei in retrievedModifiers)
                    {
                        ei.Extension = addInToInstall;
                        var extendedInstallationModifier = ei as ExtendedInstallationModifier;
                        if (extendedInstallationModifier != null)
                        {
                            modifiers.Add(extendedInstallationModifier);
                        }
                    }
                }

                if (modifiers.Count > 0)
                {
                    repository.Logger.LogInformation("Executing pre-installation modifiers.");
                    foreach (var mod in modifiers)
                    {
                        await mod.BeforeInstallationAsync(cancel).ConfigureAwait(false);
                    }
                }

                // This check runs after BeforeInstallationAsync, so the pre-installation modifiers
                // have already run when their InstallAsClient values are read.
                if (asClient == false)
                {
                    asClient = addInToInstall.IsClient || modifiers.Any(em => em.InstallAsClient);
                }

                if (cancel.IsCancellationRequested)
                {
                    _throwCancellationException(addInToInstall.Id);
                }

                if (addInToInstall.Dependencies?.Count > 0)
                {
                    var dependenciesString = String.Join(", ", addInToInstall.Dependencies.Select( d => d.Id ));

                    repository.Logger.LogInformation($"Installing Dependencies of {addInToInstall.Id}: {dependenciesString}");

                    // Dependencies install one after another. One that throws aborts the parent
                    // before the old version is uninstalled or any file is copied.
                    foreach (var depInfo in addInToInstall.Dependencies)
                    {
                        await InstallAsync(depInfo.Id, cancel, asClient, downloadPath, progress).ConfigureAwait(false);
                    }
                        
                    repository.Logger.LogInformation($"Dependencies of {addInToInstall.Id} installed");
                }

                if (cancel.IsCancellationRequested)
                {
                    _throwCancellationException(addInToInstall.Id);
                }

                // The previous version is removed only after all dependencies have been handled.
                if (addInToInstall.IsInstalled)
                {
                    await TryUninstallAsync(addInToInstall.Id).ConfigureAwait(false);
                }
                else
                {
                    Logger.LogInformation($"No previous version of {addInToInstall.Id} to uninstall.");
                }

                var installableFiles = PrepareInstallableFiles(finalAddInFolder);

                // A client install puts files directly under SharedInstallationFolder. Otherwise
                // they go under ExtensionInstallationDirectory/id/version. For example,
                // <finalAddInFolder>/lib/a.dll with id "foo" and folder "1.2" lands at
                // ExtensionInstallationDirectory/foo/1.2/lib/a.dll.
                string sharedRendalorInstallationFolder = asClient ? string.Empty : Path.Combine(id, newAddInToInstallVersion);

                // The trailing separator makes Uri treat each folder as a directory, so
                // MakeRelativeUri keeps the folder's own last segment as part of the base instead
                // of including it in the relative result.
                Uri startFilesUri = new Uri(finalAddInFolder + Path.DirectorySeparatorChar),
                    endFilesUri = new Uri(RENDALOR_InstallationPaths.SharedInstallationFolder + Path.DirectorySeparatorChar);

                string finalFileInstallationPath = null;

                addInToInstall.Files = new List<string>();
                repository.Logger.LogInformation("Starting file copy.");
                foreach (string initialFilePath in installableFiles)
                {
                    if (cancel.IsCancellationRequested)
                    {
                        _throwCancellationException(addInToInstall.Id);
                    }

                    // MakeRelativeUri returns a percent-encoded path, and UnescapeDataString turns
                    // sequences such as %20 back into the real characters before the path is
                    // combined.
                    var relativeFilePath = Path.Combine(sharedRendalorInstallationFolder, Uri.UnescapeDataString(startFilesUri.MakeRelativeUri(new Uri(initialFilePath)).OriginalString));
                    
                    var installationPath = asClient
                        ? RENDALOR_InstallationPaths.SharedInstallationFolder
                        : RENDALOR_InstallationPaths.ExtensionInstallationDirectory;

                    finalFileInstallationPath = Path.Combine(installationPath, relativeFilePath);

                    if (!Directory.Exists(Path.GetDirectoryName(finalFileInstallationPath)))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(finalFileInstallationPath));
                    }

                    try
                    {
                        // A failed copy is only logged; the existence check below decides whether
                        // the file is registered, so installation continues past individual file
                        // errors.
                        File.Copy(initialFilePath, finalFileInstallationPath, true);
                    }
                    catch (Exception e)
                    {
                        repository.Logger.LogError($"{errorMessage}{e.Message}");
                    }

                    if (File.Exists(finalFileInstallationPath))
                    {
                        // Registered paths are stored relative to SharedInstallationFolder, not as
                        // absolute paths.
                        addInToInstall.Files.Add(Uri.UnescapeDataString(endFilesUri.MakeRelativeUri(new Uri(finalFileInstallationPath)).OriginalString));
                        repository.Logger.LogInformation($"{finalFileInstallationPath} registered to {addInToInstall.Id}");
                    }
                    else
                    {
                        repository.Logger.LogError($"{finalFileInstallationPath} could not be registered to {addInToInstall.Id}");
                    }
                }

                repository.Logger.LogInformation("File copy complete.");

                if (cancel.IsCancellationRequested)
                {
                    _throwCancellationException(addInToInstall.Id);
                }

                // Post-installation modifiers are looked up again against the shared folder, and
                // every retrieved modifier runs, not only the extended kind.
                if (TryGetModifiers(addInToInstall, RENDALOR_InstallationPaths.SharedInstallationFolder, out retrievedModifiers))
                {
                    repository.Logger.LogInformation("Executing post-installation modifier.");
                    foreach (InstallationModifier mod in retrievedModifiers)
                    {
                        mod.Extension = addInToInstall;
                        await mod.AfterInstallationAsync(cancel).ConfigureAwait(false);
                    }
                }

                // InstalledVersion is set only after the copy and the post-installation modifiers
                // finish, so a failure earlier leaves the configuration unchanged.
                addInToInstall.InstalledVersion = addInToInstall.Version;

                Configuration.Add(addInToInstall);
                await Configuration.WriteAsync();

                repository.Logger.LogInformation($"Installation of {addInToInstall.Id} complete. Version is now {addInToInstall.InstalledVersion}.");

            }
            catch (Exception e)
            {
                // Any failure in the try, including cancellation and dependency failures, is
                // logged with its stack trace and rethrown to the caller.
                Logger.LogError($"{errorMessage}{e.Message}\n {e.StackTrace}");
                throw;
            }
            finally
            {
                // Cleanup runs only once packageFolder has been set, and a failed delete is
                // swallowed so it can neither hide the original exception nor turn a successful
                // install into a failure.
                if(!string.IsNullOrEmpty(packageFolder))
                {
                    if (Directory.Exists(packageFolder))
                    {
                        try
                        {
                            Directory.Delete(packageFolder, true);
                        }
                        catch {}
                    }
                }
            }
        }
    }
}
