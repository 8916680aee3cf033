using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Objects.Mechanisms
{
    /// <summary>
    /// Structural arrangement of the kinematic chain(s) of a mechanism
    /// </summary>
    public enum MechanismMorphology
    {
        /// <summary>
        /// Unknown arrangement
        /// </summary>
        [EnumDescription("Unknown")]
        Unknown = 0,
        /// <summary>
        /// Serial chain
        /// </summary>
        [EnumDescription("Serial")]
        Serial = 1,
        /// <summary>
        /// Parallel chains
        /// </summary>
        [EnumDescription("Parallel")]
        Parallel = 2,
        /// <summary>
        /// Serial and parallel chains combined
        /// </summary>
        [EnumDescription("Hybrid")]
        Hybrid = 3,
        /// <summary>
        /// Branching chains
        /// </summary>
        [EnumDescription("Tree")]
        Tree = 4
    }
}
