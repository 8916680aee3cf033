/*
 * Keeps a retired solver component loadable: it registers the original inputs and outputs, and
 * MigrationOverride is set to GHC_Solver's id. Every background-worker hook is inert.
 * ReadAndCompareInput returns false with null data, the function and the task both produce null,
 * SetOutputs writes nothing, and progress reads as NaN. The cancellation source is taken from the
 * SolvingSettings property.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Grasshopper.Kernel;
using RENDALOR.Control;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation;
using RENDALOR.TelteRa.Grasshopper1.Resources;
using RENDALOR.TelteRa.Grasshopper1.Resources.ComponentIcons;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.Motion.Planning.Settings;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Simulation
{
    [Obsolete]
    public class GHC_Solve_OBSOLETE : GHC_BackgroundWorker<object>
    {
        #region overrides

        /// <summary>
        /// Fixed id through which saved documents find this component; it must not change.
        /// </summary>
        public override Guid ComponentGuid { get; } = new Guid("{A903E72B-0F82-4EFE-9B46-7E0004BBFC4F}");

        protected internal override Guid MigrationOverride { get; } = GHC_Solver._id;

        protected override void RegisterInputs(GH_InputParamManager inputs)
        {
            inputs.AddParameter(new ControllerParameter(), "Controller", "Controller", "Controller managing the procedures to be solved.", GH_ParamAccess.item);
            inputs.AddBooleanParameter("Solve", "Solve", "Whether the solver should run.", GH_ParamAccess.item, false);
            inputs.AddParameter(new SolvingSettingsParameter(), "Solving Settings", "Settings", "Procedure solving settings.", GH_ParamAccess.item);
            // Only the Solve boolean at index 1 is optional, and it defaults to false when
            // unwired.
            inputs[1].Optional = true;
        }

        protected override void RegisterOutputs(GH_OutputParamManager outputs)
        {
            outputs.AddParameter(new SolutionParameter(), "Solution", "Solution", "Simulation solution.", GH_ParamAccess.item);
            outputs.AddBooleanParameter("Solved", "Solved", "Whether the solution computation is complete for each procedure.", GH_ParamAccess.list);
            outputs.AddTextParameter("Notification", "Notification", "Solving notifications for each procedure.", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Reports no input for every parameter, with data always null.
        /// </summary>
        protected override bool ReadAndCompareInput(IGH_DataAccess io, IGH_Param parameter, int index, object prior, out object data)
        {
            data = null;

            return false;
        }

        protected override void SetOutputs(IGH_DataAccess io, object result)
        {
        }

        protected override Func<object> CreateFunction(List<object> arguments)
        {
            // The function returns null without doing any work.
            return () => null;
        }

        protected override Task<object> CreateTask(List<object> arguments)
        {
            // Creates an unstarted task whose result is null.
            return new Task<object>(() => null);
        }

        /// <summary>
        /// Null whenever SolvingSettings is null.
        /// </summary>
        protected override CancellationTokenSource CancellationTokenSource => SolvingSettings?.CancellationToken;

        protected override double NormalizedProgress
        {
            get => double.NaN;
            // Progress is read-only: setting it always throws NotImplementedException.
            set => throw new NotImplementedException("The solving progress cannot be set manually, as it is a computed property.");
        }

        protected override void ReinitializeJob()
        {
        }

        /// <summary>
        /// Index 2 is the Solving Settings input in the order of RegisterInputs, not the Solve
        /// boolean at index 1.
        /// </summary>
        protected override int WorkEnablingInputIndex => 2;

        #endregion overrides

        #region constructors

        /// <summary>
        /// Passes true to the base worker and registers the component at primary exposure under the
        /// simulation category with the Procedure_Solver icon.
        /// </summary>
        public GHC_Solve_OBSOLETE() : base(true, new GH_InstanceDescription(ToolbarManager.OrderName("Procedure Solver", 0), "Solve", "Evaluates the feasibility of the procedures assigned to a controller and associated mechanical systems.", Toolbar.ToolbarName_Main, Toolbar.CategoryName_Simulation), GH_Exposure.primary, ComponentIcons.Procedure_Solver, true)
        {
        }

        #endregion constructors

        #region properties

        private RENDALOR.Control.Controller Controller
        {
            get;
            set;
        }

        private SolvingSettings SolvingSettings { get; set; }

        #endregion properties
    }
}
