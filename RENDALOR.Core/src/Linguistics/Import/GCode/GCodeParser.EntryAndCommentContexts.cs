/*
 * Defines the parse-tree node types that GCodeParser builds for G-code lines, line entries, words,
 * line numbers, comments and flags. Each node finds its children by rule type or token kind
 * through typed accessors. During a ParseTreeWalker pass, EnterRule and ExitRule call
 * IGCodeListener callbacks, and Accept sends visitors to IGCodeVisitor methods. The line variants
 * are first built as a plain LineContext and then take over its state with CopyFrom once the
 * parser knows which alternative matched. Listeners that are not IGCodeListener get no callback,
 * and visitors that are not IGCodeVisitor just walk the children.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;
using System.CodeDom.Compiler;

namespace RENDALOR.Linguistics.Import.GCode {
public partial class GCodeParser : Parser {
	public partial class ProgramLineContext : LineContext {
		/// <summary>
		/// Double dispatch: a GCode-aware visitor gets the VisitProgramLine callback, and any other
		/// visitor still traverses this node's children, so generic tree walkers keep working.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			// The as cast gives null instead of throwing when the visitor does not implement the
			// GCode interface, and that null picks the fallback branch.
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitProgramLine(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Line alternative that holds a flag and the rest of the line, with an optional line number
	/// and whitespace.
	/// </summary>
	public class FlagLineContext : LineContext {
		/// <summary>
		/// GetRuleContext returns the first child of the requested type, or null when no such child
		/// exists.
		/// </summary>
		public FlagContext flag() {
			return GetRuleContext<FlagContext>(0);
		}
		public RestOfLineContext restOfLine() {
			return GetRuleContext<RestOfLineContext>(0);
		}
		/// <summary>
		/// Returns null when this line has no line-number child, so check the result before reading
		/// it.
		/// </summary>
		public LineNumberContext lineNumber() {
			return GetRuleContext<LineNumberContext>(0);
		}
		/// <summary>
		/// Returns the first whitespace token among the children, or null when there is none.
		/// </summary>
		public ITerminalNode WS() { return GetToken(GCodeParser.WS, 0); }
		/// <summary>
		/// CopyFrom takes over the parent, invoking state, start and stop tokens and children of
		/// the generic LineContext the parser built first, so this node replaces it in the tree.
		/// </summary>
		public FlagLineContext(LineContext context) { CopyFrom(context); }
		/// <summary>
		/// The callback fires only for IGCodeListener instances; other listeners pass through
		/// silently.
		/// </summary>
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterFlagLine(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitFlagLine(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitFlagLine(this);
			else return visitor.VisitChildren(this);
		}
	}
	/// <summary>
	/// Line alternative that exposes only a line number and whitespace, so a visitor sees it
	/// through VisitEmptyLine with no content to act on.
	/// </summary>
	public class EmptyLineContext : LineContext {
		public LineNumberContext lineNumber() {
			return GetRuleContext<LineNumberContext>(0);
		}
		public ITerminalNode WS() { return GetToken(GCodeParser.WS, 0); }
		/// <summary>
		/// Built from the generic LineContext in the same way as FlagLineContext, taking over its
		/// tree position and tokens.
		/// </summary>
		public EmptyLineContext(LineContext context) { CopyFrom(context); }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterEmptyLine(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitEmptyLine(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitEmptyLine(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// One entry on a line, either a word or an inline parenthesised comment; the accessor for the
	/// alternative that did not match returns null.
	/// </summary>
	public class LineEntryContext : ParserRuleContext {
		public WordContext word() {
			return GetRuleContext<WordContext>(0);
		}
		public MidCommentContext midComment() {
			return GetRuleContext<MidCommentContext>(0);
		}
		/// <summary>
		/// invokingState records the parser state that called this rule, which ANTLR uses for error
		/// reporting and context-sensitive prediction.
		/// </summary>
		public LineEntryContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// RuleIndex ties this node to its grammar rule so that rule names can be looked up for
		/// tree printing and diagnostics.
		/// </summary>
		public override int RuleIndex { get { return RULE_lineEntry; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterLineEntry(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitLineEntry(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLineEntry(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Wraps a single whole-number child, which the line variants above reach through their
	/// lineNumber accessors.
	/// </summary>
	public class LineNumberContext : ParserRuleContext {
		public WholeContext whole() {
			return GetRuleContext<WholeContext>(0);
		}
		public LineNumberContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_lineNumber; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterLineNumber(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitLineNumber(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitLineNumber(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// A word pairs a letter child with a number child; either accessor returns null if that child
	/// is absent from the tree.
	/// </summary>
	public class WordContext : ParserRuleContext {
		public LetterContext letter() {
			return GetRuleContext<LetterContext>(0);
		}
		public NumberContext number() {
			return GetRuleContext<NumberContext>(0);
		}
		public WordContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_word; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterWord(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitWord(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitWord(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// A comment is either an end comment or a mid comment, so normally only one of the two
	/// accessors returns a node.
	/// </summary>
	public class CommentContext : ParserRuleContext {
		public EndCommentContext endComment() {
			return GetRuleContext<EndCommentContext>(0);
		}
		public MidCommentContext midComment() {
			return GetRuleContext<MidCommentContext>(0);
		}
		public CommentContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_comment; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterComment(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitComment(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitComment(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Parenthesised comment: an opening parenthesis, the bracketed content and a closing
	/// parenthesis, reachable both from CommentContext and from LineEntryContext.
	/// </summary>
	public class MidCommentContext : ParserRuleContext {
		/// <summary>
		/// Token accessors return the first child terminal of that token type at index 0, or null
		/// when it is absent.
		/// </summary>
		public ITerminalNode LPARENTHESIS() { return GetToken(GCodeParser.LPARENTHESIS, 0); }
		public InBracketsContext inBrackets() {
			return GetRuleContext<InBracketsContext>(0);
		}
		public ITerminalNode RPARENTHESIS() { return GetToken(GCodeParser.RPARENTHESIS, 0); }
		public MidCommentContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_midComment; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterMidComment(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitMidComment(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMidComment(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Comment that starts at a semicolon, with the rest of the line captured as its content.
	/// </summary>
	public class EndCommentContext : ParserRuleContext {
		public ITerminalNode SEMICOLON() { return GetToken(GCodeParser.SEMICOLON, 0); }
		/// <summary>
		/// The comment text is held in this child, not in the semicolon token, so read the text
		/// from here.
		/// </summary>
		public RestOfLineContext restOfLine() {
			return GetRuleContext<RestOfLineContext>(0);
		}
		public EndCommentContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_endComment; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterEndComment(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitEndComment(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitEndComment(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class FlagContext : ParserRuleContext {
		/// <summary>
		/// A flag is a hash token followed by content that runs until whitespace, matching the flag
		/// child of FlagLineContext.
		/// </summary>
		public ITerminalNode HASH() { return GetToken(GCodeParser.HASH, 0); }
		public UntilWhiteSpaceContext untilWhiteSpace() {
			return GetRuleContext<UntilWhiteSpaceContext>(0);
		}
		/// <summary>
		/// Same parent and invoking-state contract as the other rule nodes, linking this flag under
		/// the node that invoked it.
		/// </summary>
		public FlagContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// Identifies the flag rule for rule-name lookup and diagnostics.
		/// </summary>
		public override int RuleIndex { get { return RULE_flag; } }
		/// <summary>
		/// Calls EnterFlag only when the listener implements IGCodeListener.
		/// </summary>
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterFlag(this);
		}
		/// <summary>
		/// ExitFlag fires after the flag's children have been walked, so a listener sees the hash
		/// and content before this callback.
		/// </summary>
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitFlag(this);
		}
	}
}
}
