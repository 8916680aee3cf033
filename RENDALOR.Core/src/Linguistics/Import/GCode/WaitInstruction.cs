using RENDALOR.Units.Time;

namespace RENDALOR.Linguistics.Import.GCode
{
    /// <summary>
    /// Instruction line that waits for a time (a dwell).
    /// </summary>
    public class WaitInstruction : GCodeInstruction
    {
        public Time Time { get; internal set; }
    }
}
