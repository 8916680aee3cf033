/*
 * Maps each RENDALOR_BooleanOperator value to a lowercase word through an extension method, so
 * callers can write op.Description() to get readable text for an operator, including the Unset
 * value.
 */
namespace RENDALOR.Logic
{
    // ReSharper disable InconsistentNaming
    public static class RENDALOR_BooleanOperatorDescriptions
    {
        public static string Description(this RENDALOR_BooleanOperator enumeration)
        {
            switch (enumeration)
            {
                case RENDALOR_BooleanOperator.Unset:
                    return "unset";
                case RENDALOR_BooleanOperator.And:
                    return "and";
                case RENDALOR_BooleanOperator.Nand:
                    return "nand";
                case RENDALOR_BooleanOperator.Nor:
                    return "nor";
                case RENDALOR_BooleanOperator.Xor:
                    return "xor";
                case RENDALOR_BooleanOperator.Or:
                    return "or";
                case RENDALOR_BooleanOperator.Not:
                    return "not";
                // A value outside the listed cases, such as an integer cast to the enum, returns
                // null instead of throwing, so string interpolation of the result yields empty
                // text.
                default:
                    return null;
            }
        }
    }
    // ReSharper restore InconsistentNaming
}
