using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using System;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Debugging {
    /// <summary>
    /// Provides a Grasshopper parameter for visual wrappers.
    /// </summary>
    public class VisualParameter : Parameter<VisualWrapper, IRhinoVisual> {
        /// <summary>
        /// Initializes a Grasshopper visual parameter.
        /// </summary>
        public VisualParameter() 
            : base(new Guid("a369a387-c2b5-4bba-b90e-c075a2e601dc"), 
                   true, 
                   "Display", 
                   GH_Exposure.hidden,
                   null) { }

        /// <summary>
        /// Gets the cache render object.
        /// </summary>
        protected override void GetCache() {
            // Every item is assumed to be a visual wrapper; any other goo throws an invalid cast
            // exception.
            foreach (IGH_Goo data in VolatileData.AllData(true)) {
                // The cache is added to and never cleared here, so clearing it before a refresh is
                // left to the caller.
                Visuals.Add(((VisualWrapper)data).Value);
            }
        }
    }
}
