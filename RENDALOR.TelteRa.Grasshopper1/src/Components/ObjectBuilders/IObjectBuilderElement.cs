/*
 * Contract for items inside an object builder. Each knows its owning builder and its boundary
 * rectangle, and registers referenced Rhino objects in a GUID table. Each also reacts to live edit
 * being switched on and off, and can expire with or without a recompute.
 */
using Grasshopper.GUI;
using Grasshopper.Kernel.Special;
using Newtonsoft.Json.Linq;
using System.Drawing;

namespace RENDALOR.TelteRa.Grasshopper1.Components.ObjectBuilders
{
    public interface IObjectBuilderElement
    {
        #region Properties
        IGH_ObjectBuilder Builder { get; set; }
        #endregion
        #region Methods
        void RegisterReferencedRhinoObjects(Grasshopper.Kernel.GH_GuidTable table, IGH_ObjectBuilder builder);

        void OnLiveEditEnabled();

        void OnLiveEditDisabled();

        void Expire(bool recompute);

        RectangleF Boundary { get; }
        #endregion
    }
}
