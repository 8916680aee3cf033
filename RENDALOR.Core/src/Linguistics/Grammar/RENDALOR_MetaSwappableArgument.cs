/*
 * Holds alternative arguments and renders the first one that is valid and produces output, falling
 * back to the missing-argument placeholder unless Optional. Both render methods walk Values in
 * order. They copy the state-change flags from any alternative that reports them, and they stop
 * with null when that alternative is a state change whose state did not change. GetAtomicArguments
 * flattens nested compound arguments into one list of leaves. IsValid and IsComplete hold when at
 * least one alternative is valid.
 */
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;
using RENDALOR.Resources;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

namespace RENDALOR.Linguistics.Grammar
{
    [DataContract]
    partial class RENDALOR_MetaSwappableArgument : RENDALOR_MetaSyntaxArgument, IHAL_MetaCompoundArgument, IHAL_StateChangeMetaSyntaxArgument
    {
        [DataMember]
        public List<IHAL_MetaSyntaxArgument> Values { get; private set; } = new List<IHAL_MetaSyntaxArgument>();

        /// <summary>
        /// Starts true and is overwritten by the last rendered alternative that implements the
        /// state-change interface; that value persists across later renders.
        /// </summary>
        public bool StateChanged { get; private set; } = true;

        internal RENDALOR_MetaSwappableArgument() : base() { }

        public bool IsStateChange { get; private set; } = false;

        public override bool IsValid
        {
            get
            {
                return Values.Any(o => o.IsValid);
            }
        }

        public override bool IsComplete
        {
            get
            {
                return IsValid;
            }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SwappableArg:");

            sb.AppendLine(string.Format("Optional: {0}", Optional));
            foreach (var item in Values)
            {
                sb.AppendLine(item.ToString());
            }

            return sb.ToString();
        }

        internal override RENDALOR_MetaSyntaxArgument Clone()
        {
            return new RENDALOR_MetaSwappableArgument(this);
        }

        public override CodeBlock RenderToCodeBlock(LanguageExportGraph graph, DeclarationMode declarationMode = DeclarationMode.Inline, SyntacticFunction hostFunction = null, string propertyChain = "")
        {
            IHAL_StateChangeMetaSyntaxArgument stateChangeArg;
            CodeBlock retVal = null;

            foreach (var item in Values)
            {
                if (!item.IsValid)
                {
                    continue;
                }

                // A valid alternative may still render null; the loop then moves on to the next
                // alternative, unless the state-change check below stops it first.
                retVal = item.RenderToCodeBlock(graph, declarationMode, hostFunction, propertyChain);
                stateChangeArg = item as IHAL_StateChangeMetaSyntaxArgument;

                if (stateChangeArg != null)
                {
                    IsStateChange = stateChangeArg.IsStateChange;
                    StateChanged = stateChangeArg.StateChanged;

                    // A state-change alternative with no change suppresses the whole argument,
                    // returning null even when not optional, without trying later alternatives.
                    if (IsStateChange && !StateChanged)
                    {
                        return null;
                    }
                }

                if (retVal != null)
                {
                    return retVal;
                }
            }

            // Reached when no alternative was valid or every valid one rendered null; e.g. two
            // invalid items with Optional false yield the placeholder.
            if (!Optional)
            {
                return CodeBlock.FromString(Linguistic.MissingArgument);
            }

            return null;
        }

        public override string RenderToString(DeclarationMode declarationMode = DeclarationMode.Inline)
        {
            IHAL_StateChangeMetaSyntaxArgument stateChangeArg;
            string retVal = null;

            foreach (var item in Values)
            {
                if (!item.IsValid)
                {
                    continue;
                }

                retVal = item.RenderToString(declarationMode);
                stateChangeArg = item as IHAL_StateChangeMetaSyntaxArgument;

                if (stateChangeArg != null)
                {
                    IsStateChange = stateChangeArg.IsStateChange;
                    StateChanged = stateChangeArg.StateChanged;

                    if (IsStateChange && !StateChanged)
                    {
                        return null;
                    }
                }

                if (retVal != null)
                {
                    return retVal;
                }
            }

            // Unlike the base RenderToString, an optional argument with nothing to render returns
            // null here, not an empty string.
            if (!Optional)
            {
                return Linguistic.MissingArgument;
            }

            return null;
        }

        public List<IHAL_MetaSyntaxArgument> GetAtomicArguments()
        {
            // The capacity covers direct items only; flattening nested compounds can grow past it.
            List<IHAL_MetaSyntaxArgument> theList = new List<IHAL_MetaSyntaxArgument>(this.Values.Count);
            IHAL_MetaCompoundArgument compoundArg;

            // Snap the initial values
            foreach(var item in Values)
            {
                // Recursion flattens any depth; e.g. Values [swappable of (a, b), c] yields [a, b,
                // c], while non-compound items are added as they are.
                compoundArg = item as IHAL_MetaCompoundArgument;
                if (compoundArg != null)
                {
                    theList.AddRange(compoundArg.GetAtomicArguments());
                    continue;
                }

                theList.Add(item);
            }

            return theList;
        }
    }
}
