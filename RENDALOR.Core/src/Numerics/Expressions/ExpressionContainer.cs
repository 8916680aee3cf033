using System;
using System.Collections.Generic;
using Antlr4.Runtime;
using Antlr4.Runtime.Tree;
using RENDALOR.Collections;
using RENDALOR.Extensibility;
using RENDALOR.Linguistics;

namespace RENDALOR.Numerics.Expressions
{
    /// <summary>
    /// Represents a container of generic expressions that can be edited by the interface end user. This consists of an <see cref="ExpressionText"/> string and an <see cref="Expression"/> object.
    /// </summary>
    public class ExpressionContainer : Extensible
    {
        #region Fields

        /// <summary>
        /// The backing field for the <see cref="Expression"/>.
        /// </summary>
        private Expression _expression;

        /// <summary>
        /// The backing field for the <see cref="ExpressionText"/>.
        /// </summary>
        private string _expressionText;

        /// <summary>
        /// Null after a successful parse; IsValid depends on this alone.
        /// </summary>
        private Exception _lastParseException;

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the parsed <see cref="Expressions.Expression"/> of this container.
        /// </summary>
        public Expression Expression
        {
            get { return _expression; }
            set
            {
                if (Equals(_expression, value))
                    return;
                _expression = value;
                OnPropertyChanged(nameof(Expression));
            }
        }

        /// <summary>
        /// Gets or sets the equation text that, upon parsing, is used to generate the expression.
        /// </summary>
        public string ExpressionText
        {
            get { return _expressionText; }
            set
            {
                if (string.Equals(_expressionText, value, StringComparison.Ordinal))
                    return;
                _expressionText = value;
                OnPropertyChanged(nameof(ExpressionText));
            }
        }

        public Exception LastParseException
        {
            get { return _lastParseException; }
            private set
            {
                if (Equals(_lastParseException, value))
                    return;
                _lastParseException = value;
                // IsValid is derived from this field, so its change is raised here as well.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(LastParseException));
            }
        }

        public bool IsValid => LastParseException == null;

        #endregion

        #region Methods

        /// <summary>
        /// Reparses ExpressionText, replacing Expression and recording any failure; Expression
        /// becomes null when parsing fails.
        /// </summary>
        public void EvaluateSyntax()
        {
            Expression = SafelyParse(ExpressionText, out var exception);
            // Set after Expression, so listeners to IsValid see the new expression already in
            // place.
            LastParseException = exception;

            if (!IsValid)
                return;

            foreach (var variable in Expression.Variables)
            {
            }
        }

        /// <summary>
        /// Parses an expression string into an <see cref="Expression"/>, and reports whether or not any exception occured.
        /// </summary>
        /// <param name="expression">The expression string to parse.</param>
        /// <param name="exception">The exception that occurred, if any.</param>
        /// <param name="allowVariables">Whether or not variables are allowed to exist.</param>
        /// <returns></returns>
        public static Expression SafelyParse(string expression, out Exception exception, bool allowVariables = true)
        {
            // BuildParseTree must be true because the visitor below walks the tree returned by
            // completeStatement.
            var parser = new RENDALOR_ExpressionGrammarParser(new CommonTokenStream(new RENDALOR_ExpressionGrammarLexer(new AntlrInputStream(expression))))
            {
                BuildParseTree = true
            };

            // Cleared first so a successful parse always reports no exception.
            exception = null;

            var tree = parser.completeStatement();

            // Syntax errors come back as the tree's nested parser errors wrapped in one
            // AggregateException, with an empty list when none are found.
            if (parser.NumberOfSyntaxErrors > 0)
            {
                exception = new AggregateException($"Parsing of \"{expression}\" failed.", tree.GetNestedParserErrors() ?? new List<Exception>());
                return null;
            }

            var visitor = new RENDALOR_ExpressionVisitor();

            var result = visitor.Visit(tree);

            // When variables are disallowed, a result with any variable is rejected as null, yet
            // exception stays null, so callers must check the return value as well as the
            // exception.
            return !allowVariables && result.Variables.Count >= 1 ? null : result;
        }
        
        #endregion
    }
}
