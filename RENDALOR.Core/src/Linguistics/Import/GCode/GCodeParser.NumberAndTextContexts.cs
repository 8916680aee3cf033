namespace RENDALOR.Linguistics.Import.GCode {
    using System;
    using Antlr4.Runtime;
    using Antlr4.Runtime.Atn;
    using Antlr4.Runtime.Misc;
    using Antlr4.Runtime.Tree;
    using DFA = Antlr4.Runtime.Dfa.DFA;

    public partial class GCodeParser : Parser {
        public partial class FlagContext : ParserRuleContext {
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
            IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
            if (typedVisitor != null) return typedVisitor.VisitFlag(this);
                    else return visitor.VisitChildren(this);
                }
            }
        public class NumberContext : ParserRuleContext {
            public DecimalNumberContext decimalNumber() {
                return GetRuleContext<DecimalNumberContext>(0);
            }
            public DotTerminatedContext dotTerminated() {
                return GetRuleContext<DotTerminatedContext>(0);
            }
            public WholeContext whole() {
                return GetRuleContext<WholeContext>(0);
            }
            public ITerminalNode HYPHEN() { return GetToken(GCodeParser.HYPHEN, 0); }
            public ITerminalNode PLUS() { return GetToken(GCodeParser.PLUS, 0); }
            public NumberContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_number; } }
            public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.EnterNumber(this);
            }
            public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.ExitNumber(this);
            }
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
                IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitNumber(this);
                else return visitor.VisitChildren(this);
            }
        }
        public class DecimalNumberContext : ParserRuleContext {
            public ITerminalNode FULLSTOP() { return GetToken(GCodeParser.FULLSTOP, 0); }
            public WholeContext[] whole() {
                return GetRuleContexts<WholeContext>();
            }
            public WholeContext whole(int i) {
                return GetRuleContext<WholeContext>(i);
            }
            public DecimalNumberContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_decimalNumber; } }
            public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.EnterDecimalNumber(this);
            }
            public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.ExitDecimalNumber(this);
            }
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
                IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitDecimalNumber(this);
                else return visitor.VisitChildren(this);
            }
        }
        public class DotTerminatedContext : ParserRuleContext {
            public WholeContext whole() {
                return GetRuleContext<WholeContext>(0);
            }
            public ITerminalNode FULLSTOP() { return GetToken(GCodeParser.FULLSTOP, 0); }
            public DotTerminatedContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_dotTerminated; } }
            public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.EnterDotTerminated(this);
            }
            public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.ExitDotTerminated(this);
            }
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
                IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitDotTerminated(this);
                else return visitor.VisitChildren(this);
            }
        }
        public class WholeContext : ParserRuleContext {
            public ITerminalNode[] DIGIT() { return GetTokens(GCodeParser.DIGIT); }
            public ITerminalNode DIGIT(int i) {
                return GetToken(GCodeParser.DIGIT, i);
            }
            public WholeContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_whole; } }
            public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.EnterWhole(this);
            }
            public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.ExitWhole(this);
            }
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
                IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitWhole(this);
                else return visitor.VisitChildren(this);
            }
        }
        public class ProgLineContext : ParserRuleContext {
            public ITerminalNode PERCENT() { return GetToken(GCodeParser.PERCENT, 0); }
            public RestOfLineContext restOfLine() {
                return GetRuleContext<RestOfLineContext>(0);
            }
            public ProgLineContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_progLine; } }
            public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.EnterProgLine(this);
            }
            public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.ExitProgLine(this);
            }
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
                IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitProgLine(this);
                else return visitor.VisitChildren(this);
            }
        }
        public class LineBreakContext : ParserRuleContext {
            public ITerminalNode NEWLINE() { return GetToken(GCodeParser.NEWLINE, 0); }
            public ITerminalNode WS() { return GetToken(GCodeParser.WS, 0); }
            public LineBreakContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_lineBreak; } }
            public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.EnterLineBreak(this);
            }
            public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.ExitLineBreak(this);
            }
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
                IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitLineBreak(this);
                else return visitor.VisitChildren(this);
            }
        }
        public class TextWithWhiteSpaceContext : ParserRuleContext {
            public ITerminalNode[] WS() { return GetTokens(GCodeParser.WS); }
            public ITerminalNode WS(int i) {
                return GetToken(GCodeParser.WS, i);
            }
            public TextContext[] text() {
                return GetRuleContexts<TextContext>();
            }
            public TextContext text(int i) {
                return GetRuleContext<TextContext>(i);
            }
            public TextWithWhiteSpaceContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_textWithWhiteSpace; } }
            public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.EnterTextWithWhiteSpace(this);
            }
            public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.ExitTextWithWhiteSpace(this);
            }
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
                IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitTextWithWhiteSpace(this);
                else return visitor.VisitChildren(this);
            }
        }
        public class TextContext : ParserRuleContext {
            public ITerminalNode[] ALPHACHAR() { return GetTokens(GCodeParser.ALPHACHAR); }
            public ITerminalNode ALPHACHAR(int i) {
                return GetToken(GCodeParser.ALPHACHAR, i);
            }
            public SymbolContext[] symbol() {
                return GetRuleContexts<SymbolContext>();
            }
            public SymbolContext symbol(int i) {
                return GetRuleContext<SymbolContext>(i);
            }
            public TextContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_text; } }
            public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.EnterText(this);
            }
            public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.ExitText(this);
            }
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
                IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitText(this);
                else return visitor.VisitChildren(this);
            }
        }
        public class LetterContext : ParserRuleContext {
            public ITerminalNode ALPHACHAR() { return GetToken(GCodeParser.ALPHACHAR, 0); }
            public LetterContext(ParserRuleContext parent, int invokingState)
                : base(parent, invokingState)
            {
            }
            public override int RuleIndex { get { return RULE_letter; } }
            public override void EnterRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.EnterLetter(this);
            }
            public override void ExitRule(Antlr4.Runtime.Tree.IParseTreeListener listener) {
                IGCodeListener typedListener = listener as IGCodeListener;
                if (typedListener != null) typedListener.ExitLetter(this);
            }
            public override TResult Accept<TResult>(Antlr4.Runtime.Tree.IParseTreeVisitor<TResult> visitor) {
                IGCodeVisitor<TResult> typedVisitor = visitor as IGCodeVisitor<TResult>;
                if (typedVisitor != null) return typedVisitor.VisitLetter(this);
                else return visitor.VisitChildren(this);
            }
        }
        public partial class SymbolContext : ParserRuleContext {
            public ITerminalNode LSQBRACKET() { return GetToken(GCodeParser.LSQBRACKET, 0); }
            public ITerminalNode RSQBRACKET() { return GetToken(GCodeParser.RSQBRACKET, 0); }
        }
    }
 } // namespace RENDALOR.Linguistics.Import.GCode
