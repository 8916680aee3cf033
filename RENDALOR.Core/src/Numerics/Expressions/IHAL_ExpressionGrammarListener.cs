namespace RENDALOR.Numerics.Expressions {
using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;

using IToken = Antlr4.Runtime.IToken;

using Antlr4.Runtime.Tree;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
/// <summary>
/// This interface defines a complete listener for a parse tree produced by
/// <see cref="RENDALOR_ExpressionGrammarParser"/>.
/// </summary>
[System.CLSCompliant(false)]
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
public interface IHAL_ExpressionGrammarListener : IParseTreeListener {
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.equal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterEqual([NotNull] RENDALOR_ExpressionGrammarParser.EqualContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.equal"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitEqual([NotNull] RENDALOR_ExpressionGrammarParser.EqualContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.notEqual"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNotEqual([NotNull] RENDALOR_ExpressionGrammarParser.NotEqualContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.notEqual"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNotEqual([NotNull] RENDALOR_ExpressionGrammarParser.NotEqualContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThanOrEqual"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLessThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.LessThanOrEqualContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThanOrEqual"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLessThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.LessThanOrEqualContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThanOrEqual"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterGreaterThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanOrEqualContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThanOrEqual"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitGreaterThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanOrEqualContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThan"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterLessThan([NotNull] RENDALOR_ExpressionGrammarParser.LessThanContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThan"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitLessThan([NotNull] RENDALOR_ExpressionGrammarParser.LessThanContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThan"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterGreaterThan([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThan"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitGreaterThan([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.completeStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterCompleteStatement([NotNull] RENDALOR_ExpressionGrammarParser.CompleteStatementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.completeStatement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitCompleteStatement([NotNull] RENDALOR_ExpressionGrammarParser.CompleteStatementContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExpression([NotNull] RENDALOR_ExpressionGrammarParser.ExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.expression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExpression([NotNull] RENDALOR_ExpressionGrammarParser.ExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.conditional"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterConditional([NotNull] RENDALOR_ExpressionGrammarParser.ConditionalContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.conditional"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitConditional([NotNull] RENDALOR_ExpressionGrammarParser.ConditionalContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterComparison([NotNull] RENDALOR_ExpressionGrammarParser.ComparisonContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitComparison([NotNull] RENDALOR_ExpressionGrammarParser.ComparisonContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.bracketed"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterBracketed([NotNull] RENDALOR_ExpressionGrammarParser.BracketedContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.bracketed"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitBracketed([NotNull] RENDALOR_ExpressionGrammarParser.BracketedContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.contained"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterContained([NotNull] RENDALOR_ExpressionGrammarParser.ContainedContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.contained"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitContained([NotNull] RENDALOR_ExpressionGrammarParser.ContainedContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponential"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExponential([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponential"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExponential([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInputRecur"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExponentialInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputRecurContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInputRecur"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExponentialInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputRecurContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExponentialInput([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExponentialInput([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functional"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFunctional([NotNull] RENDALOR_ExpressionGrammarParser.FunctionalContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functional"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFunctional([NotNull] RENDALOR_ExpressionGrammarParser.FunctionalContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multiplication"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMultiplication([NotNull] RENDALOR_ExpressionGrammarParser.MultiplicationContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multiplication"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMultiplication([NotNull] RENDALOR_ExpressionGrammarParser.MultiplicationContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInputRecur"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMultInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.MultInputRecurContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInputRecur"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMultInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.MultInputRecurContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMultInput([NotNull] RENDALOR_ExpressionGrammarParser.MultInputContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMultInput([NotNull] RENDALOR_ExpressionGrammarParser.MultInputContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.division"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDivision([NotNull] RENDALOR_ExpressionGrammarParser.DivisionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.division"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDivision([NotNull] RENDALOR_ExpressionGrammarParser.DivisionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInputRecur"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDivInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.DivInputRecurContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInputRecur"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDivInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.DivInputRecurContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDivInput([NotNull] RENDALOR_ExpressionGrammarParser.DivInputContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDivInput([NotNull] RENDALOR_ExpressionGrammarParser.DivInputContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sumExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSumExpression([NotNull] RENDALOR_ExpressionGrammarParser.SumExpressionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sumExpression"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSumExpression([NotNull] RENDALOR_ExpressionGrammarParser.SumExpressionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addition"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAddition([NotNull] RENDALOR_ExpressionGrammarParser.AdditionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addition"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAddition([NotNull] RENDALOR_ExpressionGrammarParser.AdditionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subtraction"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSubtraction([NotNull] RENDALOR_ExpressionGrammarParser.SubtractionContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subtraction"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSubtraction([NotNull] RENDALOR_ExpressionGrammarParser.SubtractionContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInputRecur"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAddInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.AddInputRecurContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInputRecur"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAddInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.AddInputRecurContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAddInput([NotNull] RENDALOR_ExpressionGrammarParser.AddInputContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAddInput([NotNull] RENDALOR_ExpressionGrammarParser.AddInputContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSubInput([NotNull] RENDALOR_ExpressionGrammarParser.SubInputContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subInput"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSubInput([NotNull] RENDALOR_ExpressionGrammarParser.SubInputContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.measurement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterMeasurement([NotNull] RENDALOR_ExpressionGrammarParser.MeasurementContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.measurement"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitMeasurement([NotNull] RENDALOR_ExpressionGrammarParser.MeasurementContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atomic"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAtomic([NotNull] RENDALOR_ExpressionGrammarParser.AtomicContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atomic"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAtomic([NotNull] RENDALOR_ExpressionGrammarParser.AtomicContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.numericValue"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNumericValue([NotNull] RENDALOR_ExpressionGrammarParser.NumericValueContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.numericValue"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNumericValue([NotNull] RENDALOR_ExpressionGrammarParser.NumericValueContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparator"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterComparator([NotNull] RENDALOR_ExpressionGrammarParser.ComparatorContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparator"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitComparator([NotNull] RENDALOR_ExpressionGrammarParser.ComparatorContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.scientificNotation"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterScientificNotation([NotNull] RENDALOR_ExpressionGrammarParser.ScientificNotationContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.scientificNotation"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitScientificNotation([NotNull] RENDALOR_ExpressionGrammarParser.ScientificNotationContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.constant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterConstant([NotNull] RENDALOR_ExpressionGrammarParser.ConstantContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.constant"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitConstant([NotNull] RENDALOR_ExpressionGrammarParser.ConstantContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.variable"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterVariable([NotNull] RENDALOR_ExpressionGrammarParser.VariableContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.variable"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitVariable([NotNull] RENDALOR_ExpressionGrammarParser.VariableContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.num"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterNum([NotNull] RENDALOR_ExpressionGrammarParser.NumContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.num"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitNum([NotNull] RENDALOR_ExpressionGrammarParser.NumContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.dec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterDec([NotNull] RENDALOR_ExpressionGrammarParser.DecContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.dec"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitDec([NotNull] RENDALOR_ExpressionGrammarParser.DecContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.whole"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterWhole([NotNull] RENDALOR_ExpressionGrammarParser.WholeContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.whole"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitWhole([NotNull] RENDALOR_ExpressionGrammarParser.WholeContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.pi"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterPi([NotNull] RENDALOR_ExpressionGrammarParser.PiContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.pi"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitPi([NotNull] RENDALOR_ExpressionGrammarParser.PiContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponent"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterExponent([NotNull] RENDALOR_ExpressionGrammarParser.ExponentContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponent"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitExponent([NotNull] RENDALOR_ExpressionGrammarParser.ExponentContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functionKW"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterFunctionKW([NotNull] RENDALOR_ExpressionGrammarParser.FunctionKWContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functionKW"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitFunctionKW([NotNull] RENDALOR_ExpressionGrammarParser.FunctionKWContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sqrt"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSqrt([NotNull] RENDALOR_ExpressionGrammarParser.SqrtContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sqrt"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSqrt([NotNull] RENDALOR_ExpressionGrammarParser.SqrtContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sin"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterSin([NotNull] RENDALOR_ExpressionGrammarParser.SinContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sin"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitSin([NotNull] RENDALOR_ExpressionGrammarParser.SinContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.asin"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAsin([NotNull] RENDALOR_ExpressionGrammarParser.AsinContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.asin"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAsin([NotNull] RENDALOR_ExpressionGrammarParser.AsinContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.cos"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterCos([NotNull] RENDALOR_ExpressionGrammarParser.CosContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.cos"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitCos([NotNull] RENDALOR_ExpressionGrammarParser.CosContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.acos"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAcos([NotNull] RENDALOR_ExpressionGrammarParser.AcosContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.acos"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAcos([NotNull] RENDALOR_ExpressionGrammarParser.AcosContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.tan"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterTan([NotNull] RENDALOR_ExpressionGrammarParser.TanContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.tan"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitTan([NotNull] RENDALOR_ExpressionGrammarParser.TanContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atan"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterAtan([NotNull] RENDALOR_ExpressionGrammarParser.AtanContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atan"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitAtan([NotNull] RENDALOR_ExpressionGrammarParser.AtanContext context);
	/// <summary>
	/// Enter a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.id"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void EnterId([NotNull] RENDALOR_ExpressionGrammarParser.IdContext context);
	/// <summary>
	/// Exit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.id"/>.
	/// </summary>
	/// <param name="context">The parse tree.</param>
	void ExitId([NotNull] RENDALOR_ExpressionGrammarParser.IdContext context);
}
} // namespace RENDALOR.Numerics.Expressions
