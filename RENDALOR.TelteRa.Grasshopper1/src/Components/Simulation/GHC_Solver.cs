/*
 * Runs a single procedure solver shared by the whole session as a Grasshopper background-worker
 * component. Input 0 keeps the session's control group in sync with the connected controllers.
 * Input 1 passes solving settings to the solver, and input 2 turns the work on or off.
 * ReadAndCompareInput decides whether a change should trigger work, and background runs are
 * debounced before they call StartSolution. Solver events are routed back into the component's
 * progress, cancellation and completion notifications, and the session's execution control is
 * updated on the main thread. AddedToDocument allows only one instance per session, and the
 * outputs report a solution plus per-controller, per-procedure solved flags and notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Attributes;
using Grasshopper.Kernel.Data;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Control;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Simulation;
using RENDALOR.UI.WPF.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Cell;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Simulation;
using RENDALOR.TelteRa.Grasshopper1.UI;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals;
using RENDALOR.TelteRa.RhinoCommon5.Display.Visuals.Procedures;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Simulation
{
    /// <summary>
    /// The task result type is object, but both CreateTask and CreateFunction return null; solving
    /// results are read back from ControlGroup in SetOutputs.
    /// </summary>
    public class GHC_Solver : GHC_BackgroundWorker<object>
    {
        internal static readonly Guid _id = new Guid("{CE1F4B84-CB99-4D34-B312-CE38A14C2FB7}");
        public override Guid ComponentGuid { get; } = _id;

        /// <summary>
        /// Snapshot of Solver.Procedures taken at the last controller read. It is compared against
        /// the current list to detect added, removed or unsolved procedures.
        /// </summary>
        private List<Procedure> Procedures { get; } = new List<Procedure>();

        public GHC_Solver()
            : base(true, new GH_InstanceDescription(ToolbarManager.OrderName("Solve", 0), "Solve", "Computes the behavior of controllers and mechanisms based on their programmed procedures.",
                                                    Resources.Toolbar.ToolbarName_Main, Resources.Toolbar.CategoryName_Simulation),
                   GH_Exposure.secondary, Resources.ComponentIcons.ComponentIcons.Procedure_Solver, false)
        {
            IsSingleJobWorker = true;
        }

        /// <summary>
        /// RunBackgroundJobs goes through this dispatcher with the 200 ms delay below, rather than
        /// starting the base job at once.
        /// </summary>
        private DebounceDispatcher _debounceDispatcher = new DebounceDispatcher();
        private TimeSpan _debounceDelay = TimeSpan.FromMilliseconds(200);

        /// <summary>
        /// Cancellation is owned by the current SolvingSettings, so it is null until input 1 has
        /// been read.
        /// </summary>
        protected override CancellationTokenSource CancellationTokenSource => SolvingSettings?.CancellationToken;

        protected override double NormalizedProgress
        {
            // Reports NaN when there is no solver or no progress object yet; the value can only be
            // read.
            get => Solver?.SolvingProgress?.Progress ?? double.NaN;
            set => throw new NotImplementedException("The solving progress cannot be set manually, as it is a computed property.");
        }

        protected override int WorkEnablingInputIndex => 2;

        /// <summary>
        /// Resolved from the current session on every access, so Solver and ControlGroup follow
        /// whichever session is current.
        /// </summary>
        private ControlGroup ControlGroup => RENDALOR.Runtime.Session.Current.ControlGroup;

        internal ProcedureSolutionManager Solver => ControlGroup.Solver;

        private SolvingSettings SolvingSettings { get; set; }

        /// <summary>
        /// Each handler is removed before it is added, so calling this repeatedly leaves a single
        /// subscription per event under standard event semantics.
        /// </summary>
        internal void UpdateSubscriptions()
        {
            Solver.SolvingReset -= OnSolvingReset;
            Solver.SolvingReset += OnSolvingReset;

            Solver.SolvingStarted -= OnSolvingStarted;
            Solver.SolvingStarted += OnSolvingStarted;
            Solver.SolvingStopped -= OnSolvingStopped;
            Solver.SolvingStopped += OnSolvingStopped;
            Solver.SolvingProgressed -= OnSolvingProgressed;
            Solver.SolvingProgressed += OnSolvingProgressed;
            Solver.SolvingCompleted -= OnSolvingCompleted;
            Solver.SolvingCompleted += OnSolvingCompleted;
        }

        private void OnSolvingReset(object sender, EventArgs e)
        {
            // The execution control is a UI object, so its CanExecute flag is set through
            // RunOnMainThread rather than from the raising thread.
            var session = (GrasshopperSession)RENDALOR.Runtime.Session.Current;
            if (session.ExecutionControl != null)
                RENDALOR.UI.WPF.Runtime.UIClient.RunOnMainThread(() => session.ExecutionControl.CanExecute = Solver.CanExecute);
        }

        private void OnSolvingStarted(object sender, EventArgs e)
        {
            // A solve started elsewhere, while this worker is not running, turns the work toggle
            // on so the canvas reflects the solver state.
            if (Worker?.Status == TaskStatus.Running)
                return;

            var toggle = GetWorkToggle();
            if (toggle != null)
            {
                toggle.Value = true;
                toggle.ClearData();
                toggle.Attributes.ExpireLayout(); // Force repaint
            }
        }

        private void OnSolvingStopped(object sender, EventArgs e)
        {
            // A stop is reported as a cancellation only when the solver can no longer execute.
            if (!Solver.CanExecute)
                NotifyCancellation();
        }

        private void OnSolvingProgressed(object sender, EventArgs e)
        {
            NotifyProgress();
        }

        private void OnSolvingCompleted(object sender, EventArgs e)
        {
            NotifyCompletion();

            var session = (GrasshopperSession)RENDALOR.Runtime.Session.Current;
            // Execution stays enabled only if the solver can execute, an executor exists and that
            // executor is not locked.
            if (session.ExecutionControl != null)
                RENDALOR.UI.WPF.Runtime.UIClient.RunOnMainThread(() => session.ExecutionControl.CanExecute = Solver.CanExecute && session.Executor != null && !session.Executor.Locked);
        }

        public override void AddedToDocument(GH_Document document)
        {
            var session = (GrasshopperSession)RENDALOR.Runtime.Session.Current;
            // In a placeholder session or a disabled document, the component is added without
            // taking part in solver registration.
            if (session.IsPlaceholder || !document.Enabled)
            {
                base.AddedToDocument(document);
                return;
            }

            // The first solver added becomes the session's solver; later instances fall through to
            // removal.
            if (session.Solver == null)
            {
                session.Solver = this;

                base.AddedToDocument(document);
                return;
            }

            // A duplicate never reaches base.AddedToDocument. After removal, the view focuses on
            // the existing solver's component.
            document.RemoveObject(this, false); // Delete this instance if another solver exists already

            if (session.IsPlaceholder)
                return;

            var attributes = (GH_ComponentAttributes)session.Solver.Attributes;
            DisplayHelpers.Focus(attributes.Pivot, attributes.Bounds);
        }

        public override void RemovedFromDocument(GH_Document document)
        {
            var session = (GrasshopperSession)RENDALOR.Runtime.Session.Current;
            // Only the registered instance clears the session slot, so removing a rejected
            // duplicate leaves the original registered.
            if (Equals(session.Solver, this))
                session.Solver = null;

            base.RemovedFromDocument(document);
        }

        protected override void RegisterInputs(GH_Component.GH_InputParamManager inputs)
        {
            inputs.AddParameter(new ControllerParameter(), "Controller", "Controller", "Controllers participating to the simulation.", GH_ParamAccess.list);
            // Flattening merges controllers from every branch into one list.
            inputs[0].DataMapping = GH_DataMapping.Flatten;

            inputs.AddParameter(new SolvingSettingsParameter(), "Solving Settings", "Settings", "Solving settings.", GH_ParamAccess.item);
            inputs[1].Optional = true;

            // Defaults to false, so nothing is solved until the toggle is set.
            inputs.AddBooleanParameter("Solve", "Solve", "Whether the solver should run.", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputs(GH_Component.GH_OutputParamManager outputs)
        {
            outputs.AddParameter(new SolutionParameter(), "Solution", "Solution", "Simulation solution.", GH_ParamAccess.item);
            outputs.AddBooleanParameter("Solved", "Solved", "Whether the solution computation is complete for each controller and each procedure.", GH_ParamAccess.tree);
            outputs.AddTextParameter("Notification", "Notification", "Solving notifications for each controller and each procedure.", GH_ParamAccess.tree);
        }

        /// <summary>
        /// Returns true when the input at index should cause new work. The data output becomes
        /// prior on the next call for the same index.
        /// </summary>
        protected override bool ReadAndCompareInput(IGH_DataAccess io, IGH_Param parameter, int index, object prior, out object data)
        {
            bool result = false;
            data = null;

            if (index == 0)
            {
                // Read controllers

                GetList(io, index, null, out List<Controller> controllers);
                data = controllers;

                // On the first read prior is null, so any non-empty controller list counts as a
                // change. SequenceEqual is order-sensitive, so reordering the same controllers
                // also counts.
                var priorControllers = prior as IEnumerable<Controller> ?? Enumerable.Empty<Controller>();
                if (!controllers.SequenceEqual(priorControllers))
                {
                    // Any running solution is cancelled before the control group is modified.
                    Solver.CancelSolution();

                    // With controllers connected, the group is made to match the list. With none,
                    // every Controller vertex in the object graph is added and existing members
                    // are not removed.
                    if (controllers?.Count > 0)
                    {
                        foreach (var controller in controllers)
                            ControlGroup.Add(controller);
                        foreach (var controller in ControlGroup.Controllers.Where(c => !controllers.Contains(c)).ToList()) // Remove if no longer in params
                            ControlGroup.Remove(controller);
                    }
                    else
                    {
                        foreach (var controller in RENDALOR.Runtime.Session.Current.ObjectGraph.Vertices.OfType<Controller>()) // Catch standalone controllers
                            ControlGroup.Add(controller);
                    }

                    // Procedures are rebuilt from the new group and the snapshot is refreshed
                    // before reporting a change.
                    Solver.SetProcedures();
                    Procedures.Clear();
                    foreach (var procedure in Solver.Procedures ?? Enumerable.Empty<Procedure>()) Procedures.Add(procedure);

                    return true;
                }

                if (Solver.Procedures == null)
                    return false;

                var procedures = Solver.Procedures.ToList();
                // With unchanged controllers, work is needed if the count differs, a procedure is
                // new, or any procedure is unsolved. Example: snapshot [A,B] with current [A,B]
                // and B unsolved gives true; with both solved it gives false.
                result = Procedures.Count != procedures.Count ||
                         procedures.Any(p => !Procedures.Any(oldP => Equals(oldP, p)) || !p.IsSolved);

                Procedures.Clear();
                foreach (var procedure in Solver.Procedures ?? Enumerable.Empty<Procedure>()) Procedures.Add(procedure);

                return result;
            }

            if (index == 1)
            {
                // Read Solving Settings

                GetItem(io, index, new SolvingSettings(), out SolvingSettings settings);
                data = settings;

                // State changes detection

                if (!Equals(prior, settings))
                {
                    // Kept locally because ResetCancellationTokenSource pushes it to the solver
                    // again before each run.
                    SolvingSettings = settings;
                    Solver.SolvingSettings = SolvingSettings;
                    result = true;
                }

                return result;
            }

            if (index == 2)
            {
                // Read work toggle

                GetItem(io, index, false, out bool solve);
                data = solve;
                // The toggle only sets IsWorkEnabled; this branch leaves result false, so flipping
                // it is not itself reported as a change.
                IsWorkEnabled = solve;

                // Update ribbon button

                var injector = GrasshopperClient.Instance.CanvasToolbar;

                // The canvas toolbar's solve button is kept in step with the toggle when the
                // toolbar exists.
                if (injector != null)
                {
                    var button = injector.SolveButton;
                    button.Checked = IsWorkEnabled;
                    button.Invalidate();
                }
            }

            return result;
        }

        protected override void SetOutputs(IGH_DataAccess io, object result)
        {
            // Set solution

            io.SetData(0, new Solution(ControlGroup));

            // The solved and notification trees are filled only after a background worker has
            // completed, or when not running in the background.
            if (RunInBackground && (Worker == null || !Worker.IsCompleted))
                return;

            var mainSolved = new DataTree<bool>();
            var mainNotifications = new DataTree<string>();
            // Only RobotController instances are listed, so index i counts robot controllers and
            // may differ from the input order when other controller types are present.
            var controllers = ControlGroup.Controllers.OfType<RobotController>().ToList();

            for (int i = 0; i < controllers.Count; i++)
            {
                var controller = controllers[i];

                for (int p = 0; p < controller.ProcedureManager.Procedures.Count; p++)
                {
                    var procedure = controller.ProcedureManager.Procedures[p];

                    // Solved

                    var branch = new GH_Path(i, p);
                    mainSolved.Add(procedure.IsSolved, branch);

                    // An unsolved procedure gets a false flag only, with no notifications or
                    // visual refresh.
                    if (!procedure.IsSolved)
                        continue;

                    // Notifications

                    for (int m = 0, len = procedure.SimulationGraph.Motions.Count; m < len; m++)
                    {
                        var motion = procedure.SimulationGraph.Motions[m];
                        var notifications = motion.Notifications;

                        if (notifications == null || notifications.Count <= 0)
                            continue;

                        // Notifications go to branch {i;p;m} for motion m; motions without
                        // notifications produce no branch.
                        mainNotifications.AddRange(notifications.Select(n => n.ToString()), new GH_Path(i, p, m));
                    }

                    // Visual refresh

                    if (!GrasshopperSession.Current.Visuals.TryGetVisual(procedure, out var visual)) continue;

                    var procedureVisual = visual as ProcedureVisual;
                    procedureVisual?.EnsureCache();
                }
            }

            io.SetDataTree(1, mainSolved);
            io.SetDataTree(2, mainNotifications);
        }

        protected override Task RunBackgroundJobs()
        {
             // The returned task is already completed and does not represent the debounced run it
             // schedules.
             _debounceDispatcher.Debounce(_debounceDelay, a => {  base.RunBackgroundJobs();  } );
            return Task.CompletedTask;
        }

        protected override Task<object> CreateTask(List<object> arguments)
        {
            return new Task<object>(() =>
            {
                // Solving starts through the shared solver; progress and completion arrive through
                // the subscribed solver events.
                Solve();
                return null;
            });
        }

        protected override Func<object> CreateFunction(List<object> arguments)
        {
            return () =>
            {
                Solve();
                return null;
            };
        }

        private void Solve()
        {
            Solver.StartSolution();
        }

        protected override void ResetCancellationTokenSource()
        {
            // The settings are set on the solver again before their cancellation token is reset,
            // so the solver and CancellationTokenSource use the same settings object.
            Solver.SolvingSettings = SolvingSettings;
            SolvingSettings?.ResetCancellationToken(false);
        }

        protected override void ReinitializeJob()
        {
            // After the solution is reset, the cached display of each procedure's visual is
            // cleared so the previous result is not drawn.
            Solver.ResetSolution();

            var visuals = GrasshopperSession.Current.Visuals;

            foreach (var procedure in Solver?.Procedures ?? Enumerable.Empty<Procedure>())
            {
                if (!visuals.TryGetVisual(procedure, out var visual)) continue;

                var rhinoVisual = visual as IRhinoVisual;
                rhinoVisual?.ClearCache();
            }
        }

        public override void Dispose()
        {
            // These unsubscriptions mirror UpdateSubscriptions so the shared solver no longer
            // calls into this component.
            Solver.SolvingReset -= OnSolvingReset;
            Solver.SolvingStarted -= OnSolvingStarted;
            Solver.SolvingStopped -= OnSolvingStopped;
            Solver.SolvingProgressed -= OnSolvingProgressed;
            Solver.SolvingCompleted -= OnSolvingCompleted;

            base.Dispose();
        }
    }
}
