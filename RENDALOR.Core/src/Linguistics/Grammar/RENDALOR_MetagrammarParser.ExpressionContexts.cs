/*
 * Nested parse-tree node classes for the metagrammar's statement, syntactic expression and
 * argument rules, built on the ANTLR runtime. Each accessor searches the node's children by type
 * or token kind, so the results depend on what the parser attached. The expression and argument
 * bases carry only the rule index. Labeled alternatives are built from a base context through
 * CopyFrom and pass themselves to typed listener and visitor callbacks. A listener that is not an
 * IHAL_MetagrammarParserListener gets no callback, and an untyped visitor falls back to visiting
 * the children.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

namespace RENDALOR.Linguistics.Grammar {
public partial class RENDALOR_MetagrammarParser : Parser {
	public class StatementContext : ParserRuleContext {
		public SyntacticExpressionContext[] syntacticExpression() {
			// Collects every SyntacticExpressionContext child in order, and gives an empty array
			// when the statement holds none.
			return GetRuleContexts<SyntacticExpressionContext>();
		}
		public SyntacticExpressionContext syntacticExpression(int i) {
			// Index i counts only SyntacticExpressionContext children, not all children; an index
			// past the last one yields null.
			return GetRuleContext<SyntacticExpressionContext>(i);
		}
		/// <summary>
		/// Looks up the first Eof token among the children; null when the statement did not end at
		/// end of input.
		/// </summary>
		public ITerminalNode Eof() { return GetToken(RENDALOR_MetagrammarParser.Eof, 0); }
		public ITerminalNode[] NEWLINE() { return GetTokens(RENDALOR_MetagrammarParser.NEWLINE); }
		/// <summary>
		/// Index i counts only NEWLINE tokens, so NEWLINE(0) is the first line break whatever
		/// precedes it.
		/// </summary>
		public ITerminalNode NEWLINE(int i) {
			return GetToken(RENDALOR_MetagrammarParser.NEWLINE, i);
		}
		public StatementContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Links this node to the statement rule so rule-name lookups and tree printing can label
		/// it.
		/// </summary>
		public override int RuleIndex { get { return @RULE_statement; } }
		public override void EnterRule(IParseTreeListener listener) {
			// The as cast yields null for a listener of another grammar, so the callback is
			// skipped instead of throwing.
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterStatement(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitStatement(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitStatement(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class SyntacticExpressionContext : ParserRuleContext {
		public SyntacticExpressionContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return @RULE_syntacticExpression; } }
		/// <summary>
		/// The parameterless constructor lets labeled alternatives start empty and then take their
		/// state through CopyFrom.
		/// </summary>
		public SyntacticExpressionContext() { }
		/// <summary>
		/// Labeled subclasses call this so the alternative node takes over the generic context's
		/// place in the tree.
		/// </summary>
		public virtual void CopyFrom(SyntacticExpressionContext context) {
			base.CopyFrom(context);
		}
	}
	public class FunctionalContext : SyntacticExpressionContext {
		public ArgContext[] arg() {
			return GetRuleContexts<ArgContext>();
		}
		public ArgContext arg(int i) {
			return GetRuleContext<ArgContext>(i);
		}
		/// <summary>
		/// Wraps the generic context the parser already built, copying its state instead of
		/// re-parsing.
		/// </summary>
		public FunctionalContext(SyntacticExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterFunctional(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitFunctional(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFunctional(this);
			else return visitor.VisitChildren(this);
		}
	}
	public class FlowControlContext : SyntacticExpressionContext {
		public CodeBlockContext codeBlock() {
			// Only the first CodeBlockContext child is returned, so a second code block would be
			// reachable only through the children list.
			return GetRuleContext<CodeBlockContext>(0);
		}
		public ArgContext[] arg() {
			return GetRuleContexts<ArgContext>();
		}
		public ArgContext arg(int i) {
			return GetRuleContext<ArgContext>(i);
		}
		public FlowControlContext(SyntacticExpressionContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterFlowControl(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitFlowControl(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFlowControl(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Base for the argument alternatives; the concrete kinds derive from it the way expressions
	/// derive from SyntacticExpressionContext.
	/// </summary>
	public class ArgContext : ParserRuleContext {
		public ArgContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return @RULE_arg; } }
		public ArgContext() { }
		public virtual void CopyFrom(ArgContext context) {
			base.CopyFrom(context);
		}
	}
	public partial class ArrayArgumentContext : ArgContext {
		/// <summary>
		/// Each parenthesis accessor checks index 0, the first matching token, and gives null when
		/// that token is absent.
		/// </summary>
		public ITerminalNode LPARENTHESIS() { return GetToken(RENDALOR_MetagrammarParser.LPARENTHESIS, 0); }
		public ITerminalNode RPARENTHESIS() { return GetToken(RENDALOR_MetagrammarParser.RPARENTHESIS, 0); }
		public ArrayArgSeparatorContext arrayArgSeparator() {
			// Returns the first ArrayArgSeparatorContext child, or null when the argument has no
			// separator.
			return GetRuleContext<ArrayArgSeparatorContext>(0);
		}
	}
}
}
