/*
 * Maps each LogicalRelationship value to a lowercase English phrase through an extension method;
 * Comparator.ToString places that phrase inside its "(A) is ... (B)" description.
 */
namespace RENDALOR.Logic
{
    // ReSharper disable InconsistentNaming
    internal static class RENDALOR_LogicalRelationshipDescriptions
    {
        public static string Description(this LogicalRelationship enumeration)
        {
            switch (enumeration)
            {
                case LogicalRelationship.Equal:
                    return "equal";
                case LogicalRelationship.GreaterThan:
                    return "greater than";
                case LogicalRelationship.GreaterThanOrEqual:
                    return "greater than or equal";
                case LogicalRelationship.LessThan:
                    return "less than";
                case LogicalRelationship.LessThanOrEqual:
                    return "less than or equal";
                case LogicalRelationship.NotEqual:
                    return "not equal";
                // Unlisted values return null instead of throwing, so Comparator.ToString prints
                // nothing between "is" and the right-hand side.
                default:
                    return null;
            }
        }
    }
    // ReSharper restore InconsistentNaming
}
