using Newtonsoft.Json;
using RENDALOR.Units.Force;
using RENDALOR.Units.Torque;

namespace RENDALOR
{
    namespace Physics
    {
        public partial class ForceTorqueScrew
        {
            public ForceTorqueScrew(Newton x, Newton y, Newton z, NewtonMeter rx, NewtonMeter ry, NewtonMeter rz)
            {
                X = x;
                Y = y;
                Z = z;
                RX = rx;
                RY = ry;
                RZ = rz;
            }

            /// <summary>
            /// Reads the six components back from <see cref="Values"/>, the only serialized member.
            /// </summary>
            [JsonConstructor]
            private ForceTorqueScrew(double[] values)
                : this((Newton)values[0], (Newton)values[1], (Newton)values[2], (NewtonMeter)values[3], (NewtonMeter)values[4], (NewtonMeter)values[5])
            {
            }
        }
    }
}
