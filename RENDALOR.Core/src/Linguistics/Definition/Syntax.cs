/*
 * Parses a syntax string into a MetaTemplate with the generated metagrammar lexer, parser and
 * visitor. Assigning OriginalString runs GenerateTemplate. That method clears OptionalArguments
 * and PreviousException and then parses one statement. On any syntax error it leaves Template null
 * and records an AggregateException; otherwise the visitor builds the template and simplifies it.
 * IsValid and CheckValidity both come down to whether Template is non-null.
 */
using Antlr4.Runtime;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using RENDALOR.Linguistics.Grammar;

namespace RENDALOR.Linguistics.Definition
{
    [DataContract]
    public class Syntax : ICloneable<Syntax>
    {
        private string _originalString = string.Empty;

        internal List<string> OptionalArguments { get; set; } = new List<string>();

        public Syntax()
        {
        }

        /// <summary>
        /// Null or empty input skips the setter, so no parse runs and Template stays null.
        /// </summary>
        public Syntax(string syntax)
        {
            if (!string.IsNullOrEmpty(syntax))
                OriginalString = syntax;
        }

        [DataMember]
        public string OriginalString
        {
            get => _originalString;
            set
            {
                _originalString = value;
                // Every assignment, including one made during deserialization, reparses at once.
                GenerateTemplate();
            }
        }

        internal MetaTemplate Template { get; set; }

        public Exception PreviousException { get; private set; }
        public bool PauseTemplateGeneration { get; set; }

        public bool IsValid => this != null && Template != null;

        public Syntax Clone()
        {
            // Only the string is carried over, and the clone reparses it to build its own
            // Template, OptionalArguments and PreviousException.
            return new Syntax(OriginalString);
        }

        internal static bool CheckValidity(string syntax)
        {
            // Builds a throwaway Syntax just to learn whether the string parses.
            var context = GenerateTemplate(syntax);
            return context.Template != null;
        }

        public void GenerateTemplate()
        {
            // This return comes before the reset below, so PreviousException and OptionalArguments
            // keep whatever an earlier parse left.
            if (string.IsNullOrEmpty(OriginalString))
            {
                Template = null;
                return;
            }

            OptionalArguments = new List<string>();
            PreviousException = null;

            var inputStream = new AntlrInputStream(OriginalString);
            var lexer = new RENDALOR_MetagrammarLexer(inputStream);
            var commonTokenStream = new CommonTokenStream(lexer);
            var parser = new RENDALOR_MetagrammarParser(commonTokenStream)
            {
                BuildParseTree = true
            };

            var parserContext = parser.statement();
            // ANTLR's default error strategy reports errors and recovers instead of throwing, so a
            // failed parse shows up only in this count.
            if (parser.NumberOfSyntaxErrors > 0)
            {
                Template = null;
                // AggregateException rejects a null inner-exception collection, so the empty-list
                // fallback keeps this line from throwing.
                PreviousException =
                    new AggregateException("Parsing of " + OriginalString + " failed.",
                        Helpers.GetNestedParserErrors(parserContext) ?? new List<Exception>());
                return;
            }

            var visitor = new RENDALOR_MetaGrammarVisitor();
            visitor.Visit(parserContext);
            Template = visitor.MetaTemplate;
            // The visitor may produce no template, so Simplify runs only when one exists.
            Template?.Simplify();
        }

        internal static Syntax GenerateTemplate(string metaSyntax)
        {
            var result = new Syntax(metaSyntax);
            result.GenerateTemplate();
            return result;
        }
    }
}
