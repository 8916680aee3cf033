using RENDALOR.Alerts;
using RENDALOR.Catalogs.Items.Attributes.Tags;
using RENDALOR.Catalogs.Repositories;
using NuGet.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace RENDALOR.Catalogs.Extensions
{
    public sealed partial class ExtensionCatalog : Catalog<ExtensionItem, Extension>, IAlertEmitter
    {
        private static List<string> PrepareInstallableFiles(string directory)
        {
            // A missing directory yields an empty list instead of an exception.
            if (!Directory.Exists(directory))
            {
                return new List<string>();
            }

            // Top-level folders named build, tools or ref, and framework folders, are never
            // installed.
            Func<string, bool> isDiscarded = (string path) =>
            {
                return path.StartsWith("build", StringComparison.OrdinalIgnoreCase) ||
                path.StartsWith("tools", StringComparison.OrdinalIgnoreCase) ||
                path.StartsWith("ref", StringComparison.OrdinalIgnoreCase) ||
                ExtensionLoader.IsFramework(path);
            };

            // Any platform that is neither Windows nor Linux is treated as "osx".
            string currentOSPrefix = RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? "win" :
                RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? "linux" : "osx";

            string currentArchitecture;
            switch (RuntimeInformation.OSArchitecture)
            {
                case Architecture.X64:
                    currentArchitecture = "x64";
                    break;
                case Architecture.Arm:
                    currentArchitecture = "arm";
                    break;
                case Architecture.X86:
                    currentArchitecture = "x86";
                    break;
                case Architecture.Arm64:
                    currentArchitecture = "arm64";
                    break;
                // An unknown architecture aborts the whole preparation rather than installing a
                // possibly wrong native build.
                default:
                    //Platform not supported!
                    throw new NotSupportedException($"Unknown system architecture {RuntimeInformation.OSArchitecture}");
            }

            var rootDirectories = Directory.EnumerateDirectories(directory).Where(d => !isDiscarded(Path.GetFileName(d))).ToList();
            List<string> installableFiles = new List<string>(Directory.EnumerateFiles(directory).Where(f => !_ignoredExtensions.Contains(Path.GetExtension(f))));
            // Lib and runtime folders are handled separately below, so they are excluded from the
            // wholesale file listing here.
            installableFiles.AddRange(rootDirectories
                .Where(d => !d.EndsWith(Extension.LibSuffix, StringComparison.OrdinalIgnoreCase) && !Path.GetFileName(d).StartsWith("runtime", StringComparison.OrdinalIgnoreCase))
                .SelectMany(d => Directory.EnumerateFiles(d, "*", SearchOption.AllDirectories)));

            // Runtime folders were kept out of the plain copy above so that only the native build
            // for this platform is installed.
            List<string> runtimeDirs = rootDirectories.Where(d => Path.GetFileName(d).StartsWith("runtime", StringComparison.OrdinalIgnoreCase)).ToList();
            //Move native lib files
            if (runtimeDirs.Count > 0)
            {
                // Only the runtimes/<os>-<arch>/native folder matching this machine is flattened
                // into the root; native builds for other platforms are left out.
                foreach (var rd in runtimeDirs.SelectMany(d => Directory.EnumerateDirectories(d, currentOSPrefix + "-" + currentArchitecture, SearchOption.TopDirectoryOnly)))
                {
                    foreach (var nd in Directory.EnumerateDirectories(rd, "native", SearchOption.TopDirectoryOnly))
                    {
                        installableFiles.AddRange(MoveToRootDirectory(directory, nd));
                    }
                }
            }

            //Move lib install files
            string libDirectory = rootDirectories.FirstOrDefault((string d) => d.EndsWith(Extension.LibSuffix, StringComparison.OrdinalIgnoreCase));
            if(!string.IsNullOrEmpty(libDirectory))
            {
                IEnumerable<string> files = Directory.EnumerateFiles(libDirectory);
                foreach (var f in files)
                {
                    string destinationFile = Path.Combine(directory, Path.GetFileName(f));
                    // File.Move throws if a file with the same name already exists in the root.
                    File.Move(f, destinationFile);
                    installableFiles.Add(destinationFile);
                }

                //Add files from inner directories not belonging to the specified framework
                List<string> directories = Directory.EnumerateDirectories(libDirectory).ToList();
                foreach (var d in directories)
                {
                    string dirName = Path.GetFileName(d.TrimEnd(Path.DirectorySeparatorChar));
                    string destinationDir = Path.Combine(directory, dirName);
                    // Subfolders of lib whose names do not pass isDiscarded are moved as whole
                    // folders; framework folders stay behind for the selection below.
                    if (!isDiscarded(dirName))
                    {
                        Directory.Move(d, destinationDir);
                        installableFiles.AddRange(Directory.EnumerateFiles(destinationDir, "*", SearchOption.AllDirectories));
                    }
                }

                // This list was taken before the moves above, so any entry that was moved away no
                // longer exists at its listed path.
                var validFrameworkDirs = directories.Where(d => Path.GetFileName(d).StartsWith("net", StringComparison.OrdinalIgnoreCase)).ToList();
                if(validFrameworkDirs.Count > 0)
                {
                    //Move compiled library files to the extension root directory
                    string libDir = null;
                    string framework = null;
                    int frameworkIndex = 0;
                    string[] frameworks = ExtensionLoader.CurrentCompatibleFrameworks;
                    string compatibleFrameworks = string.Join(", ", frameworks);
                    string frameworkFolders = string.Join(", ", validFrameworkDirs.Select(fD => fD.Split('\\').Last()));
                    Logger.LogInformation("Compatible OS frameworks: " + compatibleFrameworks);
                    // Frameworks are tried in the order CurrentCompatibleFrameworks returns them,
                    // and the first folder whose name starts with one wins. Matching is by prefix,
                    // so "net4" would also match "net48" or "net472".
                    while (string.IsNullOrEmpty(libDir) && frameworkIndex < frameworks.Length)
                    {
                        framework = frameworks[frameworkIndex];
                        libDir = validFrameworkDirs.FirstOrDefault(d => Path.GetFileName(d).StartsWith(framework, StringComparison.OrdinalIgnoreCase));
                        frameworkIndex++;
                    }

                    // When no framework folder matches, no lib files are moved and only the
                    // available folders are logged.
                    if (string.IsNullOrEmpty(libDir))
                    {
                        Logger.LogInformation("Installing lib files from one of: " + frameworkFolders);
                    }
                    else
                    {
                        Logger.LogInformation("Installing lib files from: " + framework);
                        installableFiles.AddRange(MoveToRootDirectory(directory, libDir));
                    }
                }
            }

            return installableFiles;
        }

        private static List<string> MoveToRootDirectory(string rootDirectory, string path, string basePath = null)
        {
            if (basePath == null)
            {
                basePath = File.Exists(path) ? Path.GetDirectoryName(path) : path;
            }

            // The trailing separator matters: without it MakeRelativeUri treats the last folder as
            // a file and keeps its name in the relative path.
            basePath = basePath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return MoveToRootDirectory(rootDirectory, path, new Uri(basePath));
        }

        private static List<string> MoveToRootDirectory(string rootDirectory, string path, Uri basePath)
        {
            if (File.Exists(path))
            {
                return new List<string>() { MoveFileToRootDirectory(rootDirectory, path, basePath) };
            }

            if (Directory.Exists(path))
            {
                return Directory.GetFiles(path, "*", SearchOption.AllDirectories).ToList().Select(file => MoveFileToRootDirectory(rootDirectory, file, basePath)).ToList();
            }

            return new List<string>();
        }

        private static string MoveFileToRootDirectory(string rootDirectory, string path, Uri basePath)
        {
            // The relative path of the file under basePath is rebuilt under rootDirectory, so
            // runtimes/<rid>/native/sub/a.dll with base runtimes/<rid>/native/ lands at
            // root/sub/a.dll. UnescapeDataString undoes the percent-encoding Uri applies to spaces
            // and similar characters.
            string fileAbsoluteDir = Path.Combine(rootDirectory, Uri.UnescapeDataString(basePath.MakeRelativeUri(new Uri(path)).OriginalString));
            string dirName = Path.GetDirectoryName(fileAbsoluteDir);
            //Creates the absolute path of the directory to move to the root folder
            if (!Directory.Exists(dirName))
            {
                Directory.CreateDirectory(dirName);
            }

            File.Move(path, fileAbsoluteDir);
            return fileAbsoluteDir;
        }

        private bool ShouldSkipReinstall(ExtensionItem item)
        {
            // A heavy dependency is skipped only when it is installed at exactly the catalog
            // version and its file list is known.
            if (!ShouldSkipReinstall(item.Id))
            {
                return IsInstalledExternalHeavyDependency(item, item.Id.ToLowerInvariant());
            }

            return true;
        }

        /// <summary>
        /// The id is recorded as force-installed on every call, so only the first check for an id
        /// returns false unless it is a client dependency.
        /// </summary>
        private bool ShouldSkipReinstall(string id)
        {
            id = id.ToLowerInvariant();
            bool forced = (_clientDependencies.Contains(id) || _forceInstalledItems.Contains(id));
            _forceInstalledItems.Add(id);
            return forced;
        }

        private static bool IsInstalledExternalHeavyDependency(ExtensionItem item, string id)
        {
            if (item.IsInstalled && item.InstalledVersion == item.Version && item.Files != null)
            {
                if (_externalHeavyDependencies.Contains(id))
                {
                    return true;
                }

                // Patterns ending in "*" match as prefixes and patterns starting with "*" match as
                // suffixes; a pattern without "*" must match exactly.
                return _externalHeavyDependencies.Any((d) => d.EndsWith("*")
                    ? id.StartsWith(d.TrimEnd('*'))
                    : d.StartsWith("*") && id.EndsWith(d.TrimStart('*')));
            }

            return false;
        }
    }
}
