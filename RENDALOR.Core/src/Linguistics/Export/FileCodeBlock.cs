using System;
using System.IO;
using System.Runtime.Serialization;
using RENDALOR.Control.Subsystems.Procedures;

namespace RENDALOR.Linguistics.Export {
    /// <summary>
    ///     Represents a code file entity.
    /// </summary>
    [DataContract]
    public class FileCodeBlock : CodeBlock {
        /// <summary>
        /// File names are checked against the stricter file-name set, while the parent path only
        /// needs valid path characters.
        /// </summary>
        private readonly static Char[] InvalidPathChars = Path.GetInvalidPathChars(), InvalidFileNameChars = Path.GetInvalidFileNameChars();

        private String
            _extension,
            _description;

        /// <summary>
        ///     Initializes a new instance of the <see cref="FileCodeBlock" /> class.
        /// </summary>
        internal FileCodeBlock() : base(false) { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FileCodeBlock" /> class.
        /// </summary>
        /// <param name="identifier">
        ///     The identifier.
        /// </param>
        public FileCodeBlock(Identifier identifier) : base(identifier) { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="FileCodeBlock" /> class.
        /// </summary>
        /// <param name="clonee">
        ///     The clonee instance.
        /// </param>
        protected FileCodeBlock(FileCodeBlock clonee) : base(clonee) {
            this._extension = clonee.Extension;

            this._description = clonee.Description;
        }

        /// <summary>
        ///     Gets or sets the extension.
        /// </summary>
        /// <value>
        ///     The extension.
        /// </value>
        [DataMember]
        internal String Extension {
            get { return this._extension; }
            set {
                if (!String.Equals(this._extension, value, StringComparison.Ordinal)) {
                    this._extension = value;

                    this.OnPropertyChanged(nameof(this.Extension));
                }
            }
        }

        /// <summary>
        ///     Gets or sets the description.
        /// </summary>
        /// <value>
        ///     The description.
        /// </value>
        [DataMember]
        internal String Description {
            get { return this._description; }
            set {
                if (!String.Equals(this._description, value, StringComparison.Ordinal)) {
                    this._description = value;

                    this.OnPropertyChanged(nameof(this.Description));
                }
            }
        }

        /// <inheritdoc />
        public override CodeBlock Clone() { return new FileCodeBlock(this); }

        /// <summary>
        /// Writes this block's rendered text to a file named Value plus "." and Extension,
        /// replacing any existing file, and records the path in result.
        /// </summary>
        internal void Write(String path, LanguageExportGraph exportGraph, ProcedureExportResult result) {
            if (this.IsRenderable) {
                // A block without a name produces no file at all.
                if (String.IsNullOrEmpty(this.Value)) {
                    return;
                }

                // An empty or null path leaves the file relative to the current working directory.
                if (!String.IsNullOrEmpty(path)) {
                    if (path.IndexOfAny(InvalidPathChars) >= 0) {
                        throw new ArgumentException(path + " contains characters which cannot be used in a directory path.", nameof(path));
                    }

                    // A trailing separator makes GetDirectoryName return the whole path rather
                    // than its parent, e.g. "out\src" becomes "out\src\" and yields "out\src".
                    path = $"{path}{Path.DirectorySeparatorChar}";
                    String directoryPath = Path.GetDirectoryName(path);

                    if (!Directory.Exists(directoryPath)) {
                        Directory.CreateDirectory(directoryPath);
                    }

                    path = directoryPath;
                }

                String fileName = this.Value;

                // Unlike the folder name, a file name may not contain separators, so nested paths
                // must come from DirectoryCodeBlock parents.
                if (fileName.IndexOfAny(InvalidFileNameChars) >= 0) {
                    throw new ArgumentException(fileName + " contains characters which cannot be used in a file name.", nameof(fileName));
                }

                // The dot is always added, so a null or empty Extension gives a name ending in
                // ".".
                String filePath = Path.Combine(path, fileName + "." + this.Extension);

                // Deleting first means an existing file is replaced rather than appended to.
                if (File.Exists(filePath)) {
                    File.Delete(filePath);
                }

                // skipSelf is true so the text comes from the child blocks, not the file name held
                // in Value.
                File.WriteAllText(filePath, this.RenderText(exportGraph, true));
                result.Paths.Add(filePath);
            }
        }
    }
}
