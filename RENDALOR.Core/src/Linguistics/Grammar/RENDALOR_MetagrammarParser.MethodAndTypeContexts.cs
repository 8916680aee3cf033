/*
 * Defines the parse-tree node types for several metagrammar rules: variables, validation and
 * target methods, qualified method names and namespaces, types, default values, code blocks, and
 * extra accessors for the separator string rule. Each node reads its children by token type or
 * rule-context type through the Antlr runtime's GetToken, GetTokens and GetRuleContext. Each node
 * also reports its rule index and dispatches to typed listener and visitor interfaces.
 * QualifiedMethodContext appears under both ValidationMethodContext and TargetMethodContext, and
 * holds a MethodNameContext and a MethodNamespaceContext.
 */
using System.Security;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

namespace RENDALOR.Linguistics.Grammar {
public partial class RENDALOR_MetagrammarParser : Parser {
	/// <summary>
	/// Node for the variable rule. Its ID accessor returns the first ID terminal child, or null
	/// when the node has none, for example after error recovery left the rule incomplete.
	/// </summary>
	public class VariableContext : ParserRuleContext {
		public ITerminalNode ID() { return GetToken(RENDALOR_MetagrammarParser.ID, 0); }
		/// <summary>
		/// Passing parent and invokingState to the base constructor links the node into the tree
		/// and records the ATN state of the rule that invoked it. The runtime uses that state when
		/// it reports and recovers from errors.
		/// </summary>
		public VariableContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		/// <summary>
		/// The runtime and tools use the rule index to map this node back to its rule, for example
		/// to print rule names in ToStringTree.
		/// </summary>
		public override int RuleIndex { get { return RULE_variable; } }
		public override void EnterRule(IParseTreeListener listener) {
			// The as-cast yields null for any listener that does not implement the typed
			// interface. Such a listener walks past this node with no callback and no exception.
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterVariable(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitVariable(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			// A typed visitor receives VisitVariable. Any other visitor goes through
			// VisitChildren, which visits each child in order and combines the results.
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitVariable(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Node for the validationMethod rule. It exposes an AT terminal, a nested qualifiedMethod node
	/// and an ID terminal. Each accessor returns the first matching child, or null if the parse did
	/// not produce one.
	/// </summary>
	public class ValidationMethodContext : ParserRuleContext {
		public ITerminalNode AT() { return GetToken(RENDALOR_MetagrammarParser.AT, 0); }
		public QualifiedMethodContext qualifiedMethod() {
			return GetRuleContext<QualifiedMethodContext>(0);
		}
		public ITerminalNode ID() { return GetToken(RENDALOR_MetagrammarParser.ID, 0); }
		/// <summary>
		/// Like every context in this group, the node is built with its parent and invoking state,
		/// and children are added by the parser afterwards. The accessors only search children that
		/// are already attached.
		/// </summary>
		public ValidationMethodContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_validationMethod; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterValidationMethod(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitValidationMethod(this);
		}
		/// <summary>
		/// Dispatch follows the same pattern as VariableContext: typed visitors get
		/// VisitValidationMethod, and all others fall back to visiting the children.
		/// </summary>
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitValidationMethod(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Node for the targetMethod rule. It has the same AT and qualifiedMethod children as
	/// ValidationMethodContext but no ID terminal, so a visitor that handles both must not expect
	/// an ID here.
	/// </summary>
	public class TargetMethodContext : ParserRuleContext {
		public ITerminalNode AT() { return GetToken(RENDALOR_MetagrammarParser.AT, 0); }
		public QualifiedMethodContext qualifiedMethod() {
			return GetRuleContext<QualifiedMethodContext>(0);
		}
		public TargetMethodContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_targetMethod; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterTargetMethod(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitTargetMethod(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitTargetMethod(this);
			else return visitor.VisitChildren(this);
		}
	}
    
	/// <summary>
	/// Node for a method reference, made of a methodName child and a methodNamespace child. Either
	/// accessor returns null when that child is absent, so callers should check before reading the
	/// nested ID tokens.
	/// </summary>
	public class QualifiedMethodContext : ParserRuleContext {
		/// <summary>
		/// Only the first MethodNameContext child is returned. Index 0 is fixed, so any further
		/// method-name children are not reachable through this accessor.
		/// </summary>
		public MethodNameContext methodName() {
			return GetRuleContext<MethodNameContext>(0);
		}
		public MethodNamespaceContext methodNamespace() {
			return GetRuleContext<MethodNamespaceContext>(0);
		}
		public QualifiedMethodContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_qualifiedMethod; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterQualifiedMethod(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitQualifiedMethod(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitQualifiedMethod(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Leaf-level rule node that wraps a single ID terminal holding the method's name.
	/// </summary>
	public class MethodNameContext : ParserRuleContext {
		public ITerminalNode ID() { return GetToken(RENDALOR_MetagrammarParser.ID, 0); }
		public MethodNameContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_methodName; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterMethodName(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitMethodName(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMethodName(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Node for a dotted namespace. It holds any number of ID and FULLSTOP terminals, kept in the
	/// order they were parsed.
	/// </summary>
	public class MethodNamespaceContext : ParserRuleContext {
		/// <summary>
		/// The array form returns every ID terminal in child order. If the namespace has no IDs,
		/// the array is empty rather than null.
		/// </summary>
		public ITerminalNode[] ID() { return GetTokens(RENDALOR_MetagrammarParser.ID); }
		/// <summary>
		/// The indexed form counts only ID children and returns null when i is past the end. For
		/// example, with three IDs, ID(2) is the last one and ID(3) is null.
		/// </summary>
		public ITerminalNode ID(int i) {
			return GetToken(RENDALOR_MetagrammarParser.ID, i);
		}
		/// <summary>
		/// FULLSTOP terminals are counted separately from IDs, so FULLSTOP(0) is the first dot,
		/// whatever its position among all the children.
		/// </summary>
		public ITerminalNode[] FULLSTOP() { return GetTokens(RENDALOR_MetagrammarParser.FULLSTOP); }
		public ITerminalNode FULLSTOP(int i) {
			return GetToken(RENDALOR_MetagrammarParser.FULLSTOP, i);
		}
		public MethodNamespaceContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_methodNamespace; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterMethodNamespace(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitMethodNamespace(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitMethodNamespace(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Node for the type rule. It exposes an OF terminal and an ID terminal, each returned as the
	/// first match or null.
	/// </summary>
	public class TypeContext : ParserRuleContext {
		public ITerminalNode OF() { return GetToken(RENDALOR_MetagrammarParser.OF, 0); }
		public ITerminalNode ID() { return GetToken(RENDALOR_MetagrammarParser.ID, 0); }
		public TypeContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_type; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterType(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitType(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitType(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Node for a default value written between curly-bracket tokens. The str accessor returns the
	/// nested string rule node, and the bracket accessors return the delimiter terminals.
	/// </summary>
	public class DefaultValueContext : ParserRuleContext {
		public ITerminalNode LCBRACKET() { return GetToken(RENDALOR_MetagrammarParser.LCBRACKET, 0); }
		/// <summary>
		/// The value's text comes from the StrContext child, not from the brackets. Reading this
		/// node's own text would include the bracket tokens as well.
		/// </summary>
		public StrContext str() {
			return GetRuleContext<StrContext>(0);
		}
		public ITerminalNode RCBRACKET() { return GetToken(RENDALOR_MetagrammarParser.RCBRACKET, 0); }
		public DefaultValueContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_defaultValue; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterDefaultValue(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitDefaultValue(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitDefaultValue(this);
			else return visitor.VisitChildren(this);
		}
	}

	/// <summary>
	/// Node for the codeBlock rule. Its only child accessor returns the ELLIPSIS terminal, or null
	/// if the node has none.
	/// </summary>
	public class CodeBlockContext : ParserRuleContext {
		public ITerminalNode ELLIPSIS() { return GetToken(RENDALOR_MetagrammarParser.ELLIPSIS, 0); }
		public CodeBlockContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_codeBlock; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterCodeBlock(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitCodeBlock(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitCodeBlock(this);
			else return visitor.VisitChildren(this);
		}
	}

	public partial class SeparatorStrContext : ParserRuleContext {
		/// <summary>
		/// Additional accessors for the separator string node: a str child, a PLUS terminal and a
		/// whole child. Each returns the first match of its kind, or null when that child is
		/// missing, so some of them can be null in a given parse.
		/// </summary>
		public StrContext str() {
			return GetRuleContext<StrContext>(0);
		}
		public ITerminalNode PLUS() { return GetToken(RENDALOR_MetagrammarParser.PLUS, 0); }
		public WholeContext whole() {
			return GetRuleContext<WholeContext>(0);
		}
	}
}
} // namespace RENDALOR.Linguistics.Grammar
