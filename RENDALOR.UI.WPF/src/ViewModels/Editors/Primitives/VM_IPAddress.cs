/*
 * Turns text into an IPAddress via TryParse, returning null rather than throwing on invalid input.
 */
namespace RENDALOR.UI.WPF.ViewModels.Editors.Primitives
{
    using System.Net;

    public class VM_IPAddress : VM_String
    {
        public override object Parse(string input)
        {
            if (!IPAddress.TryParse(input, out var result))
                return null;
            return result;
        }
    }
}
