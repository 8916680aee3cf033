/*
 * Defines an action that groups other actions. Its children are the vertices its outgoing edges
 * reach in a procedure's action graph, so adding or removing a child edits that graph rather than
 * the set. A set can also carry a list of simulation-override procedures. When that list is
 * non-empty, execution solves and runs those procedures in a nested executor instead of looking at
 * the children. Static functions build a custom action around an expression string and read out a
 * set's status, children and overrides; planning completes at once, while execution init and reset
 * reach every action inside the override procedures.
 */
using RENDALOR.Motion.Discretization;
using RENDALOR.Motion.Planning.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.Timing;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    using RENDALOR.Linguistics.Export;
    using RENDALOR.Motion.Planning;
    using RENDALOR.Reflection.Attributes;
    using RENDALOR.Timing;
    using RENDALOR.Units.Time;

    [DataContract]
    public class ActionSet : Action
    {
        private bool locked;
        private List<Procedure> simulationOverrides = new List<Procedure>();
        private int childCount;
        private int atomicChildCount;

        #region Procedure Properties 
        [DataMember]
        public bool Locked
        {
            get
            {
                return this.locked;
            }
            private set
            {
                if (this.locked == value) return;
                this.locked = value;
                // TypeAlias depends on Locked, so listeners are told it changed too, even though
                // only the flag was written.
                OnPropertyChanged("TypeAlias");
                OnPropertyChanged("Locked");
            }
        }

        [DataMember]
        public List<Procedure> SimulationOverride
        {
            get
            {
                return this.simulationOverrides;
            }
            set
            {
                // For lists Object.Equals compares references, so assigning a different list with
                // the same contents still replaces it and raises both notifications.
                if (Object.Equals(this.simulationOverrides, value)) return;
                this.simulationOverrides = value;
                OnPropertyChanged("HasSimulationOverride");
                OnPropertyChanged("SimulationOverride");
            }
        }

        /// <summary>
        /// A null list makes the lifted comparison false, so null and empty both read as no
        /// override.
        /// </summary>
        public bool HasSimulationOverride => SimulationOverride?.Count > 0;


        #endregion
        #region Action Visitor Properties
        public override string TypeAlias
        {
            get
            {
                // Checks run in order, so a locked set reports "Composite Action" even when it
                // also has a render override.
                if (Locked) return "Composite Action";
                else if (RenderContentOverride != null) return "Script";
                else return "Action Set";
            }
        }

        internal int ChildCount
        {
            get
            {
                return this.childCount;
            }
            set
            {
                if (this.childCount == value) return;
                this.childCount = value;
                OnPropertyChanged("ChildCount");
            }
        }

        internal int AtomicChildCount
        {
            get
            {
                return this.atomicChildCount;
            }
            set
            {
                if (this.atomicChildCount == value) return;
                this.atomicChildCount = value;
                OnPropertyChanged("AtomicChildCount");
            }
        }
        #endregion   
        #region Constructors
        [JsonConstructor]
        public ActionSet(string alias = null, bool locked = false) : base(alias)
        {
            this.locked = locked;
        }

        public ActionSet(Identifier identity, bool locked = false) : base(identity)
        {
            this.locked = locked;
        }

        public ActionSet(Procedure procedure, Action parent, string alias = null) : base(procedure, parent, alias)
        {
        }
        
        /// <summary>
        /// Setting a render override here makes TypeAlias report "Script", since this constructor
        /// always passes locked as false.
        /// </summary>
        public ActionSet(string alias, string renderOverride) : this(alias, false)
        {
            this.RenderContentOverride = renderOverride;
        }

        protected internal ActionSet(ActionSet clonee, bool keepIdentity = false) : base(clonee, keepIdentity)
        {
            // The override list reference is assigned, not copied, so the clone and its source
            // share one list and edits through either show in both.
            this.locked = clonee.Locked;
            this.simulationOverrides = clonee.SimulationOverride;
        }
        #endregion

        public override Action Clone()
        {
            return new ActionSet(this);
        }

        #region Custom Properties
        public override string GetDescription()
        {
            string content = this.RenderContentOverride?.SyntaxString;
            string[] lines;
            // Only multi-line content is shortened: "a\nb\nc" splits into three lines and yields
            // "a [...2 more lines...]", while single-line or null content is returned as is.
            if (content != null && (lines = content.Split(new[] { "\r\n", "\r", "\n" }, StringSplitOptions.None)).Length > 1)
                return lines[0] + string.Format(" [...{0} more lines...]", lines.Length - 1);
            return content;
        }

        #endregion
        #region Actions Managment
        public IEnumerable<Action> ActionsFrom(ActionGraph actionGraph)
        {
            // Children are the targets of edges leaving this set, so membership lives in the graph
            // and not in the set.
            return actionGraph.OutVertices(this);
        }

        public bool AddAction(Action action, Procedure actionGraph)
        {
            if (actionGraph == null) return false;

            return actionGraph.AddSubVertex(action, this);
        }

        public bool AddActions(List<Action> actions, Procedure actionGraph)
        {
            if (actionGraph == null) return false;

            return actionGraph.AddSubVertices(actions, this);
        }

        public bool RemoveAction(Action action, Procedure actionGraph)
        {
            if (actionGraph == null) return false;
            if (!actionGraph.ContainsVertex(action)) return false;

            // Only edges coming from this set are removed; the action stays in the graph and may
            // still belong to other parents. Returns true if at least one such edge went away.
            return actionGraph.RemoveInEdgeIf(action, edge => edge.Source == this) > 0;
        }
        #endregion
        #region Procedure Code
        
        [FunctionSuite("{7546EC92-56F8-42B1-A6E7-6ED625812321}")]
        [Function("{C9F7693B-2550-4D76-A834-6AEAC3D539C7}", "Custom Action", "Custom")]
        public static void OverrideExportLiteral(
            [Hidden][Cached] ref Procedure instance, [Default("Custom Action")] string alias, 
            string code, [Default(null)] Procedure simulation, out Procedure action)
        {
            // Wraps the code in double quotes when they are missing, e.g. abc becomes "abc", then
            // builds the action through OverrideExport.
            if (!code.StartsWith("\"")) code = "\"" + code;
            if (!code.EndsWith("\"")) code += "\"";
            OverrideExport(ref instance, alias, code, simulation, out action);
        }

        [FunctionSuite("{7546EC92-56F8-42B1-A6E7-6ED625812321}", "Custom Action", "Custom", "Wraps an expression as a custom action.")]
        [Function("{8AFF9FDA-257E-491A-A508-44DE6CAA7C41}", "Custom Action", "Custom", "", 1)]
        [FunctionCategory("a1d340cf-f935-4134-b483-54de01828f3a")]
        [FunctionSubcategory("29a37701-d91a-4ca0-94b3-fc6d6c1da35e")]
        public static void OverrideExport([Hidden][Cached] ref Procedure instance, 
            [Default("Custom Action")]string alias, string expression,
            [Default(null)]Procedure simulation, out Procedure action)
        {
            // Without a simulation, a fresh procedure is rooted on a new set that reuses the
            // cached instance's identity or else a new identifier made from the alias. With one,
            // the simulation is cloned and becomes the result.
            action = simulation == null ? new Procedure(new ActionSet(instance?.Identity ?? new Identifier(alias)), null) :
                simulation.Clone();
            // A non-empty alias renames both the procedure and its root, overwriting any alias
            // carried over from the clone or the reused identity.
            if (!string.IsNullOrEmpty(alias))
            {
                action.Root.Identity.Alias = alias;
                action.Identity.Alias = alias;
            }
            
            action.SetRenderOverride(expression);
        }

        public static void GetProperties(
            [Default(null)]Action action, 
            out PlanningStep planningStep,
            out bool isSolved, out bool isExecuted, out Time startTime)
        {
            // A null action yields Unplanned, not solved, not executed and a null start time.
            planningStep = action?.PlanningStatus ?? PlanningStep.Unplanned;
            isSolved = action?.IsSolved ?? false;
            isExecuted = action?.IsExecutionComplete ?? false;
            startTime = action?.StartTime;
        }

        public static void GetProperties(ActionSet set, Procedure procedure, out PlanningStep expiration, out bool isSolved, out bool isExecuted, out List<Action> content, out List<Procedure> simulation, out Time startTime)
        {
            // The shared status outputs come from the single-action overload, which already
            // handles a null set.
            GetProperties((Action)set, out expiration, out isSolved, out isExecuted, out startTime);
            content = null;
            simulation = null;
            // For a null set, content and simulation stay null rather than empty.
            if (set == null) return;
            // Children are read from the given procedure's graph, so the same set can report
            // different content in different procedures.
            content = set.ActionsFrom(procedure).ToList();
            simulation = set.SimulationOverride;
        }


        #endregion
        #region Simulation
        public override void InitializePlanning(ProcedureSolverBase solver)
        {
            // The set has nothing of its own to plan, so it is marked complete at once regardless
            // of its children.
            this.PlanningStatus = PlanningStep.Complete;
        }

        public override bool Execute(ProcedureExecutorBase executor)
        {
            if (SimulationOverride != null)
            {
                if (SimulationOverride.Count > 0)
                {
                    SolvingSettings settings = new SolvingSettings();
                    // The overrides are solved with default solving settings and no extra input
                    // before they run.
                    ProcedureSolverBase solver = settings.CreateSolver(null, SimulationOverride.ToArray());
                    solver.Solve();
                    // The clock and sub-executor are disposed when the block exits, right after
                    // execution starts, and the set reports completion without checking the
                    // override actions.
                    using (var clock = new Clock())
                    using (var subexecutor = new RuntimeMultiProcedureExecutor(clock, SimulationOverride))
                    {
                        subexecutor.StartExecution();
                        IsExecutionComplete = true;
                        return true;
                    }
                }
            }
            
            // The set marks itself complete before checking its children, so it stays flagged
            // complete even when this call returns false.
            IsExecutionComplete = true; // VERY IMPORTANT !
            // Returns true only once every child in the simulation graph is complete; a set with
            // no children returns true at once.
            return ActionsFrom(executor.Procedure.SimulationGraph).All(a => a.IsExecutionComplete);
        }      

        public override void InitializeExecution()
        {
            base.InitializeExecution();
            // Override procedures run outside the main graph, so their actions must be initialized
            // here; a null list is treated as empty.
            foreach (var procedure in SimulationOverride ?? Enumerable.Empty<Procedure>())
                foreach (var action in procedure.Vertices)
                    action.InitializeExecution();
        }

        public override void ResetExecution()
        {
            base.ResetExecution();
            // Resetting follows the same path, so a later run of the overrides starts from a clean
            // state.
            foreach (var procedure in SimulationOverride ?? Enumerable.Empty<Procedure>())
                foreach (var action in procedure.Vertices)
                    action.ResetExecution();
        }
        #endregion   
    }
}
