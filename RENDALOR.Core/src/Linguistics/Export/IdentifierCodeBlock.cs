/*
 * Carries an identifier in a code block. The constructor stores the text as the block's Value,
 * then either creates a new Identifier from it or, if Identity is already set after the base
 * constructor, renames it through Alias.
 */
using System.Runtime.Serialization;

namespace RENDALOR.Linguistics.Export
{
    [DataContract]
    public class IdentifierCodeBlock : CodeBlock
    {
        #region Constructors

        internal IdentifierCodeBlock() : this(string.Empty) { }

        internal IdentifierCodeBlock(string identifier) : base(false)
        {
            Value = identifier;

            if (Identity == null)
                Identity = new Identifier(identifier);
            else
                Identity.Alias = identifier;
        }

        /// <summary>
        /// Clone relies on this constructor, which hands all copying to the base copy constructor.
        /// </summary>
        protected IdentifierCodeBlock(IdentifierCodeBlock clonee) : base(clonee) { }

        public override CodeBlock Clone() => new IdentifierCodeBlock(this);

        #endregion
    }
}
