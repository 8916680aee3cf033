namespace RENDALOR.Linguistics.Import.GCode
{
    using System;
    using Antlr4.Runtime.Misc;
    using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
    using IToken = Antlr4.Runtime.IToken;

    /// <summary>
    /// This interface defines a complete listener for a parse tree produced by
    /// <see cref="GCodeParser"/>.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public interface IGCodeListener : IParseTreeListener 
    {
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.commentLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterCommentLine([NotNull] GCodeParser.CommentLineContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.commentLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitCommentLine([NotNull] GCodeParser.CommentLineContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.usedLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterUsedLine([NotNull] GCodeParser.UsedLineContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.usedLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitUsedLine([NotNull] GCodeParser.UsedLineContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.programLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterProgramLine([NotNull] GCodeParser.ProgramLineContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.programLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitProgramLine([NotNull] GCodeParser.ProgramLineContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.flagLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFlagLine([NotNull] GCodeParser.FlagLineContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.flagLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFlagLine([NotNull] GCodeParser.FlagLineContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.emptyLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterEmptyLine([NotNull] GCodeParser.EmptyLineContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.emptyLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitEmptyLine([NotNull] GCodeParser.EmptyLineContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.program"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterProgram([NotNull] GCodeParser.ProgramContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.program"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitProgram([NotNull] GCodeParser.ProgramContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.line"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLine([NotNull] GCodeParser.LineContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.line"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLine([NotNull] GCodeParser.LineContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.lineEntry"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLineEntry([NotNull] GCodeParser.LineEntryContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.lineEntry"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLineEntry([NotNull] GCodeParser.LineEntryContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.lineNumber"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLineNumber([NotNull] GCodeParser.LineNumberContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.lineNumber"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLineNumber([NotNull] GCodeParser.LineNumberContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.word"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterWord([NotNull] GCodeParser.WordContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.word"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitWord([NotNull] GCodeParser.WordContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.comment"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterComment([NotNull] GCodeParser.CommentContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.comment"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitComment([NotNull] GCodeParser.CommentContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.midComment"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterMidComment([NotNull] GCodeParser.MidCommentContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.midComment"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitMidComment([NotNull] GCodeParser.MidCommentContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.endComment"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterEndComment([NotNull] GCodeParser.EndCommentContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.endComment"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitEndComment([NotNull] GCodeParser.EndCommentContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.flag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterFlag([NotNull] GCodeParser.FlagContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.flag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitFlag([NotNull] GCodeParser.FlagContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.number"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterNumber([NotNull] GCodeParser.NumberContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.number"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitNumber([NotNull] GCodeParser.NumberContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.decimalNumber"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDecimalNumber([NotNull] GCodeParser.DecimalNumberContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.decimalNumber"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDecimalNumber([NotNull] GCodeParser.DecimalNumberContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.dotTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterDotTerminated([NotNull] GCodeParser.DotTerminatedContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.dotTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitDotTerminated([NotNull] GCodeParser.DotTerminatedContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.whole"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterWhole([NotNull] GCodeParser.WholeContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.whole"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitWhole([NotNull] GCodeParser.WholeContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.progLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterProgLine([NotNull] GCodeParser.ProgLineContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.progLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitProgLine([NotNull] GCodeParser.ProgLineContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.lineBreak"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLineBreak([NotNull] GCodeParser.LineBreakContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.lineBreak"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLineBreak([NotNull] GCodeParser.LineBreakContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.textWithWhiteSpace"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterTextWithWhiteSpace([NotNull] GCodeParser.TextWithWhiteSpaceContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.textWithWhiteSpace"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitTextWithWhiteSpace([NotNull] GCodeParser.TextWithWhiteSpaceContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.text"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterText([NotNull] GCodeParser.TextContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.text"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitText([NotNull] GCodeParser.TextContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.letter"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterLetter([NotNull] GCodeParser.LetterContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.letter"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitLetter([NotNull] GCodeParser.LetterContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.symbol"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterSymbol([NotNull] GCodeParser.SymbolContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.symbol"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitSymbol([NotNull] GCodeParser.SymbolContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.untilWhiteSpace"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterUntilWhiteSpace([NotNull] GCodeParser.UntilWhiteSpaceContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.untilWhiteSpace"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitUntilWhiteSpace([NotNull] GCodeParser.UntilWhiteSpaceContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.inBrackets"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterInBrackets([NotNull] GCodeParser.InBracketsContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.inBrackets"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitInBrackets([NotNull] GCodeParser.InBracketsContext context);
        /// <summary>
        /// Enter a parse tree produced by <see cref="GCodeParser.restOfLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void EnterRestOfLine([NotNull] GCodeParser.RestOfLineContext context);
        /// <summary>
        /// Exit a parse tree produced by <see cref="GCodeParser.restOfLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        void ExitRestOfLine([NotNull] GCodeParser.RestOfLineContext context);
    }
}
