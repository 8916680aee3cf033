/*
 * Defines the parse-tree node classes for a group of metagrammar rules: separator strings,
 * array-argument separators, links with optional hyphens, strings, and numbers. A node is built
 * with its parent context and the parser state that invoked the rule. Every class except the
 * StrContext base reports its rule and passes itself to a listener's enter and exit callbacks and
 * to a visitor's typed Visit method. Child accessors look up tokens and sub-rules by type and
 * position, so a caller reads the structure through these methods rather than through raw child
 * indexes.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

using Antlr4.Runtime.Sharpen;

namespace RENDALOR.Linguistics.Grammar {
using System.CodeDom.Compiler;

	public partial class RENDALOR_MetagrammarParser : Parser {
	public partial class SeparatorStrContext : ParserRuleContext {
            /// <summary>
            /// The parent and invoking state record where this rule was entered, which ANTLR uses
            /// for tree navigation and error recovery; the body adds nothing beyond the base.
            /// </summary>
            public SeparatorStrContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// The rule constant ties this node to its grammar rule, so rule-name lookups and tree
		/// printing label it correctly.
		/// </summary>
		public override int RuleIndex { get { return RULE_separatorStr; } }
		public override void EnterRule(IParseTreeListener listener) {
			// The as-cast yields null for any listener that does not implement the metagrammar
			// listener interface, so a generic walker passes over this node without a callback
			// instead of throwing.
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterSeparatorStr(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitSeparatorStr(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSeparatorStr(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class ArrayArgSeparatorContext : ParserRuleContext {
		/// <summary>
		/// Index 0 asks for the first PLUS token among the direct children; the result is null when
		/// this separator has none.
		/// </summary>
		public ITerminalNode PLUS() { return GetToken(RENDALOR_MetagrammarParser.PLUS, 0); }
		/// <summary>
		/// The lookup matches subclasses too, so this returns a FixedStringContext or
		/// OptionalStringContext child, or null when neither is present.
		/// </summary>
		public StrContext str() {
			return GetRuleContext<StrContext>(0);
		}
        public ArrayArgSeparatorContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_arrayArgSeparator; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterArrayArgSeparator(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitArrayArgSeparator(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitArrayArgSeparator(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class LinkContext : ParserRuleContext {
		/// <summary>
		/// Returns the first direct StrContext child, which will be one of the labeled string
		/// subtypes.
		/// </summary>
		public StrContext str() {
			return GetRuleContext<StrContext>(0);
		}
		/// <summary>
		/// Returns null when the link has no leading hyphen, so callers must check before use.
		/// </summary>
		public PreHyphenContext preHyphen() {
			return GetRuleContext<PreHyphenContext>(0);
		}
		/// <summary>
		/// Like preHyphen, this is null when no trailing hyphen was parsed.
		/// </summary>
		public PostHyphenContext postHyphen() {
			return GetRuleContext<PostHyphenContext>(0);
		}
        public LinkContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_link; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterLink(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitLink(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLink(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class PreHyphenContext : ParserRuleContext {
		/// <summary>
		/// Returns this node's HYPHEN token, or null if the token is absent, for example after
		/// error recovery.
		/// </summary>
		public ITerminalNode HYPHEN() { return GetToken(RENDALOR_MetagrammarParser.HYPHEN, 0); }
        public PreHyphenContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_preHyphen; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterPreHyphen(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitPreHyphen(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitPreHyphen(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class PostHyphenContext : ParserRuleContext {
		/// <summary>
		/// Same lookup as PreHyphenContext; the two classes differ only in rule index and in the
		/// callbacks they trigger.
		/// </summary>
		public ITerminalNode HYPHEN() { return GetToken(RENDALOR_MetagrammarParser.HYPHEN, 0); }
        public PostHyphenContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_postHyphen; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterPostHyphen(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitPostHyphen(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitPostHyphen(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class StrContext : ParserRuleContext {
        public StrContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// StrContext itself has no enter, exit or accept overrides, so listeners and visitors only
		/// see the labeled subtypes that replace it.
		/// </summary>
		public override int RuleIndex { get { return RULE_str; } }
		 
		/// <summary>
		/// Used by the labeled subclasses, which start empty and then take over an existing
		/// context's state through CopyFrom.
		/// </summary>
		public StrContext() { }
		/// <summary>
		/// Copies the parent, invoking state, start and stop tokens, and children from the generic
		/// context, so the subtype can stand in for it in the tree.
		/// </summary>
		public virtual void CopyFrom(StrContext context) {
			base.CopyFrom(context);
		}
	}
	public partial class FixedStringContext : StrContext {
		/// <summary>
		/// Returns null when this alternative holds no STRING_LITERAL token.
		/// </summary>
		public ITerminalNode STRING_LITERAL() { return GetToken(RENDALOR_MetagrammarParser.STRING_LITERAL, 0); }
		/// <summary>
		/// Wraps a generic StrContext by copying its state; the wrapped object is then the one the
		/// tree holds for this alternative.
		/// </summary>
		public FixedStringContext(StrContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterFixedString(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitFixedString(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFixedString(this);
			else return visitor.VisitChildren(this);
		}
	}
	public partial class OptionalStringContext : StrContext {
		/// <summary>
		/// The bracket accessors give access to the delimiters; each returns null if that token is
		/// missing from the parsed input.
		/// </summary>
		public ITerminalNode LSQBRACKET() { return GetToken(RENDALOR_MetagrammarParser.LSQBRACKET, 0); }
		/// <summary>
		/// Only the literal carries text, so code reading the string value uses this token and not
		/// the brackets.
		/// </summary>
		public ITerminalNode STRING_LITERAL() { return GetToken(RENDALOR_MetagrammarParser.STRING_LITERAL, 0); }
		public ITerminalNode RSQBRACKET() { return GetToken(RENDALOR_MetagrammarParser.RSQBRACKET, 0); }
		/// <summary>
		/// Built the same way as FixedStringContext, from a generic StrContext whose state is
		/// copied in.
		/// </summary>
		public OptionalStringContext(StrContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterOptionalString(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitOptionalString(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitOptionalString(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class NumberContext : ParserRuleContext {
		/// <summary>
		/// Returns null when the number has no decimalNumber child; a caller should test this
		/// accessor and whole() to learn which form was parsed.
		/// </summary>
		public DecimalNumberContext decimalNumber() {
			return GetRuleContext<DecimalNumberContext>(0);
		}
		/// <summary>
		/// Only a direct WholeContext child counts; a whole that sits inside a decimalNumber is not
		/// returned here.
		/// </summary>
		public WholeContext whole() {
			return GetRuleContext<WholeContext>(0);
		}
        public NumberContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_number; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterNumber(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitNumber(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitNumber(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class DecimalNumberContext : ParserRuleContext {
		/// <summary>
		/// Returns the decimal point token, or null if none was parsed, which lets a caller tell a
		/// number with a fractional part from one without.
		/// </summary>
		public ITerminalNode FULLSTOP() { return GetToken(RENDALOR_MetagrammarParser.FULLSTOP, 0); }
		/// <summary>
		/// Returns every direct WholeContext child in input order; the array is empty when there
		/// are none.
		/// </summary>
		public WholeContext[] whole() {
			return GetRuleContexts<WholeContext>();
		}
		/// <summary>
		/// whole(0) is the first whole in the input, whole(1) the next; an index past the last
		/// match returns null rather than throwing.
		/// </summary>
		public WholeContext whole(int i) {
			return GetRuleContext<WholeContext>(i);
		}
        public DecimalNumberContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Reports the decimal-number rule, kept separate from the number rule so listeners can
		/// react to the decimal form on its own.
		/// </summary>
		public override int RuleIndex { get { return RULE_decimalNumber; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterDecimalNumber(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitDecimalNumber(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			// The typed visitor receives this node directly; any other visitor falls back to
			// visiting the whole children and the point token.
			if (typedVisitor != null) return typedVisitor.VisitDecimalNumber(this);
			else return visitor.VisitChildren(this);
		}
	}
}
} // namespace RENDALOR.Linguistics.Grammar
