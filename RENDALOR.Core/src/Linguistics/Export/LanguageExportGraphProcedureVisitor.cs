/*
 * Turns a procedure into code blocks inside a language export graph. For each action it walks the
 * language's function graph, marking edges whose target values match the action's properties. It
 * then picks a best-fitting set of terminal vertices and renders their syntax templates; procedure
 * edges that need flow control go through the flow-control graph in the same way. Action sets
 * become either inline blocks or named sub-procedures cloned from the graph's procedure template,
 * each followed by a call rendered from the language's call syntax. ArgumentStates, _actionSetCall
 * and _actionSetNameCount carry state across the whole population, and after rendering, templated
 * blocks are filled, variables are declared and initialized, and Write emits directory and file
 * blocks.
 */
namespace RENDALOR.Linguistics.Export
{
    using RENDALOR.Alerts;
    using RENDALOR.Control.Subsystems.Procedures;
    using RENDALOR.Extensibility;
    using RENDALOR.Helpers;
    using RENDALOR.Linguistics.Definition;
    using RENDALOR.Linguistics.Grammar;
    using RENDALOR.Procedures;
    using RENDALOR.Procedures.Actions;
    using RENDALOR.Tasks;
    using Resources;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Threading;
    using Action = RENDALOR.Procedures.Actions.Action;

    /// <summary>
    /// The exporter for generating polyglot code from a procedure.
    /// </summary>
    public class LanguageExportGraphProcedureVisitor : ProcedureExportVisitor<CodeBlock>
    {
        /// <summary>
        /// The dictionary containing the states of action syntactic arguments.
        /// </summary>
        internal readonly Dictionary<SyntacticFunction, Dictionary<string, List<object>>>
            ArgumentStates = new Dictionary<SyntacticFunction, Dictionary<string, List<object>>>();

        /// <summary>
        /// The action set names already exported (to check for collisions).
        /// </summary>
        private readonly Dictionary<string, int>
            _actionSetNameCount = new Dictionary<string, int>();

        /// <summary>
        /// The previously exported action sets.
        /// </summary>
        private readonly Dictionary<ActionSet, CodeBlock>
            _actionSetCall = new Dictionary<ActionSet, CodeBlock>();

        /// <summary>
        /// Creates a new export graph procedure visitor.
        /// </summary>
        /// <param name="language"></param>
        /// <param name="procedure"></param>
        /// <param name="settings"></param>
        public LanguageExportGraphProcedureVisitor(
            MachineLanguage language,
            global::RENDALOR.Procedures.Procedure procedure,
            ProcedureExportSettingsBase settings) :
            base(procedure, settings)
        {
            // ExportGraph has to exist before PrepareExporter runs, because the settings receive
            // it; the Language property also reads through ExportGraph, so nothing that uses
            // Language can run before this line.
            ExportGraph = new LanguageExportGraph(language, this);
            // When Settings is null, no preparation takes place and the graph keeps whatever
            // LanguageExportGraph set up.
            Settings?.PrepareExporter(ExportGraph);
        }

        /// <summary>
        /// The machine language being exported.
        /// </summary>
        internal MachineLanguage Language => ExportGraph.Language;

        /// <summary>
        /// The export graph being used.
        /// </summary>
        protected LanguageExportGraph ExportGraph { get; }

        /// <summary>
        /// The hook for initializing the visitor.
        /// </summary>
        protected override void InitializePopulation()
        {
            // Base initialization runs first, then the per-function argument history is emptied.
            base.InitializePopulation();
            // Without this clear, argument states recorded during an earlier population would
            // still be compared in RenderSingleAction and could suppress calls in this one.
            ArgumentStates.Clear();
        }

        /// <summary>
        /// The hook for populating extension properties.
        /// </summary>
        protected override void PopulateExtensionProperties()
        {
            base.PopulateExtensionProperties();
            // The alias is used when it has non-whitespace text, otherwise
            // Linguistic.DefaultProcedureName; either way the result passes through
            // EnsureWordLegality for the target language.
            string procedureName = Language.EnsureWordLegality(
                string.IsNullOrWhiteSpace(Procedure.Identity.Alias) ? Linguistic.DefaultProcedureName
                    : Procedure.Identity.Alias);
            IdentifierCodeBlock procedureNameBlock = new IdentifierCodeBlock(procedureName);
            // An existing ProcedureName property is kept only when it is already an
            // IdentifierCodeBlock; any other value is replaced, and a missing one is added.
            if (ExtensionProperties.TryGetValue(Linguistic.ProcedureName, out object value))
            {
                if (!(value is IdentifierCodeBlock))
                {
                    ExtensionProperties[Linguistic.ProcedureName] = procedureNameBlock;
                }
            }
            else
            {
                ExtensionProperties[Linguistic.ProcedureName] = procedureNameBlock;
            }
        }

        /// <summary>
        /// The hook for handling the rendered root code block.
        /// </summary>
        /// <param name="root"></param>
        protected override void HandleRenderedRoot(CodeBlock root) =>
            ExportGraph.ExecutionBlock.Append(root, ExportGraph);

        /// <summary>
        /// The hook for finalizing population.
        /// </summary>
        protected override void FinalizePopulation()
        {
            // The base finalization runs before templated blocks are filled, so the blocks
            // rendered during population are in the graph when they are searched.
            base.FinalizePopulation();
            // With no arguments this scans every templated, renderable, valid vertex of
            // ExportGraph and fills it from ExtensionProperties.
            PopulateTemplatedBlocks();
        }

        /// <summary>
        /// Renders a single action.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="procedure"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        protected internal override CodeBlock RenderSingleAction(Action action, global::RENDALOR.Procedures.Procedure procedure, uint depth = 0U)
        {
            CodeBlock root = null;
            LanguageGraph graph = Language.FunctionGraph;
            // The root is matched on exact runtime type equality, so a vertex registered for a
            // base action type does not match a derived action.
            LanguageGraphVertex functionRoot = graph.Roots.FirstOrDefault(
                v => v.Value.GetType() == action.GetType());
            if (functionRoot != null)
            {
                List<LanguageGraphVertex> usedTerminalVertices = new List<LanguageGraphVertex>();
                // ActivateEdges returns false only when the root has no out edges; otherwise it
                // marks the edges it walks as InUse and collects the terminal vertices it reaches.
                if (ActivateEdges(graph, functionRoot, action, ref usedTerminalVertices))
                {
                    // BestFit may return null or an empty sequence, and either one leaves root
                    // null.
                    List<LanguageGraphVertex> bestFit = BestFit(graph, usedTerminalVertices)?.ToList();
                    if (bestFit != null && bestFit.Any())
                    {
                        // Each chosen terminal vertex contributes its syntactic function, in the
                        // order BestFit returned them.
                        List<SyntacticFunction> syntacticFunctions = bestFit.Select(p => p.Function).ToList();
                        root = RenderSingleAction(action, procedure, syntacticFunctions, depth);
                    }
                }
            }
            // Runs on every path, including a missing root or no fit. ActivateEdges skips edges
            // already marked InUse on the shared Language.FunctionGraph, so flags left set here
            // would block those edges for the next action.
            ResetGraph(graph);
            return root;
        }

        /// <summary>
        /// Renders a single action.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="procedure"></param>
        /// <param name="syntacticFunctions"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        internal CodeBlock RenderSingleAction(Action action, global::RENDALOR.Procedures.Procedure procedure, List<SyntacticFunction> syntacticFunctions, uint depth = 0U)
        {
            // One template per function, in the same order as syntacticFunctions, so index i pairs
            // each function with its template below.
            List<MetaTemplate> templates = syntacticFunctions?.Select(
                syntacticFunction => syntacticFunction.Syntax.Template.Clone()).ToList();
            // A null function list yields null; an empty one skips the block below and also ends
            // in null.
            if (templates == null) return null;
            if (templates.Any())
            {
                CodeBlock root = new CodeBlock(false)
                {
                    NewLine = true,
                };
                // Tracks whether at least one call survived the state check; it is tested after
                // the last function.
                bool hasStateChangedInput = false;
                for (int i = 0; i < syntacticFunctions.Count; i++)
                {
                    bool isLast = i == syntacticFunctions.Count - 1;
                    MetaTemplate template = templates[i];
                    foreach (SyntaxVariableDefinition map in
                        syntacticFunctions[i].SyntaxMaps.Select(
                            map => map.VariableDefinition))
                    {
                        // Each syntax map's variable definition pulls its value out of the action
                        // into this function's template.
                        map.AssignToTemplate(action, template);
                    }
                    // Procedure-level variables are assigned after the action's own values.
                    template.AssignToVariables(procedure);
                    // The input history is kept per syntactic function and created on first use,
                    // so it is shared by every action that renders through the same function
                    // during one population.
                    if (!ArgumentStates.TryGetValue(syntacticFunctions[i],
                        out Dictionary<string, List<object>> inputMaps))
                    {
                        ArgumentStates[syntacticFunctions[i]] = inputMaps = new Dictionary<string, List<object>>();
                    }
                    // RenderToCodeBlock is handed ExportGraph, so the call block is built in the
                    // graph before it is known whether it will be kept.
                    CodeBlock call = template.RenderToCodeBlock(ExportGraph, DeclarationMode,
                        hostFunction: syntacticFunctions[i]);
                    if (call != null)
                    {
                        // CheckStateChanged compares the template's inputs with the recorded
                        // history; a call whose inputs did not change is dropped.
                        if (template.CheckStateChanged(inputMaps))
                        {
                            call.SetDepth(depth);
                            // Every kept call except the last ends with a line break; if the last
                            // call is dropped, the previous kept call still carries its break.
                            if (!isLast)
                            {
                                root.AppendLine(call, ExportGraph);
                            }
                            else
                            {
                                root.Append(call, ExportGraph);
                            }
                            hasStateChangedInput = true;
                        }
                        else
                        {
                            // The dropped call is removed from ExportGraph, the graph it was
                            // rendered into.
                            ExportGraph.RemoveFrom(call, true);
                        }
                    }
                    // Checked after the last function. If none of the functions changed state, the
                    // whole action renders nothing (null); unchanged functions are just skipped.
                    if (!hasStateChangedInput && isLast)
                    {
                        return null;
                    }
                }
                // The alias comment goes after all the calls. The cast requires the action to
                // implement Identified.
                if (Settings.CommentCode && !string.IsNullOrEmpty(((Identified)action).Identity.Alias))
                {
                    CodeBlock comment = CodeBlock.FromString(((Identified)action).Identity.Alias, false);
                    comment.Comment = true;
                    root.Append(comment, ExportGraph);
                }
                return root;
            }
            return null;
        }

        /// <summary>
        /// Renders a action set visit.
        /// </summary>
        /// <param name="action"></param>
        /// <param name="procedure"></param>
        /// <param name="cancel"></param>
        /// <param name="progress"></param>
        /// <param name="depth"></param>
        /// <param name="isProcedureRoot"></param>
        /// <returns></returns>
        protected internal override CodeBlock RenderActionSet(ActionSet action,
            global::RENDALOR.Procedures.Procedure procedure, CancellationToken cancel, BackgroundProgress progress,
            uint depth = 0U, bool isProcedureRoot = false)
        {
            // The set's block starts at the caller's depth; all paths below return this block.
            CodeBlock root = new CodeBlock(false);
            root.Depth = depth;
            // The split decision drives both the multi-file status update and, further down, the
            // choice between the long and normal procedure templates and call syntax.
            bool shouldSplit = RequiresFileSplit(action);
            UpdateMultiFileExecutionStatus(shouldSplit);
            if (isProcedureRoot)
            {
                // A render override is only considered for the procedure root, and it lands on its
                // own line ahead of any other content.
                if(action.RenderContentOverride != null)
                {
                    if (!action.RenderContentOverride.IsValid)
                    {
                        // An invalid override aborts the export with an alert that quotes the
                        // syntax string it could not interpret.
                        throw new ArgumentInvalidAlert(AlertTopics.Linguistics, AlertLevel.Error,
                            "Invalid Render Override/Custom Action",
                            "The input content:\n" + action.RenderContentOverride.SyntaxString +
                            "\ncould not be interpretted. If this is to be exported verbatim, please ensure it is wrapped in quotation marks (\"ExportThis;\")");
                    }
                    root.AppendLine(action.RenderContentOverride.AssignToVariables(
                        action, procedure)
                        .RenderToCodeBlock(ExportGraph, DeclarationMode, null,
                        string.Empty), ExportGraph);
                }
            }

            CodeBlock ident;
            // _actionSetCall gives each action set a single identifier block. Later visits reuse
            // it, and the sub-procedure body below is generated only on the first visit.
            bool exported = _actionSetCall.TryGetValue(action, out CodeBlock codeBlock);
            if (!exported)
            {
                // Blank aliases fall back to the default procedure name, which is not passed
                // through EnsureWordLegality; other aliases are concatenated and then legalized.
                string name = ((Identified)action).Identity?.Alias?.ToConcatenated();
                if (string.IsNullOrWhiteSpace(name))
                {
                    name = Linguistic.DefaultProcedureName;
                }
                else
                {
                    name = Language.EnsureWordLegality(name);
                }
                // Counts every use of a name. For example, three sets legalized to "Init" get
                // counts 1, 2 and 3 and become "Init", "Init1" and "Init2".
                _actionSetNameCount.TryGetValue(name, out int nameCount);
                nameCount++;
                _actionSetNameCount[name] = nameCount;
                if (nameCount > 1)
                {
                    name += (nameCount - 1);
                }
                _actionSetCall[action] =
                    codeBlock = new IdentifierCodeBlock(name);
            }
            ident = codeBlock;
            // properties starts from ExtensionProperties and carries this set's identifier as
            // ProcedureName, which the templated blocks and the call syntax below read.
            PropertyManager properties = ExtensionProperties.Clone();
            properties[Linguistic.ProcedureName] = ident;

            if (isProcedureRoot)
            {
                // The procedure root fills its own templates, adds its pre-content, its children
                // and its post-content, and returns; no comment or call is added for it.
                PopulateTemplatedBlocksFrom(root, properties);
                // Pre- and post-render content is appended only when the graph records at least
                // one outgoing vertex for it.
                if (action.PreRenderContent != null && ExportGraph.OutVertices(action.PreRenderContent).Any())
                {
                    root.Append(action.PreRenderContent, ExportGraph);
                }
                root.Append(RenderChildEdges(action,
                    procedure, cancel, progress, depth), ExportGraph);
                if (action.PostRenderContent != null && ExportGraph.OutVertices(action.PostRenderContent).Any())
                {
                    root.Append(action.PostRenderContent, ExportGraph);
                }
                return root;
            }

            string alias = ((Identified)action).Identity?.Alias;
            // Non-root sets get their alias as a comment line at the set's depth, placed before
            // the override, the inline body or the call.
            if (Settings.CommentCode && !string.IsNullOrEmpty(alias))
            {
                CodeBlock comment = CodeBlock.FromString(((Identified)action).Identity.Alias, false);
                comment.Comment = true;
                comment.NewLine = true;
                comment.Depth = depth;
                root.Append(comment, ExportGraph);
            }

            // When an additional procedure lists this alias as overridable, the first such
            // procedure is rendered in place of the set's body and call. The identifier was still
            // registered above.
            if (!string.IsNullOrEmpty(alias) &&
                ExportGraph.AdditionalProcedures.Any(p => p.OverridableProcedures.Contains(alias)))
            {
                CodeBlock overridden = ExportGraph.AdditionalProcedures
                    .FirstOrDefault(p => p.OverridableProcedures.Contains(alias))
                    .AssignToVariables(action, procedure)
                    .RenderToCodeBlock(ExportGraph, DeclarationMode, null, string.Empty);
                overridden.NewLine = true;
                root.Append(overridden, ExportGraph);
                return root;
            }

            // Without both a procedure template and a procedure block, the set cannot become a
            // separate procedure, so its children are rendered inline on a new line.
            if (ExportGraph.ProcedureTemplate == null || ExportGraph.ProcedureBlock == null)
            {
                root.NewLine = true;
                root.Append(RenderChildEdges(action,
                    procedure, cancel, progress, depth), ExportGraph);
                return root;
            }

            // The sub-procedure body is built only on the first visit; later visits of the same
            // set skip straight to emitting a call.
            if (!exported)
            {
                LanguageExportGraph newGraph = ExportGraph.ProcedureTemplate;
                CodeBlock newBlock = ExportGraph.ProcedureBlock;
                // Split sets prefer the long template and the long block, and each one falls back
                // to its normal counterpart on its own when it is null.
                if (shouldSplit)
                {
                    newGraph = ExportGraph.LongProcedureTemplate;
                    if (newGraph == null)
                    {
                        newGraph = ExportGraph.ProcedureTemplate;
                    }
                    newBlock = ExportGraph.LongProcedureBlock;
                    if (newBlock == null)
                    {
                        newBlock = ExportGraph.ProcedureBlock;
                    }
                }
                // The template graph is cloned for this language and attached as a sub-graph
                // hosted by newBlock.
                newGraph = newGraph.Clone(Language);
                ExportGraph.AddSubGraph(newGraph, newBlock);
                newGraph.Root.NewLine = true;
                // A sub-graph with its own declaration block keeps its own variables. The nested
                // cache is entered before the body renders and left only after declaration and
                // initialization, so variables created by the body land in that cache and its
                // blocks rather than in the parent's.
                bool cached = newGraph.DeclarationBlock != null;
                if (cached)
                {
                    ExportGraph.VariableCache.EnterNestedCache(newGraph.VariableCache);
                }
                // The set itself is rendered again into the sub-graph's execution block, at depth
                // zero instead of the caller's depth.
                newGraph.ExecutionBlock.Append(RenderVertex(
                    action, procedure, cancel, progress, false, 0U, true),
                    ExportGraph);
                // Templated blocks in the new sub-graph are filled with this set's properties, so
                // its ProcedureName resolves to the set's identifier.
                PopulateTemplatedBlocksFrom(newGraph.Root, properties);
                if (cached)
                {
                    DeclareAllVariables(newGraph.DeclarationBlock, newGraph.SubDeclarationBlocks, cancel, progress, false);
                    InitializeAllVariables(newGraph.InitializationBlock, cancel, progress, false);
                    ExportGraph.VariableCache.ExitNestedCache();
                }
            }

            // Split sets use the long call syntax when the language defines one, otherwise the
            // normal call syntax.
            Syntax syntax = Language.Settings.ProcedureCallSyntax;
            if (shouldSplit)
            {
                syntax = Language.Settings.LongProcedureCallSyntax;
                if (syntax == null)
                {
                    syntax = Language.Settings.ProcedureCallSyntax;
                }
            }
            // A null or invalid call syntax leaves only the comment in root, and the body exists
            // solely in the sub-graph.
            if (syntax != null && syntax.IsValid)
            {
                MetaTemplate template = syntax.Template.Clone();
                // The call template is filled from properties, so the ProcedureName it refers to
                // is the identifier chosen above.
                template.AssignToVariables(properties);
                CodeBlock call = template.RenderToCodeBlock(ExportGraph, DeclarationMode.Inline, null, string.Empty);
                call.NewLine = true;
                root.Append(call, ExportGraph);
            }
            return root;
        }

        /// <summary>
        /// Populates templated blocks from the root.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="procedureProperties"></param>
        private void PopulateTemplatedBlocks(CodeBlock root = null, PropertyManager procedureProperties = null)
        {
            // Omitted properties default to the visitor's ExtensionProperties.
            if (procedureProperties == null)
            {
                procedureProperties = ExtensionProperties;
            }
            if (root == null)
            {
                // The matching vertices are collected into a list before any of them is changed by
                // AssignTemplateProperties.
                foreach (CodeBlock block in ExportGraph.Vertices.Where(
                    v => v.IsTemplated && (v.IsRenderable && v.Syntax.IsValid)).ToList())
                {
                    AssignTemplateProperties(block, procedureProperties);
                }
            }
            else
            {
                // The graph's own root is handled as a full scan of every vertex instead of a walk
                // of its out edges.
                if (root.Equals(ExportGraph.Root))
                {
                    PopulateTemplatedBlocks(null, procedureProperties);
                }
                else
                {
                    PopulateTemplatedBlocksFrom(root, procedureProperties);
                }
            }
        }

        /// <summary>
        /// Populates the templates from root, recursively.
        /// </summary>
        /// <param name="root"></param>
        /// <param name="procedureProperties"></param>
        private void PopulateTemplatedBlocksFrom(CodeBlock root, PropertyManager procedureProperties)
        {
            // A templated block is filled before its children are visited.
            if (root.IsTemplated)
            {
                AssignTemplateProperties(root, procedureProperties);
            }
            // Recursion descends through plain blocks and blocks with valid syntax, so only
            // subtrees under invalid blocks keep their placeholders.
            if (root.Syntax?.IsValid != false &&
                ExportGraph.TryGetOutEdges(root, out IEnumerable<LanguageExportGraphConnection> outEdges))
            {
                foreach (var edge in outEdges)
                {
                    PopulateTemplatedBlocksFrom(edge.Target, procedureProperties);
                }
            }
        }

        /// <summary>
        /// Assigns generated properties to a templated block.
        /// </summary>
        /// <param name="templatedBlock"></param>
        /// <param name="properties"></param>
        private void AssignTemplateProperties(CodeBlock templatedBlock, PropertyManager properties)
        {
            // GetTemplatedText reports through changed whether any text was produced from the
            // properties.
            string text = templatedBlock.GetTemplatedText(properties, out bool changed);
            if (changed)
            {
                // A filled block keeps the produced text and stops being templated, so later
                // population passes skip it.
                templatedBlock.Value = text;
                templatedBlock.IsTemplated = false;
            }
            else
            {
                // A block whose text did not change is marked not renderable, which also drops it
                // from the full scan in PopulateTemplatedBlocks.
                templatedBlock.IsRenderable = false;
            }
        }

        /// <summary>
        /// Writes the export graph.
        /// </summary>
        /// <param name="cancel"></param>
        /// <param name="progress"></param>
        /// <param name="result"></param>
        /// <param name="path"></param>
        public override void Write(CancellationToken cancel, BackgroundProgress progress, ProcedureExportResult result,
            string path = "")
        {
            // Only direct children of the graph root are written, all directories first and then
            // all files, each under the same base path; cancellation is checked before each write.
            foreach (DirectoryCodeBlock dir in ExportGraph.OutVertices(ExportGraph.Root).OfType<DirectoryCodeBlock>())
            {
                cancel.ThrowIfCancellationRequested();
                dir.Write(path, ExportGraph, result);
            }
            foreach (FileCodeBlock file in ExportGraph.OutVertices(ExportGraph.Root).OfType<FileCodeBlock>())
            {
                cancel.ThrowIfCancellationRequested();
                file.Write(path, ExportGraph, result);
            }
        }

        /// <summary>
        /// Determines the best fit semantics for the input.
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="usedTerminalVertices"></param>
        /// <param name="singleResult"></param>
        /// <returns></returns>
        private IEnumerable<LanguageGraphVertex> BestFit(LanguageGraph graph, List<LanguageGraphVertex> usedTerminalVertices,
            bool singleResult = false)
        {
            // Keeps terminals that have in edges and whose constraint-vertex in edges were all
            // activated, so a terminal reached while one of its constraints failed is dropped. For
            // example, a terminal fed by two constraint vertices with only one edge InUse is
            // removed.
            usedTerminalVertices = usedTerminalVertices.Where(
                v => graph.TryGetInEdges(v, out IEnumerable<LanguageGraphEdge> inEdges) &&
                     !inEdges.Any(e => !e.InUse && e.Source.VariableState == RENDALOR_VariableState.Constraint)).ToList();

            // Every eligible combination of the remaining terminals is scored by SumEdges and
            // sorted from highest to lowest score; each key is its own new list.
            var eligibleCombinations = Helpers.GetEligibibleTerminalCombinations(
                usedTerminalVertices, graph).ToDictionary(combination => combination.ToList(),
                    combination => graph.SumEdges(combination))
                .OrderByDescending(p => p.Value).ToList();

            // A single eligible combination is returned no matter what singleResult says.
            if (eligibleCombinations.Count == 1)
            {
                return eligibleCombinations[0].Key;
            }
            // With singleResult, anything other than exactly one combination, including none,
            // gives null.
            if (singleResult) return null;
            if (usedTerminalVertices.Count == 0) return null;
            // A lone terminal is returned by itself even when no combination was eligible.
            if (usedTerminalVertices.Count == 1) { return new List<LanguageGraphVertex>(1) { usedTerminalVertices[0] }; }
            // Reached only with zero combinations here, since a count of one returned above. The
            // terminal with the highest SumEdges is then chosen alone.
            if (eligibleCombinations.Count < 2)
            {
                return new List<LanguageGraphVertex>(1)
                {
                    usedTerminalVertices.OrderByDescending(a => graph.SumEdges(a)).ToList()[0]
                };
            }
            // A clear top score wins; on a tie, the tied combination with the fewest vertices is
            // taken. For scores {t1,t2}=5, {t3}=5 and {t1}=3, the tie at 5 picks {t3}.
            if (eligibleCombinations[0].Value != eligibleCombinations[1].Value)
            {
                return eligibleCombinations[0].Key;
            }
            uint baseValue = eligibleCombinations[0].Value;
            var filteredCombos = eligibleCombinations.Where(p => p.Value == baseValue)
                .OrderBy(p => p.Key.ToList().Count).ToList();
            return filteredCombos[0].Key;
        }

        /// <summary>
        /// Activates edges.
        /// </summary>
        /// <param name="graph"></param>
        /// <param name="root"></param>
        /// <param name="value"></param>
        /// <param name="usedTerminalVertices"></param>
        /// <returns></returns>
        private static bool ActivateEdges(LanguageGraph graph, LanguageGraphVertex root, object value,
            ref List<LanguageGraphVertex> usedTerminalVertices)
        {
            // The result reflects only whether this root had out edges; the return values of the
            // recursive calls are ignored.
            bool result = true;
            if (graph.TryGetOutEdges(root, out IEnumerable<LanguageGraphEdge> connectionsToIn))
            {
                foreach (LanguageGraphEdge edge in connectionsToIn)
                {
                    // Edges already InUse are skipped, so a vertex reached by several paths is
                    // walked only once until ResetGraph clears the flags.
                    if (!edge.InUse)
                    {
                        edge.InUse = true;
                        object edgeValue = value;
                        if (value is not null)
                        {
                            // A vertex with a PropertyKey reads that property from the incoming
                            // value, so each level of recursion looks one step deeper into the
                            // action or edge.
                            if (edge.Target.PropertyKey is not null)
                            {
                                edgeValue = edge.Target.PropertyKey.GetValue(value);
                                if (edgeValue != null && edgeValue.GetType().GetTypeInfo().IsEnum)
                                {
                                    // Enum values are turned into a boxed long before the Equals
                                    // test below.
                                    edgeValue = Convert.ToInt64(edgeValue);
                                }
                            }
                        }
                        // A null property value counts as a match, so activation continues past
                        // properties that are unset. Only constraint vertices compare values;
                        // variables and termini take any value.
                        if (edgeValue == null || edge.Target.VariableState != RENDALOR_VariableState.Constraint || edgeValue.Equals(edge.Target.Value))
                        {
                            // Matched termini are collected once each; matched constraint vertices
                            // stop here, while variable vertices recurse with the value read at
                            // this step.
                            if (edge.Target.Terminus)
                            {
                                if (!usedTerminalVertices.Contains(edge.Target))
                                {
                                    usedTerminalVertices.Add(edge.Target);
                                }
                            }
                            else if(edge.Target.VariableState is not RENDALOR_VariableState.Constraint)
                            {
                                ActivateEdges(graph, edge.Target, edgeValue, ref usedTerminalVertices);
                            }
                        }
                    }
                }
            }
            else
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Resets the graph to an uninitialized state.
        /// </summary>
        /// <param name="graph"></param>
        private static void ResetGraph(LanguageGraph graph)
        {
            // Clears the InUse flag on every edge, undoing all marks left by ActivateEdges on this
            // graph.
            foreach (LanguageGraphEdge edge in graph.Edges)
            {
                edge.InUse = false;
            }
        }

        /// <summary>
        /// The hook for handling rendered outputs of child edges.
        /// </summary>
        /// <param name="renderedEdges"></param>
        /// <returns></returns>
        protected override CodeBlock HandleRenderedChildEdges(IEnumerable<CodeBlock> renderedEdges)
        {
            // Children are appended in the given order with no separators added, so their layout
            // comes from their own NewLine and Depth settings.
            CodeBlock root = new CodeBlock(false);
            foreach (CodeBlock child in renderedEdges)
            {
                root.Append(child, ExportGraph);
            }
            return root;
        }

        /// <summary>
        /// Renders an edge's children.
        /// </summary>
        /// <param name="edge"></param>
        /// <param name="procedure"></param>
        /// <param name="cancel"></param>
        /// <param name="progress"></param>
        /// <param name="depth"></param>
        /// <returns></returns>
        protected internal override CodeBlock RenderEdge(ProcedureEdge edge,
            global::RENDALOR.Procedures.Procedure procedure, CancellationToken cancel, BackgroundProgress progress,
            uint depth = 0U)
        {
            // The procedure reports which flow-control template the edge needs, as combinable
            // flags.
            RENDALOR_FlowControlTemplateStyle templateStyle = procedure.EdgeRequiresTemplate(edge);
            bool startsLinked = templateStyle.HasFlag(RENDALOR_FlowControlTemplateStyle.LinkedAtStart);
            bool endsLinked = templateStyle.HasFlag(RENDALOR_FlowControlTemplateStyle.LinkedAtEnd);
            bool conditional = templateStyle.HasFlag(RENDALOR_FlowControlTemplateStyle.Conditional);
            CodeBlock block = null;

            // An edge with none of the three flags renders its target directly at the same depth,
            // without a template.
            if (conditional || startsLinked || endsLinked)
            {
                LanguageGraph graph = Language.FlowControlGraph;
                // Single throws unless the flow-control graph has exactly one root.
                LanguageGraphVertex functionRoot = graph.Roots.Single();
                List<LanguageGraphVertex> usedTerminalVertices = new List<LanguageGraphVertex>();
                if (ActivateEdges(graph, functionRoot, edge, ref usedTerminalVertices))
                {
                    // singleResult makes BestFit accept only an unambiguous template; none, or a
                    // combination of several vertices, renders the empty block.
                    List<LanguageGraphVertex> bestFits = BestFit(graph, usedTerminalVertices, true)?.ToList();
                    LanguageGraphVertex bestFit = bestFits?.Count == 1 ? bestFits[0] : null;
                    if (bestFit == null)
                    {
                        // The graph is reset before this early exit, so its InUse marks do not
                        // carry into the next edge.
                        ResetGraph(graph);
                        return new CodeBlock(false);
                    }
                    MetaTemplate templateArg = bestFit.Function?.Syntax?.Template?.Clone();
                    if (templateArg == null)
                    {
                        return new CodeBlock(false);
                    }
                    foreach (SyntaxMap map in
                        bestFit.Function.SyntaxMaps)
                    {
                        // Syntax maps read their values from the edge, not from an action.
                        map.VariableDefinition.AssignToTemplate(edge, templateArg);
                    }
                    // The link flags from the template style are handed to the template before it
                    // is rendered.
                    templateArg.SetLinkStart(startsLinked);
                    templateArg.SetLinkEnd(endsLinked);
                    block = templateArg.RenderToCodeBlock(ExportGraph, DeclarationMode);
                    block.SetDepth(depth);
                    // The template's child named Linguistic.CodeBlock is the body slot; the edge's
                    // target is rendered into it one level deeper.
                    CodeBlock ifBlock = block.GetChildCalled(Linguistic.CodeBlock, ExportGraph);
                    if (ifBlock != null)
                    {
                        ifBlock.Append(
                            RenderVertex(edge.Target, procedure, cancel, progress, true, depth + 1), ExportGraph);
                        // Finds the connection that places the body slot under its parent and uses
                        // its Ordinal to index the parent's ordered out edges. For example, at
                        // ordinal 2, the sibling at index 1 starts a new line and the one at index
                        // 3 returns to the outer depth.
                        if (ExportGraph.TryGetInEdges(ifBlock, out IEnumerable<LanguageExportGraphConnection> vertexEdges) &&
                            vertexEdges.Any())
                        {
                            LanguageExportGraphConnection conn = vertexEdges.First();
                            List<LanguageExportGraphConnection> siblings =
                                ExportGraph.OrderedOutEdges(conn.Source).ToList();
                            if (conn.Ordinal > 0 && siblings.Count > conn.Ordinal - 1)
                            {
                                siblings[conn.Ordinal - 1].Target.NewLine = true;
                            }
                            if (siblings.Count > conn.Ordinal + 1)
                            {
                                siblings[conn.Ordinal + 1].Target.Depth = depth;
                            }
                        }
                    }
                }
                // block stays null when the root had no out edges.
                ResetGraph(graph);
                return block;
            }
            return RenderVertex(edge.Target, procedure, cancel, progress, true, depth);
        }

        /// <summary>
        /// Declares all variables with in-line declarations.
        /// </summary>
        /// <param name="cancel"></param>
        /// <param name="progress"></param>
        /// <param name="reportProgress"></param>
        protected internal override void DeclareAllVariables(CancellationToken cancel, BackgroundProgress progress,
            bool reportProgress)
        {
            DeclareAllVariables(ExportGraph.DeclarationBlock, ExportGraph.SubDeclarationBlocks, cancel, progress, reportProgress);
        }

        /// <summary>
        /// Declares all variables into declaration blocks.
        /// </summary>
        /// <param name="defaultDeclarationBlock"></param>
        /// <param name="typeDeclarationBlocks"></param>
        /// <param name="cancel"></param>
        /// <param name="progress"></param>
        /// <param name="reportProgress"></param>
        private void DeclareAllVariables(CodeBlock defaultDeclarationBlock, Dictionary<string, CodeBlock> typeDeclarationBlocks,
            CancellationToken cancel, BackgroundProgress progress, bool reportProgress)
        {
            // Progress is reported only when it was requested and a progress object is present.
            reportProgress = reportProgress && progress != null;
            // Without a default block or a type-block map nothing is declared, as with a sub-graph
            // that has no declaration blocks.
            if (defaultDeclarationBlock == null || typeDeclarationBlocks == null)
            {
                return;
            }
            // The progress share for each group, computed from the number of data types in the
            // variable cache.
            double variableProgressValue = ProcedureExportProgressSettings.GetVariableDeclarationProgress(Procedure,
                ExportGraph.VariableCache.Variables.Count);
            // Groups are sorted by the position of their data type in Language.DataTypes, from
            // last to first; types missing from that list get -1 and come last.
            List<KeyValuePair<LanguageDataType, List<RENDALOR_LinguisticVariable>>> declarationGroups =
                ExportGraph.VariableCache.Variables.OrderByDescending(
                    p => Language.DataTypes.IndexOf(p.Key)).ToList();
            if (reportProgress)
            {
                progress.ReportProgress(ProcedureExportProgressSettings.GetVariableDeclarationProgress(Procedure, 1));
            }
            for (int i = 0; i < declarationGroups.Count; i++)
            {
                cancel.ThrowIfCancellationRequested();
                List<RENDALOR_LinguisticVariable> currentGroup = declarationGroups[i].Value;
                foreach (RENDALOR_LinguisticVariable v in currentGroup)
                {
                    // Names are ensured for every variable in the group, including ones that will
                    // not be declared.
                    v.EnsureName(ExportGraph.VariableCache);
                }
                currentGroup = currentGroup.Where(v => v.RequiresDeclaration).ToList();
                int currentGroupCount = currentGroup.Count;
                if (currentGroup.Count >= 1)
                {
                    string nativeType = declarationGroups[i].Key.NativeType;
                    // Type blocks are looked up by native type name; a new one starts with a
                    // comment line naming that type.
                    bool newTypeBlock = !typeDeclarationBlocks.TryGetValue(nativeType, out CodeBlock typeBlock);
                    if (newTypeBlock)
                    {
                        typeBlock = new CodeBlock(true);
                        ExportGraph.AddVertex(typeBlock);
                        typeBlock.Append(new CodeBlock(false)
                        {
                            Value = nativeType,
                            Comment = true,
                            NewLine = true,
                        }, ExportGraph);
                    }
                    // Joint declaration applies when the type does not combine declaration with
                    // initialization and the Identifier argument of its declaration template is
                    // marked as an array; any missing link in that chain yields false.
                    bool declareTogether = !declarationGroups[i].Key.CombinedDeclarationInitialization &&
                        (declarationGroups[i].Key.DeclarationTemplate?.Template?.GetArguments(Linguistic.Identifier)?.OfType<RENDALOR_MetaCompleteArgument>().FirstOrDefault()?.IsArray).GetValueOrDefault();
                    while (true)
                    {
                        if (declareTogether)
                        {
                            // The combined declaration starts from a cleared clone of the group's
                            // first variable, with all the group's names as its Identifier value.
                            RENDALOR_LinguisticVariable template = currentGroup[0].Clone(ExportGraph);
                            template.ClearValues();
                            foreach (RENDALOR_LinguisticVariable v in currentGroup)
                            {
                                v.EnsureName(ExportGraph.VariableCache);
                            }
                            template.Variables[Linguistic.Identifier] =
                                currentGroup.Select(v => (object)v.Name).ToList();
                            CodeBlock combined = template.Declare(ExportGraph, false);
                            if (combined != null)
                            {
                                typeBlock.AppendLine(combined, ExportGraph);
                            }
                        }
                        // Each variable's share of the group's progress; currentGroup is never
                        // empty here, because both the check above and the working-set test below
                        // exclude zero.
                        double variableProgress = variableProgressValue / currentGroup.Count;
                        for (int j = 0; j < currentGroup.Count; j++)
                        {
                            RENDALOR_LinguisticVariable v = currentGroup[j];
                            cancel.ThrowIfCancellationRequested();
                            CodeBlock declared = v.Declare(ExportGraph, true);
                            if (declared != null)
                            {
                                typeBlock.AppendLine(declared, ExportGraph);
                            }
                            if (reportProgress)
                            {
                                progress.ReportProgress(variableProgress);
                            }
                        }

                        // Declaring can change the group. currentGroupCount starts as the filtered
                        // count, so with 4 variables of which 3 need declaring, 3 is not 4 and a
                        // second pass runs over those still requiring declaration; the loop ends
                        // when the total stops changing or nothing is left.
                        if (declarationGroups[i].Value.Count == currentGroupCount)
                        {
                            break;
                        }
                        currentGroupCount = declarationGroups[i].Value.Count;
                        List<RENDALOR_LinguisticVariable> workingSet = declarationGroups[i].Value.Where(v => v.RequiresDeclaration).ToList();
                        if (workingSet.Count == 0)
                        {
                            break;
                        }
                        currentGroup = workingSet;
                    }
                    if (newTypeBlock)
                    {
                        defaultDeclarationBlock.Append(typeBlock, ExportGraph);
                        // The first group processed gets the largest ordinal: with 3 groups, i =
                        // 0, 1, 2 get ordinals 3, 2, 1, which reverses the descending DataTypes
                        // order used above.
                        ExportGraph.OutEdges(defaultDeclarationBlock).First(e => Equals(e?.Target, typeBlock)).Ordinal = declarationGroups.Count - i;
                    }
                }
                if (reportProgress)
                {
                    // A group's full share is reported even when it had nothing to declare.
                    progress.ReportProgress(variableProgressValue);
                }
            }
        }

        /// <summary>
        /// Initializes all variables with in-line declarations.
        /// </summary>
        /// <param name="cancel"></param>
        /// <param name="progress"></param>
        /// <param name="reportProgress"></param>
        protected internal override void InitializeAllVariables(CancellationToken cancel, BackgroundProgress progress,
            bool reportProgress)
        {
            InitializeAllVariables(ExportGraph.InitializationBlock, cancel, progress, reportProgress);
        }

        /// <summary>
        /// Initializes all variables into a code block.
        /// </summary>
        /// <param name="block"></param>
        /// <param name="cancel"></param>
        /// <param name="progress"></param>
        /// <param name="reportProgress"></param>
        private void InitializeAllVariables(CodeBlock block, CancellationToken cancel, BackgroundProgress progress,
            bool reportProgress)
        {
            // As with declarations, progress needs both the request and a progress object, and a
            // missing block means nothing is initialized.
            reportProgress = reportProgress && progress != null;
            if (block == null)
            {
                return;
            }
            if (reportProgress)
            {
                progress.ReportProgress(ProcedureExportProgressSettings.GetVariableInitializationProgress(Procedure, 1));
            }
            double variableProgressValue = ProcedureExportProgressSettings.GetVariableInitializationProgress(Procedure,
                ExportGraph.VariableCache.Variables.Count);
            foreach (KeyValuePair<LanguageDataType, List<RENDALOR_LinguisticVariable>> p in ExportGraph.VariableCache.Variables)
            {
                cancel.ThrowIfCancellationRequested();
                // Types that combine declaration with initialization are skipped, since their
                // values are not initialized in a separate block.
                if (p.Key.CombinedDeclarationInitialization)
                {
                    continue;
                }
                // Groups where no variable requires declaration produce no initialization block.
                if (p.Value.Where(v => v.RequiresDeclaration).ToList().Count < 1)
                {
                    continue;
                }
                // Each qualifying type gets a fresh block headed by its native type name as a
                // comment; blocks are not reused across calls.
                CodeBlock typeBlock = new CodeBlock(true);
                typeBlock.Append(new CodeBlock(true) { Value = p.Key.NativeType, Comment = true }, ExportGraph);
                ExportGraph.AddVertex(typeBlock);
                // Every variable in the group is initialized, not only those that require
                // declaration; a null result adds nothing.
                foreach (RENDALOR_LinguisticVariable v in p.Value)
                {
                    cancel.ThrowIfCancellationRequested();
                    CodeBlock init = v.Initialize(ExportGraph);
                    if (init != null)
                    {
                        typeBlock.AppendLine(init, ExportGraph);
                    }
                }
                // Type blocks follow the cache's own enumeration order, not the DataTypes order
                // used for declarations.
                block.Append(typeBlock, ExportGraph);

                if (reportProgress)
                {
                    progress.ReportProgress(variableProgressValue);
                }
            }
        }
    }
}
