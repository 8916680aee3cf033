using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Kinematics.SolverManagers
{
    /// <summary>
    /// WHAT: Defines the type of joints of a positioner.
    /// </summary>
    public enum PositionerType
    {
        /// <summary>
        /// Unknown is the default value of the enum; Mixed covers positioners with both prismatic
        /// and rotary joints.
        /// </summary>
        [EnumDescription("Unknown")]
        Unknown,

        [EnumDescription("Prismatic")]
        Prismatic,

        [EnumDescription("Rotary")]
        Rotary,

        [EnumDescription("Mixed")]
        Mixed
    }
}
