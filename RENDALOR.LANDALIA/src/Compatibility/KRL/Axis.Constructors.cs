using System.Linq;
using RENDALOR.LANDALIA.Helpers;
using RENDALOR.Procedures.Actions;
using RENDALOR.Units;
using RENDALOR.Units.Angle;

namespace RENDALOR.LANDALIA.Compatibility.KRL
{
    public partial class Axis
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Axis"/> class from the first six mapped joint
        /// positions of the motion action; a slot that is missing or not an angle stays null.
        /// </summary>
        /// <param name="motionAction">The motion action.</param>
        public Axis(MotionAction motionAction)
        {
            var joints = RENDALOR.Linguistics.Helpers.GetMappedJointPositions(motionAction) ?? new IJointPosition[0];
            A1 = joints.ElementAtOrDefault(0) as Angle;
            A2 = joints.ElementAtOrDefault(1) as Angle;
            A3 = joints.ElementAtOrDefault(2) as Angle;
            A4 = joints.ElementAtOrDefault(3) as Angle;
            A5 = joints.ElementAtOrDefault(4) as Angle;
            A6 = joints.ElementAtOrDefault(5) as Angle;
        }
    }

    public partial class AxisE6
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AxisE6"/> class; as in <see cref="PosE6"/>,
        /// mapped joint positions 6 to 11 fill E1 to E6 only when the actor has external axes.
        /// </summary>
        /// <param name="motionAction">The motion action.</param>
        public AxisE6(MotionAction motionAction) : base(motionAction)
        {
            if (motionAction?.Actor is null || !motionAction.ActorHasExternalAxes())
                return;

            var joints = RENDALOR.Linguistics.Helpers.GetMappedJointPositions(motionAction) ?? new IJointPosition[0];
            E1 = joints.ElementAtOrDefault(6);
            E2 = joints.ElementAtOrDefault(7);
            E3 = joints.ElementAtOrDefault(8);
            E4 = joints.ElementAtOrDefault(9);
            E5 = joints.ElementAtOrDefault(10);
            E6 = joints.ElementAtOrDefault(11);
        }
    }
}
