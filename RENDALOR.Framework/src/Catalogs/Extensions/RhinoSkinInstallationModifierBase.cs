/*
 * Installs and removes a Rhino skin as part of an extension's install lifecycle. After
 * installation, the skin's .dll from its newest version folder is copied to an .rhs file. A
 * separate skin-installer executable is then run with "-i", and a shortcut is created that starts
 * Rhino with a /scheme argument. Before uninstallation the installer runs with "-u", then the .rhs
 * copy and the shortcut are deleted. Subclasses supply the skin id and shortcut text, and may
 * override the Rhino version and the shortcut folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Helpers;
using RENDALOR.Resources;
using NuGet.Common;

namespace RENDALOR.Catalogs.Extensions
{
    public abstract class RhinoSkinInstallationModifierBase : InstallationModifier
    {
        /// <summary>
        /// Defaults to 7; it picks the Rhino.exe folder for the shortcut target and is passed as
        /// the installer's last argument.
        /// </summary>
        public virtual int RhinoVersion { get; } = 7;
        public abstract string SkinId { get; }
        public abstract string ShortcutName { get; }
        public abstract string ShortcutDescription { get; }

        /// <summary>
        /// Null means EditSkin falls back to the user's desktop folder.
        /// </summary>
        public virtual string ShortcutDirectory
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The base work runs first, so the skin is set up only after the extension files are in
        /// place.
        /// </summary>
        protected internal override async Task AfterInstallationAsync(CancellationToken? cancel = null)
        {
            await base.AfterInstallationAsync(cancel);
            await EditSkin(install: true, cancel: cancel);
        }

        /// <summary>
        /// The skin is removed before the base uninstall work runs.
        /// </summary>
        protected internal override async Task BeforeUninstallationAsync(CancellationToken? cancel = null)
        {
            await base.BeforeUninstallationAsync(cancel);
            await EditSkin(install: false, cancel: cancel);
        }

        /// <summary>
        /// Errors inside the try are logged rather than rethrown. A missing skin file returns early
        /// and skips OnChangesAppliedAsync. Exceptions thrown while resolving the skin path happen
        /// outside the try and reach the caller.
        /// </summary>
        protected async Task EditSkin(bool install, CancellationToken? cancel = null)
        {
            // For example, a SkinId of "DarkInstaller" gives the scheme name "Dark".
            string skinName = SkinId.Replace("Installer", "");
            // On uninstall no copy is created, so null here means there is nothing to remove.
            string skinPath = GetSkinPath(createIfMissing: install);
            if (skinPath == null)
            {
                await ExtensionCatalog.Logger.LogAsync(
                    LogLevel.Error,
                    $"Rhino skin edition failed.\nSkin not found.");
                return;
            }
            try
            {
                await ExtensionCatalog.Logger.LogAsync(
                    LogLevel.Information,
                    $"{(install ? "Installing" : "Uninstalling")} Rhino skin: {skinName}.");
                string shortcutDirectory = ShortcutDirectory ?? Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                if (install)
                {
                    await RunSkinInstaller("-i", skinName, skinPath, shortcutDirectory);

                    // register shortcut
                    string rhPath = string.Format(@"C:\Program Files\Rhino {0}\System\Rhino.exe", RhinoVersion);
                    string setupParameter = @"/scheme=" + skinName;
                    string buildPath = Path.Combine(Path.GetDirectoryName(skinPath), "Resources");
                    // The first .ico file found anywhere under a Resources folder beside the skin
                    // becomes the shortcut icon.
                    var iconPath = Directory.Exists(buildPath) ? Directory.GetFiles(buildPath, "*.ico", SearchOption.AllDirectories).FirstOrDefault() : null;
                    if (iconPath == null)
                    {
                        // If there is no local icon, the search falls back to the shared skin
                        // extension folder.
                        buildPath = Path.Combine(RENDALOR_InstallationPaths.ExtensionInstallationDirectory, "rendalor.teltera.skin");
                        iconPath = Directory.GetFiles(buildPath, "*.ico", SearchOption.AllDirectories).FirstOrDefault();
                    }
                    FileSystemHelpers.CreateShortcut(shortcutDirectory, ShortcutName, ShortcutDescription, rhPath, iconPath, setupParameter);
                    await ExtensionCatalog.Logger.LogAsync(LogLevel.Information, $"Edited Rhino Scheme registry key.");
                }
                else
                {
                    await RunSkinInstaller("-u", skinName, skinPath, shortcutDirectory);
                }
                var shortcutPath = Path.Combine(shortcutDirectory, ShortcutName + ".lnk");
                // The shortcut path is checked only on uninstall, so the .lnk created on install
                // is kept.
                if (!install && File.Exists(skinPath))
                {
                    File.Delete(skinPath);
                    await ExtensionCatalog.Logger.LogAsync(LogLevel.Information, $"Deleted skin file.");
                }
                if (!install && File.Exists(shortcutPath))
                {
                    File.Delete(shortcutPath);
                    await ExtensionCatalog.Logger.LogAsync(LogLevel.Information, $"Deleted desktop shortcut file.");
                }
            }
            catch (Exception e)
            {
                string operation = install ? "installation" : "uninstallation";
                await ExtensionCatalog.Logger.LogAsync(
                    LogLevel.Error,
                    $"Rhino skin {SkinId} {operation} failed.\n{e}");
            }
            // This also runs after a logged failure in the catch block.
            await base.OnChangesAppliedAsync(install, cancel);
        }

        /// <summary>
        /// Version folders are ordered by Version value, not by text, so "1.10.0" wins over
        /// "1.2.0". A folder name that is not a version makes Version.Parse throw, and an empty
        /// directory list makes First throw.
        /// </summary>
        private string GetSkinPath(bool createIfMissing)
        {
            var path = Path.Combine(
                Directory.GetDirectories(Path.Combine(RENDALOR_InstallationPaths.ExtensionInstallationDirectory, SkinId))
                .OrderByDescending(v => Version.Parse(Path.GetFileName(v)))
                .First(), SkinId + ".dll");
            var copyPath = Path.ChangeExtension(path, ".rhs");
            // On install any existing .rhs copy is removed first, so it is always recopied from
            // the .dll; on uninstall an existing copy is returned as is.
            if (createIfMissing && File.Exists(copyPath))
            {
                File.Delete(copyPath);
            }
            if (!File.Exists(copyPath) && createIfMissing)
            {
                File.Copy(path, copyPath);
            }
            return File.Exists(copyPath) ? copyPath : null;
        }

        /// <summary>
        /// The returned task completes with the process exit code when the installer exits.
        /// Arguments look like: -i Dark "skin.rhs path" "shortcut folder" 7.
        /// </summary>
        private Task<int> RunSkinInstaller(string mode, string skinName, string skinPath, string shortcutDirectory)
        {
            var skinInstaller = "rendalor.teltera.skininstaller";
            var exePath = Directory.GetFiles(
                Directory.GetDirectories(Path.Combine(RENDALOR_InstallationPaths.ExtensionInstallationDirectory, skinInstaller))
                .OrderByDescending(v => Version.Parse(Path.GetFileName(v)))
                .First(), "*.exe")
                .FirstOrDefault();
            var tcs = new TaskCompletionSource<int>();
            var installerProcess = new Process
            {
                StartInfo =
                {
                    FileName = Path.Combine(RENDALOR_InstallationPaths.SharedInstallationFolder, exePath),
                    Arguments = string.Join(" ", mode, skinName, "\"" + skinPath + "\"", "\"" + shortcutDirectory + "\"", RhinoVersion)
                },
                EnableRaisingEvents = true
            };
            // The handler reads ExitCode before disposing, because the value can't be read once
            // the process is disposed.
            installerProcess.Exited += (sender, args) =>
            {
                tcs.SetResult(installerProcess.ExitCode);
                installerProcess.Dispose();
            };
            installerProcess.Start();
            return tcs.Task;
        }
    }
}
