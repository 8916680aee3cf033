/*
 * A replacement rule that swaps an imported line for a fixed procedure when the line's text equals
 * the Match string exactly. A G-code instruction also matches on its complete code, so either its
 * raw text or its full code form can trigger the rule.
 */
using RENDALOR.Linguistics.Import.GCode;
using RENDALOR.Procedures;

namespace RENDALOR.Linguistics.Import.ReplacementRules
{
    public class MatchInstruction : ReplacementRule
    {
        public string Match { get; set; }
        public Procedure Procedure { get; set; }

        public override bool IsModifier { get; }

        /// <summary>
        /// On a match, the procedure is added to the host as a sub-graph and true is returned.
        /// Otherwise the line is left for other rules.
        /// </summary>
        public override bool TryApply(CodeLine line, Procedure host)
        {
            var gLine = line as GCodeInstruction;
            if (Matches(line, Match))
            {
                host.AddSubGraph(Procedure);
                return true;
            }
            else if (gLine != null && Matches(gLine, Match))
            {
                host.AddSubGraph(Procedure);
                return true;
            }
            return false;
        }

        internal static bool Matches(CodeLine line, string match)
        {
            // object.Equals is case-sensitive and ordinal, and it treats two nulls as equal.
            return object.Equals(match, line.OriginalString);
        }

        internal static bool Matches(GCodeInstruction instruction, string match)
        {
            return Matches((CodeLine)instruction, match) || object.Equals(match, instruction.CompleteCode);
        }
    }
}
