namespace RENDALOR.Linguistics.Import.GCode {
                                       // Generator version: Antlr 4.6.6

    using System;
    using Antlr4.Runtime;
    using Antlr4.Runtime.Atn;
    using Antlr4.Runtime.Misc;
    using DFA = Antlr4.Runtime.Dfa.DFA;

    [System.CodeDom.Compiler.GeneratedCode("ANTLR", "4.6.6")]
    [System.CLSCompliant(false)]
    public partial class GCodeParser : Parser {
        public const int
            T__0=1, LSQBRACKET=2, RSQBRACKET=3, LPARENTHESIS=4, RPARENTHESIS=5, 
            LESS=6, GREATER=7, APOSTROPHE=8, BAR=9, PERCENT=10, QUOTE=11, AT=12, 
            PLUS=13, OF=14, COMMA=15, COLON=16, SEMICOLON=17, ELLIPSIS=18, LCBRACKET=19, 
            RCBRACKET=20, HYPHEN=21, FULLSTOP=22, UNDERSCORE=23, EXCLAMATION=24, 
            BACKSLASH=25, FORWARDSLASH=26, EQUALS=27, HAT=28, HASH=29, ALPHACHAR=30, 
            DIGIT=31, NEWLINE=32, WS=33;
        public const int
            RULE_program = 0, RULE_line = 1, RULE_lineEntry = 2, RULE_lineNumber = 3, 
            RULE_word = 4, RULE_comment = 5, RULE_midComment = 6, RULE_endComment = 7, 
            RULE_flag = 8, RULE_number = 9, RULE_decimalNumber = 10, RULE_dotTerminated = 11, 
            RULE_whole = 12, RULE_progLine = 13, RULE_lineBreak = 14, RULE_textWithWhiteSpace = 15, 
            RULE_text = 16, RULE_letter = 17, RULE_symbol = 18, RULE_untilWhiteSpace = 19, 
            RULE_inBrackets = 20, RULE_restOfLine = 21;
        public static readonly string[] ruleNames = {
            "program", "line", "lineEntry", "lineNumber", "word", "comment", "midComment", 
            "endComment", "flag", "number", "decimalNumber", "dotTerminated", "whole", 
            "progLine", "lineBreak", "textWithWhiteSpace", "text", "letter", "symbol", 
            "untilWhiteSpace", "inBrackets", "restOfLine"
        };

        private static readonly string[] _LiteralNames = {
            null, "'n'", "'['", "']'", "'('", "')'", "'<'", "'>'", "''''", "'|'", 
            "'%'", "'\"'", "'@'", "'+'", "'of'", "','", "':'", "';'", "'...'", "'{'", 
            "'}'", "'-'", "'.'", "'_'", "'!'", "'\\'", "'/'", "'='", "'^'", "'#'"
        };
        private static readonly string[] _SymbolicNames = {
            null, null, "LSQBRACKET", "RSQBRACKET", "LPARENTHESIS", "RPARENTHESIS", 
            "LESS", "GREATER", "APOSTROPHE", "BAR", "PERCENT", "QUOTE", "AT", "PLUS", 
            "OF", "COMMA", "COLON", "SEMICOLON", "ELLIPSIS", "LCBRACKET", "RCBRACKET", 
            "HYPHEN", "FULLSTOP", "UNDERSCORE", "EXCLAMATION", "BACKSLASH", "FORWARDSLASH", 
            "EQUALS", "HAT", "HASH", "ALPHACHAR", "DIGIT", "NEWLINE", "WS"
        };
        public static readonly IVocabulary DefaultVocabulary = new Vocabulary(_LiteralNames, _SymbolicNames);

        [System.Obsolete("Use Vocabulary instead.")]
        public static readonly string[] tokenNames = GenerateTokenNames(DefaultVocabulary, _SymbolicNames.Length);

        private static string[] GenerateTokenNames(IVocabulary vocabulary, int length) {
            string[] names = new string[length];
            for (int i = 0; i < names.Length; i++) {
                names[i] = vocabulary.GetLiteralName(i);
                if (names[i] == null) {
                    names[i] = vocabulary.GetSymbolicName(i);
                }
                if (names[i] == null) {
                    names[i] = "<INVALID>";
                }
            }
            return names;
        }

        [System.Obsolete("Use IRecognizer.Vocabulary instead.")]
        public override string[] TokenNames
        {
            get {
                return tokenNames;
            }
        }

        [NotNull]
        public override IVocabulary Vocabulary
        {
            get {
                return DefaultVocabulary;
            }
        }

        public override string GrammarFileName { get { return "GCode.g4"; } }

        public override string[] RuleNames { get { return ruleNames; } }

        public override string SerializedAtn { get { return _serializedATN; } }

        public GCodeParser(ITokenStream input)
            : base(input) {
            Interpreter = new ParserATNSimulator(this,_ATN);
        }
        [RuleVersion(0)]
        public ProgramContext program() {
            ProgramContext _localctx = new ProgramContext(_ctx, State);
            EnterRule(_localctx, 0, RULE_program);
            int _la;
            try {
                EnterOuterAlt(_localctx, 1);
                        {
                        State = 47;
                        ErrorHandler.Sync(this);
                        _la = _input.La(1);
                        do {
                            {
                            {
                            State = 44;
                            line();
                            State = 45;
                            lineBreak();
                            }
                            }
                            State = 49;
                            ErrorHandler.Sync(this);
                            _la = _input.La(1);
                        } while ((((_la) & ~0x3f) == 0 && ((1L << _la) & ((1L << T__0) | (1L << LPARENTHESIS) | (1L << PERCENT) | (1L << SEMICOLON) | (1L << HASH) | (1L << ALPHACHAR) | (1L << NEWLINE) | (1L << WS))) != 0));
                        State = 51;
                        Match(Eof);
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
        public LineContext line() {
            LineContext _localctx = new LineContext(_ctx, State);
            EnterRule(_localctx, 2, RULE_line);
            int _la;
            try {
                State = 96;
                ErrorHandler.Sync(this);
                switch ( Interpreter.AdaptivePredict(_input,13,_ctx) ) {
                case 1:
                    _localctx = new CommentLineContext(_localctx);
                    EnterOuterAlt(_localctx, 1);
                    {
                    State = 54;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==T__0) {
                        {
                        State = 53;
                        lineNumber();
                        }
                    }

                    State = 57;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==WS) {
                        {
                        State = 56;
                        Match(WS);
                        }
                    }

                    State = 59;
                    comment();
                    State = 61;
                    ErrorHandler.Sync(this);
                    switch ( Interpreter.AdaptivePredict(_input,3,_ctx) ) {
                    case 1:
                        {
                        State = 60;
                        Match(WS);
                        }
                        break;
                    }
                    }
                    break;
                case 2:
                    _localctx = new UsedLineContext(_localctx);
                    EnterOuterAlt(_localctx, 2);
                    {
                    State = 64;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==T__0) {
                        {
                        State = 63;
                        lineNumber();
                        }
                    }

                    State = 67;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==WS) {
                        {
                        State = 66;
                        Match(WS);
                        }
                    }

                    State = 73;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    do {
                        {
                        {
                        State = 69;
                        lineEntry();
                        State = 71;
                        ErrorHandler.Sync(this);
                        switch ( Interpreter.AdaptivePredict(_input,6,_ctx) ) {
                        case 1:
                            {
                            State = 70;
                            Match(WS);
                            }
                            break;
                        }
                        }
                        }
                        State = 75;
                        ErrorHandler.Sync(this);
                        _la = _input.La(1);
                    } while ( _la==LPARENTHESIS || _la==ALPHACHAR );
                    State = 78;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==SEMICOLON) {
                        {
                        State = 77;
                        endComment();
                        }
                    }

                    }
                    break;
                case 3:
                    _localctx = new ProgramLineContext(_localctx);
                    EnterOuterAlt(_localctx, 3);
                    {
                    State = 80;
                    progLine();
                    }
                    break;
                case 4:
                    _localctx = new FlagLineContext(_localctx);
                    EnterOuterAlt(_localctx, 4);
                    {
                    State = 82;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==T__0) {
                        {
                        State = 81;
                        lineNumber();
                        }
                    }

                    State = 85;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==WS) {
                        {
                        State = 84;
                        Match(WS);
                        }
                    }

                    State = 87;
                    flag();
                    State = 88;
                    restOfLine();
                    }
                    break;
                case 5:
                    _localctx = new EmptyLineContext(_localctx);
                    EnterOuterAlt(_localctx, 5);
                    {
                    State = 91;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==T__0) {
                        {
                        State = 90;
                        lineNumber();
                        }
                    }

                    State = 94;
                    ErrorHandler.Sync(this);
                    switch ( Interpreter.AdaptivePredict(_input,12,_ctx) ) {
                    case 1:
                        {
                        State = 93;
                        Match(WS);
                        }
                        break;
                    }
                    }
                    break;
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
        public LineEntryContext lineEntry() {
            LineEntryContext _localctx = new LineEntryContext(_ctx, State);
            EnterRule(_localctx, 4, RULE_lineEntry);
            try {
                State = 100;
                ErrorHandler.Sync(this);
                switch (_input.La(1)) {
                case ALPHACHAR:
                    EnterOuterAlt(_localctx, 1);
                    {
                    State = 98;
                    word();
                    }
                    break;
                case LPARENTHESIS:
                    EnterOuterAlt(_localctx, 2);
                    {
                    State = 99;
                    midComment();
                    }
                    break;
                default:
                    throw new NoViableAltException(this);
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
        public LineNumberContext lineNumber() {
            LineNumberContext _localctx = new LineNumberContext(_ctx, State);
            EnterRule(_localctx, 6, RULE_lineNumber);
            try {
                EnterOuterAlt(_localctx, 1);
                {
                State = 102;
                Match(T__0);
                State = 103;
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
        public WordContext word() {
            WordContext _localctx = new WordContext(_ctx, State);
            EnterRule(_localctx, 8, RULE_word);
            try {
                EnterOuterAlt(_localctx, 1);
                {
                State = 105;
                letter();
                State = 106;
                number();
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

        public static readonly string _serializedATN =
		"\x3\xAF6F\x8320\x479D\xB75C\x4880\x1605\x191C\xAB37\x3#\xC1\x4\x2\t\x2"+
		"\x4\x3\t\x3\x4\x4\t\x4\x4\x5\t\x5\x4\x6\t\x6\x4\a\t\a\x4\b\t\b\x4\t\t"+
		"\t\x4\n\t\n\x4\v\t\v\x4\f\t\f\x4\r\t\r\x4\xE\t\xE\x4\xF\t\xF\x4\x10\t"+
		"\x10\x4\x11\t\x11\x4\x12\t\x12\x4\x13\t\x13\x4\x14\t\x14\x4\x15\t\x15"+
		"\x4\x16\t\x16\x4\x17\t\x17\x3\x2\x3\x2\x3\x2\x6\x2\x32\n\x2\r\x2\xE\x2"+
		"\x33\x3\x2\x3\x2\x3\x3\x5\x3\x39\n\x3\x3\x3\x5\x3<\n\x3\x3\x3\x3\x3\x5"+
		"\x3@\n\x3\x3\x3\x5\x3\x43\n\x3\x3\x3\x5\x3\x46\n\x3\x3\x3\x3\x3\x5\x3"+
		"J\n\x3\x6\x3L\n\x3\r\x3\xE\x3M\x3\x3\x5\x3Q\n\x3\x3\x3\x3\x3\x5\x3U\n"+
		"\x3\x3\x3\x5\x3X\n\x3\x3\x3\x3\x3\x3\x3\x3\x3\x5\x3^\n\x3\x3\x3\x5\x3"+
		"\x61\n\x3\x5\x3\x63\n\x3\x3\x4\x3\x4\x5\x4g\n\x4\x3\x5\x3\x5\x3\x5\x3"+
		"\x6\x3\x6\x3\x6\x3\a\x3\a\x5\aq\n\a\x3\b\x3\b\x3\b\x3\b\x3\t\x3\t\x3\t"+
		"\x3\n\x3\n\x3\n\x3\v\x5\v~\n\v\x3\v\x3\v\x3\v\x5\v\x83\n\v\x3\f\x5\f\x86"+
		"\n\f\x3\f\x3\f\x3\f\x3\r\x3\r\x3\r\x3\xE\x6\xE\x8F\n\xE\r\xE\xE\xE\x90"+
		"\x3\xF\x3\xF\x3\xF\x3\x10\x5\x10\x97\n\x10\x3\x10\x3\x10\x3\x11\x5\x11"+
		"\x9C\n\x11\x3\x11\x3\x11\x5\x11\xA0\n\x11\x6\x11\xA2\n\x11\r\x11\xE\x11"+
		"\xA3\x3\x12\x3\x12\x6\x12\xA8\n\x12\r\x12\xE\x12\xA9\x3\x13\x3\x13\x3"+
		"\x14\x3\x14\x3\x15\x6\x15\xB1\n\x15\r\x15\xE\x15\xB2\x3\x16\a\x16\xB6"+
		"\n\x16\f\x16\xE\x16\xB9\v\x16\x3\x17\a\x17\xBC\n\x17\f\x17\xE\x17\xBF"+
		"\v\x17\x3\x17\x2\x2\x2\x18\x2\x2\x4\x2\x6\x2\b\x2\n\x2\f\x2\xE\x2\x10"+
		"\x2\x12\x2\x14\x2\x16\x2\x18\x2\x1A\x2\x1C\x2\x1E\x2 \x2\"\x2$\x2&\x2"+
		"(\x2*\x2,\x2\x2\a\x4\x2\xF\xF\x17\x17\x5\x2\x4\xF\x11\x13\x15\x1F\x3\x2"+
		"\"#\x4\x2\a\a\"\"\x3\x2\"\"\xCB\x2\x31\x3\x2\x2\x2\x4\x62\x3\x2\x2\x2"+
		"\x6\x66\x3\x2\x2\x2\bh\x3\x2\x2\x2\nk\x3\x2\x2\x2\fp\x3\x2\x2\x2\xEr\x3"+
		"\x2\x2\x2\x10v\x3\x2\x2\x2\x12y\x3\x2\x2\x2\x14}\x3\x2\x2\x2\x16\x85\x3"+
		"\x2\x2\x2\x18\x8A\x3\x2\x2\x2\x1A\x8E\x3\x2\x2\x2\x1C\x92\x3\x2\x2\x2"+
		"\x1E\x96\x3\x2\x2\x2 \x9B\x3\x2\x2\x2\"\xA7\x3\x2\x2\x2$\xAB\x3\x2\x2"+
		"\x2&\xAD\x3\x2\x2\x2(\xB0\x3\x2\x2\x2*\xB7\x3\x2\x2\x2,\xBD\x3\x2\x2\x2"+
		"./\x5\x4\x3\x2/\x30\x5\x1E\x10\x2\x30\x32\x3\x2\x2\x2\x31.\x3\x2\x2\x2"+
		"\x32\x33\x3\x2\x2\x2\x33\x31\x3\x2\x2\x2\x33\x34\x3\x2\x2\x2\x34\x35\x3"+
		"\x2\x2\x2\x35\x36\a\x2\x2\x3\x36\x3\x3\x2\x2\x2\x37\x39\x5\b\x5\x2\x38"+
		"\x37\x3\x2\x2\x2\x38\x39\x3\x2\x2\x2\x39;\x3\x2\x2\x2:<\a#\x2\x2;:\x3"+
		"\x2\x2\x2;<\x3\x2\x2\x2<=\x3\x2\x2\x2=?\x5\f\a\x2>@\a#\x2\x2?>\x3\x2\x2"+
		"\x2?@\x3\x2\x2\x2@\x63\x3\x2\x2\x2\x41\x43\x5\b\x5\x2\x42\x41\x3\x2\x2"+
		"\x2\x42\x43\x3\x2\x2\x2\x43\x45\x3\x2\x2\x2\x44\x46\a#\x2\x2\x45\x44\x3"+
		"\x2\x2\x2\x45\x46\x3\x2\x2\x2\x46K\x3\x2\x2\x2GI\x5\x6\x4\x2HJ\a#\x2\x2"+
		"IH\x3\x2\x2\x2IJ\x3\x2\x2\x2JL\x3\x2\x2\x2KG\x3\x2\x2\x2LM\x3\x2\x2\x2"+
		"MK\x3\x2\x2\x2MN\x3\x2\x2\x2NP\x3\x2\x2\x2OQ\x5\x10\t\x2PO\x3\x2\x2\x2"+
		"PQ\x3\x2\x2\x2Q\x63\x3\x2\x2\x2R\x63\x5\x1C\xF\x2SU\x5\b\x5\x2TS\x3\x2"+
		"\x2\x2TU\x3\x2\x2\x2UW\x3\x2\x2\x2VX\a#\x2\x2WV\x3\x2\x2\x2WX\x3\x2\x2"+
		"\x2XY\x3\x2\x2\x2YZ\x5\x12\n\x2Z[\x5,\x17\x2[\x63\x3\x2\x2\x2\\^\x5\b"+
		"\x5\x2]\\\x3\x2\x2\x2]^\x3\x2\x2\x2^`\x3\x2\x2\x2_\x61\a#\x2\x2`_\x3\x2"+
		"\x2\x2`\x61\x3\x2\x2\x2\x61\x63\x3\x2\x2\x2\x62\x38\x3\x2\x2\x2\x62\x42"+
		"\x3\x2\x2\x2\x62R\x3\x2\x2\x2\x62T\x3\x2\x2\x2\x62]\x3\x2\x2\x2\x63\x5"+
		"\x3\x2\x2\x2\x64g\x5\n\x6\x2\x65g\x5\xE\b\x2\x66\x64\x3\x2\x2\x2\x66\x65"+
		"\x3\x2\x2\x2g\a\x3\x2\x2\x2hi\a\x3\x2\x2ij\x5\x1A\xE\x2j\t\x3\x2\x2\x2"+
		"kl\x5$\x13\x2lm\x5\x14\v\x2m\v\x3\x2\x2\x2nq\x5\x10\t\x2oq\x5\xE\b\x2"+
		"pn\x3\x2\x2\x2po\x3\x2\x2\x2q\r\x3\x2\x2\x2rs\a\x6\x2\x2st\x5*\x16\x2"+
		"tu\a\a\x2\x2u\xF\x3\x2\x2\x2vw\a\x13\x2\x2wx\x5,\x17\x2x\x11\x3\x2\x2"+
		"\x2yz\a\x1F\x2\x2z{\x5(\x15\x2{\x13\x3\x2\x2\x2|~\t\x2\x2\x2}|\x3\x2\x2"+
		"\x2}~\x3\x2\x2\x2~\x82\x3\x2\x2\x2\x7F\x83\x5\x16\f\x2\x80\x83\x5\x18"+
		"\r\x2\x81\x83\x5\x1A\xE\x2\x82\x7F\x3\x2\x2\x2\x82\x80\x3\x2\x2\x2\x82"+
		"\x81\x3\x2\x2\x2\x83\x15\x3\x2\x2\x2\x84\x86\x5\x1A\xE\x2\x85\x84\x3\x2"+
		"\x2\x2\x85\x86\x3\x2\x2\x2\x86\x87\x3\x2\x2\x2\x87\x88\a\x18\x2\x2\x88"+
		"\x89\x5\x1A\xE\x2\x89\x17\x3\x2\x2\x2\x8A\x8B\x5\x1A\xE\x2\x8B\x8C\a\x18"+
		"\x2\x2\x8C\x19\x3\x2\x2\x2\x8D\x8F\a!\x2\x2\x8E\x8D\x3\x2\x2\x2\x8F\x90"+
		"\x3\x2\x2\x2\x90\x8E\x3\x2\x2\x2\x90\x91\x3\x2\x2\x2\x91\x1B\x3\x2\x2"+
		"\x2\x92\x93\a\f\x2\x2\x93\x94\x5,\x17\x2\x94\x1D\x3\x2\x2\x2\x95\x97\a"+
		"#\x2\x2\x96\x95\x3\x2\x2\x2\x96\x97\x3\x2\x2\x2\x97\x98\x3\x2\x2\x2\x98"+
		"\x99\a\"\x2\x2\x99\x1F\x3\x2\x2\x2\x9A\x9C\a#\x2\x2\x9B\x9A\x3\x2\x2\x2"+
		"\x9B\x9C\x3\x2\x2\x2\x9C\xA1\x3\x2\x2\x2\x9D\x9F\x5\"\x12\x2\x9E\xA0\a"+
		"#\x2\x2\x9F\x9E\x3\x2\x2\x2\x9F\xA0\x3\x2\x2\x2\xA0\xA2\x3\x2\x2\x2\xA1"+
		"\x9D\x3\x2\x2\x2\xA2\xA3\x3\x2\x2\x2\xA3\xA1\x3\x2\x2\x2\xA3\xA4\x3\x2"+
		"\x2\x2\xA4!\x3\x2\x2\x2\xA5\xA8\a \x2\x2\xA6\xA8\x5&\x14\x2\xA7\xA5\x3"+
		"\x2\x2\x2\xA7\xA6\x3\x2\x2\x2\xA8\xA9\x3\x2\x2\x2\xA9\xA7\x3\x2\x2\x2"+
		"\xA9\xAA\x3\x2\x2\x2\xAA#\x3\x2\x2\x2\xAB\xAC\a \x2\x2\xAC%\x3\x2\x2\x2"+
		"\xAD\xAE\t\x3\x2\x2\xAE\'\x3\x2\x2\x2\xAF\xB1\n\x4\x2\x2\xB0\xAF\x3\x2"+
		"\x2\x2\xB1\xB2\x3\x2\x2\x2\xB2\xB0\x3\x2\x2\x2\xB2\xB3\x3\x2\x2\x2\xB3"+
		")\x3\x2\x2\x2\xB4\xB6\n\x5\x2\x2\xB5\xB4\x3\x2\x2\x2\xB6\xB9\x3\x2\x2"+
		"\x2\xB7\xB5\x3\x2\x2\x2\xB7\xB8\x3\x2\x2\x2\xB8+\x3\x2\x2\x2\xB9\xB7\x3"+
		"\x2\x2\x2\xBA\xBC\n\x6\x2\x2\xBB\xBA\x3\x2\x2\x2\xBC\xBF\x3\x2\x2\x2\xBD"+
		"\xBB\x3\x2\x2\x2\xBD\xBE\x3\x2\x2\x2\xBE-\x3\x2\x2\x2\xBF\xBD\x3\x2\x2"+
		"\x2\x1F\x33\x38;?\x42\x45IMPTW]`\x62\x66p}\x82\x85\x90\x96\x9B\x9F\xA3"+
		"\xA7\xA9\xB2\xB7\xBD";
        public static readonly ATN _ATN =
            new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());
    }
}
