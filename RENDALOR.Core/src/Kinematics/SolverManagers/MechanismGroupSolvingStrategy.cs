using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Kinematics.SolverManagers
{
    /// <summary>
    /// WHAT: Defines how the mechanism groups are solved with respect to each other.
    /// </summary>
    public enum MechanismGroupSolvingStrategy
    {
        /// <summary>
        /// Display texts for how groups are solved relative to each other; the coordinated variants
        /// differ in where coordination runs.
        /// </summary>
        [EnumDescription("Coordinated")]
        Coordinated,

        [EnumDescription("Independent")]
        Independent,

        [EnumDescription("Coordinated-Decentralized")]
        CoordinatedDecentralized,

        [EnumDescription("Coordinated-Centralized")]
        CoordinatedCentralized
    }
}
