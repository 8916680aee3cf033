using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Kinematics.SolverManagers
{
    /// <summary>
    /// WHAT: Defines the morphology of a mechanism group.
    /// </summary>
    public enum MechanismGroupMorphology
    {
        /// <summary>
        /// Display text for the layout of a mechanism group.
        /// </summary>
        [EnumDescription("Vertical")]
        Vertical,

        [EnumDescription("Horizontal")]
        Horizontal,

        [EnumDescription("Unknown")]
        Unknown
    }
}
