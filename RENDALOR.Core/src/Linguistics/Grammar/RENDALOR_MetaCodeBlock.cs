/*
 * A grammar argument whose CodeBlock rendering is an empty block aliased as Linguistic.CodeBlock;
 * Clone copies it through the protected constructor, which passes the source to the base.
 */
namespace RENDALOR.Linguistics.Grammar {
    using System.Runtime.Serialization;
    using RENDALOR.Linguistics.Definition;
    using RENDALOR.Linguistics.Export;
    using RENDALOR.Resources;

    [DataContract]
    internal class RENDALOR_MetaCodeBlock : RENDALOR_MetaSyntaxArgument {
        /// <summary>
        /// Declared as always true, so RenderToCodeBlock in this class takes the alias path.
        /// </summary>
        public override bool IsComplete { get; } = true;

        internal RENDALOR_MetaCodeBlock() {
        }

        protected RENDALOR_MetaCodeBlock(RENDALOR_MetaCodeBlock clonee) : base(clonee) {
        }

        public override CodeBlock RenderToCodeBlock(LanguageExportGraph graph,
            DeclarationMode declarationMode = DeclarationMode.Inline,
            SyntacticFunction hostFunction = null, string propertyChain = "") {
            if (!IsComplete) {
                if (Optional) {
                    return null;
                }

                return CodeBlock.FromString(Linguistic.MissingArgument, false);
            }

            // The block is built with no content of its own; only its Alias identifies it.
            return new CodeBlock(false) {Alias = Linguistic.CodeBlock};
        }

        internal override RENDALOR_MetaSyntaxArgument Clone() => new RENDALOR_MetaCodeBlock(this);
    }
}
