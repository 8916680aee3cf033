using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Linguistics.Export
{
    /// <summary>
    /// WHAT: Defines how verbose the generated code is.
    /// </summary>
    public enum RENDALOR_Verbosity
    {
        /// <summary>
        /// WHAT: The generated code is optimised for machines.
        /// </summary>
        [EnumDescription("optimal for machines")]
        OptimalForMachines,

        /// <summary>
        /// WHAT: The generated code balances machine and human readability.
        /// </summary>
        [EnumDescription("balanced")]
        Balanced,

        /// <summary>
        /// WHAT: The generated code is optimised for humans.
        /// </summary>
        [EnumDescription("optimal for humans")]
        OptimalForHumans
    }
}
