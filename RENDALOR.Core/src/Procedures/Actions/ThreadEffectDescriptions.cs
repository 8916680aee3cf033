/*
 * Gives the Sleep and Wake thread effects their lowercase display verbs.
 */
namespace RENDALOR.Procedures.Actions
{
    public static class ThreadEffectDescriptions
    {
        public static string Description(this ThreadEffect enumeration)
        {
            switch (enumeration)
            {
                case ThreadEffect.Sleep:
                    return "sleep";
                case ThreadEffect.Wake:
                    return "wake";
            }
            // Any other value returns null.
            return null;
        }
    }
}
