using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Kinematics.SolverManagers
{
    /// <summary>
    /// WHAT: Defines the rank of a mechanism group in the solving order.
    /// </summary>
    public enum MechanismGroupSolvingHierarchy
    {
        /// <summary>
        /// The member is spelled Unkown; its display text is Unknown, so renaming it changes code
        /// references but not the shown text.
        /// </summary>
        [EnumDescription("Unknown")]
        Unkown,

        [EnumDescription("Primary")]
        Primary,

        [EnumDescription("Secondary")]
        Secondary
    }
}
