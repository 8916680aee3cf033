/*
 * Assigns SpeedSettings to motion instructions whose feed rate is almost equal to FeedRate,
 * creating MotionSettings when the instruction has none. It changes the line in place and adds
 * nothing to the host procedure.
 */
using RENDALOR.Linguistics.Import.GCode;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;

namespace RENDALOR.Linguistics.Import.ReplacementRules
{
    public class SetSpeed : ReplacementRule
    {
        public double FeedRate { get; set; }

        public SpeedSettings SpeedSettings { get; set; }

        public override bool TryApply(CodeLine line, Procedure host)
        {
            // With null SpeedSettings the rule never applies. AlmostEqual compares with a
            // tolerance, so tiny rounding in the parsed feed rate still counts as a match.
            if(SpeedSettings != null && line is MotionInstruction instruction && MathNet.Numerics.Precision.AlmostEqual(FeedRate, instruction.FeedRate))
            {
                if (instruction.Settings != null)
                    instruction.Settings.SpeedSettings = SpeedSettings;
                else
                    instruction.Settings = new MotionSettings(null)
                    {
                        SpeedSettings = SpeedSettings
                    };

                return true;
            }
            return false;
        }

        public override bool IsModifier { get; } = true;
    }
}
