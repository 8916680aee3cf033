using System;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Control.Subsystems.Procedures;

namespace RENDALOR.Linguistics.Export {
    /// <summary>
    ///     Represents a code directory entity.
    /// </summary>
    [DataContract]
    public class DirectoryCodeBlock : CodeBlock {
        /// <summary>
        /// Only path characters are checked; separators in the name are allowed, so a value like
        /// "a\b" creates nested folders.
        /// </summary>
        private readonly static Char[] InvalidPathChars = Path.GetInvalidPathChars();

        /// <summary>
        ///     Initializes a new instance of the <see cref="DirectoryCodeBlock" /> class.
        /// </summary>
        private DirectoryCodeBlock() : base(false) { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DirectoryCodeBlock" /> class.
        /// </summary>
        /// <param name="identifier">
        ///     The identifier.
        /// </param>
        public DirectoryCodeBlock(Identifier identifier) : base(identifier) { }

        /// <summary>
        ///     Initializes a new instance of the <see cref="DirectoryCodeBlock" /> class.
        /// </summary>
        /// <param name="clonee">
        ///     The clonee object.
        /// </param>
        protected DirectoryCodeBlock(DirectoryCodeBlock clonee) : base(clonee) { }

        /// <summary>
        /// Creates this folder under path, then writes child folders before child files, recording
        /// every created path in result.
        /// </summary>
        internal void Write(String path, LanguageExportGraph exportGraph, ProcedureExportResult result) {
            if (IsRenderable) {
                // A block with no name writes nothing, and its children are skipped with it.
                if (String.IsNullOrEmpty(Value)) {
                    return;
                }

                if (path.IndexOfAny(InvalidPathChars) >= 0) {
                    throw new ArgumentException(path + " contains characters which cannot be used in a directory path.", nameof(path));
                }

                String directoryName = Value;

                if (directoryName.IndexOfAny(InvalidPathChars) >= 0) {
                    throw new ArgumentException(directoryName + " contains characters which cannot be used in a directory path.", nameof(directoryName));
                }

                String newPath = Path.Combine(path, directoryName);
                // No error if the folder already exists; it is still added to result.
                Directory.CreateDirectory(newPath);
                result.Paths.Add(newPath);

                // Out-vertices are enumerated twice, once per child kind, so folders are always
                // written before files at each level.
                foreach (DirectoryCodeBlock directoryCodeBlock in exportGraph.OutVertices(this).OfType<DirectoryCodeBlock>()) {
                    directoryCodeBlock.Write(newPath, exportGraph, result);
                }

                foreach (FileCodeBlock fileCodeBlock in exportGraph.OutVertices(this).OfType<FileCodeBlock>()) {
                    fileCodeBlock.Write(newPath, exportGraph, result);
                }
            }
        }

        /// <inheritdoc />
        public override CodeBlock Clone() {
            return new DirectoryCodeBlock(this);
        }
    }

}
