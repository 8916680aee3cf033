/*
 * Builds a NuGet package file from a catalog item's metadata plus a set of files, writes it to an
 * output directory and returns the package's path. The directory overload gathers every file below
 * a folder and uses that folder as the root for paths inside the package. The main overload fills
 * a PackageBuilder from the item, with placeholder values for missing fields, and adds each file
 * through CreatePackageFile. Each file's path inside the package is relative to a root URI that is
 * worked out before any file is added.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NuGet.Packaging;
using NuGet.Packaging.Core;
using NuGet.Versioning;
using RENDALOR.Catalogs.Items;
using RENDALOR.Catalogs.Items.Attributes.Tags;

namespace RENDALOR.Web.Content
{
    public static class Packager
    {
        /// <summary>
        /// Output defaults to the source directory, so the package is written beside the files it
        /// contains.
        /// </summary>
        public static string Package(CatalogItem item, string directory, string outputDirectory = null, string extension = "nupkg") => Package(item, Directory.EnumerateFiles(directory, "*", SearchOption.AllDirectories), outputDirectory ?? directory, directory, extension);

        public static string Package(CatalogItem item, IEnumerable<string> files, string outputDirectory, string rootDirectory = null, string extension = "nupkg")
        {
            // A null item or empty output directory produces no package and returns null instead
            // of throwing.
            if (item != null && !string.IsNullOrEmpty(outputDirectory))
            {
                var localizations = files.ToList();
                // The trailing separator is needed because MakeRelativeUri treats a root without
                // one as a file and drops its last segment.
                var packageFilesRoot = string.IsNullOrEmpty(rootDirectory) ? null : new Uri(rootDirectory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar);

                // With no explicit root, the root is taken from the first file's directory, cut
                // off after the first folder named after the item's version in 4, 3, 2 or 1 parts.
                // For version 1.2.0 and "/data/pkg/1.2.0/lib/a.dll" the segments "", data, pkg and
                // 1.2.0 give the root "/data/pkg/1.2.0/". If no folder matches, the whole
                // directory becomes the root.
                if (packageFilesRoot == null && localizations.Any())
                {
                    var versions = new[] { item.Version.ToString(4), item.Version.ToString(3), item.Version.ToString(2), item.Version.ToString(1) };
                    var directories = new List<string>();
                    foreach (var directory in Path.GetDirectoryName(localizations.First()).Split(Path.DirectorySeparatorChar))
                    {
                        // A drive segment such as "C:" gets a separator so Path.Combine produces
                        // an absolute path, and a leading empty segment from a rooted Unix path
                        // becomes the separator itself.
                        directories.Add(directory.Contains(":") ? directory + Path.DirectorySeparatorChar : directory.Length == 0 && directories.Count == 0 ? Path.DirectorySeparatorChar.ToString() : directory);
                        if (versions.Contains(directory))
                            break;
                    }

                    packageFilesRoot = new Uri(Path.Combine(directories.ToArray()) + Path.DirectorySeparatorChar);
                }

                var packageBuilder = new PackageBuilder()
                {
                    Id = item.Id,
                    Version = (NuGetVersion)item.Version,
                    Title = item.Title?.Trim() ?? string.Empty,
                    LicenseUrl = item.LicenseUrl ?? new Uri("https://opensource.org/licenses/MIT"),
                    ProjectUrl = item.URL ?? new Uri("https://en.wikipedia.org/wiki/Incomplete_information_network_game"),
                    IconUrl = item.IllustrationPath ?? new Uri("https://github.com/identicons/contoso.png"),
                    Description = item.Description?.Trim() ?? string.Empty,
                    Copyright = item.Copyright?.Trim() ?? string.Empty,
                    Summary = item.Summary?.Trim() ?? string.Empty,
                    ReleaseNotes = item.ReleaseNotes?.Trim() ?? string.Empty,
                    PackageTypes = new List<PackageType>(from t in item.Tags.OfType<TypeTag>() select new PackageType(t.Title.ToLower(), new(0, 0)))
                };

                // The item's own type is added as a package type unless a type tag already
                // produced the same lowercase name.
                if (item.Type != null && !packageBuilder.PackageTypes.Any(t => t.Name.Equals(item.Type.Title.ToLower())))
                    packageBuilder.PackageTypes.Add(new PackageType(item.Type.Title.ToLower(), new(0, 0)));

                packageBuilder.Authors.AddRange(item.Authors);
                // Authors and owners fall back to "Unknown" when the item supplies none.
                if (!packageBuilder.Authors.Any())
                    packageBuilder.Authors.Add("Unknown");

                packageBuilder.Owners.AddRange(item.Owners);
                if (!packageBuilder.Owners.Any())
                    packageBuilder.Owners.Add("Unknown");

                packageBuilder.Tags.AddRange(from t in item.TagTitles select t.ToLower());

                foreach (var path in localizations)
                    packageBuilder.Files.Add(CreatePackageFile(path, packageFilesRoot));
                
                // The file name is Id.Version.extension, for example "Foo.1.2.0.nupkg".
                var packagePath = Path.Combine(outputDirectory, $"{packageBuilder.Id}.{item.Version}.{extension}");

                if (!Directory.Exists(outputDirectory))
                    Directory.CreateDirectory(outputDirectory);

                // CreateNew throws if a package with this name already exists, so an earlier
                // package is never overwritten.
                using (var stream = new FileStream(packagePath, FileMode.CreateNew))
                {
                    packageBuilder.Save(stream);
                }

                foreach (var file in packageBuilder.Files)
                {
                    // Disposes the stream returned by each added file once the package has been
                    // saved.
                    file.GetStream().Dispose();
                }

                return packagePath;
            }

            return null;
        }

        static IPackageFile CreatePackageFile(string path, Uri root)
        {
            // The file's bytes are copied into memory so that the source file is closed before the
            // package is built.
            var stream = new MemoryStream();

            using (var source = File.OpenRead(path))
                source.CopyTo(stream);

            return new PhysicalPackageFile(stream)
            {
                SourcePath = path,
                TargetPath = root == null ? path : Uri.UnescapeDataString(root.MakeRelativeUri(new(path)).OriginalString)
            };
        }
    }
}
