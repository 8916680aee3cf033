using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Numerics.Expressions
{
    /// <summary>
    /// Trigonometric functions available to expressions
    /// </summary>
    public enum TrigonometricFunction
    {
        /// <summary>
        /// No function
        /// </summary>
        [EnumDescription("unset")]
        Unset = -1,
        /// <summary>
        /// Sine
        /// </summary>
        [EnumDescription("sine")]
        Sin = 0,
        /// <summary>
        /// Cosine
        /// </summary>
        [EnumDescription("cosine")]
        Cos = 1,
        /// <summary>
        /// Tangent
        /// </summary>
        [EnumDescription("tangent")]
        Tan = 2,
        /// <summary>
        /// Arcsine
        /// </summary>
        [EnumDescription("arcsine")]
        Asin = 3,
        /// <summary>
        /// Arccosine
        /// </summary>
        [EnumDescription("arccosine")]
        Acos = 4,
        /// <summary>
        /// Arctangent
        /// </summary>
        [EnumDescription("arctangent")]
        Atan = 5
    }
}
