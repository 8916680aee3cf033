/*
 * Syntax templates of machine languages (see Syntax, RENDALOR_MetaGrammarVisitor, MetaTemplate):
 * literal text in double quotes, variables in angle brackets (<"pre" name of Type @Ns.Method
 * {"default"} +"," 3 "post">), optional parts in square brackets, alternatives separated by |,
 * groups "( ... )@validation", arrays "( ... )+"separator"", links (-"text"-) and the code block
 * of a flow control (...). One statement per line.
 * Generated with the ANTLR 4.6.6 C# target (Antlr4.CodeGenerator 4.6.6):
 *   java -jar antlr4-csharp-4.6.6-complete.jar -Dlanguage=CSharp_v4_5 -visitor -listener
 *        -package RENDALOR.Linguistics.Grammar RENDALOR_MetagrammarParser.g4
 * (the generated listener and visitor interfaces are named IHAL_MetagrammarParserListener and
 * IHAL_MetagrammarParserVisitor in this project).
 */
parser grammar RENDALOR_MetagrammarParser;

options { tokenVocab = RENDALOR_MetagrammarLexer; }

statement
    : syntacticExpression (NEWLINE syntacticExpression)* EOF
    ;

syntacticExpression
    : arg+                          # functional
    | arg* codeBlock arg*           # flowControl
    ;

arg
    : LPARENTHESIS arg+ RPARENTHESIS arrayArgSeparator      # arrayArgument
    | LPARENTHESIS arg+ RPARENTHESIS validationMethod       # groupArgument
    | LSQBRACKET arg RSQBRACKET                             # optionalArgument
    | arg (BAR arg)+                                        # swappableArgument
    | completeArgument                                      # singleArgument
    ;

completeArgument
    : LESS str? forceInline? stateChange? variable type targetMethod? defaultValue? separatorStr? str? GREATER validationMethod?   # variableArgument
    | str validationMethod?                                                                                                        # stringArgument
    | link                                                                                                                         # linkArgument
    ;

variable
    : ID
    ;

validationMethod
    : AT ID qualifiedMethod?
    ;

targetMethod
    : AT qualifiedMethod
    ;

qualifiedMethod
    : methodNamespace? methodName
    ;

methodName
    : ID
    ;

methodNamespace
    : (ID FULLSTOP)+
    ;

type
    : OF ID
    ;

defaultValue
    : LCBRACKET str RCBRACKET
    ;

codeBlock
    : ELLIPSIS
    ;

separatorStr
    : PLUS str whole?
    ;

arrayArgSeparator
    : PLUS str?
    ;

link
    : preHyphen str postHyphen?
    | str postHyphen
    ;

preHyphen
    : HYPHEN
    ;

postHyphen
    : HYPHEN
    ;

str
    : STRING_LITERAL                            # fixedString
    | LSQBRACKET STRING_LITERAL RSQBRACKET      # optionalString
    ;

number
    : decimalNumber
    | whole
    ;

decimalNumber
    : whole FULLSTOP whole?
    ;

whole
    : DIGIT+
    ;

forceInline
    : UNDERSCORE
    ;

stateChange
    : EXCLAMATION
    ;
