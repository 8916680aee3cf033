using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IToken = Antlr4.Runtime.IToken;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

namespace RENDALOR.Linguistics.Import.GCode {
/// <summary>
/// This class provides an empty implementation of <see cref="IGCodeListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class GCodeBaseListener : IGCodeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.commentLine"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCommentLine([NotNull] GCodeParser.CommentLineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.commentLine"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCommentLine([NotNull] GCodeParser.CommentLineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.usedLine"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUsedLine([NotNull] GCodeParser.UsedLineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.usedLine"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUsedLine([NotNull] GCodeParser.UsedLineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>programLine</c>
	/// labeled alternative in <see cref="GCodeParser.line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterProgramLine([NotNull] GCodeParser.ProgramLineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>programLine</c>
	/// labeled alternative in <see cref="GCodeParser.line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitProgramLine([NotNull] GCodeParser.ProgramLineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>flagLine</c>
	/// labeled alternative in <see cref="GCodeParser.line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFlagLine([NotNull] GCodeParser.FlagLineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>flagLine</c>
	/// labeled alternative in <see cref="GCodeParser.line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFlagLine([NotNull] GCodeParser.FlagLineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by the <c>emptyLine</c>
	/// labeled alternative in <see cref="GCodeParser.line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEmptyLine([NotNull] GCodeParser.EmptyLineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by the <c>emptyLine</c>
	/// labeled alternative in <see cref="GCodeParser.line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEmptyLine([NotNull] GCodeParser.EmptyLineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.program"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterProgram([NotNull] GCodeParser.ProgramContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.program"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitProgram([NotNull] GCodeParser.ProgramContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLine([NotNull] GCodeParser.LineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.line"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLine([NotNull] GCodeParser.LineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.lineEntry"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLineEntry([NotNull] GCodeParser.LineEntryContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.lineEntry"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLineEntry([NotNull] GCodeParser.LineEntryContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.lineNumber"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLineNumber([NotNull] GCodeParser.LineNumberContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.lineNumber"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLineNumber([NotNull] GCodeParser.LineNumberContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.word"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWord([NotNull] GCodeParser.WordContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.word"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWord([NotNull] GCodeParser.WordContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.comment"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterComment([NotNull] GCodeParser.CommentContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.comment"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitComment([NotNull] GCodeParser.CommentContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.midComment"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMidComment([NotNull] GCodeParser.MidCommentContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.midComment"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMidComment([NotNull] GCodeParser.MidCommentContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.endComment"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEndComment([NotNull] GCodeParser.EndCommentContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.endComment"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEndComment([NotNull] GCodeParser.EndCommentContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.flag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFlag([NotNull] GCodeParser.FlagContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.flag"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFlag([NotNull] GCodeParser.FlagContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.number"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNumber([NotNull] GCodeParser.NumberContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.number"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNumber([NotNull] GCodeParser.NumberContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.decimalNumber"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDecimalNumber([NotNull] GCodeParser.DecimalNumberContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.decimalNumber"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDecimalNumber([NotNull] GCodeParser.DecimalNumberContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.dotTerminated"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDotTerminated([NotNull] GCodeParser.DotTerminatedContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.dotTerminated"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDotTerminated([NotNull] GCodeParser.DotTerminatedContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.whole"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhole([NotNull] GCodeParser.WholeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.whole"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhole([NotNull] GCodeParser.WholeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.progLine"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterProgLine([NotNull] GCodeParser.ProgLineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.progLine"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitProgLine([NotNull] GCodeParser.ProgLineContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.lineBreak"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLineBreak([NotNull] GCodeParser.LineBreakContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.lineBreak"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLineBreak([NotNull] GCodeParser.LineBreakContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.textWithWhiteSpace"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTextWithWhiteSpace([NotNull] GCodeParser.TextWithWhiteSpaceContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.textWithWhiteSpace"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTextWithWhiteSpace([NotNull] GCodeParser.TextWithWhiteSpaceContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.text"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterText([NotNull] GCodeParser.TextContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.text"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitText([NotNull] GCodeParser.TextContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.letter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLetter([NotNull] GCodeParser.LetterContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.letter"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLetter([NotNull] GCodeParser.LetterContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.symbol"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSymbol([NotNull] GCodeParser.SymbolContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.symbol"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSymbol([NotNull] GCodeParser.SymbolContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.untilWhiteSpace"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterUntilWhiteSpace([NotNull] GCodeParser.UntilWhiteSpaceContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.untilWhiteSpace"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitUntilWhiteSpace([NotNull] GCodeParser.UntilWhiteSpaceContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.inBrackets"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterInBrackets([NotNull] GCodeParser.InBracketsContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.inBrackets"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitInBrackets([NotNull] GCodeParser.InBracketsContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="GCodeParser.restOfLine"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterRestOfLine([NotNull] GCodeParser.RestOfLineContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="GCodeParser.restOfLine"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitRestOfLine([NotNull] GCodeParser.RestOfLineContext context) { }

	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void EnterEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void ExitEveryRule([NotNull] ParserRuleContext context) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitTerminal([NotNull] ITerminalNode node) { }
	/// <inheritdoc/>
	/// <remarks>The default implementation does nothing.</remarks>
	public virtual void VisitErrorNode([NotNull] IErrorNode node) { }
}
}
