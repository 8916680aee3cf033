/*
 * Holds one parsed G-code instruction: a string-and-number code, which CompleteCode joins ("G" and
 * 1 give "G1"), and its named numeric arguments.
 */
using System.Collections.Generic;

namespace RENDALOR.Linguistics.Import.GCode
{
    public class GCodeInstruction : CodeLine
    {
        public KeyValuePair<string, int> InstructionCode { get; internal set; }


        public string CompleteCode => InstructionCode.Key + InstructionCode.Value.ToString();

        public Dictionary<string, double> Arguments { get; internal set; }
    }
}
