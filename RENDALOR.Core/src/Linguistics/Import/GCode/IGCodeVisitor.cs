namespace RENDALOR.Linguistics.Import.GCode
{
    using System;
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;

    /// <summary>
    /// This interface defines a complete generic visitor for a parse tree produced
    /// by <see cref="GCodeParser"/>.
    /// </summary>
    /// <typeparam name="Result">The return type of the visit operation.</typeparam>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public interface IGCodeVisitor<Result> : IParseTreeVisitor<Result> {
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.commentLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitCommentLine([NotNull] GCodeParser.CommentLineContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.usedLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitUsedLine([NotNull] GCodeParser.UsedLineContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.programLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitProgramLine([NotNull] GCodeParser.ProgramLineContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.flagLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFlagLine([NotNull] GCodeParser.FlagLineContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.emptyLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitEmptyLine([NotNull] GCodeParser.EmptyLineContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.program"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitProgram([NotNull] GCodeParser.ProgramContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.line"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLine([NotNull] GCodeParser.LineContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.lineEntry"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLineEntry([NotNull] GCodeParser.LineEntryContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.lineNumber"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLineNumber([NotNull] GCodeParser.LineNumberContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.word"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitWord([NotNull] GCodeParser.WordContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.comment"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitComment([NotNull] GCodeParser.CommentContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.midComment"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitMidComment([NotNull] GCodeParser.MidCommentContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.endComment"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitEndComment([NotNull] GCodeParser.EndCommentContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.flag"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitFlag([NotNull] GCodeParser.FlagContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.number"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitNumber([NotNull] GCodeParser.NumberContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.decimalNumber"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitDecimalNumber([NotNull] GCodeParser.DecimalNumberContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.dotTerminated"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitDotTerminated([NotNull] GCodeParser.DotTerminatedContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.whole"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitWhole([NotNull] GCodeParser.WholeContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.progLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitProgLine([NotNull] GCodeParser.ProgLineContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.lineBreak"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLineBreak([NotNull] GCodeParser.LineBreakContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.textWithWhiteSpace"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitTextWithWhiteSpace([NotNull] GCodeParser.TextWithWhiteSpaceContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.text"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitText([NotNull] GCodeParser.TextContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.letter"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitLetter([NotNull] GCodeParser.LetterContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.symbol"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitSymbol([NotNull] GCodeParser.SymbolContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.untilWhiteSpace"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitUntilWhiteSpace([NotNull] GCodeParser.UntilWhiteSpaceContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.inBrackets"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitInBrackets([NotNull] GCodeParser.InBracketsContext context);
        /// <summary>
        /// Visit a parse tree produced by <see cref="GCodeParser.restOfLine"/>.
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        Result VisitRestOfLine([NotNull] GCodeParser.RestOfLineContext context);
    }
}
