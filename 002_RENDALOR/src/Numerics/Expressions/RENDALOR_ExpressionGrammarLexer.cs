using System;
using Antlr4.Runtime;
using Antlr4.Runtime.Atn;
using Antlr4.Runtime.Misc;
using DFA = Antlr4.Runtime.Dfa.DFA;

namespace RENDALOR.Numerics.Expressions {
[System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
[System.CLSCompliant(false)]
public class RENDALOR_ExpressionGrammarLexer : Lexer {
	public const int
		LPARENTHESIS=1, RPARENTHESIS=2, EQUALS=3, EXCLAMATION=4, LESSER=5, GREATER=6, 
		CARET=7, ASTERISK=8, FSLASH=9, PLUS=10, MINUS=11, DOT=12, COMMA=13, QUESTIONMARK=14, 
		COLON=15, UNDERSCORE=16, DOLLAR=17, PICONST=18, EXPONENTIDENTIFIER=19, 
		SQUAREROOT=20, SINE=21, ARCSINE=22, COSINE=23, ARCCOSINE=24, TANGENT=25, 
		ARCTANGENT=26, UNITSUFFIX=27, DIGIT=28, LETTER=29, WS=30;
	public static string[] modeNames = {
		"DEFAULT_MODE"
	};

	public static readonly string[] ruleNames = {
		"LPARENTHESIS", "RPARENTHESIS", "EQUALS", "EXCLAMATION", "LESSER", "GREATER", 
		"CARET", "ASTERISK", "FSLASH", "PLUS", "MINUS", "DOT", "COMMA", "QUESTIONMARK", 
		"COLON", "UNDERSCORE", "DOLLAR", "PICONST", "EXPONENTIDENTIFIER", "SQUAREROOT", 
		"SINE", "ARCSINE", "COSINE", "ARCCOSINE", "TANGENT", "ARCTANGENT", "UNITSUFFIX", 
		"DIGIT", "LETTER", "WS"
	};

	private static readonly string[] _LiteralNames = {
		null, "'('", "')'", "'='", "'!'", "'<'", "'>'", "'^'", "'*'", "'/'", "'+'", 
		"'-'", "'.'", "','", "'?'", "':'", "'_'", "'$'", null, null, "'sqrt'", 
		"'sin'", "'asin'", "'cos'", "'acos'", "'tan'", "'atan'"
	};
	private static readonly string[] _SymbolicNames = {
		null, "LPARENTHESIS", "RPARENTHESIS", "EQUALS", "EXCLAMATION", "LESSER", 
		"GREATER", "CARET", "ASTERISK", "FSLASH", "PLUS", "MINUS", "DOT", "COMMA", 
		"QUESTIONMARK", "COLON", "UNDERSCORE", "DOLLAR", "PICONST", "EXPONENTIDENTIFIER", 
		"SQUAREROOT", "SINE", "ARCSINE", "COSINE", "ARCCOSINE", "TANGENT", "ARCTANGENT", 
		"UNITSUFFIX", "DIGIT", "LETTER", "WS"
	};
	public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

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

	[Obsolete("Use Vocabulary instead.")]
	public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);

	[NotNull]
	public override IVocabulary Vocabulary
	{
		get
		{
			return DefaultVocabulary;
		}
	}


	public RENDALOR_ExpressionGrammarLexer(ICharStream input)
		: base(input)
	{
		_interp = new LexerATNSimulator(this, _ATN);
	}

	public override string GrammarFileName { get { return "RENDALOR_ExpressionGrammar.g4"; } }

	public override string[] RuleNames { get { return ruleNames; } }

	[Obsolete("Use IRecognizer.Vocabulary instead.")]
	public override string[] TokenNames
	{
		get
		{
			return tokenNames;
		}
	}

	public override string[] ModeNames { get { return modeNames; } }

	public override string SerializedAtn { get { return _serializedATN; } }

	public static readonly string _serializedATN = "";
	public static readonly ATN _ATN =
		new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());
}
} // namespace RENDALOR.Numerics.Expressions
