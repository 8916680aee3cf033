/*
 * Gives each SignalEffect value a short lowercase verb for display, with SetToDefault shown as
 * "reset".
 */
namespace RENDALOR.Procedures.Actions
{
    public static class SignalEffectDescriptions
    {
        public static string Description(this SignalEffect enumeration)
        {
            switch (enumeration)
            {
                case SignalEffect.Get:
                    return "get";
                case SignalEffect.Set:
                    return "set";
                case SignalEffect.SetToDefault:
                    return "reset";
                case SignalEffect.Invert:
                    return "invert";
            }
            // Values without a case, including undefined casts, fall through to null, so callers
            // must handle it.
            return null;
        }
    }
}
