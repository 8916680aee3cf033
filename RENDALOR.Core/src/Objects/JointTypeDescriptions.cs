/*
 * Extension method that gives lowercase names for four JointType values, callable as
 * joint.Description().
 */
namespace RENDALOR.Objects
{
    public static class JointTypeDescriptions
    {
        public static string Description(this JointType enumeration)
        {
            switch (enumeration)
            {
                case JointType.Helical:
                    return "helical";
                case JointType.Prismatic:
                    return "prismatic";
                case JointType.Revolute:
                    return "revolute";
                case JointType.Fixed:
                    return "fixed";
                // Any other value, including an integer cast to JointType, returns null instead of
                // throwing, so callers must handle null.
                default:
                    return null;
            }
        }
    }
}
