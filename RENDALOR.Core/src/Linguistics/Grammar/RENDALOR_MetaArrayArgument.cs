/*
 * Holds an ordered list of grammar arguments and renders them as one joined result, either a
 * CodeBlock or a string. Both render methods walk Values in order, render each child with the same
 * arguments, and put ArraySeparator only between non-empty results. Along the way they gather the
 * children's state-change flags into StateChanged and IsStateChange. When nothing renders, an
 * optional array yields null and a required one yields the Linguistic.MissingArgument placeholder.
 */
namespace RENDALOR.Linguistics.Grammar {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using RENDALOR.Linguistics.Definition;
    using RENDALOR.Linguistics.Export;
    using RENDALOR.Resources;

    [DataContract]
    internal partial class RENDALOR_MetaArrayArgument : RENDALOR_MetaSyntaxArgument , ICloneable<IHAL_MetaSyntaxArgument>, IHAL_MetaCompoundArgument, IHAL_StateChangeMetaSyntaxArgument {
        /// <summary>
        /// Child arguments in output order; starts as an empty list, and only this class can
        /// replace it.
        /// </summary>
        [DataMember]
        public List<IHAL_MetaSyntaxArgument> Values {
            get;
            private set;
        } = new List<IHAL_MetaSyntaxArgument>();

        /// <summary>
        /// Reads true until the first render; each render resets it to false and then ORs in the
        /// flag of every child that reports state changes.
        /// </summary>
        public bool StateChanged {
            get;
            private set;
        }=true;

        internal RENDALOR_MetaArrayArgument() {
        }

        /// <summary>
        /// Text placed between two rendered children; nothing here gives it a default.
        /// </summary>
        [DataMember]
        internal string ArraySeparator {
            get;
            set;
        }

        /// <summary>
        /// Only ever set to true in this class, so once a render sees a changing child it stays
        /// true across later renders.
        /// </summary>
        public bool IsStateChange {
            get;
            private set;
        }

        /// <summary>
        /// Debug text: the Optional flag and each child's own ToString, one per line; the separator
        /// is not shown.
        /// </summary>
        public override string ToString() {
            var sb = new StringBuilder();
            sb.AppendLine("ArrayArg:");
            sb.AppendLine($"Optional: {Optional}");
            foreach (IHAL_MetaSyntaxArgument value in Values) {
                sb.AppendLine(value.ToString());
            }

            return sb.ToString();
        }

        internal override RENDALOR_MetaSyntaxArgument Clone() => new RENDALOR_MetaArrayArgument(this);

        public override CodeBlock RenderToCodeBlock(LanguageExportGraph graph, DeclarationMode declarationMode = DeclarationMode.Inline, SyntacticFunction hostFunction = null, string propertyChain="") {
            StateChanged = false;
            var collections = new List<CodeBlock>();
            foreach (IHAL_MetaSyntaxArgument arg in Values) {
                CodeBlock block = arg.RenderToCodeBlock(graph, declarationMode, hostFunction, propertyChain);
                // The child's StateChanged is read after its render call, so it reflects this
                // pass.
                if (arg is IHAL_StateChangeMetaSyntaxArgument stateChangeArg) {
                    StateChanged |= stateChangeArg.StateChanged;
                    if (stateChangeArg.StateChanged) {
                        IsStateChange = true;
                    }
                }

                if (block != null) {
                    if (collections.Count > 0) {
                        collections.Add(CodeBlock.FromString(ArraySeparator, false));
                    }
                    collections.Add(block);
                    // A separator goes between consecutive non-null blocks, so the output does not
                    // end with one. For example, "a" and "b" with "," become a, b with no trailing
                    // comma.
                }
            }

            // No child rendered a block, which includes the case where Values is empty.
            if (collections.Count <= 0) {
                if (Optional) {
                    return null;
                }
                return CodeBlock.FromString(Linguistic.MissingArgument,
                    false);
            }

            return CodeBlock.FromCollection(collections, graph);
        }

        public override string RenderToString(
            DeclarationMode declarationMode = DeclarationMode.Inline) {
            StateChanged = false;
            var sb = new StringBuilder();
            foreach (IHAL_MetaSyntaxArgument arg in Values) {
                string s = arg.RenderToString(declarationMode);
                // Unlike RenderToCodeBlock, IsStateChange is set for any child that implements the
                // interface, whether or not its StateChanged is true.
                if (arg is IHAL_StateChangeMetaSyntaxArgument stateChangeArg) {
                    IsStateChange = true;
                    StateChanged |= stateChangeArg.StateChanged;
                }
                if (!string.IsNullOrEmpty(s)) {
                    // Appends the separator block itself, not the ArraySeparator string, so the
                    // text comes from CodeBlock's ToString. It goes only between values.
                    if (sb.Length > 0) {
                        sb.Append(CodeBlock.FromString(ArraySeparator, false));
                    }
                    sb.Append(s);
                }
          }

            if (sb.Length == 0) {
                if (Optional) {
                    return null;
                }
                return Linguistic.MissingArgument;
            }

            return sb.ToString();
        }

        /// <summary>
        /// An empty list is invalid, since Any returns false; one valid child makes the whole array
        /// valid and complete.
        /// </summary>
        public override bool IsValid => Values.Any(o => o.IsValid);
        public override bool IsComplete => IsValid;
        /// <summary>
        /// Flattens nested compound children recursively: for Values [a, [b, c]] the result is [a,
        /// b, c]; non-compound children are added as they are.
        /// </summary>
        public List<IHAL_MetaSyntaxArgument> GetAtomicArguments() {
            var output = new List<IHAL_MetaSyntaxArgument>();
            foreach (IHAL_MetaSyntaxArgument arg in Values) {
                if (arg is IHAL_MetaCompoundArgument comp) {
                    output.AddRange( comp.GetAtomicArguments());
                    continue;
                }

                output.Add(arg);
            }

            return output;
        }
    }
}
