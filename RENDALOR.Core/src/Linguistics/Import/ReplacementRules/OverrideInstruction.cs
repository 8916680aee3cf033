/*
 * A replacement rule chosen by line position rather than text. It adds its procedure to the host
 * when a line's index falls on StartIndex, or within an inclusive range when EndIndex is set.
 */
using RENDALOR.Procedures;

namespace RENDALOR.Linguistics.Import.ReplacementRules
{
    public class OverrideInstruction : ReplacementRule
    {
        public int StartIndex { get; set; }
        /// <summary>
        /// -1 means a single index. Any value of 0 or more turns on range mode.
        /// </summary>
        public int EndIndex { get; set; } = -1;
        private bool IsRange => EndIndex >= 0;

        public Procedure Procedure { get; set; }

        public override bool IsModifier { get; }

        public override bool TryApply(CodeLine line, Procedure host)
        {
            var index = line.Index;
            if (IsRange)
            {
                if (index < StartIndex) return false;
                if (index > EndIndex) return false;
            }
            else
            {
                if (index != StartIndex) return false;
            }

            host.AddSubGraph(Procedure);
            return true;
        }
    }
}
