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
                State = 100;
                ErrorHandler.Sync(this);
                switch ( Interpreter.AdaptivePredict(_input,14,_ctx) ) {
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
                    State = 65;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==T__0) {
                        {
                        State = 63;
                        lineNumber();
                        }
                    }

                    State = 71;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==WS) {
                        {
                        State = 70;
                        Match(WS);
                        }
                    }

                    State = 77;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    do {
                        {
                        {
                        State = 73;
                        lineEntry();
                        State = 75;
                        ErrorHandler.Sync(this);
                        switch ( Interpreter.AdaptivePredict(_input,7,_ctx) ) {
                        case 1:
                            {
                            State = 74;
                            Match(WS);
                            }
                            break;
                        }
                        }
                        }
                        State = 79;
                        ErrorHandler.Sync(this);
                        _la = _input.La(1);
                    } while ( _la==LPARENTHESIS || _la==ALPHACHAR );
                    State = 82;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==SEMICOLON) {
                        {
                        State = 81;
                        endComment();
                        }
                    }

                    }
                    break;
                case 3:
                    _localctx = new ProgramLineContext(_localctx);
                    EnterOuterAlt(_localctx, 3);
                    {
                    State = 84;
                    progLine();
                    }
                    break;
                case 4:
                    _localctx = new FlagLineContext(_localctx);
                    EnterOuterAlt(_localctx, 4);
                    {
                    State = 86;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==T__0) {
                        {
                        State = 85;
                        lineNumber();
                        }
                    }

                    State = 89;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==WS) {
                        {
                        State = 88;
                        Match(WS);
                        }
                    }

                    State = 91;
                    flag();
                    State = 92;
                    restOfLine();
                    }
                    break;
                case 5:
                    _localctx = new EmptyLineContext(_localctx);
                    EnterOuterAlt(_localctx, 5);
                    {
                    State = 95;
                    ErrorHandler.Sync(this);
                    _la = _input.La(1);
                    if (_la==T__0) {
                        {
                        State = 94;
                        lineNumber();
                        }
                    }

                    State = 98;
                    ErrorHandler.Sync(this);
                    switch ( Interpreter.AdaptivePredict(_input,13,_ctx) ) {
                    case 1:
                        {
                        State = 97;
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
                State = 104;
                ErrorHandler.Sync(this);
                switch (_input.La(1)) {
                case ALPHACHAR:
                    EnterOuterAlt(_localctx, 1);
                    {
                    State = 102;
                    word();
                    }
                    break;
                case LPARENTHESIS:
                    EnterOuterAlt(_localctx, 2);
                    {
                    State = 103;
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
                State = 106;
                Match(T__0);
                State = 107;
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
                State = 109;
                letter();
                State = 110;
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
            "\x3\xAF6\xD771\x8480\xA33C\x422D\xCEEF\x402B\xBB6F\x536E\x3\x37\x83\x4"+
            "\x2\t\x2\x4\x3\t\x3\x4\x4\t\x4\x4\x5\t\x5\x4\x6\t\x6\x4\a\t\a\x4\b\t\b"+
            "\x4\t\t\t\x4\n\t\n\x4\v\t\v\x4\f\t\f\x4\r\t\r\x4\xE\t\xE\x4\xF\t\xF\x4"+
            "\x10\t\x10\x4\x11\t\x11\x4\x12\t\x12\x4\x13\t\x13\x4\x14\t\x14\x4\x15"+
            "\t\x15\x4\x16\t\x16\x4\x17\t\x17\x3\x2\x3\x2\x3\x2\x6\x2\x32\n\x2\r\x2"+
            "\xE\x2\x33\x3\x2\x3\x2\x3\x2\x3\x3\x3\x3\a\x3;\n\x3\f\x3\xE\x3>\v\x3\x3"+
            "\x3\x6\x3\x41\n\x3\r\x3\xE\x3\x42\x3\x3\a\x3\x46\n\x3\f\x3\xE\x3I\v\x3"+
            "\x3\x3\a\x3L\n\x3\f\x3\xE\x3O\v\x3\x3\x3\a\x3R\n\x3\f\x3\xE\x3U\v\x3\x3"+
            "\x3\a\x3X\n\x3\f\x3\xE\x3[\v\x3\x3\x3\x6\x3^\n\x3\r\x3\xE\x3_\x3\x3\x3"+
            "\x3\x5\x3\x64\n\x3\x3\x3\x5\x3g\n\x3\x3\x4\x3\x4\x5\x4k\n\x4\x3\x5\x6"+
            "\x5n\n\x5\r\x5\xE\x5o\x3\x5\x3\x5\x3\x6\a\x6u\n\x6\f\x6\xE\x6x\v\x6\x3"+
            "\x6\x3\x6\x6\x6|\n\x6\r\x6\xE\x6}\x3\x6\x3\x6\x3\x6\x2\x2\x7\x2\x4\x6"+
            "\b\n\x2\x2\r\x5\x2\x2\xA\x2\xB\x3\x2\x2\x2\x4\xC\x3\x2\x2\x2\x6\x4\x3"+
            "\x2\x2\x2\b\x65\x3\x2\x2\x2\nl\x3\x2\x2\x2\fv\x3\x2\x2\x2\xE\x32\x5\x4"+
            "\x3\x2\xF\x10\x5\x6\x4\x2\x10\x11\a!\x2\x2\x11\x64\x3\x2\x2\x2\x12;\a"+
            "!\x2\x2\x13\x14\x5\f\a\x2\x14\x64\x3\x2\x2\x2\x15\x16\a\x3\x2\x2\x16\x17"+
            "\x5\x6\x4\x2\x17\x64\x3\x2\x2\x2\x18\x19\x5\f\a\x2\x19\x1A\a\x3\x2\x2"+
            "\x1A;\x3\x2\x2\x2\x1B\x1C\x5\b\x5\x2\x1C\x1D\a!\x2\x2\x1D;\x3\x2\x2\x2"+
            "\x1E\x1F\a\x3\x2\x2\x1F \x5\x6\x4\x2 !\a!\x2\x2!;\x3\x2\x2\x2\"#\x5\f"+
            "\a\x2#$\a\x3\x2\x2$%\x5\x6\x4\x2%;\x3\x2\x2\x2&\'\x5\b\x5\x2\'(\a\x3\x2"+
            "\x2()\x5\x6\x4\x2)*\a!\x2\x2*;\x3\x2\x2\x2+,\a!\x2\x2,-\x5\x4\x3\x2-;"+
            "\x3\x2\x2\x2./\x5\x4\x3\x2/\x30\a!\x2\x2\x30\x32\x3\x2\x2\x2\x31.\x3\x2"+
            "\x2\x2\x32\x33\x3\x2\x2\x2\x33\x31\x3\x2\x2\x2\x33\x34\x3\x2\x2\x2\x34"+
            "\x35\x3\x2\x2\x2\x35\x36\a\x2\x2\x3\x36\x3\x3\x2\x2\x2\x37\x38\a#\x2\x2"+
            "\x38;\x5\b\x5\x2\x39;\a#\x2\x2:\x37\x3\x2\x2\x2:\x39\x3\x2\x2\x2;>\x3"+
            "\x2\x2\x2<:\x3\x2\x2\x2<=\x3\x2\x2\x2=@\x3\x2\x2\x2><\x3\x2\x2\x2?\x41"+
            "\a#\x2\x2@?\x3\x2\x2\x2\x41\x42\x3\x2\x2\x2\x42@\x3\x2\x2\x2\x42\x43\x3"+
            "\x2\x2\x2\x43G\x3\x2\x2\x2\x44\x46\a#\x2\x2\x45\x44\x3\x2\x2\x2\x46I\x3"+
            "\x2\x2\x2G\x45\x3\x2\x2\x2GH\x3\x2\x2\x2HM\x3\x2\x2\x2IG\x3\x2\x2\x2J"+
            "L\x5\x6\x4\x2KJ\x3\x2\x2\x2LO\x3\x2\x2\x2MK\x3\x2\x2\x2MN\x3\x2\x2\x2"+
            "NS\x3\x2\x2\x2OM\x3\x2\x2\x2PR\a#\x2\x2QP\x3\x2\x2\x2RU\x3\x2\x2\x2SQ\x3"+
            "\x2\x2\x2ST\x3\x2\x2\x2TY\x3\x2\x2\x2US\x3\x2\x2\x2VX\x5\f\a\x2WV\x3\x2"+
            "\x2\x2X[\x3\x2\x2\x2YW\x3\x2\x2\x2YZ\x3\x2\x2\x2Z]\x3\x2\x2\x2[Y\x3\x2"+
            "\x2\x2\\^\a#\x2\x2]\\\x3\x2\x2\x2^_\x3\x2\x2\x2_]\x3\x2\x2\x2_`\x3\x2\x2"+
            "\x2`g\x3\x2\x2\x2\x61\x62\x5\b\x5\x2\x62\x64\a#\x2\x2\x63\x61\x3\x2\x2"+
            "\x2\x63\x64\x3\x2\x2\x2\x64\x65\x3\x2\x2\x2\x65g\x5\x6\x4\x2\x66k\x5\n"+
            "\x6\x2gk\x5\xE\b\x2h\x66\x3\x2\x2\x2hg\x3\x2\x2\x2i\x6b\x3\x2\x2\x2j\x63"+
            "\x3\x2\x2\x2jh\x3\x2\x2\x2k\a\x3\x2\x2\x2ln\a\x3\x2\x2ml\x3\x2\x2\x2no"+
            "\x3\x2\x2\x2om\x3\x2\x2\x2op\x3\x2\x2\x2pq\x3\x2\x2\x2qr\x5\x1A\xE\x2"+
            "r\t\x3\x2\x2\x2su\a#\x2\x2ts\x3\x2\x2\x2ux\x3\x2\x2\x2vt\x3\x2\x2\x2v"+
            "w\x3\x2\x2\x2wy\x3\x2\x2\x2xv\x3\x2\x2\x2y{\x5$\x13\x2z|\a#\x2\x2{z\x3"+
            "\x2\x2\x2|}\x3\x2\x2\x2}{\x3\x2\x2\x2}~\x3\x2\x2\x2~\x7F\x3\x2\x2\x2\x7F"+
            "\x80\x5\x14\v\x2\x80\t\x3\x2\x2\x2\xF\x33:<\x42GMSY_\x63hjov}";
        public static readonly ATN _ATN =
            new ATNDeserializer().Deserialize(_serializedATN.ToCharArray());
    }
}
