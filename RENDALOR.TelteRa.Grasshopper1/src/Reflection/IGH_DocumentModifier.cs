/*
 * Callbacks for a component in a document: one after its work, one on removal.
 */
using Grasshopper.Kernel;

namespace RENDALOR.TelteRa.Grasshopper1.Reflection
{
    public interface IGH_DocumentModifier
    {
        void OnRemovedFromDocument(GH_Document document, GH_Component component);

        void AfterWork(GH_Document document, GH_Component component);
    }
}
