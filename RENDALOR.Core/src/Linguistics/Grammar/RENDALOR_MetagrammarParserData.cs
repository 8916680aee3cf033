/*
 * Declares the contracts used when reading metagrammar text. The first is an internal interface
 * for one parsed metasyntax argument, and the second is an internal interface for arguments that
 * may mark a state change. The last two are listener and visitor interfaces over the rule contexts
 * of RENDALOR_MetagrammarParser. A tree walker drives a listener by calling Enter for a node, then
 * the callbacks for its children, then Exit for the node. A visitor instead returns a Result from
 * each Visit call. Both parser interfaces cover the same thirty-six context types, and every
 * implementing class must supply a member for each one.
 */
namespace RENDALOR.Linguistics.Grammar
{
    #region Imports

    using RENDALOR.Linguistics.Definition;
    using RENDALOR.Linguistics.Export;

    using System;
    using System.CodeDom.Compiler;
    using System.Collections.Generic;

    using Antlr4.Runtime;
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;
    using DFA = Antlr4.Runtime.Dfa.DFA;

    #endregion
    #region Interfaces

    /// <summary>
    /// Contract for one argument of a metasyntax definition: its optional flag, read-only
    /// completeness and validity checks, an optional named validation method with attached data,
    /// the machine language it belongs to, and two renderings, one as a CodeBlock for export and
    /// one as a string. It extends ICloneable&lt;IHAL_MetaSyntaxArgument&gt;, so a copy comes back
    /// typed as this interface without a cast.
    /// </summary>
    internal interface IHAL_MetaSyntaxArgument : ICloneable<IHAL_MetaSyntaxArgument>
    {
        /// <summary>
        /// This is the only boolean here with a setter, so code holding the interface can make an
        /// argument optional or required after it is built.
        /// </summary>
        bool Optional { get; set; }
        /// <summary>
        /// IsComplete and IsValid have no setter in this interface, so callers can only read them;
        /// how each is worked out is left to the implementing class.
        /// </summary>
        bool IsComplete { get; }
        bool IsValid { get; }
        bool RequiresValidationMethodInvoke { get; }
        bool RequiresStaticValidationMethodInvoke { get; }
        /// <summary>
        /// Exposed as a List&lt;object&gt; with no setter, so callers can change the list's
        /// contents but cannot replace the list itself; AddValidationData is the interface's own
        /// way to add an item.
        /// </summary>
        List<object> ValidationData { get; }

        MachineLanguage Language { get; set; }

        /// <summary>
        /// SetValidationMethod also takes three strings, ordered variable name, method name,
        /// namespace, which differs from the order of these properties; pass its arguments by
        /// parameter name to avoid swapping the method name and the namespace.
        /// </summary>
        string ValidationName { get; set; }
        string ValidationMethodNamespace { get; set; }
        string ValidationMethodName { get; set; }

        /// <summary>
        /// Renders the argument as a CodeBlock for the given LanguageExportGraph. Declaration mode
        /// defaults to Inline, as in RenderToString, and a bare call passes a null host function
        /// and an empty property chain; only this form receives the graph, host function and
        /// property chain.
        /// </summary>
        CodeBlock RenderToCodeBlock(LanguageExportGraph graph, DeclarationMode declarationMode = DeclarationMode.Inline, SyntacticFunction hostFunction = null, string propertyChain = "");
        string RenderToString(DeclarationMode declarationMode = DeclarationMode.Inline);
        void SetValidationMethod(string variableName, string methodName, string methodNamespace);
        /// <summary>
        /// The index defaults to -1 and is handed to the implementation as is; the interface does
        /// not say where an item goes for a negative index.
        /// </summary>
        void AddValidationData(object obj, int index = -1);
    }

    /// <summary>
    /// Kept apart from IHAL_MetaSyntaxArgument and not derived from it, so an argument class that
    /// can mark a state change has to implement both interfaces.
    /// </summary>
    internal interface IHAL_StateChangeMetaSyntaxArgument
    {
        /// <summary>
        /// Both members are read-only here; IsStateChange and StateChanged are separate flags, and
        /// neither can be set through this interface.
        /// </summary>
        bool IsStateChange { get; }
        bool StateChanged { get; }
    }
    #endregion

    #region Compiled Classes

    /// <summary>
    /// Listener callbacks with one Enter and one Exit method per rule context of
    /// RENDALOR_MetagrammarParser. Each returns void, so anything built during a walk must be kept
    /// in the implementer's own fields, such as a stack pushed in Enter and popped in Exit. An
    /// implementing class must supply all seventy-two methods even if most are empty.
    /// </summary>
    [CLSCompliant(false), GeneratedCode("ANTLR", "4.6.6")]
	public interface IHAL_MetagrammarParserListener : IParseTreeListener {
		/// <summary>
		/// For a node, Enter runs before any callback of its children and Exit runs after all of
		/// them, so nested nodes produce strictly nested Enter and Exit pairs.
		/// </summary>
		void EnterFunctional([NotNull] RENDALOR_MetagrammarParser.FunctionalContext context);
		void ExitFunctional([NotNull] RENDALOR_MetagrammarParser.FunctionalContext context);

		void EnterFlowControl([NotNull] RENDALOR_MetagrammarParser.FlowControlContext context);
		void ExitFlowControl([NotNull] RENDALOR_MetagrammarParser.FlowControlContext context);

		void EnterArrayArgument([NotNull] RENDALOR_MetagrammarParser.ArrayArgumentContext context);
		void ExitArrayArgument([NotNull] RENDALOR_MetagrammarParser.ArrayArgumentContext context);

		void EnterGroupArgument([NotNull] RENDALOR_MetagrammarParser.GroupArgumentContext context);
		void ExitGroupArgument([NotNull] RENDALOR_MetagrammarParser.GroupArgumentContext context);

		void EnterOptionalArgument([NotNull] RENDALOR_MetagrammarParser.OptionalArgumentContext context);
		void ExitOptionalArgument([NotNull] RENDALOR_MetagrammarParser.OptionalArgumentContext context);

		void EnterSwappableArgument([NotNull] RENDALOR_MetagrammarParser.SwappableArgumentContext context);
		void ExitSwappableArgument([NotNull] RENDALOR_MetagrammarParser.SwappableArgumentContext context);

		void EnterSingleArgument([NotNull] RENDALOR_MetagrammarParser.SingleArgumentContext context);
		void ExitSingleArgument([NotNull] RENDALOR_MetagrammarParser.SingleArgumentContext context);

		void EnterVariableArgument([NotNull] RENDALOR_MetagrammarParser.VariableArgumentContext context);
		void ExitVariableArgument([NotNull] RENDALOR_MetagrammarParser.VariableArgumentContext context);

		void EnterStringArgument([NotNull] RENDALOR_MetagrammarParser.StringArgumentContext context);
		void ExitStringArgument([NotNull] RENDALOR_MetagrammarParser.StringArgumentContext context);

		void EnterLinkArgument([NotNull] RENDALOR_MetagrammarParser.LinkArgumentContext context);
		void ExitLinkArgument([NotNull] RENDALOR_MetagrammarParser.LinkArgumentContext context);

		void EnterFixedString([NotNull] RENDALOR_MetagrammarParser.FixedStringContext context);
		void ExitFixedString([NotNull] RENDALOR_MetagrammarParser.FixedStringContext context);

		void EnterOptionalString([NotNull] RENDALOR_MetagrammarParser.OptionalStringContext context);
		void ExitOptionalString([NotNull] RENDALOR_MetagrammarParser.OptionalStringContext context);

		void EnterStatement([NotNull] RENDALOR_MetagrammarParser.StatementContext context);
		void ExitStatement([NotNull] RENDALOR_MetagrammarParser.StatementContext context);

		void EnterSyntacticExpression([NotNull] RENDALOR_MetagrammarParser.SyntacticExpressionContext context);
		void ExitSyntacticExpression([NotNull] RENDALOR_MetagrammarParser.SyntacticExpressionContext context);

		void EnterArg([NotNull] RENDALOR_MetagrammarParser.ArgContext context);
		void ExitArg([NotNull] RENDALOR_MetagrammarParser.ArgContext context);

		void EnterCompleteArgument([NotNull] RENDALOR_MetagrammarParser.CompleteArgumentContext context);
		void ExitCompleteArgument([NotNull] RENDALOR_MetagrammarParser.CompleteArgumentContext context);

		void EnterVariable([NotNull] RENDALOR_MetagrammarParser.VariableContext context);
		void ExitVariable([NotNull] RENDALOR_MetagrammarParser.VariableContext context);

		/// <summary>
		/// ValidationMethod, TargetMethod, QualifiedMethod, MethodName and MethodNamespace each
		/// have their own pair, so a listener reading a method reference may receive several
		/// callbacks for it rather than one.
		/// </summary>
		void EnterValidationMethod([NotNull] RENDALOR_MetagrammarParser.ValidationMethodContext context);
		void ExitValidationMethod([NotNull] RENDALOR_MetagrammarParser.ValidationMethodContext context);

		void EnterTargetMethod([NotNull] RENDALOR_MetagrammarParser.TargetMethodContext context);
		void ExitTargetMethod([NotNull] RENDALOR_MetagrammarParser.TargetMethodContext context);

		void EnterQualifiedMethod([NotNull] RENDALOR_MetagrammarParser.QualifiedMethodContext context);
		void ExitQualifiedMethod([NotNull] RENDALOR_MetagrammarParser.QualifiedMethodContext context);

		void EnterMethodName([NotNull] RENDALOR_MetagrammarParser.MethodNameContext context);
		void ExitMethodName([NotNull] RENDALOR_MetagrammarParser.MethodNameContext context);

		void EnterMethodNamespace([NotNull] RENDALOR_MetagrammarParser.MethodNamespaceContext context);
		void ExitMethodNamespace([NotNull] RENDALOR_MetagrammarParser.MethodNamespaceContext context);

		void EnterType([NotNull] RENDALOR_MetagrammarParser.TypeContext context);
		void ExitType([NotNull] RENDALOR_MetagrammarParser.TypeContext context);

		void EnterDefaultValue([NotNull] RENDALOR_MetagrammarParser.DefaultValueContext context);
		void ExitDefaultValue([NotNull] RENDALOR_MetagrammarParser.DefaultValueContext context);

		void EnterCodeBlock([NotNull] RENDALOR_MetagrammarParser.CodeBlockContext context);
		void ExitCodeBlock([NotNull] RENDALOR_MetagrammarParser.CodeBlockContext context);

		void EnterSeparatorStr([NotNull] RENDALOR_MetagrammarParser.SeparatorStrContext context);
		void ExitSeparatorStr([NotNull] RENDALOR_MetagrammarParser.SeparatorStrContext context);

		void EnterArrayArgSeparator([NotNull] RENDALOR_MetagrammarParser.ArrayArgSeparatorContext context);
		void ExitArrayArgSeparator([NotNull] RENDALOR_MetagrammarParser.ArrayArgSeparatorContext context);

		void EnterLink([NotNull] RENDALOR_MetagrammarParser.LinkContext context);
		void ExitLink([NotNull] RENDALOR_MetagrammarParser.LinkContext context);

		void EnterPreHyphen([NotNull] RENDALOR_MetagrammarParser.PreHyphenContext context);
		void ExitPreHyphen([NotNull] RENDALOR_MetagrammarParser.PreHyphenContext context);

		void EnterPostHyphen([NotNull] RENDALOR_MetagrammarParser.PostHyphenContext context);
		void ExitPostHyphen([NotNull] RENDALOR_MetagrammarParser.PostHyphenContext context);

		void EnterStr([NotNull] RENDALOR_MetagrammarParser.StrContext context);
		void ExitStr([NotNull] RENDALOR_MetagrammarParser.StrContext context);

		void EnterNumber([NotNull] RENDALOR_MetagrammarParser.NumberContext context);
		void ExitNumber([NotNull] RENDALOR_MetagrammarParser.NumberContext context);

		void EnterDecimalNumber([NotNull] RENDALOR_MetagrammarParser.DecimalNumberContext context);
		void ExitDecimalNumber([NotNull] RENDALOR_MetagrammarParser.DecimalNumberContext context);

		void EnterWhole([NotNull] RENDALOR_MetagrammarParser.WholeContext context);
		void ExitWhole([NotNull] RENDALOR_MetagrammarParser.WholeContext context);

		void EnterForceInline([NotNull] RENDALOR_MetagrammarParser.ForceInlineContext context);
		void ExitForceInline([NotNull] RENDALOR_MetagrammarParser.ForceInlineContext context);

		void EnterStateChange([NotNull] RENDALOR_MetagrammarParser.StateChangeContext context);
		void ExitStateChange([NotNull] RENDALOR_MetagrammarParser.StateChangeContext context);
	}
	/// <summary>
	/// Visitor counterpart of the listener, over the same thirty-six context types. Each Visit
	/// method returns a Result to its caller, so values can be passed back up the tree directly.
	/// The visitor itself decides which children it visits and when.
	/// </summary>
	[CLSCompliant(false), GeneratedCode("ANTLR", "4.6.6")]
	public interface IHAL_MetagrammarParserVisitor<Result> : IParseTreeVisitor<Result> {
		Result VisitFunctional([NotNull] RENDALOR_MetagrammarParser.FunctionalContext context);

		Result VisitFlowControl([NotNull] RENDALOR_MetagrammarParser.FlowControlContext context);

		Result VisitArrayArgument([NotNull] RENDALOR_MetagrammarParser.ArrayArgumentContext context);

		Result VisitGroupArgument([NotNull] RENDALOR_MetagrammarParser.GroupArgumentContext context);

		Result VisitOptionalArgument([NotNull] RENDALOR_MetagrammarParser.OptionalArgumentContext context);

		Result VisitSwappableArgument([NotNull] RENDALOR_MetagrammarParser.SwappableArgumentContext context);

		Result VisitSingleArgument([NotNull] RENDALOR_MetagrammarParser.SingleArgumentContext context);

		Result VisitVariableArgument([NotNull] RENDALOR_MetagrammarParser.VariableArgumentContext context);

		Result VisitStringArgument([NotNull] RENDALOR_MetagrammarParser.StringArgumentContext context);

		Result VisitLinkArgument([NotNull] RENDALOR_MetagrammarParser.LinkArgumentContext context);

		Result VisitFixedString([NotNull] RENDALOR_MetagrammarParser.FixedStringContext context);

		Result VisitOptionalString([NotNull] RENDALOR_MetagrammarParser.OptionalStringContext context);

		Result VisitStatement([NotNull] RENDALOR_MetagrammarParser.StatementContext context);

		Result VisitSyntacticExpression([NotNull] RENDALOR_MetagrammarParser.SyntacticExpressionContext context);

		Result VisitArg([NotNull] RENDALOR_MetagrammarParser.ArgContext context);

		Result VisitCompleteArgument([NotNull] RENDALOR_MetagrammarParser.CompleteArgumentContext context);

		Result VisitVariable([NotNull] RENDALOR_MetagrammarParser.VariableContext context);

		Result VisitValidationMethod([NotNull] RENDALOR_MetagrammarParser.ValidationMethodContext context);

		Result VisitTargetMethod([NotNull] RENDALOR_MetagrammarParser.TargetMethodContext context);

		Result VisitQualifiedMethod([NotNull] RENDALOR_MetagrammarParser.QualifiedMethodContext context);

		Result VisitMethodName([NotNull] RENDALOR_MetagrammarParser.MethodNameContext context);

		Result VisitMethodNamespace([NotNull] RENDALOR_MetagrammarParser.MethodNamespaceContext context);

		Result VisitType([NotNull] RENDALOR_MetagrammarParser.TypeContext context);

		Result VisitDefaultValue([NotNull] RENDALOR_MetagrammarParser.DefaultValueContext context);

		Result VisitCodeBlock([NotNull] RENDALOR_MetagrammarParser.CodeBlockContext context);

		Result VisitSeparatorStr([NotNull] RENDALOR_MetagrammarParser.SeparatorStrContext context);

		Result VisitArrayArgSeparator([NotNull] RENDALOR_MetagrammarParser.ArrayArgSeparatorContext context);

		Result VisitLink([NotNull] RENDALOR_MetagrammarParser.LinkContext context);

		Result VisitPreHyphen([NotNull] RENDALOR_MetagrammarParser.PreHyphenContext context);

		Result VisitPostHyphen([NotNull] RENDALOR_MetagrammarParser.PostHyphenContext context);

		Result VisitStr([NotNull] RENDALOR_MetagrammarParser.StrContext context);

		Result VisitNumber([NotNull] RENDALOR_MetagrammarParser.NumberContext context);

		Result VisitDecimalNumber([NotNull] RENDALOR_MetagrammarParser.DecimalNumberContext context);

		Result VisitWhole([NotNull] RENDALOR_MetagrammarParser.WholeContext context);

		Result VisitForceInline([NotNull] RENDALOR_MetagrammarParser.ForceInlineContext context);

		Result VisitStateChange([NotNull] RENDALOR_MetagrammarParser.StateChangeContext context);
	}
    #endregion
}
