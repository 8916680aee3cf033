/*
 * Builds exported source text as a tree of blocks held in a LanguageExportGraph: each block owns a
 * text Value, and its children are sub-vertices added through the Append methods. A constant
 * appended right after a ConstantCodeBlock is merged into that earlier block instead of becoming a
 * new vertex. RenderText walks the ordered out-edges recursively, indents by Depth and wraps
 * commented blocks in the language's comment delimiters. Templated blocks parse Value into a
 * cached Syntax and render it through a separate graph. The graph stores the structure, while each
 * block keeps only its last appended child for merging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using System.ComponentModel; 
using RENDALOR.Linguistics.Grammar;
using RENDALOR.Linguistics.Definition;
using QuikGraph;
using RENDALOR.Extensibility;

namespace RENDALOR.Linguistics.Export
{
    [DataContract]
    public class CodeBlock : Extensible, IIdentifiable, INotifyPropertyChanged, Graphs.IGraphItem<CodeBlock>
    {
        #region Serialized properties

        [JsonConstructor]
        internal CodeBlock(bool newLine = false)
        {
            this.NewLine = newLine;
        }

		public CodeBlock(Identifier identifier) : base(identifier) { }

		/// <summary>
		/// Fields are assigned directly, so the copy raises no change events except through Value,
		/// and the Identity is cloned so the copy keeps its own alias.
		/// </summary>
		protected internal CodeBlock(CodeBlock clonee) : this(clonee?.NewLine ?? false)
        {
            if (clonee != null)
            {
                clonee.CloneExtensionPropertiesTo(this);

                this.Alias = clonee.Alias;
                this._depth = clonee.Depth;
                this._comment = clonee.Comment;
                this.Value = clonee.Value;
                this.Identity = clonee.Identity.Clone();
                this._isTemplated = clonee.IsTemplated;
                this._isRenderable = clonee.IsRenderable;
            }
		}

        [DataMember]
        internal string Alias
        {
            // With no Identity the alias reads as empty rather than null.
            get { return this.Identity?.Alias ?? string.Empty; }
            set
            {
                //NOTE: We can only set the alias for an identity if it already exists as null Identities can be shared amongst non-identitified objects--this will also prevent us from setting the alias on a null Identity so we will always set the alias on a valid Identity
                if (this.Identity != null) { this.Identity.Alias = value; }
                else { this.Identity = new Identifier(value); }
                this.OnPropertyChanged("Alias");
            }
        } 

        private uint _depth = 0;
        [DataMember]
        internal uint Depth
        {
            get { return _depth; }
            set
            {
                // Indentation is derived from Depth, so both notifications are raised when the
                // depth changes.
                if (_depth != value)
                {
                    _depth = value;
                    this.OnPropertyChanged("Indentation");
                    this.OnPropertyChanged("Depth");
                }
            }
        }

        private bool _comment = false;
        [DataMember]
        internal bool Comment
        {
            get { return _comment; }
            set
            {
                if (_comment != value)
                {
                    _comment = value;
                    this.OnPropertyChanged("Comment");
                }
            }
        }

        private bool _newLine = false;
        [DataMember]
        internal virtual bool NewLine
        {
            get { return _newLine; }
            set
            {
                if (_newLine != value)
                {
                    _newLine = value;
                    this.OnPropertyChanged("NewLine");
                }
            }
        }

        private string _value = null;
        [DataMember]
        internal virtual string Value
        {
            get { return _value; }
            set
            {
                // Unlike the other setters this raises events even when the value is unchanged;
                // Syntax is notified because it is re-parsed from Value.
                _value = value;
                this.OnPropertyChanged("Value");
                this.OnPropertyChanged("Syntax");
            }
        }
        #endregion

        #region Unserialized properties
        /// <summary>
        /// Not serialized; it remembers the last child vertex so that following constants can merge
        /// into it.
        /// </summary>
        private CodeBlock _lastAppendedBlock = null;

        private RENDALOR.Linguistics.Definition.Syntax _syntax = null;
        internal RENDALOR.Linguistics.Definition.Syntax Syntax
        {
            get
            {
                // Non-templated blocks have no syntax; a templated block re-parses only when its
                // cache is empty or was parsed from a different string than the current Value.
                if (this.IsTemplated == false) { return null; }
                else
                {
                    if (this._syntax == null || _syntax.OriginalString?.Equals(this.Value) != true) { this._syntax = new RENDALOR.Linguistics.Definition.Syntax(this.Value); }
                    return this._syntax;
                }
            }
        }

        private bool _isTemplated = false;
        [DataMember]
        public bool IsTemplated
        {
            get { return _isTemplated; }
            set
            {
                if (_isTemplated != value)
                {
                    _isTemplated = value;

                    this.OnPropertyChanged("IsTemplated");
					this.OnPropertyChanged("Syntax");
				}
            }
        }

        private bool _isRenderable = true;
        [DataMember]
        internal bool IsRenderable
        {
            get { return _isRenderable; }
            set
            {
                if (_isRenderable != value)
                {
                    _isRenderable = value;
                    this.OnPropertyChanged("IsRenderable");
                }
            }
        }

        /// <summary>
        /// Derived blocks can override this to mark themselves as mergeable constants for Append.
        /// </summary>
        protected virtual bool IsConstant => false;

        /// <summary>
        /// Depth 2 gives two tab characters.
        /// </summary>
        private string Indentation => new string('\t', (int)this.Depth);
        #endregion

        #region Derived methods
        public virtual CodeBlock Clone()
        {
            return new CodeBlock(this);
        }

        internal bool IsMultiline(LanguageExportGraph exportGraph)
        {
            // Only descendants are checked, not this block's own Value or NewLine, and a child
            // counts if it ends a line, contains "\n", or has a multiline descendant.
            return exportGraph.OutVertices(this).Any(b => b.NewLine || (b.Value?.Contains("\n") ?? false) || b.IsMultiline(exportGraph));
        }

        internal CodeBlock Append(CodeBlock input, LanguageExportGraph exportGraph)
        {
            if (input == null) { return null; }

            // A merge happens only when the input is constant and the previous appended child is a
            // ConstantCodeBlock; otherwise the input becomes a new child vertex and the new merge
            // target.
            if (!input.IsConstant || !(this._lastAppendedBlock is ConstantCodeBlock constant))
            {
                this.Add(input, exportGraph);
                this._lastAppendedBlock = input;
                return input;
            }

            // _lastAppendedBlock is left unchanged because the same constant is still last.
            return constant.Merge(input.Value, input.NewLine);
        }

        internal CodeBlock Append(string input, LanguageExportGraph exportGraph)
        {
            // Null or empty text returns null and adds nothing.
            if (string.IsNullOrEmpty(input)) { return null; }

            // With no constant to merge into, the text is wrapped as a constant block and appended
            // as a new child.
            if (!(this._lastAppendedBlock is ConstantCodeBlock constant)) { return this.Append(CodeBlock.FromString(input), exportGraph); }
            return constant.Merge(input);
        }

        internal CodeBlock AppendLine(CodeBlock input, LanguageExportGraph exportGraph)
        {
            if (input == null) { return null; }
            // Mutates the caller's block, so the line break stays set on it after the call.
            input.NewLine = true;

            return this.Append(input, exportGraph);
        }

        internal CodeBlock AppendLine(string input, LanguageExportGraph exportGraph)
        {
            if (string.IsNullOrEmpty(input)) { return null; }

            if (!(this._lastAppendedBlock is ConstantCodeBlock constant)) { return this.Append(CodeBlock.FromString(input, true), exportGraph); }
            return constant.Merge(input, true);
        }

        private void Add(CodeBlock block, LanguageExportGraph exportGraph)
        {
            exportGraph.AddSubVertex(block, this);
        }

        /// <summary>
        /// A new variable is given a name in the cache; if the object was already referenced, its
        /// identifier block is returned so the object is not rendered again.
        /// </summary>
        internal static CodeBlock FromObject(object obj, LanguageDataType dataType, LanguageExportGraph exportGraph, DeclarationMode declarationMode = DeclarationMode.Inline
                                                                                                                   , SyntacticFunction hostFunction = null, string propertyChain = "")
        {
            var variable = exportGraph.VariableCache.ReferenceObject(obj, dataType, out bool referenceExisted);
            variable.EnsureName(exportGraph.VariableCache);

            if (referenceExisted) { return variable.Identifier; }

            // In predeclaration mode the variable is removed from the cache before it is rendered
            // inline.
            if (variable.ValidateDeclarationMode(declarationMode) == DeclarationMode.Predeclaration) { exportGraph.VariableCache.Remove(variable); }

            return variable.RenderInline(exportGraph, hostFunction, propertyChain);
        }

        /// <summary>
        /// Returns empty when there is no graph or the block is not renderable, and a
        /// non-renderable block hides its children too.
        /// </summary>
        internal virtual string RenderText(LanguageExportGraph exportGraph, bool skipSelf = false)
        {
            if (exportGraph != null && this.IsRenderable)
            {
                var output = new StringBuilder(this.Indentation);
                bool multiline = false;
                if (this.Comment && exportGraph.Language?.SupportsComments == true)
                {
                    // Multi-line comment delimiters are used only when the language supports them
                    // and some descendant spans lines; otherwise single-line delimiters are used.
                    multiline = exportGraph.Language.SupportsMultiLineComments && this.IsMultiline(exportGraph);
                    output.Append(multiline ? exportGraph.Language.Settings.MultiLineCommentOpen : exportGraph.Language.Settings.SingleLineCommentOpen);
                }
                else if (this.Comment) { skipSelf = true; }

                if (!skipSelf) { output.Append(this.Value); }

                // Children are rendered in edge order, each with its own indentation and skipSelf
                // false.
                foreach (var connection in exportGraph.OrderedOutEdges(this) ?? Enumerable.Empty<LanguageExportGraphConnection>()) { output.Append(connection.Target.RenderText(exportGraph)); }

                if (this.Comment && exportGraph.Language?.SupportsComments == true)
                {
                    if (!multiline && exportGraph.Language.RequiresSingleLineCommentClose) { output.Append(exportGraph.Language.Settings.SingleLineCommentClose); }
                    else if (multiline && exportGraph.Language.RequiresMultiLineCommentClose) { output.Append(exportGraph.Language.Settings.MultiLineCommentClose); }
                }

                // The newline comes after any comment close, so the closing delimiter stays on the
                // same line.
                if (this.NewLine) { output.AppendLine(); }

                return output.ToString();
            }

            return string.Empty;
        }

        /// <summary>
        /// Unlike RenderText, this adds no indentation, comment delimiters or trailing newline for
        /// this block itself.
        /// </summary>
        protected virtual string RenderInnerText(LanguageExportGraph exportGraph)
        {
            var output = new StringBuilder(this.Value);

            foreach (var connection in exportGraph?.OrderedOutEdges(this).Select(e => e.Target) ?? new List<CodeBlock>()) { output.Append(connection.RenderText(exportGraph)); }

            return output.ToString();
        }

        internal virtual string GetTemplatedText(PropertyManager properties, out bool isComplete)
        {
            // Non-templated blocks, and templated blocks whose syntax is invalid, count as
            // complete and return their raw Value.
            isComplete = true;

            if (this.IsTemplated && this.Syntax.IsValid) {
                // The template is cloned so assigning properties does not change the cached
                // Syntax.
                var metaTemplate = this.Syntax.Template.Clone();
                metaTemplate.AssignToVariables(properties);
                // Optional arguments are ignored; the result is incomplete if any required
                // argument stays invalid.
                isComplete = metaTemplate.Arguments.All(a => a.Optional ? true : a.IsValid);

                // Rendering uses a fresh graph, so the template's blocks never enter the caller's
                // graph.
                var graph = new LanguageExportGraph();
                return metaTemplate.RenderToCodeBlock(graph)?.RenderText(graph) ?? string.Empty;
            }

            return this.Value;
        }

        /// <summary>
        /// Returns the first direct child whose alias matches exactly, or null when none matches.
        /// </summary>
        internal CodeBlock GetChildCalled(string name, LanguageExportGraph exportGraph) => exportGraph.OutVertices(this).FirstOrDefault(v => v.Alias.Equals(name));
        #endregion

        #region Static functions
        internal static CodeBlock FromString(string text, bool newLine = false)
        {
            return new ConstantCodeBlock(text, newLine);
        }
		#endregion

		#region Builder methods
		internal CodeBlock SetDepth(uint depth)
		{
			this.Depth = depth;
			return this;
        }

        /// <summary>
        /// Merges each run of adjacent constants into its first block and removes the rest and all
        /// nulls. Null entries do not reset previous, so [A const, null, D const] marks false,
        /// true, true: D merges into A and the list ends as [A].
        /// </summary>
        internal static void CompressCodeBlocks(List<CodeBlock> blocks)
        {
            var removeQueue = new List<bool>(blocks.Count);
            CodeBlock previous = null;
            foreach (var block in blocks)
            {
                // The first block always lands here because previous starts as null.
                if (!(previous is ConstantCodeBlock pConstant) || !(block is ConstantCodeBlock bConstant))
                {
                    if (block != null)
                    {
                        removeQueue.Add(false);
                        previous = block;
                    }
                    else { removeQueue.Add(true); }
                    continue;
                }

                pConstant.Merge(bConstant);
                removeQueue.Add(true);
            }

            //NOTE: We stored our removal information in removeQueue parallel to blocks so we can iterate in reverse order using the queue to remove them all at once
            for (int iRemove = removeQueue.Count - 1; iRemove >= 0; iRemove--)
            {
                // Removing from the end keeps the indexes still to be visited valid.
                if (!removeQueue[iRemove]) { continue; }

                blocks.RemoveAt(iRemove);
            }
        }

        internal static CodeBlock FromCollection(List<CodeBlock> blocks, LanguageExportGraph graph, string alias = "")
        {
            CompressCodeBlocks(blocks);
            // A single surviving block is returned as is, without a wrapper or the given alias; an
            // empty list gives a wrapper with no children.
            if (blocks.Count == 1) { return blocks[0]; }

            // Setting Alias on a block without an Identity creates a new Identifier for it.
            var retCodeBlock = (new CodeBlock() { Alias = alias });

            foreach (var b in blocks) { retCodeBlock.Append(b, graph); }

            return retCodeBlock;
        }
        #endregion
    }
}
