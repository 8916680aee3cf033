using RENDALOR.Reflection.Attributes;
using RENDALOR.Linguistics.Export;

namespace RENDALOR.Linguistics.Export
{
    /// <summary>
    /// WHAT: Defines how the code generator shall deal with variables (for procedures with multiple functions).
    /// </summary>
    public enum DeclarationMode
    {
        /// <summary>
        /// WHAT: Variables are declared (if not previously declared) during native code generation.
        /// </summary>
        [EnumDescription("in-line")]
        Inline,

        /// <summary>
        /// WHAT: All of the variables are declared before starting code generation.
        /// </summary>
        [EnumDescription("pre-declaration")]
        Predeclaration
    }
}
