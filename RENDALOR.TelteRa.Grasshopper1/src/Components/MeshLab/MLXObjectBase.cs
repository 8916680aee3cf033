/*
 * Abstract base for objects that render themselves as text at a given indent.
 */
namespace RENDALOR.TelteRa.Grasshopper1.Components.MeshLab
{
    public abstract class MLXObjectBase
    {
        public const string Indent = "  ";

        public abstract string Render(string indent);

        protected MLXObjectBase() { }
    }
}
