using Grasshopper.Kernel;
using RENDALOR.Alerts;
using RENDALOR.TelteRa.Grasshopper1.Components.Utilities;
using System;
using System.Collections.Generic;

namespace RENDALOR.TelteRa.Grasshopper1.Components
{
    /// <summary>
    /// Dummy component that is immediately deleted to force
    /// Grasshopper to create the documentation proxy entity.
    /// </summary>
    public class GHC_Dummy : GHC_Base
    {
        /// <summary>
        /// DO NOT REGISTER THIS IN THE GRASSHOPPER PLUGIN LOADER.
        /// IT HAS NO NAME AND WILL BREAK EVERYTHING.
        /// </summary>
        public GHC_Dummy() : base(new GH_InstanceDescription(string.Empty, string.Empty, string.Empty, string.Empty, string.Empty), GH_Exposure.hidden, null, false) { }
        /// <summary>
        /// Gets the unique ID for this component. Do not change this ID after release.
        /// </summary>
        public override Guid ComponentGuid => RENDALOR_DocumentationProxy.Id;
        /// <summary>
        /// Registers all the input parameters for this component.
        /// </summary>
        protected override void RegisterInputs(GH_Component.GH_InputParamManager inputs) { }
        /// <summary>
        /// Registers all the output parameters for this component.
        /// </summary>
        protected override void RegisterOutputs(GH_Component.GH_OutputParamManager outputs) { }
        /// <summary>
        /// Processes the preset RENDALOR instance and sets the outputs on the given <see cref="IGH_DataAccess"/> reference.
        /// </summary>
        protected override void Work(IGH_DataAccess io, out List<IAlertEmitter> alerts) => alerts = null;
        /// <summary>
        /// Called when this <see cref="GH_Component"/> is placed on a Grasshopper canvas.
        /// The component removes itself from the document right after being added.
        /// </summary>
        public override void AddedToDocument(GH_Document document)
        {
            // The base call runs first so the host finishes registering the component, which
            // creates the documentation proxy entry keyed by RENDALOR_DocumentationProxy.Id,
            // before the object is taken away again.
            base.AddedToDocument(document);
            // Removing inside AddedToDocument means the component never stays on the canvas; with
            // no inputs, no outputs and null alerts, nothing else depends on it. The second
            // argument is passed as true; its effect is defined by the host's RemoveObject.
            document.RemoveObject(this, true);
        }
    }
}
