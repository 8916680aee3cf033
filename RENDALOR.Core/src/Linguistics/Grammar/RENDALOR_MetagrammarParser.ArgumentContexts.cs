/*
 * Defines the parse-tree node types for the alternatives of the argument rules: five ArgContext
 * subclasses (array, group, optional, swappable, single) and the CompleteArgumentContext base with
 * its variable, string and link subclasses. Each node exposes typed accessors that search only its
 * own direct children, by rule type or token type, and return null or an empty array when nothing
 * matches. Each node is built by copying an already-filled context of its base rule. Tree walks
 * reach it through the IHAL_MetagrammarParser listener and visitor interfaces, and a visitor of
 * any other type falls back to plain child traversal.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;
using Antlr4.Runtime.Tree;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;
using Interval = Antlr4.Runtime.Misc.Interval;

namespace RENDALOR.Linguistics.Grammar {
public partial class RENDALOR_MetagrammarParser : Parser {
	public partial class ArrayArgumentContext : ArgContext {
		/// <summary>
		/// Returns every ArgContext child in child order, so arguments nested to any depth are
		/// reached one level at a time; a node with no nested arguments yields an empty array, not
		/// null.
		/// </summary>
		public ArgContext[] arg() {
			return GetRuleContexts<ArgContext>();
		}
		/// <summary>
		/// i counts only ArgContext children and skips tokens and other rule nodes; an index past
		/// the last one returns null instead of throwing.
		/// </summary>
		public ArgContext arg(int i) {
			return GetRuleContext<ArgContext>(i);
		}
		/// <summary>
		/// Takes over the parent, tokens and children of the base-rule context passed in, so this
		/// more specific node can stand in its place in the tree.
		/// </summary>
		public ArrayArgumentContext(ArgContext context) { CopyFrom(context); }
		/// <summary>
		/// Only a listener implementing IHAL_MetagrammarParserListener is notified; any other
		/// listener passes through this node with no callback.
		/// </summary>
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterArrayArgument(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitArrayArgument(this);
		}
		/// <summary>
		/// A visitor of another interface still reaches the nested arguments through VisitChildren,
		/// whose default aggregation then decides the result.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitArrayArgument(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Parenthesised sequence of arguments that can also carry a validation method.
	/// </summary>
	public class GroupArgumentContext : ArgContext {
		/// <summary>
		/// Index 0 selects the first left-parenthesis token among direct children; the result is
		/// null if the node holds no such token.
		/// </summary>
		public ITerminalNode LPARENTHESIS() { return GetToken(RENDALOR_MetagrammarParser.LPARENTHESIS, 0); }
		public ITerminalNode RPARENTHESIS() { return GetToken(RENDALOR_MetagrammarParser.RPARENTHESIS, 0); }
		/// <summary>
		/// Null when the group has no validation method, so callers must check before
		/// dereferencing.
		/// </summary>
		public ValidationMethodContext validationMethod() {
			return GetRuleContext<ValidationMethodContext>(0);
		}
		public ArgContext[] arg() {
			return GetRuleContexts<ArgContext>();
		}
		public ArgContext arg(int i) {
			return GetRuleContext<ArgContext>(i);
		}
		public GroupArgumentContext(ArgContext context) { CopyFrom(context); }
		/// <summary>
		/// Same notify-only-if-typed rule as the other alternatives: an untyped listener gets no
		/// enter or exit call.
		/// </summary>
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterGroupArgument(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitGroupArgument(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitGroupArgument(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Square-bracketed argument.
	/// </summary>
	public class OptionalArgumentContext : ArgContext {
		public ITerminalNode LSQBRACKET() { return GetToken(RENDALOR_MetagrammarParser.LSQBRACKET, 0); }
		/// <summary>
		/// Returns only the first nested argument (index 0); any further ArgContext children are
		/// not reachable through this accessor.
		/// </summary>
		public ArgContext arg() {
			return GetRuleContext<ArgContext>(0);
		}
		public ITerminalNode RSQBRACKET() { return GetToken(RENDALOR_MetagrammarParser.RSQBRACKET, 0); }
		public OptionalArgumentContext(ArgContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterOptionalArgument(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitOptionalArgument(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitOptionalArgument(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Set of arguments separated by bar tokens.
	/// </summary>
	public class SwappableArgumentContext : ArgContext {
		public ArgContext[] arg() {
			return GetRuleContexts<ArgContext>();
		}
		public ArgContext arg(int i) {
			return GetRuleContext<ArgContext>(i);
		}
		public ITerminalNode[] BAR() { return GetTokens(RENDALOR_MetagrammarParser.BAR); }
		/// <summary>
		/// i counts bar tokens only: with children a, |, b, |, c, BAR(1) returns the second bar,
		/// which is the fourth child overall.
		/// </summary>
		public ITerminalNode BAR(int i) {
			return GetToken(RENDALOR_MetagrammarParser.BAR, i);
		}
		public SwappableArgumentContext(ArgContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterSwappableArgument(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitSwappableArgument(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSwappableArgument(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Wraps one complete argument and exposes no tokens of its own.
	/// </summary>
	public class SingleArgumentContext : ArgContext {
		public CompleteArgumentContext completeArgument() {
			return GetRuleContext<CompleteArgumentContext>(0);
		}
		public SingleArgumentContext(ArgContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterSingleArgument(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitSingleArgument(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSingleArgument(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Common base for the variable, string and link forms of a complete argument.
	/// </summary>
	public class CompleteArgumentContext : ParserRuleContext {
		public CompleteArgumentContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// None of the subclasses here overrides this, so variable, string and link nodes all
		/// report RULE_completeArgument.
		/// </summary>
		public override int RuleIndex { get { return RULE_completeArgument; } }
		/// <summary>
		/// Parameterless constructor lets a subclass start empty and then fill itself through
		/// CopyFrom.
		/// </summary>
		public CompleteArgumentContext() { }
		/// <summary>
		/// Typed to CompleteArgumentContext so the subclass constructors copy only from a context
		/// of this rule.
		/// </summary>
		public virtual void CopyFrom(CompleteArgumentContext context) {
			base.CopyFrom(context);
		}
	}
	/// <summary>
	/// Angle-bracketed variable with a type, plus optional parts given by the accessors below.
	/// </summary>
	public class VariableArgumentContext : CompleteArgumentContext {
		public ITerminalNode LESS() { return GetToken(RENDALOR_MetagrammarParser.LESS, 0); }
		public VariableContext variable() {
			return GetRuleContext<VariableContext>(0);
		}
		public TypeContext type() {
			return GetRuleContext<TypeContext>(0);
		}
		public ITerminalNode GREATER() { return GetToken(RENDALOR_MetagrammarParser.GREATER, 0); }
		/// <summary>
		/// Several str children can occur, in child order; the array is empty when there are none.
		/// </summary>
		public StrContext[] str() {
			return GetRuleContexts<StrContext>();
		}
		public StrContext str(int i) {
			return GetRuleContext<StrContext>(i);
		}
		/// <summary>
		/// Each single-instance accessor from here on returns null when its part is absent, so a
		/// maintainer must null-check every optional part.
		/// </summary>
		public ForceInlineContext forceInline() {
			return GetRuleContext<ForceInlineContext>(0);
		}
		public StateChangeContext stateChange() {
			return GetRuleContext<StateChangeContext>(0);
		}
		public TargetMethodContext targetMethod() {
			return GetRuleContext<TargetMethodContext>(0);
		}
		public DefaultValueContext defaultValue() {
			return GetRuleContext<DefaultValueContext>(0);
		}
		public SeparatorStrContext separatorStr() {
			return GetRuleContext<SeparatorStrContext>(0);
		}
		public ValidationMethodContext validationMethod() {
			return GetRuleContext<ValidationMethodContext>(0);
		}
		public VariableArgumentContext(CompleteArgumentContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterVariableArgument(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitVariableArgument(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitVariableArgument(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Literal string argument that can carry a validation method.
	/// </summary>
	public class StringArgumentContext : CompleteArgumentContext {
		public StrContext str() {
			return GetRuleContext<StrContext>(0);
		}
		/// <summary>
		/// Null when no validation method follows the string.
		/// </summary>
		public ValidationMethodContext validationMethod() {
			return GetRuleContext<ValidationMethodContext>(0);
		}
		public StringArgumentContext(CompleteArgumentContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterStringArgument(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitStringArgument(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitStringArgument(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Argument given as a link.
	/// </summary>
	public class LinkArgumentContext : CompleteArgumentContext {
		public LinkContext link() {
			return GetRuleContext<LinkContext>(0);
		}
		public LinkArgumentContext(CompleteArgumentContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterLinkArgument(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitLinkArgument(this);
		}
		/// <summary>
		/// Without an IHAL_MetagrammarParserVisitor the link child is still visited through
		/// VisitChildren.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLinkArgument(this);
			else return visitor.VisitChildren(this);
		}
	}
}
} // namespace RENDALOR.Linguistics.Grammar
