namespace RENDALOR.Numerics.Expressions {

using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;

/// <summary>
/// This interface defines a complete generic visitor for a parse tree produced
/// by <see cref="RENDALOR_ExpressionGrammarParser"/>.
/// </summary>
/// <typeparam name="Result">The return type of the visit operation.</typeparam>
[System.CLSCompliant(false)]
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
public interface IHAL_ExpressionGrammarVisitor<Result> : IParseTreeVisitor<Result> {
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.equal"/>.</summary>
	Result VisitEqual([NotNull] RENDALOR_ExpressionGrammarParser.EqualContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.notEqual"/>.</summary>
	Result VisitNotEqual([NotNull] RENDALOR_ExpressionGrammarParser.NotEqualContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThanOrEqual"/>.</summary>
	Result VisitLessThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.LessThanOrEqualContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThanOrEqual"/>.</summary>
	Result VisitGreaterThanOrEqual([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanOrEqualContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.lessThan"/>.</summary>
	Result VisitLessThan([NotNull] RENDALOR_ExpressionGrammarParser.LessThanContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.greaterThan"/>.</summary>
	Result VisitGreaterThan([NotNull] RENDALOR_ExpressionGrammarParser.GreaterThanContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.completeStatement"/>.</summary>
	Result VisitCompleteStatement([NotNull] RENDALOR_ExpressionGrammarParser.CompleteStatementContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.expression"/>.</summary>
	Result VisitExpression([NotNull] RENDALOR_ExpressionGrammarParser.ExpressionContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.conditional"/>.</summary>
	Result VisitConditional([NotNull] RENDALOR_ExpressionGrammarParser.ConditionalContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparison"/>.</summary>
	Result VisitComparison([NotNull] RENDALOR_ExpressionGrammarParser.ComparisonContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.bracketed"/>.</summary>
	Result VisitBracketed([NotNull] RENDALOR_ExpressionGrammarParser.BracketedContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.contained"/>.</summary>
	Result VisitContained([NotNull] RENDALOR_ExpressionGrammarParser.ContainedContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponential"/>.</summary>
	Result VisitExponential([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInputRecur"/>.</summary>
	Result VisitExponentialInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputRecurContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponentialInput"/>.</summary>
	Result VisitExponentialInput([NotNull] RENDALOR_ExpressionGrammarParser.ExponentialInputContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functional"/>.</summary>
	Result VisitFunctional([NotNull] RENDALOR_ExpressionGrammarParser.FunctionalContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multiplication"/>.</summary>
	Result VisitMultiplication([NotNull] RENDALOR_ExpressionGrammarParser.MultiplicationContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInputRecur"/>.</summary>
	Result VisitMultInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.MultInputRecurContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.multInput"/>.</summary>
	Result VisitMultInput([NotNull] RENDALOR_ExpressionGrammarParser.MultInputContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.division"/>.</summary>
	Result VisitDivision([NotNull] RENDALOR_ExpressionGrammarParser.DivisionContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInputRecur"/>.</summary>
	Result VisitDivInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.DivInputRecurContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.divInput"/>.</summary>
	Result VisitDivInput([NotNull] RENDALOR_ExpressionGrammarParser.DivInputContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sumExpression"/>.</summary>
	Result VisitSumExpression([NotNull] RENDALOR_ExpressionGrammarParser.SumExpressionContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addition"/>.</summary>
	Result VisitAddition([NotNull] RENDALOR_ExpressionGrammarParser.AdditionContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subtraction"/>.</summary>
	Result VisitSubtraction([NotNull] RENDALOR_ExpressionGrammarParser.SubtractionContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInputRecur"/>.</summary>
	Result VisitAddInputRecur([NotNull] RENDALOR_ExpressionGrammarParser.AddInputRecurContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.addInput"/>.</summary>
	Result VisitAddInput([NotNull] RENDALOR_ExpressionGrammarParser.AddInputContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.subInput"/>.</summary>
	Result VisitSubInput([NotNull] RENDALOR_ExpressionGrammarParser.SubInputContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.measurement"/>.</summary>
	Result VisitMeasurement([NotNull] RENDALOR_ExpressionGrammarParser.MeasurementContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atomic"/>.</summary>
	Result VisitAtomic([NotNull] RENDALOR_ExpressionGrammarParser.AtomicContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.numericValue"/>.</summary>
	Result VisitNumericValue([NotNull] RENDALOR_ExpressionGrammarParser.NumericValueContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.comparator"/>.</summary>
	Result VisitComparator([NotNull] RENDALOR_ExpressionGrammarParser.ComparatorContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.scientificNotation"/>.</summary>
	Result VisitScientificNotation([NotNull] RENDALOR_ExpressionGrammarParser.ScientificNotationContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.constant"/>.</summary>
	Result VisitConstant([NotNull] RENDALOR_ExpressionGrammarParser.ConstantContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.variable"/>.</summary>
	Result VisitVariable([NotNull] RENDALOR_ExpressionGrammarParser.VariableContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.num"/>.</summary>
	Result VisitNum([NotNull] RENDALOR_ExpressionGrammarParser.NumContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.dec"/>.</summary>
	Result VisitDec([NotNull] RENDALOR_ExpressionGrammarParser.DecContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.whole"/>.</summary>
	Result VisitWhole([NotNull] RENDALOR_ExpressionGrammarParser.WholeContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.pi"/>.</summary>
	Result VisitPi([NotNull] RENDALOR_ExpressionGrammarParser.PiContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.exponent"/>.</summary>
	Result VisitExponent([NotNull] RENDALOR_ExpressionGrammarParser.ExponentContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.functionKW"/>.</summary>
	Result VisitFunctionKW([NotNull] RENDALOR_ExpressionGrammarParser.FunctionKWContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sqrt"/>.</summary>
	Result VisitSqrt([NotNull] RENDALOR_ExpressionGrammarParser.SqrtContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.sin"/>.</summary>
	Result VisitSin([NotNull] RENDALOR_ExpressionGrammarParser.SinContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.asin"/>.</summary>
	Result VisitAsin([NotNull] RENDALOR_ExpressionGrammarParser.AsinContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.cos"/>.</summary>
	Result VisitCos([NotNull] RENDALOR_ExpressionGrammarParser.CosContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.acos"/>.</summary>
	Result VisitAcos([NotNull] RENDALOR_ExpressionGrammarParser.AcosContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.tan"/>.</summary>
	Result VisitTan([NotNull] RENDALOR_ExpressionGrammarParser.TanContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.atan"/>.</summary>
	Result VisitAtan([NotNull] RENDALOR_ExpressionGrammarParser.AtanContext context);
	/// <summary>Visit a parse tree produced by <see cref="RENDALOR_ExpressionGrammarParser.id"/>.</summary>
	Result VisitId([NotNull] RENDALOR_ExpressionGrammarParser.IdContext context);
}
} // namespace RENDALOR.Numerics.Expressions
