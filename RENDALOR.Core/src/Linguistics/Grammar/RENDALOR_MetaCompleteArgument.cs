/*
 * Holds one argument of a grammar template and renders it into a CodeBlock from literal text,
 * collected data objects or a default value, optionally wrapped in pre- and post-syntax.
 * RenderToCodeBlock chooses between a single render and an array render, and both go through
 * RenderDataToCodeBlock, which first runs CheckStateChanged against the visitor's per-function
 * ArgumentStates so that state-change arguments emit nothing when their value repeats. ConvertData
 * turns the collected objects into code through Helpers.ConvertObjects and the language data type.
 * Data is filled through Add and AddObject before rendering, and a non-array render clears
 * ArgumentData once it has been converted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;

namespace RENDALOR.Linguistics.Grammar
{
    [DataContract]
    internal partial class RENDALOR_MetaCompleteArgument : RENDALOR_MetaSyntaxArgument, ICloneable<IHAL_MetaSyntaxArgument>, IEquatable<RENDALOR_MetaCompleteArgument>,
        IHAL_CompletableMetaSyntaxArgument, IHAL_StateChangeMetaSyntaxArgument
    {
        /// <summary>
        /// Backing field for ValidationName; when null or empty the getter falls back to Name.
        /// </summary>
        private string _validationName;

        // We implement one single state storage mechanism for all arguments and state changes. Dictionary first layer key is the SyntacticFunction context
        // and the second layer Key is the name of the argument and the Value is the last applied state of that argument
        public bool StateChanged { get; set; } = true;

        // Temporary storage for the argument data - will be converted into a CodeBlock upon output
        internal List<object> ArgumentData { get; } = new List<object>();

        internal RENDALOR_MetaCompleteArgument()
        {
        }

        /// <summary>
        /// Parsed as Text OR (any non-null data item) OR DefaultValue, so a list holding only nulls
        /// counts as incomplete unless text or a default exists.
        /// </summary>
        public override bool IsComplete => !String.IsNullOrEmpty(Text) || ArgumentData.Count > 0 &&
                                           ArgumentData.Any(v => v != null) || !String.IsNullOrEmpty(DefaultValue);

        [DataMember] internal RENDALOR_MetaSyntaxString PreSyntax { get; set; } // The pre-argument printed text

        [DataMember] internal RENDALOR_MetaSyntaxString PostSyntax { get; set; } // The post-argument printed text

        [DataMember] public string Name { get; set; } // The argument name, for reference

        [DataMember] public bool IsStateChange { get; set; } // Whether the argument can trigger a change 

        [DataMember] internal string VariableType { get; set; } // The argument data type string

        [DataMember] internal string DefaultValue { get; set; } // The default value, if any

        [DataMember] internal string MethodNamespace { get; set; } // The method's fully qualified type name, if populated by a method

        [DataMember] internal string MethodName { get; set; } // The method to populate the data source

        internal Boolean RequiresMethodInvoke => !String.IsNullOrEmpty(MethodName);

        internal Boolean RequiresStaticMethodInvoke => !String.IsNullOrEmpty(MethodNamespace);

        [DataMember] internal bool InlineOverride { get; set; } // Whether the argument value should be inlined or converted to a string

        [DataMember]
        public override string ValidationName
        {
            get
            {
                if (!String.IsNullOrEmpty(_validationName))
                {
                    return _validationName;
                }

                return Name;
            }
            set => _validationName = value;
        }

        [DataMember] internal string ArraySeparator { get; set; } // The string separator used to separate elements of an array

        [DataMember] internal int ArrayCount { get; set; } // The number of array entries to print

        /// <summary>
        /// A non-null separator, even an empty one, is enough to make this an array, as is a
        /// positive count.
        /// </summary>
        internal bool IsArray => ArraySeparator != null || ArrayCount > 0;

        public override CodeBlock RenderToCodeBlock(LanguageExportGraph graph,
            DeclarationMode declarationMode = DeclarationMode.Inline, SyntacticFunction hostFunction = null,
            string propertyChain = "")
        {
            // Inline override wins over whatever mode the caller requested, for both the array and
            // the single path.
            if (InlineOverride)
            {
                declarationMode = DeclarationMode.Inline;
            }

            // If we're an Array, we need to simulate multiple States that are contained in a single object
            if (IsArray)
            {
                // Works on a copy so padding and truncation to ArrayCount never change
                // ArgumentData itself.
                List<object> data = new List<object>(ArgumentData);
                if (ArrayCount > 0)
                {
                    // Pads with nulls, e.g. ArrayCount 3 with data [a] becomes [a, null, null];
                    // each null item still renders with its own index.
                    if (data.Count < ArrayCount)
                    {
                        for (int i = data.Count; i < ArrayCount; i++)
                        {
                            data.Add(null);
                        }
                    }

                    // Truncates extras, e.g. ArrayCount 3 with [a, b, c, d] keeps [a, b, c].
                    if (data.Count > ArrayCount)
                    {
                        data = data.GetRange(0, ArrayCount);
                    }
                }

                // A single element is returned directly with index 0, so no wrapper block and no
                // separator are produced.
                if (data.Count == 1)
                {
                    return RenderDataToCodeBlock(graph, new List<object> {data[0]},
                        declarationMode,
                        hostFunction, propertyChain,
                        0);
                }

                CodeBlock block = new CodeBlock(false);

                // The data is going to be a listing of data - so each piece is independent. Because of this, there won't be a way to set the "Changed"
                // flag in the higher level CheckStateChanged function (since that only applies to one cycle of the dictionary)
                // So we need to check that inline here.
                bool changed = false;
                // Tracks whether a piece has already been emitted so the separator goes only
                // between pieces, never before the first or after the last.
                bool appended = false;
                for (int j = 0; j < data.Count; j++)
                {
                    var code = RenderDataToCodeBlock(graph, new List<object> {data[j]}, declarationMode,
                        hostFunction, propertyChain, j);
                    // A null piece (unchanged state, or optional with no data) is skipped entirely
                    // and adds no separator.
                    if (code != null)
                    {
                        // StateChanged was just set by this item's own state check, keyed with its
                        // index, so OR-ing it gives true if any emitted item changed.
                        changed |= StateChanged;
                        if (appended)
                            block.Append(ArraySeparator ?? String.Empty, graph);
                        block.Append(code, graph);
                        appended = true;
                    }
                }

                // With no data and no ArrayCount the loop never runs, leaving StateChanged false
                // and returning an empty block.
                StateChanged = changed;
                return block;
            }

            // Passes ArgumentData itself, which RenderDataToCodeBlock clears after conversion, so
            // a second render sees no data.
            return RenderDataToCodeBlock(graph, ArgumentData, declarationMode, hostFunction, propertyChain);
        }

        public override string RenderToString(DeclarationMode declarationMode = DeclarationMode.Inline)
        {
            // Render code - so raw text only is not supported
            throw new NotImplementedException(
                "String-based variable arguments are not yet supported - pending support for data types and state storage.");
        }

        /// <summary>
        /// Index is -1 for non-array renders, which disables both index keying in the state check
        /// and placeholder substitution.
        /// </summary>
        private CodeBlock RenderDataToCodeBlock(LanguageExportGraph graph, List<object> data,
            DeclarationMode declarationMode = DeclarationMode.Inline,
            SyntacticFunction hostFunction = null, string propertyChain = "",
            int index = -1)
        {
             // Must run before anything is emitted, since it sets StateChanged that the next check
             // reads.
             CheckStateChanged(graph, hostFunction, data, propertyChain, index);
             if (IsStateChange && !StateChanged) 
                // If the state has not changed - return an empty block rather than rendering the argument content
                return null;

            // If the state has changed, declare
            List<CodeBlock> blocks = new List<CodeBlock>();
            bool hasData = false;

            // Pre-syntax is emitted only when it exists and is not marked optional.
            if (!(PreSyntax?.Optional ?? true))
            {
                var pre = PreSyntax.RenderToCodeBlock(graph, declarationMode);
                if (index > -1)
                    AssignIndex(pre, index);
                blocks.Add(pre);
            }

            // Literal text takes precedence, and any collected data is then neither converted nor
            // cleared.
            if (!String.IsNullOrEmpty(Text))
            {
                blocks.Add(CodeBlock.FromString(Text));
                hasData = true;
            }
            else if (IsValid)
            {
                // Null when no language is set or the type string is unknown; ConvertData then
                // falls back to plain ToString for simple values.
                LanguageDataType dataType = Language?.GetDataType(VariableType);

                if (data.Count > 0)
                {
                    var block = ConvertData(data, dataType, graph, declarationMode, hostFunction, propertyChain);
                    // A null conversion result still counts as data here, so the optional and
                    // default branches below are skipped.
                    if (index > -1 && block != null)
                        AssignIndex(block, index);
                    data.Clear();
                    blocks.Add(block);
                    hasData = true;
                }
            }

            if (!hasData)
            {
                // An optional argument without data renders as nothing at all, even if a
                // non-optional pre-syntax was already prepared.
                if (Optional)
                {
                    return null;
                }

                if (!String.IsNullOrEmpty(DefaultValue))
                {
                    blocks.Add(CodeBlock.FromString(DefaultValue));
                }
            }

            if (!(PostSyntax?.Optional ?? true))
            {
                var post = PostSyntax.RenderToCodeBlock(graph, declarationMode);
                if (index > -1)
                    AssignIndex(post, index);
                blocks.Add(post);
            }

            // Reached only when there is no text, data, default or required pre/post syntax, so a
            // visible placeholder marks the gap.
            if (blocks.Count == 0)
            {
                return CodeBlock.FromString(RENDALOR.Resources.Linguistic.MissingArgument);
            }

            // Combines the pieces in order pre, value, post under the argument's Name.
            return CodeBlock.FromCollection(blocks, graph, Name);
        }

        private CodeBlock ConvertData(List<object> dataList, LanguageDataType dataType, LanguageExportGraph graph,
            DeclarationMode declarationMode, SyntacticFunction hostFunction, string propertyChain)
        {
            // Lets the configured method (if any) turn the raw list into a value and report
            // whether it is one value or a collection.
            object value = Helpers.ConvertObjects(MethodName, MethodNamespace, dataList, out bool isSingleValue);
            // When the converter reports a collection but only one item was supplied, the raw
            // single item replaces the converted value and is rendered as a scalar.
            if (!isSingleValue && dataList.Count == 1 && value != null)
            {
                isSingleValue = true;
                value = dataList[0];
            }

            // A value that is already a CodeBlock is returned untouched, bypassing data-type
            // formatting.
            CodeBlock block = value as CodeBlock;
            if (block != null)
            {
                return block;
            }

            if (value == null)
            {
                if (!String.IsNullOrEmpty(DefaultValue))
                {
                    return CodeBlock.FromString(DefaultValue);
                }

                return null;
            }

            // Without a data type only strings, enums and primitives can be written, via ToString;
            // any other object yields null.
            if (dataType == null)
            {
                if (value is string ||
                    value is Enum ||
                    value.GetType().IsPrimitive)
                {
                    return CodeBlock.FromString(value.ToString());
                }

                return null;
            }

            if (isSingleValue)
            {
                // The property path grows with each nesting level, e.g. chain "p" and Name "x"
                // give "p.x"; an empty chain gives just "x".
                return CodeBlock.FromObject(value, dataType, graph, declarationMode, hostFunction,
                    String.IsNullOrEmpty(propertyChain) ? Name : propertyChain + "." + Name);
            }

            return CodeBlock.FromObject(dataList, dataType, graph, declarationMode, hostFunction,
                String.IsNullOrEmpty(propertyChain) ? Name : propertyChain + "." + Name);
        }

        /// <summary>
        /// Does nothing unless this is a state-change argument with a host function, so
        /// StateChanged keeps its previous value otherwise.
        /// </summary>
        internal void CheckStateChanged(LanguageExportGraph graph, SyntacticFunction hostFunction, List<object> data,
            string propertyChain = "", int index = -1)
        {
            if (IsStateChange && hostFunction != null)
            {
                // process state change. If there's a result, mark block as complete
                Dictionary<string, List<object>> argumentDictionary;
                // Creates the per-function dictionary on first use, so each host function keeps
                // its own argument history.
                if (!graph.Visitor.ArgumentStates.TryGetValue(hostFunction, out argumentDictionary))
                {
                    graph.Visitor.ArgumentStates[hostFunction] =
                        argumentDictionary = new Dictionary<string, List<object>>();
                }

                string check;
                string checkName = Name;
                // Array elements get separate keys, e.g. Name "x" at index 2 under chain "p"
                // becomes "p.x2".
                if (index > -1)
                {
                    checkName += index.ToString();
                }

                if (String.IsNullOrEmpty(propertyChain))
                {
                    check = checkName;
                }
                else
                {
                    check = propertyChain + "." + checkName;
                }


                List<object> exists;
                // A missing, null or empty history entry always counts as a change.
                if (!argumentDictionary.TryGetValue(check, out exists) || exists == null || exists.Count == 0)
                {
                    StateChanged = true;
                }
                else
                {
                    // Compares element by element against the new data, or against the text
                    // wrapped in a list when no data was passed, so an unchanged repeat yields
                    // false.
                    StateChanged = data != null && data.Count > 0
                        ? !exists.SequenceEqual(data)
                        : !exists.SequenceEqual(new List<object>{Text});
                }

                // Stores a copy of the data, or the text when data is null; an empty list is
                // stored as empty, so the next check again counts as changed.
                argumentDictionary[check] = new List<object>(data ?? new List<object>{
                    Text
                });
            }
        }

        /// <summary>
        /// Setting Text overrides any ArgumentData at render time.
        /// </summary>
        public void Add(string text)
        {
            Text = text;
        }

        /// <summary>
        /// The block is rendered to text right away against the given graph rather than kept as a
        /// block.
        /// </summary>
        public void Add(CodeBlock codeBlock, LanguageExportGraph exportGraph)
        {
            Text = codeBlock.RenderText(exportGraph);
        }

        internal void AddObject(object obj, int index = -1)
        {
            // For arrays, any non-string collection is flattened and appended item by item, and
            // the index argument is ignored.
            if (IsArray && obj is System.Collections.IEnumerable collection && !(obj is string))
            {
                foreach (object o in collection)
                {
                    ArgumentData.Add(o);
                }
                return;
            }

            if(index >= 0){

                // Grows the list with nulls up to the index, e.g. Count 1 and index 3 adds nulls
                // at 1 and 2 and then obj at 3.
                if (ArgumentData.Count <= index)
                {
                    for (int i = ArgumentData.Count; i >= 0 && i < index; i++)
                    {                                    
                        ArgumentData.Add(null);
                    }
                    ArgumentData.Add(obj);

                    return;
                }

                // An index already inside the list overwrites that slot.
                ArgumentData[index] = obj;
                return;
            }

            // A negative index (the default) simply appends.
            ArgumentData.Add(obj);
        }

        internal override RENDALOR_MetaSyntaxArgument Clone()
        {
            return new RENDALOR_MetaCompleteArgument(this);
        }

        /// <summary>
        /// Placeholder token built from the resource index name; AssignIndex swaps it for the
        /// zero-based index.
        /// </summary>
        private static readonly string _indexReplacement = "<" + Resources.Linguistic.IndexName + ">";
        /// <summary>
        /// Same token with a trailing 1, swapped for the one-based index, so index 0 writes 1.
        /// </summary>
        private static readonly string _indexBase1Replacement = "<" + Resources.Linguistic.IndexName + "1>";
        /// <summary>
        /// Rewrites the block's Value in place; blocks with an empty value are left alone.
        /// </summary>
        private static void AssignIndex(CodeBlock block, int index)
        {
            if (String.IsNullOrEmpty(block.Value))
                return;

            block.Value = block.Value.Replace(_indexReplacement, index.ToString());
            block.Value = block.Value.Replace(_indexBase1Replacement, (index + 1).ToString());
        }

        /// <summary>
        /// Multi-line debug summary in which a trailing ? marks optional pre or post syntax.
        /// </summary>
        public override string ToString()
        {
            return String.Format(
                "Var: {1}{0}Type: {2}{0}DefaultValue: {3}{0}Pre: {4}{0}Post: {5}{0}Optional: {6}",
                Environment.NewLine, Name, VariableType, DefaultValue,
                (PreSyntax != null ? PreSyntax.Text + (PreSyntax.Optional ? "?" : "") : ""),
                (PostSyntax != null ? PostSyntax.Text + (PostSyntax.Optional ? "?" : "") : ""), Optional);
        }

        #region Implementation of IEquatable<RENDALOR_MetaCompleteArgument>

        public override bool Equals(object other)
        {
            return Equals(other as RENDALOR_MetaCompleteArgument);
        }

        /// <summary>
        /// Compares only configuration fields; Text, ArgumentData, pre/post syntax, ValidationName,
        /// Optional and StateChanged do not take part.
        /// </summary>
        public bool Equals(RENDALOR_MetaCompleteArgument other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            return string.Equals(Name, other.Name) && IsStateChange == other.IsStateChange &&
                   string.Equals(VariableType, other.VariableType) &&
                   string.Equals(DefaultValue, other.DefaultValue) &&
                   string.Equals(MethodNamespace, other.MethodNamespace) &&
                   string.Equals(MethodName, other.MethodName) && InlineOverride == other.InlineOverride &&
                   string.Equals(ArraySeparator, other.ArraySeparator) && ArrayCount == other.ArrayCount;
        }

        /// <summary>
        /// Hashes exactly the fields Equals compares, combined with the usual multiply-by-397 and
        /// XOR in unchecked arithmetic so overflow wraps.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                int hashCode = (Name != null ? Name.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ IsStateChange.GetHashCode();
                hashCode = (hashCode * 397) ^ (VariableType != null ? VariableType.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (DefaultValue != null ? DefaultValue.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (MethodNamespace != null ? MethodNamespace.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (MethodName != null ? MethodName.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ InlineOverride.GetHashCode();
                hashCode = (hashCode * 397) ^ (ArraySeparator != null ? ArraySeparator.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ ArrayCount;
                return hashCode;
            }
        }

        /// <summary>
        /// Goes through static object.Equals, which handles null operands (two nulls are equal)
        /// before calling the typed Equals.
        /// </summary>
        public static bool operator ==(RENDALOR_MetaCompleteArgument left, RENDALOR_MetaCompleteArgument right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(RENDALOR_MetaCompleteArgument left, RENDALOR_MetaCompleteArgument right)
        {
            return !Equals(left, right);
        }

        #endregion
    }
}
