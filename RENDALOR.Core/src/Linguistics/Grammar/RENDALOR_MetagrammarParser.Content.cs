namespace RENDALOR.Linguistics.Grammar {
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;
using System;
using System.Collections.Generic;
using Antlr4.Runtime.Tree;
using DictionaryEntry = System.Collections.DictionaryEntry;
using Stack = System.Collections.Stack;
using Hashtable = System.Collections.Hashtable;

public partial class RENDALOR_MetagrammarParser : Parser {
	public class WholeContext : ParserRuleContext {
		public ITerminalNode[] DIGIT() { return GetTokens(RENDALOR_MetagrammarParser.DIGIT); }
		public ITerminalNode DIGIT(int i) {
			return GetToken(RENDALOR_MetagrammarParser.DIGIT, i);
		}
		public WholeContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_whole; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterWhole(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitWhole(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitWhole(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class ForceInlineContext : ParserRuleContext {
		public ITerminalNode UNDERSCORE() { return GetToken(RENDALOR_MetagrammarParser.UNDERSCORE, 0); }
		public ForceInlineContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_forceInline; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterForceInline(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitForceInline(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitForceInline(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class StateChangeContext : ParserRuleContext {
		public ITerminalNode EXCLAMATION() { return GetToken(RENDALOR_MetagrammarParser.EXCLAMATION, 0); }
		public StateChangeContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_stateChange; } }
		public override void EnterRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.EnterStateChange(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IHAL_MetagrammarParserListener typedListener = listener as IHAL_MetagrammarParserListener;
			if (typedListener != null) typedListener.ExitStateChange(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IHAL_MetagrammarParserVisitor<TResult> typedVisitor = visitor as IHAL_MetagrammarParserVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitStateChange(this);
			else return visitor.VisitChildren(this);
		}
	}
}
} // namespace RENDALOR.Linguistics.Grammar
