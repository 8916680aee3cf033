namespace RENDALOR.Numerics.Expressions
{
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;
    using IParseTree = Antlr4.Runtime.Tree.IParseTree;
    using TerminalNodeImpl = Antlr4.Runtime.Tree.TerminalNodeImpl;

    /// <summary>
    /// This class provides an empty implementation of {@link IHAL_ExpressionGrammarVisitor},
    /// which can be extended to create a visitor which only needs to handle a subset
    /// of the available methods.
    /// </summary>
    /// <typeparam name="Result">The return type of the visit operation.</typeparam>
    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public class RENDALOR_ExpressionGrammarBaseVisitor<Result> : AbstractParseTreeVisitor<Result>, IHAL_ExpressionGrammarVisitor<Result> {
        /// <summary>
        /// Visit a parse tree produced by the <c>equal</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitEqual([NotNull] RENDALOR_ExpressionGrammarParser.EqualContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>notEqual</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitNotEqual([NotNull] RENDALOR_ExpressionGrammarParser.NotEqualContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>lessThanOrEqual</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitLessThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.LessThanOrEqualContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>greaterThanOrEqual</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitGreaterThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanOrEqualContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>lessThan</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitLessThan([NotNull] RENDALOR_ExpressionGrammarParser.LessThanContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>greaterThan</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitGreaterThan([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.completeStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitCompleteStatement([NotNull] RENDALOR_ExpressionGrammarParser.CompleteStatementContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>expression</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.expression"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitExpression([NotNull] RENDALOR_ExpressionGrammarParser.ExpressionContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>conditional</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.conditionalStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitConditional([NotNull] RENDALOR_ExpressionGrammarParser.ConditionalContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>comparison</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.conditionalStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitComparison([NotNull] RENDALOR_ExpressionGrammarParser.ComparisonContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>bracketed</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.conditionalStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitBracketed([NotNull] RENDALOR_ExpressionGrammarParser.BracketedContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>contained</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.containedStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitContained([NotNull] RENDALOR_ExpressionGrammarParser.ContainedContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>exponential</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.exponentialStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitExponential([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>exponentialInputRecur</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.exponentialInput"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitExponentialInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputRecurContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>exponentialInput</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.exponentialInput"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitExponentialInput([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>functional</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.functionStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitFunctional([NotNull] RENDALOR_ExpressionGrammarParser.FunctionalContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>multiplication</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.multiplicationStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitMultiplication([NotNull] RENDALOR_ExpressionGrammarParser.MultiplicationContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>multInputRecur</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.multInput"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitMultInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.MultInputRecurContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>multInput</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.multInput"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitMultInput([NotNull] RENDALOR_ExpressionGrammarParser.MultInputContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>division</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.divisionStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitDivision([NotNull] RENDALOR_ExpressionGrammarParser.DivisionContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>divInputRecur</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.divInput"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitDivInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.DivInputRecurContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>divInput</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.divInput"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitDivInput([NotNull] RENDALOR_ExpressionGrammarParser.DivInputContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>sumExpression</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.sumExpression"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitSumExpression([NotNull] RENDALOR_ExpressionGrammarParser.SumExpressionContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>addition</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.combinatorialStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitAddition([NotNull] RENDALOR_ExpressionGrammarParser.AdditionContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>subtraction</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.combinatorialStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitSubtraction([NotNull] RENDALOR_ExpressionGrammarParser.SubtractionContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>addInputRecur</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.addInput"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitAddInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.AddInputRecurContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>addInput</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.addInput"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitAddInput([NotNull] RENDALOR_ExpressionGrammarParser.AddInputContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>subInput</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.subInput"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitSubInput([NotNull] RENDALOR_ExpressionGrammarParser.SubInputContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by the <c>measurement</c>
        /// labeled alternative in <see cref="RENDALOR_ExpressionGrammarParser.measurementStatement"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitMeasurement([NotNull] RENDALOR_ExpressionGrammarParser.MeasurementContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atomic"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitAtomic([NotNull] RENDALOR_ExpressionGrammarParser.AtomicContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.numericValue"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitNumericValue([NotNull] RENDALOR_ExpressionGrammarParser.NumericValueContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparator"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitComparator([NotNull] RENDALOR_ExpressionGrammarParser.ComparatorContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.scientificNotation"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitScientificNotation([NotNull] RENDALOR_ExpressionGrammarParser.ScientificNotationContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.constant"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitConstant([NotNull] RENDALOR_ExpressionGrammarParser.ConstantContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.variable"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitVariable([NotNull] RENDALOR_ExpressionGrammarParser.VariableContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.num"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitNum([NotNull] RENDALOR_ExpressionGrammarParser.NumContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.dec"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitDec([NotNull] RENDALOR_ExpressionGrammarParser.DecContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.whole"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitWhole([NotNull] RENDALOR_ExpressionGrammarParser.WholeContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.pi"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitPi([NotNull] RENDALOR_ExpressionGrammarParser.PiContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponent"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitExponent([NotNull] RENDALOR_ExpressionGrammarParser.ExponentContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functionKW"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitFunctionKW([NotNull] RENDALOR_ExpressionGrammarParser.FunctionKWContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sqrt"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitSqrt([NotNull] RENDALOR_ExpressionGrammarParser.SqrtContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sin"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitSin([NotNull] RENDALOR_ExpressionGrammarParser.SinContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.asin"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitAsin([NotNull] RENDALOR_ExpressionGrammarParser.AsinContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.cos"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitCos([NotNull] RENDALOR_ExpressionGrammarParser.CosContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.acos"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitAcos([NotNull] RENDALOR_ExpressionGrammarParser.AcosContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.tan"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitTan([NotNull] RENDALOR_ExpressionGrammarParser.TanContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atan"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitAtan([NotNull] RENDALOR_ExpressionGrammarParser.AtanContext context) { return VisitChildren(context); }

        /// <summary>
        /// Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.id"/>.
        /// <para>
        /// The default implementation returns the result of calling
        /// <see cref="AbstractParseTreeVisitor{Result}.VisitChildren(IRuleNode)"/> on <paramref name="context"/>.
        /// </para>
        /// </summary>
        /// <param name="context">The parse tree.</param>
        /// <return>The visitor result.</return>
        public virtual Result VisitId([NotNull] RENDALOR_ExpressionGrammarParser.IdContext context) { return VisitChildren(context); }
    }
} // namespace RENDALOR.Numerics.Expressions
