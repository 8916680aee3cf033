/*
 * Wraps an imported code line for Grasshopper, giving the base wrapper only a name and
 * description.
 */
using RENDALOR.Linguistics.Import;
using RENDALOR.TelteRa.Grasshopper1.Resources;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Programming
{
    public class CodeLineWrapper : Wrapper<CodeLine>
    {
        public CodeLineWrapper()
            : base("Code Line", "Code line.")
        {

        }
    }
}
