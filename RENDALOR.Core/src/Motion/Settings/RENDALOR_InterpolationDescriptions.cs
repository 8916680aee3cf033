/*
 * Turns an Interpolation value into a lowercase label through an extension method called on the
 * value itself.
 */
namespace RENDALOR.Motion.Settings
{
    internal static class RENDALOR_InterpolationDescriptions
    {
        public static string Description(this Interpolation enumeration)
        {
            switch (enumeration)
            {
                case Interpolation.Unset:
                    return "unpredictable";
                case Interpolation.Linear:
                    return "linear";
                case Interpolation.Spline:
                    return "spline";
                case Interpolation.Circular:
                    return "circular";
                case Interpolation.Joint:
                    return "joint";
                // Any value not listed, such as an undefined number cast to Interpolation, gets
                // null instead of a label.
                default:
                    return null;
            }
        }
    }
}
