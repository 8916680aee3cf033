/*
 * Keeps a retired execute component loadable: it registers the old inputs and saved display
 * options, but its solve step only posts an error asking for the new Execute component.
 * MigrationOverride is set to GHC_Execute's id. When the component is placed in a document outside
 * of loading, it creates a floating execution-control parameter, moves it to the left of itself
 * and wires it into the first input. The real-time and display flags are stored under fixed
 * archive keys by Write and Read, and the context menu toggles them. Toggling a display flag
 * forces a recompute.
 */
using GH_IO.Serialization;
using Grasshopper;
using Grasshopper.Kernel;
using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Objects;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Procedures;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Objects.Parts;
using RENDALOR.Procedures.Executors;
using RENDALOR.UI.Display;
using Rhino.Geometry;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Simulation
{
    [Obsolete]
    public class GHC_Execute_OBSOLETE : GHC_Base, IDisposable
    {
        #region overrides

        /// <summary>
        /// Shared by ComponentGuid and the icon lookup in the constructor; saved documents match
        /// this component through it, so it must not change.
        /// </summary>
        private static readonly Guid _id = new Guid("{C33A85BE-8E34-414F-800B-207C2F9D0A36}");

        public override Guid ComponentGuid { get; } = _id;

        protected internal override Guid MigrationOverride { get; } = GHC_Execute._id;

        protected override void RegisterInputs(GH_InputParamManager inputs)
        {
            // Input order matters: GetFloatingControlParameter always reads Params.Input[0], so
            // the execution control has to stay first.
            inputs.AddParameter(new ExecutionControlParameter(), "Execution Control", "Execution", "Controls the execution of the controller procedures.", GH_ParamAccess.item);
            inputs.AddParameter(new SolutionParameter(), "Solution", "Solution", "Solved procedures to be executed.", GH_ParamAccess.item);
            inputs.AddParameter(new PartParameter() { Optional = true }, "Environment", "Environment", "Environment to be updated alongside the simulation.", GH_ParamAccess.list);
        }

        protected override void RegisterOutputs(GH_OutputParamManager outputs)
        {
        }

        protected override void Work(IGH_DataAccess io, out List<IAlertEmitter> alerts)
        {
            // Work produces no alerts; its only effect is the obsolete error message.
            alerts = null;

            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "OBSOLETE: this component is obsolete, and should be replaced by the new Execute component.");
        }

        #endregion overrides

        #region properties

        private Dictionary<Identifier, MechanismVisual> MechanismVisuals { get; } = new Dictionary<Identifier, MechanismVisual>();

        private Dictionary<Identifier, IRhinoActionVisual> ExecutingActionsVisuals { get; } = new Dictionary<Identifier, IRhinoActionVisual>();

        private Dictionary<Identifier, List<IRhinoActionVisual>> CompletedActionsVisuals { get; } = new Dictionary<Identifier, List<IRhinoActionVisual>>();

        /// <summary>
        /// OnReset removes these from the session's visual mapper and then clears the list.
        /// </summary>
        private List<Alert> Notifications { get; } = new List<Alert>();

        private List<IRhinoVisual> EnvironmentVisuals { get; } = new List<IRhinoVisual>();

        private Dictionary<Identifier, Color> ColorOverrides { get; } = new Dictionary<Identifier, Color>();

        /// <summary>
        /// Applies only while _useRealTime is null, which is the case until the menu or Read
        /// assigns a value.
        /// </summary>
        private bool _useRealTimeByDefault = true;
        private bool _showMechanisms = true;
        private bool _showEnvironment = true;
        private bool _showTrace = true;

        #endregion properties

        #region fields

        private RobotController _controller;

        private string _lastControllerAlias;

        private GHP_ExecutionControl _floatingControl;

        /// <summary>
        /// Null means no explicit choice: the menu then shows the default and Write skips the key.
        /// </summary>
        private bool? _useRealTime;

        /// <summary>
        /// Archive keys used by Write and Read; renaming one makes previously saved values load as
        /// defaults.
        /// </summary>
        private const string RealTimeOption = "useRealTime";
        private const string MechanismsOption = "displayMechanisms";
        private const string EnvironmentOption = "displayEnvironment";
        private const string TraceOption = "displayTrace";

        /// <summary>
        /// Set by Read so that AddedToDocument does not create a second control parameter while a
        /// document is loading.
        /// </summary>
        private bool _isDeserializing;

        #endregion fields

        #region constructors

        /// <summary>
        /// Registers under the simulation category at secondary exposure, and looks up the icon by
        /// the name "Execute" and _id.
        /// </summary>
        public GHC_Execute_OBSOLETE() : base(new GH_InstanceDescription(ToolbarManager.OrderName("Execute", 0), "Execute", "Executes the simulated procedures of a controller.", Toolbar.ToolbarName_Main, Toolbar.CategoryName_Simulation), GH_Exposure.secondary, RENDALOR.UI.WPF.Runtime.UIClient.Resources.RetrieveIcon("Execute", _id), true)
        {
        }

        #endregion constructors

        #region methods

        internal RobotController Controller
        {
            // Returns _controller; the setter discards any assigned value.
            get => _controller;

            set { }
        }

        private List<Part> Environment { get; set; }

        /// <summary>
        /// Yields the first source of input 0 only if it is a GHP_ExecutionControl, otherwise null,
        /// and caches the result in _floatingControl.
        /// </summary>
        private GHP_ExecutionControl GetFloatingControlParameter()
        {
            var parameter = Params.Input[0].Sources?.FirstOrDefault() as GHP_ExecutionControl;

            _floatingControl = parameter;

            return parameter;
        }

        /// <summary>
        /// Copies the controller alias onto the wired control's nickname and remembers it;
        /// _controller must be non-null whenever a control is wired.
        /// </summary>
        private void RenameControlParameter()
        {
            var floatingControl = GetFloatingControlParameter();

            if (floatingControl == null)
            {
                return;
            }

            floatingControl.NickName = _controller.Identity.Alias;
            _lastControllerAlias = _controller.Identity.Alias;
        }

        public override void AddedToDocument(GH_Document document)
        {
            base.AddedToDocument(document);

            if (_isDeserializing) // Ignore automatic parameter creation during deserialization.
            {
                return;
            }

            var floatingControl = GetFloatingControlParameter();

            if (floatingControl == null)
            {
                // Created through the component server from the parameter's identity.
                floatingControl = (GHP_ExecutionControl)Instances.ComponentServer.EmitObject(GHP_ExecutionControl.Identity);
                // The new parameter is positioned only if the document accepted it.
                if (document.AddObject(floatingControl, false, int.MaxValue))
                {
                    PointF pivot = Attributes.Pivot;
                    // Places the control to the left of the component and vertically near its
                    // middle. Example: pivot (500, 300), control width 80, component width 120,
                    // component height 60 gives X = 500 − 80 − 60 − 50 = 310 and Y = 300 − 30 + 1
                    // = 271.
                    floatingControl.Attributes.Pivot = new PointF(pivot.X - floatingControl.Attributes.Bounds.Width - Attributes.Bounds.Width / 2 - 50f, pivot.Y - Attributes.Bounds.Height / 2f + 1f);
                }
                // Wires the control only when input 0 has no source yet, so an existing wire is
                // never joined by a second one.
                if (Params.Input[0].Sources.Count < 1)
                {
                    Params.Input[0].AddSource(floatingControl);
                }

                // Records the addition as an undo event named after the parameter.
                document.UndoUtil.RecordAddObjectEvent($"Add {floatingControl.Name}", floatingControl);
            }
        }

        public override bool Write(GH_IWriter writer)
        {
            // The real-time value is written only when it was explicitly chosen, so a reload keeps
            // it null and the default stays in effect.
            if (_useRealTime != null)
            {
                writer.SetBoolean(RealTimeOption, _useRealTime.Value);
            }

            writer.SetBoolean(MechanismsOption, _showMechanisms);
            writer.SetBoolean(EnvironmentOption, _showEnvironment);
            writer.SetBoolean(TraceOption, _showTrace);

            return base.Write(writer);
        }

        public override bool Read(GH_IReader reader)
        {
            var result = false;
            try
            {
                _isDeserializing = true;

                // Seeded with the default because TryGetBoolean leaves a ref value unchanged when
                // the key is missing; _useRealTime is assigned only when the key exists.
                var useRealTime = _useRealTimeByDefault;
                if (reader.TryGetBoolean(RealTimeOption, ref useRealTime))
                {
                    _useRealTime = useRealTime;
                }

                // The display flags are passed by ref, so a missing key keeps the current value,
                // which is true unless changed.
                reader.TryGetBoolean(MechanismsOption, ref _showMechanisms);
                reader.TryGetBoolean(EnvironmentOption, ref _showEnvironment);
                reader.TryGetBoolean(TraceOption, ref _showTrace);

                result = base.Read(reader);
            }
            catch (Exception)
            {
                // Any exception during reading clears the flag and makes Read return false.
                _isDeserializing = false;
            }

            return result;
        }

        #endregion methods

        #region UI

        public override void AppendAdditionalMenuItems(ToolStripDropDown menu)
        {
            base.AppendAdditionalMenuItems(menu);

            // Checked state shows the explicit choice, or the default when none was made.
            Menu_AppendItem(menu, "Use Real Time", (a, b) => ToggleRealTime(), null, true, _useRealTime ?? _useRealTimeByDefault).ToolTipText = "Whether the simulation should use real time.";
            Menu_AppendSeparator(menu);
            Menu_AppendItem(menu, "Show Mechanisms", (a, b) => ToggleMechanismDisplay(), null, true, _showMechanisms).ToolTipText = "Whether mechanisms should be displayed.";
            Menu_AppendItem(menu, "Show Environment", (a, b) => ToggleEnvironmentDisplay(), null, true, _showEnvironment).ToolTipText = "Whether the environment should be displayed.";
            Menu_AppendItem(menu, "Show Traces", (a, b) => ToggleTraceDisplay(), null, true, _showTrace).ToolTipText = "Whether motion traces should be displayed.";
        }

        private void ToggleRealTime()
        {
            // Without a controller the toggle does nothing and _useRealTime keeps its value.
            if(Controller == null)
            {
                return;
            }

            // The new value negates the executor's current UseRealTime, not _useRealTime. The cast
            // throws InvalidCastException if ProcedureManager is not a MultiProcedureExecutorBase.
            _useRealTime = !((MultiProcedureExecutorBase)Controller.ProcedureManager).UseRealTime;
            ((MultiProcedureExecutorBase)Controller.ProcedureManager).UseRealTime = _useRealTime.Value;
        }

        private void ToggleMechanismDisplay()
        {
            _showMechanisms = !_showMechanisms;
            ExpireDisplayCache();
        }

        private void ToggleEnvironmentDisplay()
        {
            _showEnvironment = !_showEnvironment;
            ExpireDisplayCache();
        }

        private void ToggleTraceDisplay()
        {
            _showTrace = !_showTrace;
            ExpireDisplayCache();
        }

        private void ExpireDisplayCache()
        {
            // Passing true expires the solution and triggers a recompute, so the changed display
            // flag takes effect.
            ExpireSolution(true);
        }

        /// <summary>
        /// Returns visuals to a start state: it refreshes the location of each controlled
        /// mechanism's visual, clears the caches of located environment visuals, and removes every
        /// notification visual from the mapper.
        /// </summary>
        private void OnReset()
        {
            var visualMapper = GrasshopperSession.Current.Visuals;

            if(Controller?.Controlled != null)
            {
                foreach(var mechanism in Controller.Controlled.OfType<Mechanism>())
                {
                    // A mechanism is refreshed only if the mapper holds a visual for it and that
                    // visual is a MechanismVisual.
                    if(visualMapper.TryGetVisual(mechanism, out var visual) && visual is MechanismVisual mechanismVisual)
                    {
                        mechanismVisual.RefreshLocation(true);
                    }
                }
            }

            if (EnvironmentVisuals.Count > 0)
            {
                foreach (var visual in EnvironmentVisuals.OfType<IRhinoLocatedVisual>())
                {
                    visual.ClearCache();
                }
            }

            foreach (var notification in Notifications)
            {
                visualMapper.Remove(notification);
            }
            // Cleared after removal so that the next reset does not try to remove the same
            // notifications again.
            Notifications.Clear();
        }

        #endregion UI

        #region display

        public override bool IsPreviewCapable => true;

        /// <summary>
        /// Taken from the session's visual mapper; the cast throws if the mapper is not a
        /// RhinoVisualMapper.
        /// </summary>
        public override BoundingBox ClippingBox => ((RhinoVisualMapper)GrasshopperSession.Current.Visuals).ClippingBox;

        public override void DrawViewportWires(IGH_PreviewArgs args)
        {
            base.DrawViewportWires(args);
        }

        public override void DrawViewportMeshes(IGH_PreviewArgs args)
        {
            base.DrawViewportMeshes(args);
        }

        #endregion display
    }
}
