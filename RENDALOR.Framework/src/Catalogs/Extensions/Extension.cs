using RENDALOR.Catalogs.Items.Attributes.Tags;

using RENDALOR.Resources;

using Newtonsoft.Json;

using NuGet.Versioning;

using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;


namespace RENDALOR.Catalogs.Extensions
{
    /// <summary>
    /// Extension is any third-party contribution to the implementation of
    /// the RENDALOR framework. Commonly, an extension is a RENDALOR library
    /// that is incorporated into a running RENDALOR application when imported dynamically.
    /// </summary>
    public class Extension : ICloneable<ICataloguable>, ICataloguable
    {
        /// <summary>
        /// The same "lib" string is used as the output subfolder name and as the prefix that marks
        /// a relative path as already under lib.
        /// </summary>
        internal static readonly string LibSuffix = "lib";

        /// <summary>
        /// The list of extension files which shall be distrubuted
        /// to the destination system.
        /// Includes (but is not limited by) .lib/.dll files that are compatible
        /// with the targeted systems' .NET Framework installation.
        /// Extensions shall also include any .lib/.dll dependencies which are not
        /// commonly distributed with RENDALOR, so that the extension may be loaded successfully.
        /// </summary>
        public IEnumerable<string> PayloadFiles { get; }
            = new List<string>();

        /// <summary>
        /// A collection of versioned files which <see cref="RENDALOR_Client"/> clients will use
        /// when loading an Extension into their interface.
        /// </summary>
        /// <remarks>
        /// The files that make up the <see cref="Dictionary{TKey, TValue}.Keys"/> (of type <see langword="string"/>)
        /// shall always be interpreted as <see langword="Uri"/> typed, to ensure the domains
        /// each extension serves is interpreted correctly and organized appropriately for installation.
        /// </remarks>
        /// <remarks>
        /// The files that make up the <see cref="Dictionary{TKey, TValue}.Values"/> (of type <see cref="IEnumerable{T}"/>)
        /// shall be lightweight interface libraries written using the RENDALOR clientside library functions, which shall
        /// self-load into the destined clients at runtime to change the user experience. In order for these
        /// client-specific files to operate correctly, they must be (dynamically) linked to the core rendalor library at runtime.
        /// </remarks>
        /// <example>
        /// The list of <see cref="ClientSpecificFiles"/> must have its <see cref="Dictionary{TKey, TValue}.Keys"/>
        /// assigned in compliance with the desired RENDALOR clients' version numbers for a given extension to be installed.
        /// Clients are very specific about the stages and versions of their application in which they are affiliated;
        /// |therefore, clients will raise an error unless one of the next five client types are specified
        /// combined with a unique version string for a given client that has an incorporated extension.
        /// The client types are the following:
        ///     1. System
        ///     2. Console
        ///     3. Alpha
        ///     4. Beta
        ///     5. Release
        /// An error will be thrown if no one of the five client types are specified. Existing clients will try
        /// to load an extension that has its client-type & version-string matching that of the installed application.
        /// </example>
        public Dictionary<string, IEnumerable<string>> ClientSpecificFiles { get; }
            = new Dictionary<string, IEnumerable<string>>();

        /// <summary>
        /// Initializes a new <see cref="Extension"/>-typed instance.
        /// </summary>
        public Extension()
        { }

        /// <summary>
        /// Initializes a new <see cref="Extension"/>-typed instance.
        /// </summary>
        /// <param name="payloadFiles">
        /// A collection of <see cref="string"/>-typed paths that each represent a
        /// file that should be included in the actual delivery package for the
        /// <see cref="Extension"/> of interest.
        /// </param>
        public Extension(IEnumerable<string> payloadFiles)
        {
            // This replaces the default empty list. A null argument makes PrepareFiles throw when
            // it enumerates the files.
            PayloadFiles = payloadFiles;
        }

        ///<inheritdoc/>
        public Extension(IEnumerable<string> payloadFiles, Dictionary<string, IEnumerable<string>> clientSpecificFiles)
            : this(payloadFiles)
        {
            // This replaces the default empty dictionary. A null argument makes PrepareFiles fail
            // in Parallel.ForEach.
            ClientSpecificFiles = clientSpecificFiles;
        }

        /// <summary>
        /// Returns this <see cref="Extension"/> instance as an <see cref="ICataloguable"/>.
        /// </summary>
        /// <returns>
        /// This <see cref="Extension"/> instance.
        /// </returns>
        public ICataloguable Clone() => this;

        /// <summary>
        /// Represents the directory location from which
        /// the <see cref="Extension"/> files are prepared in
        /// order to be published to the remote (i.e. stores) repository.
        /// </summary>
        public string RootDirectory
        { get; set; }

        /// <summary>
        /// Assembles and packages the extension files in a temporary directory. Returns
        /// the root directory for the updated extension in the default temporary deployment path.
        /// <para/>
        /// One can then pull the parent directory from the returned value
        /// and use it directly as the
        /// <see cref="RENDALOR_Subscriber.InstallExtensionAsync(Extension, InstallationModifier, Version, Tag[], bool)"/>
        /// <paramref name="directory"/>.
        /// </summary>
        /// <returns>
        /// The <see langword="string"/> representation of the directory path
        /// where the <see cref="Extension"/> was packaged and prepared for installation (or publication).
        /// By definition, this directory also contains all of the libraries and files associated
        /// with the <see cref="Extension"/>.
        /// </returns>
        public string PrepareFiles()
             => PrepareFiles(RENDALOR_InstallationPaths.GetUniqueTemporaryDirectory());

        /// <summary>
        /// Assembles and packages the extension files in a temporary directory. Returns
        /// the root directory for the updated extension in the default temporary deployment path.
        /// <para/>
        /// One can then pull the parent directory from the returned value
        /// and use it directly as the
        /// <see cref="RENDALOR_Subscriber.InstallExtensionAsync(Extension, InstallationModifier, Version, Tag[], bool)"/>
        /// <paramref name="directory"/>.
        /// </summary>
        /// <param name="directory">
        /// The parent directory in which you should prepare your extension.
        /// <para/>
        /// You may then reuse the value returned by this method to act as the
        /// <paramref name="directory"/> parameter of
        /// <see cref="RENDALOR_Subscriber.InstallExtensionAsync(Extension, InstallationModifier, Version, Tag[], bool)"/>.
        /// </param>
        /// <returns>
        /// The <see langword="string"/> representation of the directory path
        /// where the <see cref="Extension"/> was packaged and prepared for installation (or publication).
        /// By definition, this directory also contains all of the libraries and files associated
        /// with the <see cref="Extension"/>.
        /// </returns>
        public string PrepareFiles(string directory)
        {
            // A target whose last folder is "lib" is cut back to its parent so files go to dir/lib
            // and not dir/lib/lib. For example, "C:\tmp\x\lib" becomes "C:\tmp\x".
            if (Path.GetFileName(directory) == LibSuffix)
                directory = Path.GetDirectoryName(directory);

            // With no RootDirectory, each payload file is flattened to its bare file name under
            // lib.
            if (string.IsNullOrEmpty(RootDirectory))
            {
                // File.Copy does not create folders, so directory\lib is created first. Existing
                // files are overwritten.
                Directory.CreateDirectory(Path.Combine(directory, LibSuffix));
                foreach (var file in PayloadFiles)
                    File.Copy(file, Path.Combine(directory, LibSuffix, Path.GetFileName(file)), true);

                // Clients are copied in parallel, each into lib\<key>, so the key must be usable
                // as a folder name; that folder is created first.
                Parallel.ForEach(ClientSpecificFiles, client =>
                {
                    Directory.CreateDirectory(Path.Combine(directory, LibSuffix, client.Key));
                    foreach (var file in client.Value)
                        File.Copy(file, Path.Combine(directory, LibSuffix, client.Key, Path.GetFileName(file)), true);
                });

                return directory;
            }

            // RootDirectory must be an absolute path, or the Uri constructor throws
            // UriFormatException.
            var rootUri = new Uri(RootDirectory.EndsWith(Path.DirectorySeparatorChar.ToString()) || RootDirectory.EndsWith(Path.AltDirectorySeparatorChar.ToString())
                ? RootDirectory
                : RootDirectory + Path.DirectorySeparatorChar);

            foreach (var file in PayloadFiles)
            {
                string fileName;
                // A relative path is taken to be relative to RootDirectory already and is kept as
                // it is.
                if (!Path.IsPathRooted(file))
                    fileName = file;
                else
                {
                    // MakeRelativeUri returns an escaped path with forward slashes, and unescaping
                    // turns it back into the file name. For example, root "C:/src/" and file
                    // "C:/src/lib/a b.dll" give "lib/a b.dll". The root is given a trailing
                    // separator first, so root "C:/src" also gives "lib/a b.dll".
                    fileName = Uri.UnescapeDataString(rootUri.MakeRelativeUri(new Uri(file)).OriginalString);
                }

                // The check ignores case and matches names whose first folder is "lib". For example,
                // "library/x.dll" does not count and is copied under the lib folder.
                var isLib = fileName.StartsWith(LibSuffix + "/", StringComparison.OrdinalIgnoreCase)
                    || fileName.StartsWith(LibSuffix + "\\", StringComparison.OrdinalIgnoreCase);

                // For a rooted file, Path.Combine returns that file path unchanged, so the source
                // is the file itself. Only relative files are resolved against RootDirectory.
                var target = Path.Combine(directory, isLib ? string.Empty : LibSuffix, fileName);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(RootDirectory, file), target, true);
            }

            // Client files are handled like payload files, but the client key is inserted as a
            // folder. The target is lib\<key>\<name>; a name that starts with a lib folder has
            // that folder dropped first, so "lib/x.dll" also lands in lib\<key>\x.dll.
            Parallel.ForEach(ClientSpecificFiles, client =>
            {
                foreach (var file in client.Value)
                {
                    string fileName;
                    if (!Path.IsPathRooted(file))
                        fileName = file;
                    else
                    {
                        fileName = Uri.UnescapeDataString(rootUri.MakeRelativeUri(new Uri(file)).OriginalString);
                    }

                    var isLib = fileName.StartsWith(LibSuffix + "/", StringComparison.OrdinalIgnoreCase)
                        || fileName.StartsWith(LibSuffix + "\\", StringComparison.OrdinalIgnoreCase);

                    var target = Path.Combine(directory, LibSuffix, client.Key, isLib ? fileName.Substring(LibSuffix.Length + 1) : fileName);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(Path.Combine(RootDirectory, file), target, true);
                }
            });

            return directory;
        }
    }
}
