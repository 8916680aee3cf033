using RENDALOR.Motion.Settings;

namespace RENDALOR.Linguistics.Import.GCode
{
    /// <summary>
    /// Instruction line that moves the tool to a target, at the feed rate or in rapid travel.
    /// </summary>
    public class MotionInstruction : GCodeInstruction
    {
        public Target Target { get; internal set; }

        public bool IsRapid { get; internal set; }

        public double FeedRate { get; internal set; }

        /// <summary>
        /// Settings of the motion; replacement rules may set them before the procedure is built.
        /// </summary>
        public MotionSettings Settings { get; set; }
    }
}
