/*
 * RENDALOR_ExpressionGrammar: arithmetic and conditional expressions with units, functions,
 * constants and variables (see RENDALOR_ExpressionVisitor, which builds the Expression tree).
 * Subtraction and division chains are the inputs of additions and multiplications, so that
 * a - b + c reads (a - b) + c and a / b * c reads (a / b) * c.
 * Generated with the ANTLR 4.6.6 C# target (Antlr4.CodeGenerator 4.6.6):
 *   java -jar antlr4-csharp-4.6.6-complete.jar -Dlanguage=CSharp_v4_5 -visitor -listener
 *        -package RENDALOR.Numerics.Expressions RENDALOR_ExpressionGrammar.g4
 * (the generated listener and visitor interfaces are named IHAL_ExpressionGrammarListener and
 * IHAL_ExpressionGrammarVisitor in this project).
 */
grammar RENDALOR_ExpressionGrammar;

completeStatement
    : conditional
    | expression
    ;

expression
    : sumExpression
    | multiplication
    | division
    | exponential
    | contained
    ;

conditional
    : comparison QUESTIONMARK completeStatement COLON completeStatement
    ;

comparison
    : expression comparator expression
    ;

bracketed
    : MINUS? LPARENTHESIS completeStatement RPARENTHESIS
    ;

contained
    : bracketed
    | functional
    | atomic
    ;

exponential
    : exponentialInput (CARET exponentialInput)* CARET exponentialInputRecur
    ;

exponentialInputRecur
    : exponential
    | exponentialInput
    ;

exponentialInput
    : contained
    ;

functional
    : MINUS? functionKW LPARENTHESIS expression RPARENTHESIS
    ;

multiplication
    : multInput ASTERISK multInputRecur
    ;

multInputRecur
    : multiplication
    | multInput
    ;

multInput
    : division
    | exponential
    | contained
    ;

division
    : divInput (FSLASH divInput)* FSLASH divInputRecur
    ;

divInputRecur
    : divInput
    ;

divInput
    : exponential
    | contained
    ;

sumExpression
    : addition
    | subtraction
    ;

addition
    : addInput PLUS addInputRecur
    ;

subtraction
    : subInput (MINUS subInput)+
    ;

addInputRecur
    : sumExpression
    | addInput
    ;

addInput
    : subtraction
    | subInput
    ;

subInput
    : multiplication
    | division
    | exponential
    | contained
    ;

measurement
    : num UNITSUFFIX
    ;

atomic
    : MINUS* (measurement | numericValue)
    ;

numericValue
    : scientificNotation
    | num
    | constant
    | variable
    ;

comparator
    : EQUALS EQUALS?            # equal
    | EXCLAMATION EQUALS        # notEqual
    | LESSER EQUALS             # lessThanOrEqual
    | GREATER EQUALS            # greaterThanOrEqual
    | LESSER                    # lessThan
    | GREATER                   # greaterThan
    ;

scientificNotation
    : num exponent
    ;

constant
    : pi
    ;

variable
    : DOLLAR? id
    ;

num
    : dec
    | whole
    ;

dec
    : whole? (DOT | COMMA) whole
    ;

whole
    : DIGIT+
    ;

pi
    : PICONST
    ;

exponent
    : EXPONENTIDENTIFIER (PLUS | MINUS)? whole
    ;

functionKW
    : sqrt
    | sin
    | asin
    | cos
    | acos
    | tan
    | atan
    ;

sqrt : SQUAREROOT ;
sin  : SINE ;
asin : ARCSINE ;
cos  : COSINE ;
acos : ARCCOSINE ;
tan  : TANGENT ;
atan : ARCTANGENT ;

id
    : (LETTER | UNDERSCORE | UNITSUFFIX | EXPONENTIDENTIFIER | PICONST)
      (LETTER | UNDERSCORE | UNITSUFFIX | EXPONENTIDENTIFIER | PICONST | DIGIT)*
    ;

LPARENTHESIS       : '(' ;
RPARENTHESIS       : ')' ;
EQUALS             : '=' ;
EXCLAMATION        : '!' ;
LESSER             : '<' ;
GREATER            : '>' ;
CARET              : '^' ;
ASTERISK           : '*' ;
FSLASH             : '/' ;
PLUS               : '+' ;
MINUS              : '-' ;
DOT                : '.' ;
COMMA              : ',' ;
QUESTIONMARK       : '?' ;
COLON              : ':' ;
UNDERSCORE         : '_' ;
DOLLAR             : '$' ;
PICONST            : 'pi' | 'PI' | '\u03C0' ;
EXPONENTIDENTIFIER : 'e' | 'E' ;
SQUAREROOT         : 'sqrt' ;
SINE               : 'sin' ;
ARCSINE            : 'asin' ;
COSINE             : 'cos' ;
ARCCOSINE          : 'acos' ;
TANGENT            : 'tan' ;
ARCTANGENT         : 'atan' ;
// The unit suffixes of RENDALOR.Units.Helpers.UnitSuffixMap.
UNITSUFFIX
    : 'abs' | '\u00B0/s\u00B2' | 'deg_s2' | 'deg/s2' | 'rad/s\u00B2' | 'rad_s2' | 'rad/s2' |
    'mm/s\u00B2' | 'mm_s2' | 'mm/s2' | 'cm/s\u00B2' | 'cm_s2' | 'cm/s2' | 'm/s\u00B2' | 'm_s2' |
    'm/s2' | 'inch/s\u00B2' | 'inch_s2' | 'inch/s2' | 'ft/s\u00B2' | 'ft_s2' | 'ft/s2' | '\u00B0' |
    'deg' | 'quad' | 'rad' | 'rot' | 'kg/dm3' | 'kg_dm3' | 'kg/m3' | 'kg_m3' | 'kg/L' | 'kg_L' |
    'g/mL' | 'g_mL' | 'g/cc' | 'g_cm3' | 'g/cm3' | 't/m3' | 't_m3' | 'F' | 'C' | 'A' | 'V/m' |
    'V_m' | 'H' | 'W' | '\u03A9' | 'ohm' | '\u03A9/m' | 'ohm_m' | 'ohm/m' | 'V' | 'J' | 'N' |
    'kg\u00B7m/s\u00B2' | 'kgm_s2' | 'kgm/s2' | 'Hz' | 'nm' | 'um' | 'mm' | 'cm' | 'dm' | 'm' |
    'dam' | 'hm' | 'km' | 'th' | 'in' | 'inch' | 'ft' | 'yd' | 'mi' | 'nmi' | 'kg' | 'g' | 'mg' |
    'Pa' | 'kg/m\u00B7s\u00B2' | 'kg_ms2' | 'kg/ms2' | 'N/m\u00B2' | 'N_m2' | 'N/m2' | 'psi' |
    'bar' | 'MPa' | '\u00B0/s' | 'deg_s' | 'deg/s' | 'rad/s' | 'rad_s' | 'rot/s' | 'rot_s' |
    '\u00B0/min' | 'deg_min' | 'deg/min' | 'rad/min' | 'rad_min' | 'rot/min' | 'rot_min' | 'mm/s' |
    'mm_s' | 'cm/s' | 'cm_s' | 'm/s' | 'm_s' | 'inch/s' | 'inch_s' | 'ft/s' | 'ft_s' | 'mm/min' |
    'mm_min' | 'km/h' | 'kph' | 'mph' | 'K' | '\u00B0C' | 'degC' | '\u00B0F' | 'degF' | 'ns' |
    'us' | 'ms' | 's' | 'min' | 'h' | 'd' | 'N\u00B7m' | 'Nm' | 'uL' | 'mL' | 'cL' | 'dL' | 'L' |
    'mm3' | 'cm3' | 'dm3' | 'm3'
    ;
DIGIT              : [0-9] ;
LETTER             : [a-zA-Z] ;
WS                 : [ \t\r\n]+ -> skip ;
