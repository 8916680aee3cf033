/*
 * Maps GraphOperation values to lowercase text labels through an extension method, called as
 * operation.Description().
 */
namespace RENDALOR.Procedures.Actions
{
    public static class GraphOperationDescriptions
    {
        public static string Description(this GraphOperation enumeration)
        {
            switch (enumeration)
            {
                case GraphOperation.Connect:
                    return "connect";
                case GraphOperation.Disconnect:
                    return "disconnect";
                // Any other value, such as an integer cast to GraphOperation, returns null instead
                // of throwing, so callers must check for null.
                default:
                    return null;
            }
        }
    }
}
