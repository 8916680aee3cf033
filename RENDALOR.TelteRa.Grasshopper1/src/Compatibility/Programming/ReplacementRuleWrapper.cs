/*
 * Wraps an imported replacement rule for Grasshopper; the constructor only gives the base wrapper
 * a display name and description.
 */
using RENDALOR.Linguistics.Import.ReplacementRules;
using RENDALOR.TelteRa.Grasshopper1.Resources;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Programming
{
    public class ReplacementRuleWrapper : Wrapper<ReplacementRule>
    {
        public ReplacementRuleWrapper()
            : base("Replacement Rule", "Replacement rule.")
        {

        }
    }
}
