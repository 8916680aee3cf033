using RENDALOR.Reflection.Attributes;

namespace RENDALOR.Linguistics.Definition
{
    /// <summary>
    /// WHAT: Defines the sub-types of members of a RENDALOR.ExpressionParser native language definition.
    /// </summary>
    public enum NativeLanguageComponent
    {
        /// <summary>
        /// Display texts for the categories of a native language definition.
        /// </summary>
        [EnumDescription("function")]
        Function,

        [EnumDescription("flow control")]
        FlowControl,

        [EnumDescription("data type")]
        DataType
    }
}
