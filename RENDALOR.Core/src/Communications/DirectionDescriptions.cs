/*
 * Maps each Direction value to a lowercase text label through an extension method, giving null for
 * anything else.
 */
namespace RENDALOR.Communications
{
    public static class DirectionDescriptions
    {
        public static string Description(this Direction enumeration)
        {
            switch (enumeration)
            {
                case Direction.In:
                    return "in";
                case Direction.Out:
                    return "out";
                case Direction.Duplex:
                    return "duplex";
                default:
                    // Values outside the three named members, such as cast integers, yield null,
                    // so callers must allow for a missing label.
                    return default(string);
            }
        }
    }
}
