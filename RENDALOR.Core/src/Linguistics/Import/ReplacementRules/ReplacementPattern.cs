/*
 * Turns a matching G-code instruction into a text action on the host procedure by filling a
 * pattern with the instruction's argument values. TryApply picks instructions either by the
 * presence of an argument or through MatchInstruction.Matches. It then calls Interpret, which
 * splits the pattern into quoted literals and unquoted expressions. Interpret substitutes <name>
 * placeholders, evaluates each expression and joins the results, and any failure surfaces as one
 * Alert.
 */
using RENDALOR.Procedures;
using RENDALOR.Resources;
using RENDALOR.Alerts;
using System;
using System.Collections.Generic;
using RENDALOR.Linguistics.Import.GCode;
using RENDALOR.Linguistics.Export;
using System.Text;
using RENDALOR.Numerics.Expressions;
using System.Text.RegularExpressions;

namespace RENDALOR.Linguistics.Import.ReplacementRules
{
    public class ReplacementPattern : ReplacementRule
    {
        public string Match { get; set; }

        public bool IsArgumentBased { get; set; }

        public string Pattern { get; set; }

        public override bool IsModifier => IsArgumentBased;

        public override bool TryApply(CodeLine line, Procedure host)
        {
            if(!(line is GCodeInstruction instruction))
                return false;

            // An argument-based rule fires on any instruction that carries the Match key, whatever
            // its code.
            if (IsArgumentBased && !instruction.Arguments.ContainsKey(Match))
                return false;

            if (!IsArgumentBased && !MatchInstruction.Matches(instruction, Match))
                return false;

            // The vertex is named Line plus the line index, for example Line12, and renders the
            // interpreted text wrapped in double quotes. If Interpret throws, the Alert propagates
            // and no vertex is added.
            host.AddDefaultRootLinkedVertex(new Procedures.Actions.ActionSet(new Identifier($"Line{line.Index}"))
            {
                RenderContentOverride = new ProcedureTemplate($"\"{Interpret(instruction)}\"")
            });
            return true;
        }


        private string Interpret(GCodeInstruction instruction)
        {
            // Errors are gathered rather than thrown at once, so every missing argument in the
            // pattern is reported together in a single Alert.
            List<Exception> errors = new List<Exception>();
            StringBuilder builder = new StringBuilder();
            foreach (var codeSection in QuoteSplitter.Matches(Pattern))
            {
                string line = codeSection.ToString();

                // QuoteSplitter keeps the quotes on quoted runs, so a leading quote marks a
                // literal; Trim removes every quote at either end.
                if (line.StartsWith("\"")) // In Quotes, not in brackets
                {
                    builder.Append(line.Trim('\"'));
                    continue;
                }

                // Replace parameters
                foreach (var match in ArgumentGrabber.Matches(line))
                {
                    string matchValue = match.ToString();
                    // Placeholder names are upper-cased, so <x> looks up the argument stored as X.
                    string commandCode = matchValue.Trim('<', '>').ToUpper();

                    if (instruction.Arguments.TryGetValue(commandCode, out var value))
                        line = line.Replace(matchValue, value.ToString());
                    else
                        errors.Add(new Exception($"Argument {commandCode} not found."));
                }

                // Evaluate
                var expression = ExpressionContainer.SafelyParse(line, out Exception e, true);

                if (expression == null)
                {
                    // A parse exception is only kept when no error has been collected so far in
                    // any segment.
                    if (errors.Count == 0)
                        errors.Add(e);
                    continue;
                }

                builder.Append(expression.Evaluate().Value);
                continue;
            }

            if (errors.Count > 0)
                throw new Alert(AlertTopics.Linguistics, AlertLevel.Error, $"Error interpreting line {instruction.Index}", $"The instruction could not be fully interpreted. Please see inner exceptions for details.", new AggregateException(errors));

            return builder.ToString();
        }

        /// <summary>
        /// Splits the pattern into quoted runs and the text between them; "X" &lt;x&gt;/2 yields
        /// "X" and  &lt;x&gt;/2.
        /// </summary>
        private static readonly Regex QuoteSplitter = new Regex(@"""[^""]*""|[^""]+");

        private static readonly Regex ArgumentGrabber = new Regex(@"<.*?>");
    }
}
