/*
 * Defines the parse-tree node types for a G-code program: a program node holding line and
 * line-break children plus the end-of-file token, and a line base type whose alternatives (comment
 * line, used line, program line) are built by copying state from a plain line node. Each node's
 * accessors look up children by type and position. EnterRule and ExitRule pass the node to a
 * listener only when it implements IGCodeListener, and Accept calls the matching Visit method on
 * an IGCodeVisitor, otherwise visiting the children.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Tree;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;

namespace RENDALOR.Linguistics.Import.GCode {
public partial class GCodeParser : Parser {
	public class ProgramContext : ParserRuleContext {
		/// <summary>
		/// Index 0 selects the first child token of the end-of-file type, or null when the node has
		/// none.
		/// </summary>
		public ITerminalNode Eof() { return GetToken(GCodeParser.Eof, 0); }
		/// <summary>
		/// Returns only the LineContext children, in input order, so line breaks between them are
		/// skipped; the array is empty when there are none.
		/// </summary>
		public LineContext[] line() {
			return GetRuleContexts<LineContext>();
		}
		/// <summary>
		/// The index counts LineContext children only, so line(1) is the second line even if line
		/// breaks sit between them.
		/// </summary>
		public LineContext line(int i) {
			return GetRuleContext<LineContext>(i);
		}
		public LineBreakContext[] lineBreak() {
			return GetRuleContexts<LineBreakContext>();
		}
		public LineBreakContext lineBreak(int i) {
			return GetRuleContext<LineBreakContext>(i);
		}
		public ProgramContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Returning RULE_program links this node to its grammar rule for tools that read the tree
		/// by rule index.
		/// </summary>
		public override int RuleIndex { get { return RULE_program; } }
		public override void EnterRule(IParseTreeListener listener) {
			// The as-cast yields null for a listener of another type, and the event is then
			// silently skipped.
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterProgram(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitProgram(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			// Visitors that do not implement IGCodeVisitor still walk the subtree through
			// VisitChildren.
			if (typedVisitor != null) return typedVisitor.VisitProgram(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class LineContext : ParserRuleContext {
		public LineContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_line; } }
		/// <summary>
		/// The alternatives' constructors call this parameterless base constructor and then fill
		/// themselves in through CopyFrom.
		/// </summary>
		public LineContext() { }
		/// <summary>
		/// Copies the parent link, invoking state and token bounds from the line node that was
		/// parsed first, so the alternative can take its place in the tree.
		/// </summary>
		public virtual void CopyFrom(LineContext context) {
			base.CopyFrom(context);
		}
	}

	public class CommentLineContext : LineContext {
		/// <summary>
		/// Returns the first LineNumberContext child, or null when the line has no line number.
		/// </summary>
		public LineNumberContext lineNumber() {
			return GetRuleContext<LineNumberContext>(0);
		}
		public ITerminalNode[] WS() { return GetTokens(GCodeParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(GCodeParser.WS, i);
		}
		/// <summary>
		/// Returns all comment children in order, so a line may carry several comments.
		/// </summary>
		public CommentContext[] comment() {
			return GetRuleContexts<CommentContext>();
		}
		public CommentContext comment(int i) {
			return GetRuleContext<CommentContext>(i);
		}
		public CommentLineContext(LineContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterCommentLine(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitCommentLine(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitCommentLine(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class UsedLineContext : LineContext {
		public LineNumberContext lineNumber() {
			return GetRuleContext<LineNumberContext>(0);
		}
		public ITerminalNode[] WS() { return GetTokens(GCodeParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(GCodeParser.WS, i);
		}
		public LineEntryContext[] lineEntry() {
			return GetRuleContexts<LineEntryContext>();
		}
		public LineEntryContext lineEntry(int i) {
			return GetRuleContext<LineEntryContext>(i);
		}
		/// <summary>
		/// Returns the first EndCommentContext child, or null when the line has no closing comment.
		/// </summary>
		public EndCommentContext endComment() {
			return GetRuleContext<EndCommentContext>(0);
		}
		public UsedLineContext(LineContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterUsedLine(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitUsedLine(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUsedLine(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class ProgramLineContext : LineContext {
		/// <summary>
		/// Returns the single ProgLineContext child, or null if the line holds none.
		/// </summary>
		public ProgLineContext progLine() {
			return GetRuleContext<ProgLineContext>(0);
		}
		public ProgramLineContext(LineContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterProgramLine(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitProgramLine(this);
		}
	}
}

}
