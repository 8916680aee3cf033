/*
 * Holds a sequence of meta-syntax arguments that the grammar visitor fills from a group clause and
 * that render one after another. Both render methods walk Values in order, skipping invalid
 * children and children that render to null. GetAtomicArguments flattens nested compound arguments
 * into a flat list of their leaves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using RENDALOR.Helpers;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;
using static RENDALOR.Linguistics.Export.CodeBlock;

namespace RENDALOR.Linguistics.Grammar
{
    [DataContract]
    internal partial class RENDALOR_MetaGroupArgument : RENDALOR_MetaSyntaxArgument, ICloneable<IHAL_MetaSyntaxArgument>, IHAL_MetaCompoundArgument, IHAL_StateChangeMetaSyntaxArgument
    {
        /// <summary>
        /// Children in source order, filled by the visitor as it pops each parsed child.
        /// </summary>
        [DataMember]
        public List<IHAL_MetaSyntaxArgument> Values { get; private set; } = new List<IHAL_MetaSyntaxArgument>();

        /// <summary>
        /// Initialised to true and has no setter.
        /// </summary>
        public bool StateChanged { get; } = true;

        internal RENDALOR_MetaGroupArgument() { }

        public bool IsStateChange { get; }

        /// <summary>
        /// An empty group is incomplete.
        /// </summary>
        public override bool IsComplete => Values.Count > 0;

        #region Overrides

        public override string ToString()
        {
            var str = new StringBuilder();
            str.AppendLine("GroupArg:");

            str.AppendLine($"Optional: {Optional}");
            foreach (var item in Values)
            {
                str.AppendLine(item.ToString());
            }
            return str.ToString();
        }

        internal override RENDALOR_MetaSyntaxArgument Clone()
        {
            return new RENDALOR_MetaGroupArgument(this);
        }

        public override CodeBlock RenderToCodeBlock(LanguageExportGraph graph, DeclarationMode declarationMode = DeclarationMode.Inline, SyntacticFunction hostFunction = null, string propertyChain = "")
        {
            var localDump = new List<CodeBlock>();
            foreach (var curArg in Values)
            {
                if (!curArg.IsValid) { continue; }
                var localArg = curArg.RenderToCodeBlock(graph, declarationMode, hostFunction, propertyChain);
                if (localArg == null) { continue; }
                localDump.Add(localArg);
            }
            // Returns null rather than an empty block when no child renders. Otherwise
            // FromCollection combines the blocks, with an empty string as its third argument.
            if (localDump.Count == 0) { return null; }
            return FromCollection(localDump, graph, "");
        }

        public override string RenderToString(DeclarationMode declarationMode = DeclarationMode.Inline)
        {
            var sb = new StringBuilder();
            foreach (var curArg in Values)
            {
                if (!curArg.IsValid) { continue; }
                var localArg = curArg.RenderToString(declarationMode);
                if (localArg == null) { continue; }
                sb.Append(localArg);
            }
            // Unlike RenderToCodeBlock, this yields an empty string rather than null when nothing
            // renders.
            return sb.ToString();
        }
        #endregion

        /// <summary>
        /// Recursive. For example, Values [A, group[B, C]] returns [A, B, C]. The capacity is only
        /// an initial size, since nested groups can add more.
        /// </summary>
        public List<IHAL_MetaSyntaxArgument> GetAtomicArguments()
        {
            var retVal = new List<IHAL_MetaSyntaxArgument>(Values.Count);
            foreach (var curArg in Values)
            {
                if (curArg is IHAL_MetaCompoundArgument compoundArg)
                {
                    retVal.AddRange(compoundArg.GetAtomicArguments());
                }
                else
                {
                    retVal.Add(curArg);
                }
            }
            return retVal;
        }
    }
}
