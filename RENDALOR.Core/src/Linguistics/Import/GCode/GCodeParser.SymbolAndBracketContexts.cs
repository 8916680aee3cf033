using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using ParserRuleContext = Antlr4.Runtime.ParserRuleContext;

using Antlr4.Runtime.Tree;
using DFA = Antlr4.Runtime.Dfa.DFA;

namespace RENDALOR.Linguistics.Import.GCode {
public partial class GCodeParser : Parser {
	public partial class SymbolContext : ParserRuleContext {
		public ITerminalNode LPARENTHESIS() { return GetToken(GCodeParser.LPARENTHESIS, 0); }
		public ITerminalNode RPARENTHESIS() { return GetToken(GCodeParser.RPARENTHESIS, 0); }
		public ITerminalNode LESS() { return GetToken(GCodeParser.LESS, 0); }
		public ITerminalNode GREATER() { return GetToken(GCodeParser.GREATER, 0); }
		public ITerminalNode APOSTROPHE() { return GetToken(GCodeParser.APOSTROPHE, 0); }
		public ITerminalNode BAR() { return GetToken(GCodeParser.BAR, 0); }
		public ITerminalNode PERCENT() { return GetToken(GCodeParser.PERCENT, 0); }
		public ITerminalNode QUOTE() { return GetToken(GCodeParser.QUOTE, 0); }
		public ITerminalNode AT() { return GetToken(GCodeParser.AT, 0); }
		public ITerminalNode PLUS() { return GetToken(GCodeParser.PLUS, 0); }
		public ITerminalNode COMMA() { return GetToken(GCodeParser.COMMA, 0); }
		public ITerminalNode COLON() { return GetToken(GCodeParser.COLON, 0); }
		public ITerminalNode SEMICOLON() { return GetToken(GCodeParser.SEMICOLON, 0); }
		public ITerminalNode LCBRACKET() { return GetToken(GCodeParser.LCBRACKET, 0); }
		public ITerminalNode RCBRACKET() { return GetToken(GCodeParser.RCBRACKET, 0); }
		public ITerminalNode HYPHEN() { return GetToken(GCodeParser.HYPHEN, 0); }
		public ITerminalNode FULLSTOP() { return GetToken(GCodeParser.FULLSTOP, 0); }
		public ITerminalNode UNDERSCORE() { return GetToken(GCodeParser.UNDERSCORE, 0); }
		public ITerminalNode EXCLAMATION() { return GetToken(GCodeParser.EXCLAMATION, 0); }
		public ITerminalNode BACKSLASH() { return GetToken(GCodeParser.BACKSLASH, 0); }
		public ITerminalNode FORWARDSLASH() { return GetToken(GCodeParser.FORWARDSLASH, 0); }
		public ITerminalNode EQUALS() { return GetToken(GCodeParser.EQUALS, 0); }
		public ITerminalNode HAT() { return GetToken(GCodeParser.HAT, 0); }
		public ITerminalNode HASH() { return GetToken(GCodeParser.HASH, 0); }
		public SymbolContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_symbol; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterSymbol(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitSymbol(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitSymbol(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class UntilWhiteSpaceContext : ParserRuleContext {
		public ITerminalNode[] NEWLINE() { return GetTokens(GCodeParser.NEWLINE); }
		public ITerminalNode NEWLINE(int i) {
			return GetToken(GCodeParser.NEWLINE, i);
		}
		public ITerminalNode[] WS() { return GetTokens(GCodeParser.WS); }
		public ITerminalNode WS(int i) {
			return GetToken(GCodeParser.WS, i);
		}
		public UntilWhiteSpaceContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_untilWhiteSpace; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterUntilWhiteSpace(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitUntilWhiteSpace(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitUntilWhiteSpace(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class InBracketsContext : ParserRuleContext {
		public ITerminalNode[] NEWLINE() { return GetTokens(GCodeParser.NEWLINE); }
		public ITerminalNode NEWLINE(int i) {
			return GetToken(GCodeParser.NEWLINE, i);
		}
		public ITerminalNode[] RPARENTHESIS() { return GetTokens(GCodeParser.RPARENTHESIS); }
		public ITerminalNode RPARENTHESIS(int i) {
			return GetToken(GCodeParser.RPARENTHESIS, i);
		}
		public InBracketsContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_inBrackets; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterInBrackets(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitInBrackets(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitInBrackets(this);
			else return visitor.VisitChildren(this);
		}
	}

	public class RestOfLineContext : ParserRuleContext {
		public ITerminalNode[] NEWLINE() { return GetTokens(GCodeParser.NEWLINE); }
		public ITerminalNode NEWLINE(int i) {
			return GetToken(GCodeParser.NEWLINE, i);
		}
		public RestOfLineContext(ParserRuleContext parent, int invokingState)
			: base(parent, invokingState)
		{
		}
		public override int RuleIndex { get { return RULE_restOfLine; } }
		public override void EnterRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.EnterRestOfLine(this);
		}
		public override void ExitRule(IParseTreeListener listener) {
			IGCodeListener typedListener = listener as IGCodeListener;
			if (typedListener != null) typedListener.ExitRestOfLine(this);
		}
		public override TResult Accept<TResult>(IParseTreeVisitor<TResult> visitor) {
			IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
			if (typedVisitor != null) return typedVisitor.VisitRestOfLine(this);
			else return visitor.VisitChildren(this);
		}
	}
}
}
