using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;

namespace RENDALOR.Linguistics.Grammar {
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public partial class RENDALOR_MetagrammarParser : Parser {
	public const int LSQBRACKET = 1, RSQBRACKET = 2, LPARENTHESIS = 3, RPARENTHESIS = 4, 
		LESS = 5, GREATER = 6, APOSTROPHE = 7, BAR = 8, QUOTE = 9, AT = 10, PLUS = 11, 
		OF = 12, COMMA = 13, COLON = 14, ELLIPSIS = 15, LCBRACKET = 16, RCBRACKET = 17, 
		HYPHEN = 18, FULLSTOP = 19, UNDERSCORE = 20, EXCLAMATION = 21, STRING_LITERAL = 22, 
		ID = 23, DIGIT = 24, NEWLINE = 25, WS = 26;
	public const int
		RULE_statement = 0, RULE_syntacticExpression = 1, RULE_arg = 2, RULE_completeArgument = 3, 
		RULE_variable = 4, RULE_validationMethod = 5, RULE_targetMethod = 6, RULE_qualifiedMethod = 7, 
		RULE_methodName = 8, RULE_methodNamespace = 9, RULE_type = 10, RULE_defaultValue = 11, 
		RULE_codeBlock = 12, RULE_separatorStr = 13, RULE_arrayArgSeparator = 14, 
		RULE_link = 15, RULE_preHyphen = 16, RULE_postHyphen = 17, RULE_str = 18, 
		RULE_number = 19, RULE_decimalNumber = 20, RULE_whole = 21, RULE_forceInline = 22, 
		RULE_stateChange = 23;
	public static readonly string[] ruleNames = {
		"statement", "syntacticExpression", "arg", "completeArgument", "variable", 
		"validationMethod", "targetMethod", "qualifiedMethod", "methodName", "methodNamespace", 
		"type", "defaultValue", "codeBlock", "separatorStr", "arrayArgSeparator", 
		"link", "preHyphen", "postHyphen", "str", "number", "decimalNumber", "whole", 
		"forceInline", "stateChange"
	};

	private static readonly string[] _LiteralNames = {
		null, "'['", "']'", "'('", "')'", "'<'", "'>'", "'''", "'|'", "'\"'", 
		"'@'", "'+'", "'of'", "','", "':'", "'...'", "'{'", "'}'", "'-'", "'.'", 
		"'_'", "'!'"
	};
	private static readonly string[] _SymbolicNames = {
		null, "LSQBRACKET", "RSQBRACKET", "LPARENTHESIS", "RPARENTHESIS", "LESS", 
		"GREATER", "APOSTROPHE", "BAR", "QUOTE", "AT", "PLUS", "OF", "COMMA", 
		"COLON", "ELLIPSIS", "LCBRACKET", "RCBRACKET", "HYPHEN", "FULLSTOP", "UNDERSCORE", 
		"EXCLAMATION", "STRING_LITERAL", "ID", "DIGIT", "NEWLINE", "WS"
	};
	public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

	[NotNull]
	public override IVocabulary Vocabulary
	{
		get
		{
			return DefaultVocabulary;
		}
	}
	public override string GrammarFileName { get { return "RENDALOR_MetagrammarParser.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	public override string SerializedAtn { get { return _serializedATN; } }

	[System.Obsolete("Use Vocabulary instead.")]
	public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);

	private static string[] GenerateTokenNames(IVocabulary vocabulary, int length) {
		string[] tokenNames = new string[length];
		for (int i = 0; i < tokenNames.Length; i++) {
			tokenNames[i] = vocabulary.GetLiteralName(i);
			if (tokenNames[i] == null) {
				tokenNames[i] = vocabulary.GetSymbolicName(i);
			}

			if (tokenNames[i] == null) {
				tokenNames[i] = "<INVALID>";
			}
		}

		return tokenNames;
	}


	[Obsolete("Use IRecognizer.Vocabulary instead.")]
	public override string[] TokenNames
	{
		get
		{
			return tokenNames;
		}
	}

	#region Constructors

	public RENDALOR_MetagrammarParser(ITokenStream input) : base(input)
	{
		Interpreter = new ParserATNSimulator(this, _ATN);
	}

	#endregion

	[RuleVersion(0)]
	public StatementContext statement() {
		StatementContext _localctx = new StatementContext(_ctx, State);
		EnterRule(_localctx, 0, RULE_statement);
		int _la;
		try {
			EnterOuterAlt(_localctx, 1);
			{
			State=48; syntacticExpression();
			State=53;
			ErrorHandler.Sync(this);
			_la = TokenStream.La(1);
			while (_la==NEWLINE) {
				{
				{
				State=49; Match(NEWLINE);
				State=50; syntacticExpression();
				}
				}
				State=55;
				ErrorHandler.Sync(this);
				_la = TokenStream.La(1);
			}
			State=56; Match(Eof);
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public SyntacticExpressionContext syntacticExpression() {
		SyntacticExpressionContext _localctx = new SyntacticExpressionContext(_ctx, State);
		EnterRule(_localctx, 2, RULE_syntacticExpression);
		int _la;
		try {
			State=76;
			ErrorHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(TokenStream,4,_ctx) ) {
			case 1:
				_localctx = new FunctionalContext(_localctx);
				EnterOuterAlt(_localctx, 1);
				{
				State=59;
				ErrorHandler.Sync(this);
				_la = TokenStream.La(1);
				do {
					{
					{
					State=58; arg(0);
					}
					}
					State=61;
					ErrorHandler.Sync(this);
					_la = TokenStream.La(1);
				} while ( (((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LSQBRACKET) | (1L << LPARENTHESIS) | (1L << LESS) | (1L << HYPHEN) | (1L << STRING_LITERAL))) != 0) );
				}
				break;
			case 2:
				_localctx = new FlowControlContext(_localctx);
				EnterOuterAlt(_localctx, 2);
				{
				State=66;
				ErrorHandler.Sync(this);
				_la = TokenStream.La(1);
				while ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LSQBRACKET) | (1L << LPARENTHESIS) | (1L << LESS) | (1L << HYPHEN) | (1L << STRING_LITERAL))) != 0)) {
					{
					{
					State=63; arg(0);
					}
					}
					State=68;
					ErrorHandler.Sync(this);
					_la = TokenStream.La(1);
				}
				State=69; codeBlock();
				State=73;
				ErrorHandler.Sync(this);
				_la = TokenStream.La(1);
				while ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LSQBRACKET) | (1L << LPARENTHESIS) | (1L << LESS) | (1L << HYPHEN) | (1L << STRING_LITERAL))) != 0)) {
					{
					{
					State=70; arg(0);
					}
					}
					State=75;
					ErrorHandler.Sync(this);
					_la = TokenStream.La(1);
				}
				}
				break;
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			ExitRule();
		}
		return _localctx;
	}

	[RuleVersion(0)]
	public ArgContext arg() {
		return arg(0);
	}

	private ArgContext arg(int _p) {
		ParserRuleContext _parentctx = _ctx;
		int _parentState = State;
		ArgContext _localctx = new ArgContext(_ctx, _parentState);
		int _startState = 4;
		EnterRecursionRule(_localctx, 4, RULE_arg, _p);
		int _la;
		try {
			int _alt;
			EnterOuterAlt(_localctx, 1);
			{
			State=102;
			ErrorHandler.Sync(this);
			switch ( Interpreter.AdaptivePredict(TokenStream,7,_ctx) ) {
			case 1:
				{
				_localctx = new ArrayArgumentContext(_localctx);
				_ctx = _localctx;
				State=79; Match(LPARENTHESIS);
				State=81;
				ErrorHandler.Sync(this);
				_la = TokenStream.La(1);
				do {
					{
					{
					State=80; arg(0);
					}
					}
					State=83;
					ErrorHandler.Sync(this);
					_la = TokenStream.La(1);
				} while ( (((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LSQBRACKET) | (1L << LPARENTHESIS) | (1L << LESS) | (1L << HYPHEN) | (1L << STRING_LITERAL))) != 0) );
				State=85; Match(RPARENTHESIS);
				State=86; arrayArgSeparator();
				}
				break;
			case 2:
				{
				_localctx = new GroupArgumentContext(_localctx);
				_ctx = _localctx;
				State=88; Match(LPARENTHESIS);
				State=90;
				ErrorHandler.Sync(this);
				_la = TokenStream.La(1);
				do {
					{
					{
					State=89; arg(0);
					}
					}
					State=92;
					ErrorHandler.Sync(this);
					_la = TokenStream.La(1);
				} while ( (((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << LSQBRACKET) | (1L << LPARENTHESIS) | (1L << LESS) | (1L << HYPHEN) | (1L << STRING_LITERAL))) != 0) );
				State=94; Match(RPARENTHESIS);
				State=95; validationMethod();
				}
				break;
			case 3:
				{
				_localctx = new OptionalArgumentContext(_localctx);
				_ctx = _localctx;
				State=97; Match(LSQBRACKET);
				State=98; arg(0);
				State=99; Match(RSQBRACKET);
				}
				break;
			case 4:
				{
				_localctx = new SingleArgumentContext(_localctx);
				_ctx = _localctx;
				State=101; completeArgument();
				}
				break;
			}
			_ctx.stop = _input.Lt(-1);
			State=113;
			ErrorHandler.Sync(this);
			_alt = Interpreter.AdaptivePredict(TokenStream,9,_ctx);
			while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.INVALID_ALT_NUMBER ) {
				if ( _alt==1 ) {
					if ( _parseListeners!=null )
						TriggerExitRuleEvent();
					{
					{
					_localctx = new SwappableArgumentContext(new ArgContext(_parentctx, _parentState));
					PushNewRecursionContext(_localctx, _startState, RULE_arg);
					State=104;
					if (!(Precpred(_ctx, 2))) throw new FailedPredicateException(this, "Precpred(_ctx, 2)");
					State=107;
					ErrorHandler.Sync(this);
					_alt = 1;
					do {
						switch (_alt) {
						case 1:
							{
							{
							State=105; Match(BAR);
							State=106; arg(0);
							}
							}
							break;
						default:
							throw new NoViableAltException(this);
						}
						State=109;
						ErrorHandler.Sync(this);
						_alt = Interpreter.AdaptivePredict(TokenStream,8,_ctx);
					} while ( _alt!=2 && _alt!=global::Antlr4.Runtime.Atn.ATN.INVALID_ALT_NUMBER );
					}
					} 
				}
				State=115;
				ErrorHandler.Sync(this);
				_alt = Interpreter.AdaptivePredict(TokenStream,9,_ctx);
			}
			}
		}
		catch (RecognitionException re) {
			_localctx.exception = re;
			_errHandler.ReportError(this, re);
			_errHandler.Recover(this, re);
		}
		finally {
			UnrollRecursionContexts(_parentctx);
		}
		return _localctx;
	}
	public static readonly string _serializedATN;
	public static readonly ATN _ATN;
}
} // namespace RENDALOR.Linguistics.Grammar
