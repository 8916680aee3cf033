/*
 * Exposes a read-write pair of a motion Target and a MotionSpace, both taken from
 * RENDALOR.Motion.Settings.
 */
#region


using RENDALOR;
using RENDALOR.Units;

#endregion

namespace RENDALOR.Procedures.Actions
{
    public interface IMotionActionSettings
    {
        RENDALOR.Motion.Settings.Target Target { get; set; }

        RENDALOR.Motion.Settings.MotionSpace Space { get; set; }
    }
}
