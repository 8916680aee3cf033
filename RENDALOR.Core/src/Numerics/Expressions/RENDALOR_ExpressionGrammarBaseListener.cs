namespace RENDALOR.Numerics.Expressions {
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
using IToken = Antlr4.Runtime.IToken;

/// <summary>
/// This class provides an empty implementation of <see cref="IHAL_ExpressionGrammarListener"/>,
/// which can be extended to create a listener which only needs to handle a subset
/// of the available methods.
/// </summary>
[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class RENDALOR_ExpressionGrammarBaseListener : IHAL_ExpressionGrammarListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.equal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterEqual([NotNull] RENDALOR_ExpressionGrammarParser.EqualContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.equal"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitEqual([NotNull] RENDALOR_ExpressionGrammarParser.EqualContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.notEqual"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNotEqual([NotNull] RENDALOR_ExpressionGrammarParser.NotEqualContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.notEqual"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNotEqual([NotNull] RENDALOR_ExpressionGrammarParser.NotEqualContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThanOrEqual"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLessThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.LessThanOrEqualContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThanOrEqual"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLessThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.LessThanOrEqualContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThanOrEqual"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGreaterThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanOrEqualContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThanOrEqual"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGreaterThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanOrEqualContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterLessThan([NotNull] RENDALOR_ExpressionGrammarParser.LessThanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitLessThan([NotNull] RENDALOR_ExpressionGrammarParser.LessThanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterGreaterThan([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitGreaterThan([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.completeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCompleteStatement([NotNull] RENDALOR_ExpressionGrammarParser.CompleteStatementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.completeStatement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCompleteStatement([NotNull] RENDALOR_ExpressionGrammarParser.CompleteStatementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExpression([NotNull] RENDALOR_ExpressionGrammarParser.ExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.expression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExpression([NotNull] RENDALOR_ExpressionGrammarParser.ExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.conditional"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConditional([NotNull] RENDALOR_ExpressionGrammarParser.ConditionalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.conditional"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConditional([NotNull] RENDALOR_ExpressionGrammarParser.ConditionalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterComparison([NotNull] RENDALOR_ExpressionGrammarParser.ComparisonContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitComparison([NotNull] RENDALOR_ExpressionGrammarParser.ComparisonContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.bracketed"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterBracketed([NotNull] RENDALOR_ExpressionGrammarParser.BracketedContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.bracketed"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitBracketed([NotNull] RENDALOR_ExpressionGrammarParser.BracketedContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.contained"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterContained([NotNull] RENDALOR_ExpressionGrammarParser.ContainedContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.contained"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitContained([NotNull] RENDALOR_ExpressionGrammarParser.ContainedContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponential"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExponential([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponential"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExponential([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInputRecur"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExponentialInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputRecurContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInputRecur"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExponentialInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputRecurContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExponentialInput([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExponentialInput([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functional"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctional([NotNull] RENDALOR_ExpressionGrammarParser.FunctionalContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functional"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctional([NotNull] RENDALOR_ExpressionGrammarParser.FunctionalContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multiplication"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMultiplication([NotNull] RENDALOR_ExpressionGrammarParser.MultiplicationContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multiplication"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMultiplication([NotNull] RENDALOR_ExpressionGrammarParser.MultiplicationContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInputRecur"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMultInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.MultInputRecurContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInputRecur"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMultInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.MultInputRecurContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMultInput([NotNull] RENDALOR_ExpressionGrammarParser.MultInputContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMultInput([NotNull] RENDALOR_ExpressionGrammarParser.MultInputContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.division"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDivision([NotNull] RENDALOR_ExpressionGrammarParser.DivisionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.division"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDivision([NotNull] RENDALOR_ExpressionGrammarParser.DivisionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInputRecur"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDivInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.DivInputRecurContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInputRecur"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDivInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.DivInputRecurContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDivInput([NotNull] RENDALOR_ExpressionGrammarParser.DivInputContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDivInput([NotNull] RENDALOR_ExpressionGrammarParser.DivInputContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sumExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSumExpression([NotNull] RENDALOR_ExpressionGrammarParser.SumExpressionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sumExpression"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSumExpression([NotNull] RENDALOR_ExpressionGrammarParser.SumExpressionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddition([NotNull] RENDALOR_ExpressionGrammarParser.AdditionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addition"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddition([NotNull] RENDALOR_ExpressionGrammarParser.AdditionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subtraction"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSubtraction([NotNull] RENDALOR_ExpressionGrammarParser.SubtractionContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subtraction"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSubtraction([NotNull] RENDALOR_ExpressionGrammarParser.SubtractionContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInputRecur"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.AddInputRecurContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInputRecur"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.AddInputRecurContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAddInput([NotNull] RENDALOR_ExpressionGrammarParser.AddInputContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAddInput([NotNull] RENDALOR_ExpressionGrammarParser.AddInputContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSubInput([NotNull] RENDALOR_ExpressionGrammarParser.SubInputContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subInput"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSubInput([NotNull] RENDALOR_ExpressionGrammarParser.SubInputContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.measurement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterMeasurement([NotNull] RENDALOR_ExpressionGrammarParser.MeasurementContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.measurement"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitMeasurement([NotNull] RENDALOR_ExpressionGrammarParser.MeasurementContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atomic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAtomic([NotNull] RENDALOR_ExpressionGrammarParser.AtomicContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atomic"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAtomic([NotNull] RENDALOR_ExpressionGrammarParser.AtomicContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.numericValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNumericValue([NotNull] RENDALOR_ExpressionGrammarParser.NumericValueContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.numericValue"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNumericValue([NotNull] RENDALOR_ExpressionGrammarParser.NumericValueContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterComparator([NotNull] RENDALOR_ExpressionGrammarParser.ComparatorContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparator"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitComparator([NotNull] RENDALOR_ExpressionGrammarParser.ComparatorContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.scientificNotation"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterScientificNotation([NotNull] RENDALOR_ExpressionGrammarParser.ScientificNotationContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.scientificNotation"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitScientificNotation([NotNull] RENDALOR_ExpressionGrammarParser.ScientificNotationContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterConstant([NotNull] RENDALOR_ExpressionGrammarParser.ConstantContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.constant"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitConstant([NotNull] RENDALOR_ExpressionGrammarParser.ConstantContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterVariable([NotNull] RENDALOR_ExpressionGrammarParser.VariableContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.variable"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitVariable([NotNull] RENDALOR_ExpressionGrammarParser.VariableContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterNum([NotNull] RENDALOR_ExpressionGrammarParser.NumContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.num"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitNum([NotNull] RENDALOR_ExpressionGrammarParser.NumContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.dec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterDec([NotNull] RENDALOR_ExpressionGrammarParser.DecContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.dec"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitDec([NotNull] RENDALOR_ExpressionGrammarParser.DecContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.whole"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterWhole([NotNull] RENDALOR_ExpressionGrammarParser.WholeContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.whole"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitWhole([NotNull] RENDALOR_ExpressionGrammarParser.WholeContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.pi"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterPi([NotNull] RENDALOR_ExpressionGrammarParser.PiContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.pi"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitPi([NotNull] RENDALOR_ExpressionGrammarParser.PiContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponent"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterExponent([NotNull] RENDALOR_ExpressionGrammarParser.ExponentContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponent"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitExponent([NotNull] RENDALOR_ExpressionGrammarParser.ExponentContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functionKW"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterFunctionKW([NotNull] RENDALOR_ExpressionGrammarParser.FunctionKWContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functionKW"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitFunctionKW([NotNull] RENDALOR_ExpressionGrammarParser.FunctionKWContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sqrt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSqrt([NotNull] RENDALOR_ExpressionGrammarParser.SqrtContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sqrt"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSqrt([NotNull] RENDALOR_ExpressionGrammarParser.SqrtContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterSin([NotNull] RENDALOR_ExpressionGrammarParser.SinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitSin([NotNull] RENDALOR_ExpressionGrammarParser.SinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.asin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAsin([NotNull] RENDALOR_ExpressionGrammarParser.AsinContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.asin"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAsin([NotNull] RENDALOR_ExpressionGrammarParser.AsinContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.cos"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterCos([NotNull] RENDALOR_ExpressionGrammarParser.CosContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.cos"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitCos([NotNull] RENDALOR_ExpressionGrammarParser.CosContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.acos"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAcos([NotNull] RENDALOR_ExpressionGrammarParser.AcosContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.acos"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAcos([NotNull] RENDALOR_ExpressionGrammarParser.AcosContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.tan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterTan([NotNull] RENDALOR_ExpressionGrammarParser.TanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.tan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitTan([NotNull] RENDALOR_ExpressionGrammarParser.TanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterAtan([NotNull] RENDALOR_ExpressionGrammarParser.AtanContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atan"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitAtan([NotNull] RENDALOR_ExpressionGrammarParser.AtanContext context) { }
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void EnterId([NotNull] RENDALOR_ExpressionGrammarParser.IdContext context) { }
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.id"/>.
	/// <para>The default implementation does nothing.</para>
	/// </summary>
	/// <param name="context">The parse tree.</param>
	public virtual void ExitId([NotNull] RENDALOR_ExpressionGrammarParser.IdContext context) { }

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
} // namespace RENDALOR.Numerics.Expressions
