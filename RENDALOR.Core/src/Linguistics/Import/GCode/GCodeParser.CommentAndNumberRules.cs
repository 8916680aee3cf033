/*
 * Recognises the comment, flag, signed-number, percent-line, line-break and
 * whitespace-separated-text parts of a G-code grammar, building one context node per rule for the
 * parse tree. Every rule here follows the same pattern: it enters its context, sets State before
 * each step so error reporting and prediction know the position, then matches tokens or calls
 * sub-rules. On a RecognitionException it stores the exception on the context, reports it,
 * recovers, and finally exits the rule. Rules nest: comment picks midComment or endComment, number
 * picks decimalNumber, dotTerminated or whole, and whole is the shared digit-run rule.
 */
namespace RENDALOR.Linguistics.Import.GCode 
{
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;
using System.CodeDom.Compiler;

using Antlr4.Runtime.Tree;
using IToken = Antlr4.Runtime.IToken;

public partial class GCodeParser : Parser {

    [RuleVersion(0)]
	public CommentContext comment() {
		CommentContext _localctx = new CommentContext(_ctx, State);
		EnterRule(_localctx, 10, RULE_comment);
		int _la;
		try {
			State = 110;
			ErrorHandler.Sync(this);
			_la = _input.La(1);
			// One token of lookahead decides the comment form: a semicolon starts a comment
			// running to the line end, and a left parenthesis starts an inline one. Any other
			// token throws NoViableAltException, which the catch below turns into a reported error
			// on a returned context.
			switch (_la) {
			case SEMICOLON:
				EnterOuterAlt(_localctx, 1);
				{
				State = 108;
				endComment();
				}
				break;
			case LPARENTHESIS:
				EnterOuterAlt(_localctx, 2);
				{
				State = 109;
				midComment();
				}
				break;
			default:
				throw new NoViableAltException(this);
			}
		}
		catch (RecognitionException re) {
			// Keeping the exception on the context lets later tree walkers see which node failed,
			// while Recover skips input so the calling rule can carry on.
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			// ExitRule runs even after an error, so the context stack stays balanced for the
			// parent rule.
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public MidCommentContext midComment() {
		MidCommentContext _localctx = new MidCommentContext(_ctx, State);
		EnterRule(_localctx, 12, RULE_midComment);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 112;
			// The content between the brackets is delegated to inBrackets; a missing closing
			// parenthesis is reported and recovered by Match rather than aborting the caller.
			Match(LPARENTHESIS);
			State = 113;
			inBrackets();
			State = 114;
			Match(RPARENTHESIS);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public EndCommentContext endComment() {
		EndCommentContext _localctx = new EndCommentContext(_ctx, State);
		EnterRule(_localctx, 14, RULE_endComment);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 116;
			// The semicolon is followed by everything else on the line, handled by restOfLine.
			Match(SEMICOLON);
			State = 117;
			restOfLine();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public FlagContext flag() {
		FlagContext _localctx = new FlagContext(_ctx, State);
		EnterRule(_localctx, 16, RULE_flag);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 119;
			// A flag is a hash sign followed by whatever untilWhiteSpace accepts.
			Match(HASH);
			State = 120;
			untilWhiteSpace();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public NumberContext number() {
		NumberContext _localctx = new NumberContext(_ctx, State);
		EnterRule(_localctx, 18, RULE_number);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 123;
			ErrorHandler.Sync(this);
			_la = _input.La(1);
			// The sign is optional and consumed as a single token, so "+5" and "5" reach the same
			// prediction below.
			if (_la==PLUS || _la==HYPHEN) {
				{
				State = 122;
				_la = _input.La(1);
				if ( !(_la==PLUS || _la==HYPHEN) ) {
				ErrorHandler.RecoverInline(this);
				}
				else {
					if (_input.La(1) == -1) {
						matchedEOF = true;
					}
					ErrorHandler.ReportMatch(this);
					Consume();
				}
				}
			}

			State = 128;
			ErrorHandler.Sync(this);
			// All three forms can start with digits, so the number form is predicted over the
			// following tokens: "12.5" and ".5" give alternative 1, "12." gives alternative 2, and
			// "12" gives alternative 3.
			switch ( Interpreter.AdaptivePredict(_input,17,_ctx) ) {
			case 1:
				{
				State = 125;
				decimalNumber();
				}
				break;
			case 2:
				{
				State = 126;
				dotTerminated();
				}
				break;
			case 3:
				{
				State = 127;
				whole();
				}
				break;
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public DecimalNumberContext decimalNumber() {
		DecimalNumberContext _localctx = new DecimalNumberContext(_ctx, State);
		EnterRule(_localctx, 20, RULE_decimalNumber);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 131;
			ErrorHandler.Sync(this);
			_la = _input.La(1);
			// The integer part is optional, which is how ".5" parses, but the part after the full
			// stop always needs at least one digit.
			if (_la==DIGIT) {
				{
				State = 130;
				whole();
				}
			}

			State = 133;
			Match(FULLSTOP);
			State = 134;
			whole();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public DotTerminatedContext dotTerminated() {
		DotTerminatedContext _localctx = new DotTerminatedContext(_ctx, State);
		EnterRule(_localctx, 22, RULE_dotTerminated);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 136;
			// Digits then a full stop with nothing after, as in "12.".
			whole();
			State = 137;
			Match(FULLSTOP);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public WholeContext whole() {
		WholeContext _localctx = new WholeContext(_ctx, State);
		EnterRule(_localctx, 24, RULE_whole);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 140;
			ErrorHandler.Sync(this);
			_la = _input.La(1);
			// The do-while always matches one DIGIT before testing, so an empty run is reported as
			// an error. Consecutive DIGIT tokens, such as "1", "2", "3", form a single whole node.
			do {
				{
				{
				State = 139;
				Match(DIGIT);
				}
				}
				State = 142;
				ErrorHandler.Sync(this);
				_la = _input.La(1);
			} while ( _la==DIGIT );
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public ProgLineContext progLine() {
		ProgLineContext _localctx = new ProgLineContext(_ctx, State);
		EnterRule(_localctx, 26, RULE_progLine);
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 144;
			// A percent sign followed by the rest of the line.
			Match(PERCENT);
			State = 145;
			restOfLine();
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public LineBreakContext lineBreak() {
		LineBreakContext _localctx = new LineBreakContext(_ctx, State);
		EnterRule(_localctx, 28, RULE_lineBreak);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 148;
			ErrorHandler.Sync(this);
			_la = _input.La(1);
			// One optional whitespace token before the newline absorbs trailing blanks at the end
			// of a line.
			if (_la==WS) {
				{
				State = 147;
				Match(WS);
				}
			}

			State = 150;
			Match(NEWLINE);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

    [RuleVersion(0)]
	public TextWithWhiteSpaceContext textWithWhiteSpace() {
		TextWithWhiteSpaceContext _localctx = new TextWithWhiteSpaceContext(_ctx, State);
		EnterRule(_localctx, 30, RULE_textWithWhiteSpace);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State = 153;
			ErrorHandler.Sync(this);
			_la = _input.La(1);
			if (_la==WS) {
				{
				State = 152;
				Match(WS);
				}
			}

			State = 159;
			ErrorHandler.Sync(this);
			_la = _input.La(1);
			// At least one text item is read, each optionally followed by whitespace. The loop
			// goes on while the next token type is in a set held as a 64-bit mask, and the ~0x3f
			// test rejects types of 64 and above before the shift.
			do {
				{
				{
				State = 155;
				text();
				State = 157;
				ErrorHandler.Sync(this);
				_la = _input.La(1);
				if (_la==WS) {
					{
					State = 156;
					Match(WS);
					}
				}

				}
				}
				State = 161;
				ErrorHandler.Sync(this);
				_la = _input.La(1);
			} while ( ((_la & ~0x3f) == 0 && ((1L << _la) & 2147205116L) != 0) );
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			ErrorHandler.ReportError(this, re);
			ErrorHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}
}

} // namespace RENDALOR.Linguistics.Import.GCode
