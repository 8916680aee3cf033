using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Special;
using RENDALOR.Alerts;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Simulation
{
    /// <summary>
    /// Executes the solved procedures of the session's control group under an execution control,
    /// the successor of <see cref="GHC_Execute_OBSOLETE"/>; its monitor toggle turns the monitoring
    /// of the execution on and off.
    /// </summary>
    public class GHC_Execute : GHC_Base
    {
        internal static readonly Guid _id = new Guid("{6E0B8C4A-2F71-4D3B-9A55-3C1E7D2B8F40}");

        public override Guid ComponentGuid { get; } = _id;

        public GHC_Execute() : base(new GH_InstanceDescription(ToolbarManager.OrderName("Execute", 0), "Execute", "Executes the simulated procedures of a controller.", Toolbar.ToolbarName_Main, Toolbar.CategoryName_Simulation), GH_Exposure.secondary, RENDALOR.UI.WPF.Runtime.UIClient.Resources.RetrieveIcon("Execute", _id))
        {
        }

        /// <summary>
        /// True when the control group holds procedures to execute.
        /// </summary>
        internal bool CanExecute => RENDALOR.Runtime.Session.Current?.ControlGroup?.Executor?.Procedures?.Count > 0;

        internal bool IsMonitoring { get; private set; }

        protected override void RegisterInputs(GH_InputParamManager inputs)
        {
            // Index 0 is the execution control, index 1 the monitor toggle.
            inputs.AddParameter(new ExecutionControlParameter(), "Execution Control", "Execution", "Controls the execution of the controller procedures.", GH_ParamAccess.item);
            inputs.AddBooleanParameter("Monitor", "Monitor", "Monitors the execution.", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputs(GH_OutputParamManager outputs)
        {
        }

        protected override void Work(IGH_DataAccess io, out List<IAlertEmitter> alerts)
        {
            alerts = null;

            bool monitor = false;
            io.GetData(1, ref monitor);
            IsMonitoring = monitor;

            if (!CanExecute)
                AddRuntimeMessage(GH_RuntimeMessageLevel.Remark, "No solved procedure to execute.");
        }

        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);

            var components = new List<IGH_DocumentObject>();
            EnsureExecutionControl(ref components, document, null);
        }

        /// <summary>
        /// Redraws the component so its state follows the control group.
        /// </summary>
        internal void UpdateSubscriptions()
        {
            Attributes?.ExpireLayout();
        }

        /// <summary>
        /// Wires a boolean toggle to the monitor input when nothing feeds it.
        /// </summary>
        internal void EnsureMonitorToggle(GH_Document document)
        {
            if (document == null || Params.Input.Count < 2 || Params.Input[1].SourceCount > 0)
                return;

            TryAddRelativeInputFloatingParameter(document, Params.Input[1], BooleanToggleIdentity, out GH_BooleanToggle _);
        }

        /// <summary>
        /// Makes sure a floating execution control feeds the first input, adding one to the document
        /// (left of the component, or at the pivot given) when none does; the control is appended to
        /// components. False when the control cannot be made or placed.
        /// </summary>
        internal bool EnsureExecutionControl(ref List<IGH_DocumentObject> components, GH_Document document, PointF? pivot)
        {
            var input = Params.Input[0];

            if (input.Sources.FirstOrDefault() is GHP_ExecutionControl existing)
            {
                components.Add(existing);
                return true;
            }

            document = document ?? OnPingDocument();
            if (document == null)
                return false;

            var control = Instances.ComponentServer.EmitObject(GHP_ExecutionControl.Identity) as GHP_ExecutionControl;
            if (control == null || !document.AddObject(control, false, int.MaxValue))
                return false;

            var location = Attributes.Pivot;
            control.Attributes.Pivot = pivot ?? new PointF(location.X - control.Attributes.Bounds.Width - Attributes.Bounds.Width / 2 - 50f, location.Y - Attributes.Bounds.Height / 2f + 1f);

            input.RemoveAllSources();
            input.AddSource(control);
            components.Add(control);
            return true;
        }
    }
}
