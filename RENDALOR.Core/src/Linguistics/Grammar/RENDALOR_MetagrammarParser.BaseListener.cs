namespace RENDALOR.Linguistics.Grammar {
using Antlr4.Runtime.Misc;
using IParseTreeListener = Antlr4.Runtime.Tree.IParseTreeListener;
using ITerminalNode = Antlr4.Runtime.Tree.ITerminalNode;
using IErrorNode = Antlr4.Runtime.Tree.IErrorNode;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;
using IToken = Antlr4.Runtime.IToken;

[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class RENDALOR_MetagrammarParserBaseListener : IHAL_MetagrammarParserListener {
	public virtual void EnterFunctional([NotNull] RENDALOR_MetagrammarParser.FunctionalContext context) { }
	public virtual void ExitFunctional([NotNull] RENDALOR_MetagrammarParser.FunctionalContext context) { }
	public virtual void EnterFlowControl([NotNull] RENDALOR_MetagrammarParser.FlowControlContext context) { }
	public virtual void ExitFlowControl([NotNull] RENDALOR_MetagrammarParser.FlowControlContext context) { }
	public virtual void EnterArrayArgument([NotNull] RENDALOR_MetagrammarParser.ArrayArgumentContext context) { }
	public virtual void ExitArrayArgument([NotNull] RENDALOR_MetagrammarParser.ArrayArgumentContext context) { }
	public virtual void EnterGroupArgument([NotNull] RENDALOR_MetagrammarParser.GroupArgumentContext context) { }
	public virtual void ExitGroupArgument([NotNull] RENDALOR_MetagrammarParser.GroupArgumentContext context) { }
	public virtual void EnterOptionalArgument([NotNull] RENDALOR_MetagrammarParser.OptionalArgumentContext context) { }
	public virtual void ExitOptionalArgument([NotNull] RENDALOR_MetagrammarParser.OptionalArgumentContext context) { }
	public virtual void EnterSwappableArgument([NotNull] RENDALOR_MetagrammarParser.SwappableArgumentContext context) { }
	public virtual void ExitSwappableArgument([NotNull] RENDALOR_MetagrammarParser.SwappableArgumentContext context) { }
	public virtual void EnterSingleArgument([NotNull] RENDALOR_MetagrammarParser.SingleArgumentContext context) { }
	public virtual void ExitSingleArgument([NotNull] RENDALOR_MetagrammarParser.SingleArgumentContext context) { }
	public virtual void EnterVariableArgument([NotNull] RENDALOR_MetagrammarParser.VariableArgumentContext context) { }
	public virtual void ExitVariableArgument([NotNull] RENDALOR_MetagrammarParser.VariableArgumentContext context) { }
	public virtual void EnterStringArgument([NotNull] RENDALOR_MetagrammarParser.StringArgumentContext context) { }
	public virtual void ExitStringArgument([NotNull] RENDALOR_MetagrammarParser.StringArgumentContext context) { }
	public virtual void EnterLinkArgument([NotNull] RENDALOR_MetagrammarParser.LinkArgumentContext context) { }
	public virtual void ExitLinkArgument([NotNull] RENDALOR_MetagrammarParser.LinkArgumentContext context) { }
	public virtual void EnterFixedString([NotNull] RENDALOR_MetagrammarParser.FixedStringContext context) { }
	public virtual void ExitFixedString([NotNull] RENDALOR_MetagrammarParser.FixedStringContext context) { }
	public virtual void EnterOptionalString([NotNull] RENDALOR_MetagrammarParser.OptionalStringContext context) { }
	public virtual void ExitOptionalString([NotNull] RENDALOR_MetagrammarParser.OptionalStringContext context) { }
	public virtual void EnterStatement([NotNull] RENDALOR_MetagrammarParser.StatementContext context) { }
	public virtual void ExitStatement([NotNull] RENDALOR_MetagrammarParser.StatementContext context) { }
	public virtual void EnterSyntacticExpression([NotNull] RENDALOR_MetagrammarParser.SyntacticExpressionContext context) { }
	public virtual void ExitSyntacticExpression([NotNull] RENDALOR_MetagrammarParser.SyntacticExpressionContext context) { }
	public virtual void EnterArg([NotNull] RENDALOR_MetagrammarParser.ArgContext context) { }
	public virtual void ExitArg([NotNull] RENDALOR_MetagrammarParser.ArgContext context) { }
	public virtual void EnterCompleteArgument([NotNull] RENDALOR_MetagrammarParser.CompleteArgumentContext context) { }
	public virtual void ExitCompleteArgument([NotNull] RENDALOR_MetagrammarParser.CompleteArgumentContext context) { }
	public virtual void EnterVariable([NotNull] RENDALOR_MetagrammarParser.VariableContext context) { }
	public virtual void ExitVariable([NotNull] RENDALOR_MetagrammarParser.VariableContext context) { }
	public virtual void EnterValidationMethod([NotNull] RENDALOR_MetagrammarParser.ValidationMethodContext context) { }
	public virtual void ExitValidationMethod([NotNull] RENDALOR_MetagrammarParser.ValidationMethodContext context) { }
	public virtual void EnterTargetMethod([NotNull] RENDALOR_MetagrammarParser.TargetMethodContext context) { }
	public virtual void ExitTargetMethod([NotNull] RENDALOR_MetagrammarParser.TargetMethodContext context) { }
	public virtual void EnterQualifiedMethod([NotNull] RENDALOR_MetagrammarParser.QualifiedMethodContext context) { }
	public virtual void ExitQualifiedMethod([NotNull] RENDALOR_MetagrammarParser.QualifiedMethodContext context) { }
	public virtual void EnterMethodName([NotNull] RENDALOR_MetagrammarParser.MethodNameContext context) { }
	public virtual void ExitMethodName([NotNull] RENDALOR_MetagrammarParser.MethodNameContext context) { }
	public virtual void EnterMethodNamespace([NotNull] RENDALOR_MetagrammarParser.MethodNamespaceContext context) { }
	public virtual void ExitMethodNamespace([NotNull] RENDALOR_MetagrammarParser.MethodNamespaceContext context) { }
	public virtual void EnterType([NotNull] RENDALOR_MetagrammarParser.TypeContext context) { }
	public virtual void ExitType([NotNull] RENDALOR_MetagrammarParser.TypeContext context) { }
	public virtual void EnterDefaultValue([NotNull] RENDALOR_MetagrammarParser.DefaultValueContext context) { }
	public virtual void ExitDefaultValue([NotNull] RENDALOR_MetagrammarParser.DefaultValueContext context) { }
	public virtual void EnterCodeBlock([NotNull] RENDALOR_MetagrammarParser.CodeBlockContext context) { }
	public virtual void ExitCodeBlock([NotNull] RENDALOR_MetagrammarParser.CodeBlockContext context) { }
	public virtual void EnterSeparatorStr([NotNull] RENDALOR_MetagrammarParser.SeparatorStrContext context) { }
	public virtual void ExitSeparatorStr([NotNull] RENDALOR_MetagrammarParser.SeparatorStrContext context) { }
	public virtual void EnterArrayArgSeparator([NotNull] RENDALOR_MetagrammarParser.ArrayArgSeparatorContext context) { }
	public virtual void ExitArrayArgSeparator([NotNull] RENDALOR_MetagrammarParser.ArrayArgSeparatorContext context) { }
	public virtual void EnterLink([NotNull] RENDALOR_MetagrammarParser.LinkContext context) { }
	public virtual void ExitLink([NotNull] RENDALOR_MetagrammarParser.LinkContext context) { }
	public virtual void EnterPreHyphen([NotNull] RENDALOR_MetagrammarParser.PreHyphenContext context) { }
	public virtual void ExitPreHyphen([NotNull] RENDALOR_MetagrammarParser.PreHyphenContext context) { }
	public virtual void EnterPostHyphen([NotNull] RENDALOR_MetagrammarParser.PostHyphenContext context) { }
	public virtual void ExitPostHyphen([NotNull] RENDALOR_MetagrammarParser.PostHyphenContext context) { }
	public virtual void EnterStr([NotNull] RENDALOR_MetagrammarParser.StrContext context) { }
	public virtual void ExitStr([NotNull] RENDALOR_MetagrammarParser.StrContext context) { }
	public virtual void EnterNumber([NotNull] RENDALOR_MetagrammarParser.NumberContext context) { }
	public virtual void ExitNumber([NotNull] RENDALOR_MetagrammarParser.NumberContext context) { }
	public virtual void EnterDecimalNumber([NotNull] RENDALOR_MetagrammarParser.DecimalNumberContext context) { }
	public virtual void ExitDecimalNumber([NotNull] RENDALOR_MetagrammarParser.DecimalNumberContext context) { }
	public virtual void EnterWhole([NotNull] RENDALOR_MetagrammarParser.WholeContext context) { }
	public virtual void ExitWhole([NotNull] RENDALOR_MetagrammarParser.WholeContext context) { }
	public virtual void EnterForceInline([NotNull] RENDALOR_MetagrammarParser.ForceInlineContext context) { }
	public virtual void ExitForceInline([NotNull] RENDALOR_MetagrammarParser.ForceInlineContext context) { }
	public virtual void EnterStateChange([NotNull] RENDALOR_MetagrammarParser.StateChangeContext context) { }
	public virtual void ExitStateChange([NotNull] RENDALOR_MetagrammarParser.StateChangeContext context) { }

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
} // namespace RENDALOR.Linguistics.Grammar
