/*
 * GCode: reads a G-code program line by line (see GCodeVisitor, which turns the parse tree into
 * instructions). Generated with the ANTLR 4.6.6 C# target (Antlr4.CodeGenerator 4.6.6):
 *   java -jar antlr4-csharp-4.6.6-complete.jar -Dlanguage=CSharp_v4_5 -visitor -listener
 *        -package RENDALOR.Linguistics.Import.GCode GCode.g4
 */
grammar GCode;

program
    : (line lineBreak)+ EOF
    ;

line
    : lineNumber? WS? comment WS?                         # commentLine
    | lineNumber? WS? (lineEntry WS?)+ endComment?        # usedLine
    | progLine                                            # programLine
    | lineNumber? WS? flag restOfLine                     # flagLine
    | lineNumber? WS?                                     # emptyLine
    ;

lineEntry
    : word
    | midComment
    ;

lineNumber
    : 'n' whole
    ;

word
    : letter number
    ;

comment
    : endComment
    | midComment
    ;

midComment
    : LPARENTHESIS inBrackets RPARENTHESIS
    ;

endComment
    : SEMICOLON restOfLine
    ;

flag
    : HASH untilWhiteSpace
    ;

number
    : (PLUS | HYPHEN)? (decimalNumber | dotTerminated | whole)
    ;

decimalNumber
    : whole? FULLSTOP whole
    ;

dotTerminated
    : whole FULLSTOP
    ;

whole
    : DIGIT+
    ;

progLine
    : PERCENT restOfLine
    ;

lineBreak
    : WS? NEWLINE
    ;

textWithWhiteSpace
    : WS? (text WS?)+
    ;

text
    : (ALPHACHAR | symbol)+
    ;

letter
    : ALPHACHAR
    ;

symbol
    : LSQBRACKET | RSQBRACKET | LPARENTHESIS | RPARENTHESIS | LESS | GREATER | APOSTROPHE | BAR
    | PERCENT | QUOTE | AT | PLUS | COMMA | COLON | SEMICOLON | LCBRACKET | RCBRACKET | HYPHEN
    | FULLSTOP | UNDERSCORE | EXCLAMATION | BACKSLASH | FORWARDSLASH | EQUALS | HAT | HASH
    ;

untilWhiteSpace
    : ~(WS | NEWLINE)+
    ;

inBrackets
    : ~(RPARENTHESIS | NEWLINE)*
    ;

restOfLine
    : ~NEWLINE*
    ;

LSQBRACKET   : '[' ;
RSQBRACKET   : ']' ;
LPARENTHESIS : '(' ;
RPARENTHESIS : ')' ;
LESS         : '<' ;
GREATER      : '>' ;
APOSTROPHE   : '\'' ;
BAR          : '|' ;
PERCENT      : '%' ;
QUOTE        : '"' ;
AT           : '@' ;
PLUS         : '+' ;
OF           : 'of' ;
COMMA        : ',' ;
COLON        : ':' ;
SEMICOLON    : ';' ;
ELLIPSIS     : '...' ;
LCBRACKET    : '{' ;
RCBRACKET    : '}' ;
HYPHEN       : '-' ;
FULLSTOP     : '.' ;
UNDERSCORE   : '_' ;
EXCLAMATION  : '!' ;
BACKSLASH    : '\\' ;
FORWARDSLASH : '/' ;
EQUALS       : '=' ;
HAT          : '^' ;
HASH         : '#' ;
ALPHACHAR    : [a-zA-Z] ;
DIGIT        : [0-9] ;
NEWLINE      : '\r'? '\n' | '\r' ;
WS           : [ \t]+ ;
