/*
 * Uninstalls an extension and updates the extension repositories. Uninstalling finds the component
 * in the configuration by Id, ignoring case. It returns early for installer extensions. Otherwise
 * it runs modifier hooks before and after deleting the extension's files from the shared
 * installation folder, then removes the extension from the configuration and saves it. Updating
 * starts UpdateAsync on each enabled repository at the same time, except the one held in
 * _nugetHomeExtensionRepository.
 */
using RENDALOR.Alerts;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Resources;
using NuGet.Common;
using NuGet.Protocol;
using NuGet.Protocol.Core.Types;
using NuGet.Versioning;
using QuikGraph;
using QuikGraph.Algorithms;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs.Extensions
{
    /// <summary>
    /// Represents a catalog of extensions.
    /// </summary>
    public sealed partial class ExtensionCatalog : Catalog<ExtensionItem, Extension>, IAlertEmitter
    {
        /// <summary>
        /// Uninstalls the extension with a matching Id.
        /// </summary>
        /// <param name="id">The Id of the extension to uninstall.</param>
        /// <returns>false if the uninstallation fails, or true if it succeeds.</returns>
        public async Task<bool> TryUninstallAsync(string id)
        {
            var returnValue = false;
            // The message is built before the Id is lowered, so it shows the caller's casing.
            var error = $"Error uninstalling {id}\n ";
            id = id.ToLowerInvariant();
            var extension = Configuration.Components.FirstOrDefault(component => string.Equals(component.Id, id, StringComparison.OrdinalIgnoreCase));
            // An unknown Id returns false without logging, alerting or throwing.
            if (extension == null)
            {
                return false;
            }

            try
            {
                var sharedFolder = RENDALOR_InstallationPaths.SharedInstallationFolder;
                var success = TryGetModifiers(extension, sharedFolder, out var modifiers);
                // Modifiers run only if the lookup succeeded and gave a non-empty list.
                var hasModifiers = success && modifiers != null && modifiers.Count > 0;
                var isExtensionInstaller = extension.Tags != null && extension.Tags.Any(t => t.Equals(TypeTag.InstallerExtension));
                Logger.LogInformation($"Starting uninstallation of {extension.Id}, version {extension.InstalledVersion}.");
                // Installer extensions return true before any modifier, file or configuration
                // change, so they stay in the configuration.
                if (isExtensionInstaller)
                {
                    Logger.LogInformation($"{extension.Id} is an installer extension, skipping uninstallation.");
                    return true;
                }

                if (hasModifiers)
                {
                    Logger.LogInformation("Executing pre-uninstallation modifiers.");
                    foreach (var modifier in modifiers)
                    {
                        // Extension is set on each modifier before each hook runs.
                        modifier.Extension = extension;
                        await modifier.BeforeUninstallationAsync().ConfigureAwait(false);
                    }
                }

                if (extension.Files != null)
                {
                    foreach (var file in extension.Files)
                    {
                        // Each file has its own try, so a failed delete is logged and raised as an
                        // alert while the remaining files are still deleted.
                        try
                        {
                            Logger.LogInformation($"Deleting {file}.");
                            System.IO.File.Delete(Path.Combine(sharedFolder, file));
                        }
                        catch (Exception fileException)
                        {
                            Logger.LogError(error + fileException.Message);
                            Alerts.Add(new Alert(AlertTopics.System, AlertLevel.Error, "", fileException.Message, fileException, null), nameof(TryUninstallAsync));
                        }
                    }

                    // The list is emptied even if some deletes failed.
                    extension.Files.Clear();
                }

                if (hasModifiers)
                {
                    Logger.LogInformation("Executing post-uninstallation modifiers.");
                    foreach (var modifier in modifiers)
                    {
                        modifier.Extension = extension;
                        await modifier.AfterUninstallationAsync().ConfigureAwait(false);
                    }
                }

                // InstalledVersion is cleared and the extension removed before WriteAsync, so the
                // saved configuration no longer lists it.
                extension.InstalledVersion = null;
                Configuration.Remove(extension);
                await Configuration.WriteAsync();
                Logger.LogInformation($"Uninstallation of {extension.Id} complete.");
                returnValue = true;
            }
            catch (Exception exception)
            {
                Logger.LogError(error + exception.Message);
                // Rethrowing means an exception reaches the caller instead of a false result.
                throw;
            }

            return returnValue;
        }

        private async Task UpdateInternal(bool forceUpdate, CancellationToken? cancel = null)
        {
            // The list is a copy, so removing the home repository leaves Repositories unchanged.
            var repositories = Repositories.Cast<ExtensionRepository>().ToList();
            repositories.Remove(_nugetHomeExtensionRepository);

            // All enabled updates run together. The returned task completes once all have finished
            // and faults if any of them faulted.
            await Task.WhenAll(repositories
                .Where(repository => repository.Configuration.IsEnabled)
                .Select(repository => repository.UpdateAsync(cancel))).ConfigureAwait(false);
        }
    }
}
