/*
 * Tokens of the syntax templates of machine languages (see RENDALOR_MetagrammarParser.g4).
 * Generated with the ANTLR 4.6.6 C# target (Antlr4.CodeGenerator 4.6.6):
 *   java -jar antlr4-csharp-4.6.6-complete.jar -Dlanguage=CSharp_v4_5
 *        -package RENDALOR.Linguistics.Grammar RENDALOR_MetagrammarLexer.g4
 */
lexer grammar RENDALOR_MetagrammarLexer;

LSQBRACKET     : '[' ;
RSQBRACKET     : ']' ;
LPARENTHESIS   : '(' ;
RPARENTHESIS   : ')' ;
LESS           : '<' ;
GREATER        : '>' ;
APOSTROPHE     : '\'' ;
BAR            : '|' ;
QUOTE          : '"' ;
AT             : '@' ;
PLUS           : '+' ;
OF             : 'of' ;
COMMA          : ',' ;
COLON          : ':' ;
ELLIPSIS       : '...' ;
LCBRACKET      : '{' ;
RCBRACKET      : '}' ;
HYPHEN         : '-' ;
FULLSTOP       : '.' ;
UNDERSCORE     : '_' ;
EXCLAMATION    : '!' ;
// Text between double quotes; a quote inside the text is written \".
STRING_LITERAL : '"' ( '\\"' | '\\\\' | ~["\\\r\n] )* '"' ;
ID             : [a-zA-Z] [a-zA-Z0-9_]* ;
DIGIT          : [0-9] ;
NEWLINE        : '\r'? '\n' | '\r' ;
WS             : [ \t]+ -> skip ;
