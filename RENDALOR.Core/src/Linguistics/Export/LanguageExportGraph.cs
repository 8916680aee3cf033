/*
 * Holds the export structure for a machine language as a graph of CodeBlock vertices joined by
 * LanguageExportGraphConnection edges, hanging from a root block. Named blocks (declaration,
 * per-datatype sub-declaration, initialization, execution, procedure and long procedure) are kept
 * in fields, and the cloning constructor finds them again by alias. Cloning copies every vertex
 * and edge through an old-to-new vertex map. It then moves the procedure template subgraphs out
 * into their own graphs before looking up the named blocks, so blocks inside a template are never
 * picked. The block setters raise property-change notifications only when the value actually
 * differs.
 */
using RENDALOR.Alerts;
using RENDALOR.Graphs;
using RENDALOR.Resources;
using RENDALOR.Linguistics.Definition;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Export
{
    /// <summary>Graph representation of a {@link LanguageExportGraph}</summary>
    [DataContract]
    public class LanguageExportGraph : Graph<CodeBlock, LanguageExportGraphConnection, LanguageExportGraph>, ICloneable<LanguageExportGraph>
    {
        /// <summary>Cache of the variables used during export</summary>
        internal VariableCache VariableCache { get; } = new VariableCache();

        /// <summary>This graph type allows parallel edges</summary>
        protected override bool AllowsParallelDefaultEdges { get; } = true;

        /// <summary>
        /// Starts as an empty list, so AdditionalProcedures is non-null unless a caller assigns
        /// null.
        /// </summary>
        private List<ProcedureTemplate> additionalProcedures = new List<ProcedureTemplate>();

        private CodeBlock declarationBlock;

        /// <summary>
        /// Keyed by the datatype part of a block alias, the text after the declaration block name
        /// and an underscore.
        /// </summary>
        private Dictionary<string, CodeBlock> subDeclarationBlocks = new Dictionary<string, CodeBlock>();

        private CodeBlock executionBlock;

        private CodeBlock initializationBlock;

        private CodeBlock procedureBlock;

        private CodeBlock longProcedureBlock;

        /// <summary>
        /// Template graphs hold vertices that have been removed from this graph, so they are not
        /// reachable from Root.
        /// </summary>
        private LanguageExportGraph procedureTemplate;

        private LanguageExportGraph longProcedureTemplate;

        /// <summary>Creates a new exportable language graph without a language or visitor</summary>
        public LanguageExportGraph()
            : base()
        {
           // The root is created here and added as a vertex; the cloning constructor later points
           // Root at the copied root instead.
           Root = new CodeBlock(false) { Identity = new Identifier(Common.RootAlias) };
            AddVertex(Root);
            IsContainmentCheckEnabled = false;
        }

        /// <summary>Can create a new graph using a specified language and procedure visitor</summary>
        /// <param name="language">The language to use for export</param>
        /// <param name="visitor">The procedure visitor to use for export</param>
        internal LanguageExportGraph(MachineLanguage language, LanguageExportGraphProcedureVisitor visitor)
            :this(language, visitor == null ? null : language.Settings.FileStructure)
        {
            // Visitor is set after the chained constructor runs. With a null visitor nothing is
            // cloned, so the execution block falls back to the root.
            Visitor = visitor;
            if (visitor == null)
            {
                // A null visitor chains with a null clonee, so the graph holds only its fresh
                // root, and export output lands directly under it.
                executionBlock = Root;
            }
        }

        /// <summary>Can clone an existing graph with a new language</summary>
        /// <param name="language">The language to use for export</param>
        /// <param name="clonee">The graph to be cloned</param>
        internal LanguageExportGraph(MachineLanguage language, LanguageExportGraph clonee)
            :this(clonee)
        {
            Language = language;
            VariableCache.Initialize(Language);
        }

        /// <summary>Protected constructor to support clone</summary>
        /// <param name="clonee">The graph to clone</param>
        protected LanguageExportGraph(LanguageExportGraph clonee)
            :this()
        {
            // Assigned again after this() has already set it, keeping the check off while the
            // copied vertices and edges are added.
            IsContainmentCheckEnabled = false;

            if (clonee == null)
            {
                return;
            }

            // Maps each original vertex to its copy, so the cloned edges below can be pointed at
            // the new endpoints.
            var vertices = new Dictionary<CodeBlock, CodeBlock>();
            foreach (var v in clonee.Vertices)
            {
                var c = v.Clone();
                AddVertex(c);
                vertices[v] = c;
            }

            foreach (var e in clonee.Edges)
            {
                // Edges are copied after all vertices exist, since both endpoints must already be
                // present in the map.
                AddEdge(e.CloneEdgeTo(vertices[e.Source], vertices[e.Target], true));
            }

            // Root must be remapped before the template lookups, which exclude the current Root by
            // reference.
            Root = vertices[clonee.Root];

            // Templates are pulled out first because SetProcedureTemplate removes their vertices.
            // The alias lookups below then see only blocks outside the templates. A null result
            // from FirstOrDefault leaves the template unset.
            SetProcedureTemplate(Vertices.FirstOrDefault(v => v != Root && v.Alias.Equals(Linguistic.ProcedureTemplateRootName)));
            SetProcedureTemplate(Vertices.FirstOrDefault(v => v != Root && v.Alias.Equals(Linguistic.LongProcedureTemplateRootName)),true);

            declarationBlock = Vertices.FirstOrDefault(v => v.Alias.Equals(Linguistic.DeclarationBlockName));

            // For example, an alias made of the declaration block name followed by "_Int" gives
            // the key "Int".
            string subDeclarationPrefix = Linguistic.DeclarationBlockName + "_";
            foreach (var v in Vertices.Where(v => v.Alias.StartsWith(subDeclarationPrefix)))
            {
                var dataType = v.Alias.Substring(subDeclarationPrefix.Length);
                // The dictionary can only be null if it was set to null through the property. It
                // is then recreated, and the first entry cannot be a duplicate.
                if (SubDeclarationBlocks == null)
                {
                    subDeclarationBlocks = new Dictionary<string, CodeBlock>();
                }
                else
                {
                    // Two blocks with the same datatype suffix stop the clone with an
                    // ArgumentConflictAlert instead of silently overwriting the first block.
                    if (SubDeclarationBlocks.ContainsKey(dataType))
                    {
                        throw new ArgumentConflictAlert(AlertTopics.Linguistics, AlertLevel.Error, "Multiple declaration blocks for the same datatype.", "The following datatype already has a declaration block: " + dataType + ".");
                    }
                }
                SubDeclarationBlocks[dataType] = v;
            }

            // Each lookup takes the first vertex with the matching alias, or null if there is
            // none.
            initializationBlock = Vertices.FirstOrDefault(v => v.Alias.Equals(Linguistic.InitializationBlockName));
            executionBlock = Vertices.FirstOrDefault(v => v.Alias.Equals(Linguistic.ExecutionBlockName));

            procedureBlock = Vertices.FirstOrDefault(v => v.Alias.Equals(Linguistic.ProcedureBlockName));
            longProcedureBlock = Vertices.FirstOrDefault(v => v.Alias.Equals(Linguistic.LongProcedureBlockName));
        }

        /// <summary>The language to be used for export</summary>
        [IgnoreDataMember]
        internal MachineLanguage Language { get; }

        /// <summary>The procedure visitor to be used for export</summary>
        [IgnoreDataMember]
        internal LanguageExportGraphProcedureVisitor Visitor { get; }

        /// <summary>The declaration block of this graph</summary>
        [IgnoreDataMember]
        internal CodeBlock DeclarationBlock
        {
            get { return declarationBlock; }
            set
            {
                // Notifies listeners only on a real change, so assigning the same block again
                // raises no event; the other block setters follow the same pattern.
                if (!Equals(declarationBlock, value))
                {
                    declarationBlock = value;
                    OnPropertyChanged("DeclarationBlock");
                }
            }
        }

        /// <summary>Contains all sub-declaration blocks, indexed by datatype</summary>
        [IgnoreDataMember]
        internal Dictionary<string, CodeBlock> SubDeclarationBlocks
        {
            get { return subDeclarationBlocks; }
            set
            {
                if (!Equals(subDeclarationBlocks, value))
                {
                    subDeclarationBlocks = value;
                    OnPropertyChanged("SubDeclarationBlocks");
                }
            }
        }

        /// <summary>The initialization block of this graph</summary>
        [IgnoreDataMember]
        internal CodeBlock InitializationBlock
        {
            get { return initializationBlock; }
            set
            {
                if (!Equals(initializationBlock, value))
                {
                    initializationBlock = value;
                    OnPropertyChanged("InitializationBlock");
                }
            }
        }

        /// <summary>The walker execution block of this graph</summary>
        [IgnoreDataMember]
        internal CodeBlock ExecutionBlock
        {
            get { return executionBlock; }
            set
            {
                if (!Equals(executionBlock, value))
                {
                    executionBlock = value;
                    OnPropertyChanged("ExecutionBlock");
                }
            }
        }

        /// <summary>The procedure execution block of this graph</summary>
        [IgnoreDataMember]
        internal CodeBlock ProcedureBlock
        {
            get { return procedureBlock; }
            set
            {
                if (!Equals(procedureBlock, value))
                {
                    procedureBlock = value;
                    OnPropertyChanged("ProcedureBlock");
                }
            }
        }

        /// <summary>The long procedure jump execution block of this graph</summary>
        [IgnoreDataMember]
        internal CodeBlock LongProcedureBlock
        {
            get { return longProcedureBlock; }
            set
            {
                if (!Equals(longProcedureBlock, value))
                {
                    longProcedureBlock = value;
                    OnPropertyChanged("LongProcedureBlock");
                }
            }
        }

        /// <summary>Retrieves all file blocks</summary>
        [IgnoreDataMember]
        public List<FileCodeBlock> Files => OutVertices(Root).OfType<FileCodeBlock>().ToList();

        /// <summary>Additional procedures that are exported as part of this language</summary>
        [IgnoreDataMember]
        public List<ProcedureTemplate> AdditionalProcedures
        {
            get
            {
                // Returns the live list, so callers can add procedures without raising a change
                // notification.
                return additionalProcedures;
            }
            internal set
            {
                if (!Equals(additionalProcedures, value))
                {
                    additionalProcedures = value;
                    OnPropertyChanged("AdditionalProcedures");
                }
            }
        }

        /// <summary>Blocks that are only part of the procedure template</summary>
        [IgnoreDataMember]
        internal LanguageExportGraph ProcedureTemplate
        {
            get { return procedureTemplate; }
            set
            {
                if (!Equals(procedureTemplate, value))
                {
                    procedureTemplate = value;
                    OnPropertyChanged("ProcedureTemplate");
                }
            }
        }

        /// <summary>Blocks that are only part of the long procedure template</summary>
        [IgnoreDataMember]
        internal LanguageExportGraph LongProcedureTemplate
        {
            get { return longProcedureTemplate; }
            set
            {
                if (!Equals(longProcedureTemplate, value))
                {
                    longProcedureTemplate = value;
                    OnPropertyChanged("LongProcedureTemplate");
                }
            }
        }

        /// <summary>Determines if the execution body is just one block or more</summary>
        [IgnoreDataMember]
        public bool HasSingleExecutionBlock
        {
            get
            {
                // Template roots are searched for in the current vertex set. In a graph built by
                // the cloning constructor they have already been removed, so this lookup returns
                // null there.
                CodeBlock visitBlock = Vertices.FirstOrDefault(v => v != Root && v.Alias.Equals(Linguistic.ProcedureTemplateRootName));
                var procedureTemplateVertices = new HashSet<CodeBlock>();
                if (visitBlock != null)
                {
                    foreach (CodeBlock v in SubGraphFrom(visitBlock).Vertices)
                    {
                        procedureTemplateVertices.Add(v);
                    }
                }

                visitBlock = Vertices.FirstOrDefault(v => v != Root && v.Alias.Equals(Linguistic.LongProcedureTemplateRootName));
                if (visitBlock != null)
                {
                    foreach (CodeBlock v in SubGraphFrom(visitBlock).Vertices)
                    {
                        procedureTemplateVertices.Add(v);
                    }
                }

                // True only when exactly one execution-alias block lies outside both templates.
                // Zero such blocks gives false, and so do two or more.
                return Vertices.Count(v => v.Alias.Equals(Linguistic.ExecutionBlockName) && !procedureTemplateVertices.Contains(v)) == 1;
            }
        }

        /// <summary>Assigns an execution block to become the procedure template</summary>
        /// <param name="block">The block to assign</param>
        /// <param name="longVersion">Determines if it should be the long version</param>
        internal void SetProcedureTemplate(CodeBlock block, bool longVersion = false)
        {
            // A null block is ignored, so any existing template is kept.
            if (block != null)
            {
                if (longVersion)
                {
                    // The subgraph built from the block becomes the long template. Its vertices
                    // are then removed from this graph, so a second call replaces the stored
                    // template.
                    LongProcedureTemplate = SubGraphFrom(block);
                    foreach (var v in LongProcedureTemplate.Vertices)
                    {
                        RemoveVertex(v);
                    }
                }
                else
                {
                    ProcedureTemplate = SubGraphFrom(block);
                    foreach (var v in ProcedureTemplate.Vertices)
                    {
                        RemoveVertex(v);
                    }
                }
            }
        }

        /// <inheritdoc />
        public override LanguageExportGraph Clone()
        {
            // The protected constructor does not set Language or initialize VariableCache; use
            // Clone(MachineLanguage) when those are needed.
            return new LanguageExportGraph(this);
        }

        /// <summary>Clones this graph with a new language</summary>
        /// <param name="language">The language to use</param>
        /// <returns>A clone of this graph</returns>
        public LanguageExportGraph Clone(MachineLanguage language)
        {
            // Copies the graph first, then sets the language and initializes the variable cache
            // for it.
            return new LanguageExportGraph(language, this);
        }

        /// <inheritdoc />
        public override LanguageExportGraphConnection CreateDefaultEdge(CodeBlock source, CodeBlock target)
        {
            // Default edges carry an identifier built from an empty string.
            return new LanguageExportGraphConnection(source, target, new Identifier(string.Empty));
        }

        /// <inheritdoc />
        public override CodeBlock GetParent(CodeBlock vertex)
        {
            // Returns the source of the first in-edge, or null when the vertex has no in-edges or
            // the lookup fails.
            if (TryGetInEdges(vertex, out IEnumerable<LanguageExportGraphConnection> edges))
            {
                return edges?.FirstOrDefault()?.Source;
            }
            return null;
        }

        /// <inheritdoc />
        public override List<CodeBlock> GetAllParents(CodeBlock vertex)
        {
            // Gives an empty list for a vertex with no in-edges, but null when the lookup fails.
            // Since parallel edges are allowed, the same parent can appear more than once.
            if (TryGetInEdges(vertex, out IEnumerable<LanguageExportGraphConnection> edges))
            {
                return edges?.Select(e=>e.Source).ToList();
            }
            return null;
        }
    }
}
