/*
 * Binds one Grasshopper document to a client session. Initialize stores the document, takes the
 * session alias from its name and hooks document-context and preview-radius events. Activate looks
 * up the document's solver, execution control and executor components and stores them through
 * setters that refresh their subscriptions and the shared canvas toolbar. Document load or open
 * events activate the session and unload removes it, while Deactivate clears the toolbar and
 * frontend agents and Dispose detaches the handlers.
 */
using Grasshopper;
using Grasshopper.Kernel;
using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Components.Simulation;
using RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus;
using RENDALOR.TelteRa.RhinoCommon5.Runtime;
using RENDALOR.Runtime;
using RENDALOR.Reflection;
using System;
using System.Linq;
using Unity;

namespace RENDALOR.TelteRa.Grasshopper1.Runtime
{
    public class
        GrasshopperSession
        :
        RhinoSessionBase
    {
        /// <summary>
        /// Parameterless constructor used by the Unity container; the session has no document until
        /// Initialize is called.
        /// </summary>
        [InjectionConstructor]
        public
            GrasshopperSession()
            :
            base()
        { }

        /// <summary>
        /// Same as constructing the session and then calling Initialize with the document.
        /// </summary>
        public
            GrasshopperSession(GH_Document document)
            :
            this()
        {
            Initialize(document);
        }

        /// <summary>
        /// The source <see cref="GH_Document"/> for this session.
        /// </summary>
        public
            GH_Document
            Document
        {
            get => _document;
            private set
            {
                // Notifications are raised only on a real change; IsPlaceholder is raised too
                // because it is derived from the document.
                if (!Equals(_document, value))
                {
                    _document = value;

                    OnPropertyChanged(nameof(Document));
                    OnPropertyChanged(nameof(IsPlaceholder));
                }
            }
        }
        private GH_Document _document;

        /// <summary>
        /// The <see cref="GHC_Solver"/> associated with this session.
        /// </summary>
        public
            GHC_Solver
            Solver
        {
            get => _solver;
            set
            {
                // On a change the new solver refreshes its subscriptions and the canvas toolbar,
                // if present, is given it; null clears the toolbar's solver.
                if (!Equals(_solver, value))
                {
                    _solver = value;

                    OnPropertyChanged(nameof(Solver));

                    _solver?.UpdateSubscriptions();

                    GrasshopperClient.Instance.CanvasToolbar?.SwapSolverInstance(_solver);
                }
            }
        }
        private GHC_Solver _solver;

        /// <summary>
        /// The <see cref="GHP_ExecutionControl"/> associated with this session.
        /// </summary>
        public
            GHP_ExecutionControl
            ExecutionControl
        {
            get => _executionControl;
            set
            {
                if (!Equals(_executionControl, value))
                {
                    _executionControl = value;

                    OnPropertyChanged(nameof(ExecutionControl));

                    _executionControl?.UpdateSubscriptions();

                    // The execution-control toolbar is enabled only when an executor and an
                    // execution control both exist and the control can execute.
                    GrasshopperClient.Instance.CanvasToolbar?.SwitchExecutionControlToolbar(_executor != null && _executionControl != null && _executionControl.CanExecute);
                }
            }
        }
        private GHP_ExecutionControl _executionControl;

        /// <summary>
        /// The <see cref="GHC_Execute"/> associated with this session.
        /// </summary>
        public
            GHC_Execute
            Executor
        {
            get => _executor;
            set
            {
                if (!Equals(_executor, value))
                {
                    _executor = value;

                    OnPropertyChanged(nameof(Executor));

                    _executor?.UpdateSubscriptions();

                    // Unlike the ExecutionControl setter, this also requires the executor itself
                    // to report CanExecute.
                    GrasshopperClient.Instance.CanvasToolbar?.SwitchExecutionControlToolbar(_executor != null && _executor.CanExecute && _executionControl != null && _executionControl.CanExecute);
                }
            }
        }
        private GHC_Execute _executor;

        /// <summary>
        /// True when there is no document or its display name is exactly "default"; Activate stops
        /// right after the base activation for such sessions.
        /// </summary>
        public override
            bool
            IsPlaceholder =>
            Document is null
            ||
            Document.DisplayName == "default";

        /// <summary>
        /// The currently active <see cref="GrasshopperSession"/>, if any.
        /// </summary>
        public static
            GrasshopperSession
            Current =>
            Client.Instance?.ActiveSession as GrasshopperSession;

        public
            void
            Initialize(GH_Document document)
        {
            Document = document;

            Identity.Alias = CleanDocumentName(document);

            // Removing before adding keeps a repeated Initialize call from attaching the same
            // handler twice.
            CentralSettings.PreviewPlaneRadiusChanged -= OnPlaneSizeChanged;

            CentralSettings.PreviewPlaneRadiusChanged += OnPlaneSizeChanged;

            Document.ContextChanged -= OnDocumentContextChanged;

            Document.ContextChanged += OnDocumentContextChanged;
        }

        /// <summary>
        /// Strips every trailing asterisk from the display name, so "Truss**" becomes "Truss"; a
        /// null or empty name is returned unchanged.
        /// </summary>
        private static
            string
            CleanDocumentName(GH_Document document)
        {
            DebugHelpers.WriteLine(typeof(GrasshopperClient));

            var title = document.DisplayName;

            if
                (!string.IsNullOrEmpty(title))
            {
                while
                    (title.Last() == '*')
                {
                    title = title.Remove(title.Length - 1, 1);
                }
            }

            return
                title;
        }

        public override
            void
            Activate()
        {
            base.Activate();

            if
                (IsPlaceholder)
            {
                return;
            }

            // Adds a settings surrogate when the document has none, so every activated document
            // carries one.
            if
                (!Document.TryGet(out SessionSettingsSurrogate pseudo))
            {
                Document.AddObject(new SessionSettingsSurrogate(), false, int.MaxValue);
            }

            // Each lookup takes the first matching object and otherwise sets the property to null,
            // so a component removed since the last activation is not kept.
            if
                (Document.TryGet(out GHC_Solver solver))
            {
                Solver = solver;
            }
            else
            {
                Solver = null;
            }

            // The solver is resolved first because the execution control copies CanExecute from
            // the solver's inner solver, using false when that is null; with no solver the flag is
            // left as is.
            if
                (Document.TryGet(out GHP_ExecutionControl executionControl))
            {
                ExecutionControl = executionControl;

                ExecutionControl.FinalizeDeserialization();

                if
                    (Solver != null)
                {
                    ExecutionControl.CanExecute = Solver.Solver?.CanExecute ?? false;
                }
            }
            else
            {
                ExecutionControl = null;
            }

            if
                (Document.TryGet(out GHC_Execute executor))
            {
                Executor = executor;

                Executor.EnsureMonitorToggle(Document);
            }
            else
            {
                Executor = null;
            }

            // The toolbar is set again from the final state, because the setters above ran before
            // all three components were assigned.
            var toolbar = GrasshopperClient.Instance.CanvasToolbar;

            if
                (toolbar != null)
            {
                toolbar.SwapSolverInstance(Solver);

                toolbar.SwitchExecutionControlToolbar(Executor != null && ExecutionControl != null && ExecutionControl.CanExecute);
            }

            SynchronizeSettings();
        }

        public override
            void
            Deactivate()
        {
            // Cleanup runs only when this session is current, before base.Deactivate: each
            // frontend agent is told it was removed from this document, then the agent collection
            // is emptied.
            if
                (Equals(Current))
            {
                GrasshopperClient.Instance.CanvasToolbar?.SwapSolverInstance(null);

                GrasshopperClient.Instance.CanvasToolbar?.SwitchExecutionControlToolbar(false);

                foreach
                    (var item in GrasshopperClient.Instance.Frontends.Agents)
                {
                    item.Value.OnRemovedFromDocument(Document, null);
                }

                GrasshopperClient.Instance.Frontends.Agents.Clear();
            }

            base.Deactivate();
        }

        protected override
            void
            DoRedraw()
        {
            base.DoRedraw();

            // Re-solves this session's document, if it has one.
            Document?.NewSolution(false);
        }

        /// <summary>
        /// Writes the central preview plane radius, converted to metres, into the display's target
        /// axes length; the cast throws if that setting is not a metre length measurement.
        /// </summary>
        public
            void
            OnPlaneSizeChanged()
        {
            DebugHelpers.WriteLine(typeof(GrasshopperClient));

            ((RENDALOR.Units.Measurement<RENDALOR.Units.Length.m, RENDALOR.Units.Length.Length>)RENDALOR.UI.Display.DisplaySettings.Current.TargetAxesLength).Value = RENDALOR.Runtime.Converters.Converter<RENDALOR.Units.Length.m, double>.To(CentralSettings.PreviewPlaneRadius);
        }

        /// <summary>
        /// Updates the axes length first, then, in the document editor, expires the active canvas
        /// document's solution before the base refresh.
        /// </summary>
        protected override
            void
            RefreshDocument()
        {
            OnPlaneSizeChanged();

            if (Instances.IsDocumentEditor)
            {
                Instances.ActiveCanvas?.Document?.ExpireSolution();
            }

            base.RefreshDocument();
        }

        private
            void
            OnDocumentContextChanged(object sender, GH_DocContextEventArgs e)
        {
            // Loaded and Open activate this session by its identity GUID, Unloaded removes it from
            // the client, and Close or any other context is ignored.
            switch (e.Context)
            {
                case GH_DocumentContext.Loaded:
                case GH_DocumentContext.Open:
                    Client.Instance.ActivateSession(Identity.GUID);
                    break;
                case GH_DocumentContext.Unloaded:
                    Client.Instance.RemoveSession(Identity.GUID);
                    break;
                case GH_DocumentContext.Close:
                default:
                    break;
            }
        }

        protected override
            void
            Dispose(bool disposeManagedResources)
        {
            if
                (disposeManagedResources)
            {
                // Detaches both handlers so the document and the settings no longer hold a
                // reference to a disposed session. A session that was never initialized has no
                // document to detach from.
                if (Document != null)
                {
                    Document.ContextChanged -= OnDocumentContextChanged;
                }

                CentralSettings.PreviewPlaneRadiusChanged -= OnPlaneSizeChanged;

                base.Dispose(disposeManagedResources);
            }
        }
    }
}
