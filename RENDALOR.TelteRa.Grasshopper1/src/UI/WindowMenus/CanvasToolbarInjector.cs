/*
 * Adds RENDALOR solver and simulation-execution controls to the Grasshopper canvas toolbar and
 * keeps their state in step with the current session. The constructor finds the editor's canvas
 * toolbar and builds the buttons, labels and separators. It inserts each one just after the
 * preview-off button through Add, which also records it in Items so Remove and Clear can take it
 * out again. SwapSolverInstance and SwitchExecutionControlToolbar reset the related controls and
 * move the event subscriptions from the previous manager to the one on session.ControlGroup. Event
 * handlers update the controls inside UIClient.RunOnMainThread, click handlers push user choices
 * into Grasshopper toggles or executor calls, and Dispose drops the subscriptions still held.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using static RENDALOR.TelteRa.Grasshopper1.UI.GrasshopperDisplayHelpers;

using GH = Grasshopper;
using GHG = Grasshopper.GUI;
using GHKS = Grasshopper.Kernel.Special;

using RENDALOR.Helpers;
using RENDALOR.TelteRa.Grasshopper1.Components.Simulation;
using RENDALOR.TelteRa.Grasshopper1.Resources.ComponentIcons;
using RENDALOR.TelteRa.Grasshopper1.Runtime;
using RENDALOR.Procedures.Executors;
using RENDALOR.Procedures.Solvers;
using RENDALOR.UI.Display;
using RENDALOR.UI.WPF.Runtime;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting;

using RDS = RENDALOR.TelteRa.RhinoCommon5.Display.RhinoDisplaySettings;

using STA = System.Threading.Tasks;

namespace RENDALOR.TelteRa.Grasshopper1.UI.WindowMenus
{
    /// <summary>
    /// Holds the injected toolbar items and the subscriptions to one solver manager and one
    /// executor at a time; Dispose must be called to release those subscriptions.
    /// </summary>
    public class CanvasToolbarInjector : IDisposable
    {
        /// <summary>
        /// Every item inserted through Add, in insertion order; Remove and Clear use it to know
        /// what this class put into the toolbars.
        /// </summary>
        private List<ToolStripItem> Items { get; } = new List<ToolStripItem>();
        /// <summary>
        /// The solve button, progress label and cancel button, which SwapSolverInstance unchecks
        /// and enables or disables together.
        /// </summary>
        private List<ToolStripItem> SolvingItems { get; } = new List<ToolStripItem>();
        /// <summary>
        /// Items shown or hidden together by UpdateExecutionControlToolbar; ExecutionStatus and the
        /// solving separator are not in this list, so that method leaves them alone.
        /// </summary>
        private List<ToolStripItem> ExecutionControlItems { get; } = new List<ToolStripItem>();

        public CanvasToolbarInjector()
        {
            var editor = Editor;

            // The canvas panel, canvas toolbar, preview-off button and zoom box are looked up on
            // the editor by property name through ReflectionHelpers.
            CanvasPanel = ReflectionHelpers.GetPropertyValue<GHG.GH_DocumentEditor, Panel>(editor, "Panel1", out var panelProperty);
            CanvasToolbar = ReflectionHelpers.GetPropertyValue<GHG.GH_DocumentEditor, ToolStrip>(editor, "CanvasToolbar", out _);
            var previewOffButton = ReflectionHelpers.GetPropertyValue<GHG.GH_DocumentEditor, ToolStripItem>(editor, "PreviewOffButton", out _);
            // New items go in just after the preview-off button; if IndexOf returned -1 for a
            // missing button, inserts would start at index 0.
            StartIndex = CanvasToolbar.Items.IndexOf(previewOffButton) + 1;
            var zoom = ReflectionHelpers.GetPropertyValue<GHG.GH_DocumentEditor, ToolStripComboBox>(Editor, "ZoomComboBox", out _);
            // The scaling factor is cast to int before multiplying, so a factor of 1.5 gives 57
            // pixels and 2.0 gives 114.
            zoom.Width = 57 * (int)RDS.DpiScaling;
            zoom.Invalidate();

            // The cast requires the canvas toolbar to use a professional renderer; its gradient
            // start colour gives the extra strip a matching background.
            var toolbarRenderer = (ToolStripProfessionalRenderer)CanvasToolbar.Renderer;

            // A second strip, created hidden; Remove and every redraw path touch it alongside the
            // canvas toolbar.
            RENDALORToolbar = new GHG.GH_Toolstrip()
            {
                Name = "RENDALOR Toolbar",
                ClickThrough = true,
                GripStyle = CanvasToolbar.GripStyle,
                ImageScalingSize = CanvasToolbar.ImageScalingSize,
                Padding = new Padding(0),
                Stretch = true,
                TabIndex = 13,
                BackColor = toolbarRenderer.ColorTable.MenuStripGradientBegin,
                Visible = false
            };
            CanvasPanel.Controls.Add(RENDALORToolbar);
            // Child index 1 puts the strip just behind the first child in the panel's z-order.
            CanvasPanel.Controls.SetChildIndex(RENDALORToolbar, 1);
            CanvasPanel.Invalidate();

            // Initial Enabled and Visible states reflect what the session holds now; with no
            // GrasshopperSession the solver controls are disabled and the execution controls
            // hidden until the swap and switch methods run.
            var session = RENDALOR.Runtime.Session.Current as GrasshopperSession;

            // Size copies the preview-off button so the solve button matches the native ones;
            // CheckOnClick lets Checked record whether solving is switched on.
            SolveButton = new ToolStripButton(
                "",
                ComponentIcons.Procedure_Solver,
                OnSolveButtonClicked)
            {
                Name = "RENDALORSolve",
                Alignment = ToolStripItemAlignment.Right,
                ToolTipText = "Enables or disables the RENDALOR simulation solver",
                Enabled = session?.Solver != null,
                AutoSize = false,
                Size = previewOffButton.Size,
                CheckOnClick = true,
            };
            // redraw is false for every insert in the constructor; the toolbars are invalidated
            // once at its end instead.
            Add(SolveButton, false);
            SolvingItems.Add(SolveButton);

            SolvingStatus = new ToolStripLabel("")
            {
                Name = "RENDALORSolvingStatus",
                Alignment = ToolStripItemAlignment.Right,
                Enabled = session?.Solver != null,
                Visible = false,
                Margin = new Padding(0, 0, 2, 0),
                ForeColor = System.Drawing.Color.Gray,
            };
            Add(SolvingStatus, false);
            SolvingItems.Add(SolvingStatus);

            // Width is scaled after multiplying, so 42 at a factor of 1.5 gives 63 pixels, and the
            // height follows the zoom box.
            CancelSolutionButton = new ToolStripButton(
                "cancel",
               null,
               OnCancelSolutionButtonClicked)
            {
                Name = "RENDALORCancelSolution",
                Alignment = ToolStripItemAlignment.Right,
                ToolTipText = "Cancels the RENDALOR simulation solving",
                Enabled = session?.Solver != null,
                Visible = false,
                AutoSize = false,
                Margin = new Padding(0, 0, 2, 0),
                Size = new System.Drawing.Size((int)(42 * RDS.DpiScaling), zoom.Height),
                Padding = new Padding(1, 0, 1, 0),
                ForeColor = DisplaySettings.Current.AccentColor,
            };
            Add(CancelSolutionButton, false);
            SolvingItems.Add(CancelSolutionButton);

            // The solving separator belongs to neither group list, so no later switch changes its
            // visibility.
            Add(new ToolStripSeparator()
            {
                Name = "RENDALORSolvingSeparator",
                Alignment = ToolStripItemAlignment.Right,
                Margin = new Padding(2, 0, 2, 0),
                Size = new System.Drawing.Size(5, 40)
            }, false);

            // One font and one margin instance are shared by the text-symbol execution buttons
            // below.
            var font = new System.Drawing.Font(StandardAdjusted.FontFamily, 10.0f);
            var defaultMargin = new Padding(0, 0, 2, 0);

            // Execution buttons show symbol strings from GHPA_ExecutionControl as text rather than
            // images, hence the font and centred alignment.
            ResetButton = new ToolStripButton(
                GHPA_ExecutionControl.ResetSymbol,
                null,
                OnResetButtonClicked)
            {
                Name = "RENDALORReset",
                Alignment = ToolStripItemAlignment.Right,
                ToolTipText = "Reset the RENDALOR simulation execution",
                Enabled = session?.ExecutionControl != null,
                Visible = session?.ExecutionControl != null,
                Font = font,
                AutoSize = false,
                Size = previewOffButton.Size,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Margin = defaultMargin
            };
            Add(ResetButton, false);
            ExecutionControlItems.Add(ResetButton);

            ExecuteToggleButton = new ToolStripButton(
                GHPA_ExecutionControl.ExecuteSymbol,
                null,
                OnPlayButtonClicked)
            {
                Name = "RENDALORExecute",
                Alignment = ToolStripItemAlignment.Right,
                ToolTipText = "Start or stop the RENDALOR simulation execution",
                CheckOnClick = true,
                Enabled = session?.ExecutionControl != null,
                Visible = session?.ExecutionControl != null,
                Font = font,
                AutoSize = false,
                Size = previewOffButton.Size,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Margin = defaultMargin
            };
            Add(ExecuteToggleButton, false);
            ExecutionControlItems.Add(ExecuteToggleButton);

            StepPreviousButton = new ToolStripButton(
               GHPA_ExecutionControl.PreviousSymbol,
               null,
               OnStepPreviousButtonClicked)
            {
                Name = "RENDALORStepPrevious",
                Alignment = ToolStripItemAlignment.Right,
                ToolTipText = "Step back in the RENDALOR simulation execution",
                Enabled = session?.ExecutionControl != null,
                Visible = session?.ExecutionControl != null,
                Font = font,
                AutoSize = false,
                Size = previewOffButton.Size,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Margin = defaultMargin
            };
            Add(StepPreviousButton, false);
            ExecutionControlItems.Add(StepPreviousButton);

            StepNextButton = new ToolStripButton(
                GHPA_ExecutionControl.NextSymbol,
                null,
                OnStepNextButtonClicked)
            {
                Name = "RENDALORStepNext",
                Alignment = ToolStripItemAlignment.Right,
                ToolTipText = "Step forward in the RENDALOR simulation execution",
                Enabled = session?.ExecutionControl != null,
                Visible = session?.ExecutionControl != null,
                Font = font,
                AutoSize = false,
                Size = previewOffButton.Size,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Margin = defaultMargin
            };
            Add(StepNextButton, false);
            ExecutionControlItems.Add(StepNextButton);

            LoopToggleButton = new ToolStripButton(
               GHPA_ExecutionControl.LoopSymbol,
               null,
               OnLoopButtonClicked)
            {
                Name = "RENDALORLoop",
                Alignment = ToolStripItemAlignment.Right,
                ToolTipText = "Loops the RENDALOR simulation execution",
                CheckOnClick = true,
                Enabled = session?.ExecutionControl != null,
                Visible = session?.ExecutionControl != null,
                Font = font,
                AutoSize = false,
                Size = previewOffButton.Size,
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Margin = defaultMargin
            };
            Add(LoopToggleButton, false);
            ExecutionControlItems.Add(LoopToggleButton);

            // Enabled depends on session.Executor while Visible depends on
            // session.ExecutionControl; the label is also kept out of ExecutionControlItems.
            ExecutionStatus = new ToolStripLabel("00:00:00.000")
            {
                Name = "RENDALORExecutionStatus",
                Alignment = ToolStripItemAlignment.Right,
                Enabled = session?.Executor != null,
                Visible = session?.ExecutionControl != null,
                Margin = defaultMargin
            };
            Add(ExecutionStatus, false);

            // Unlike its neighbours this button keeps automatic sizing from its image.
            ShowSimulationDashboardButton = new ToolStripButton(
               null,
               ComponentIcons.Execute,
               OnShowSimulationDashboardButtonClicked)
            {
                Name = "RENDALORShowSimulationDashboard",
                Alignment = ToolStripItemAlignment.Right,
                ToolTipText = "Open the simulation dashboard",
                Enabled = session?.ExecutionControl != null,
                Visible = session?.ExecutionControl != null,
            };
            Add(ShowSimulationDashboardButton, false);
            ExecutionControlItems.Add(ShowSimulationDashboardButton);

            var monitoringSeparator = new ToolStripSeparator()
            {
                Name = "RENDALORMonitoringSeparator",
                Visible = session?.ExecutionControl != null,
                Alignment = ToolStripItemAlignment.Right,
                Margin = new Padding(2, 0, 2, 0),
                Size = new System.Drawing.Size(5, 40)
            };
            Add(monitoringSeparator, false);
            ExecutionControlItems.Add(monitoringSeparator);

            MonitorToggleButton = new ToolStripButton(
                null,
                ComponentIcons.Monitor,
                OnMonitorButtonClicked)
            {
                Name = "RENDALORMonitor",
                Alignment = ToolStripItemAlignment.Right,
                ToolTipText = "Monitors the RENDALOR simulation execution",
                CheckOnClick = true,
                AutoSize = false,
                Size = previewOffButton.Size,
                Enabled = session?.ExecutionControl != null,
                Visible = session?.ExecutionControl != null,
                Margin = defaultMargin
            };
            Add(MonitorToggleButton, false);
            ExecutionControlItems.Add(MonitorToggleButton);

            var rightSeparator = new ToolStripSeparator()
            {
                Name = "RENDALORRightSeparator",
                Alignment = ToolStripItemAlignment.Right,
                Enabled = session?.ExecutionControl != null,
                Visible = session?.ExecutionControl != null,
                Margin = new Padding(2, 0, 2, 0),
                Size = new System.Drawing.Size(5, 40)
            };
            Add(rightSeparator, false);
            ExecutionControlItems.Add(rightSeparator);

            CanvasToolbar.Invalidate();
            RENDALORToolbar.Invalidate();
        }

        private GHG.GH_DocumentEditor Editor => Grasshopper.Instances.DocumentEditor;
        private Panel CanvasPanel { get; }
        private ToolStrip CanvasToolbar { get; }
        private ToolStrip RENDALORToolbar { get; }
        private int StartIndex { get; }

        /// <summary>
        /// Every item is inserted at the same StartIndex, so each new one lands ahead of those
        /// added before it in collection order; pass redraw false when adding several and
        /// invalidate once afterwards.
        /// </summary>
        internal void Add(ToolStripItem item, bool redraw)
        {
            CanvasToolbar.Items.Insert(StartIndex, item);
            if (redraw)
            {
                CanvasToolbar.Invalidate();
                RENDALORToolbar.Invalidate();
            }

            Items.Add(item);
        }

        /// <summary>
        /// Takes the item out of both strips as well as Items, so it works whichever strip
        /// currently holds it.
        /// </summary>
        internal void Remove(ToolStripItem item, bool redraw)
        {
            CanvasToolbar.Items.Remove(item);
            RENDALORToolbar.Items.Remove(item);

            if (redraw)
            {
                CanvasToolbar.Invalidate();
                RENDALORToolbar.Invalidate();
            }

            Items.Remove(item);
        }

        internal void Clear(bool redraw)
        {
            // Iterates over a copy because Remove deletes from Items, and changing a List inside
            // its own foreach would throw.
            foreach (var item in Items.ToList())
            {
                Remove(item, false);
            }

            if (redraw)
            {
                CanvasToolbar.Invalidate();
                RENDALORToolbar.Invalidate();
            }
        }

        #region solver

        /// <summary>
        /// The solver manager whose events are currently subscribed; null when none is attached.
        /// </summary>
        private ProcedureSolutionManager Solver { get; set; }

        internal ToolStripButton SolveButton { get; }
        internal ToolStripItem SolvingStatus { get; }
        internal ToolStripButton CancelSolutionButton { get; }

        /// <summary>
        /// The solver argument only decides whether the solving controls are enabled; the manager
        /// that gets subscribed is read from session.ControlGroup, not from this argument.
        /// </summary>
        internal void SwapSolverInstance(GHC_Solver solver)
        {
            var session = RENDALOR.Runtime.Session.Current as GrasshopperSession;
            var solverAttached = solver != null;

            // The status label and cancel button stay hidden until the next SolvingStarted event,
            // and buttons are unchecked so the solve button starts in the off state.
            SolvingStatus.Text = string.Empty;
            SolvingStatus.Visible = false;
            CancelSolutionButton.Visible = false;

            foreach (var item in SolvingItems)
            {
                if (item is ToolStripButton button)
                    button.Checked = false;

                item.Enabled = solverAttached;
                item.Invalidate();
            }

            // Unsubscribing before replacing the reference stops a previous manager from still
            // calling these handlers and prevents a double subscription when the same manager is
            // attached again.
            if (Solver != null)
            {
                Solver.SolvingStarted -= OnSolvingStarted;
                Solver.SolvingProgressed -= OnSolvingProgressed;
                Solver.SolvingStopped -= OnSolvingStopped;
                Solver = null;
            }

            if (session?.ControlGroup?.Solver != null)
            {
                Solver = session.ControlGroup.Solver;
                Solver.SolvingStarted += OnSolvingStarted;
                Solver.SolvingProgressed += OnSolvingProgressed;
                Solver.SolvingStopped += OnSolvingStopped;
            }
        }

        /// <summary>
        /// While solving, the execution controls are hidden through
        /// SwitchExecutionControlToolbar(false), which also rebinds executor events.
        /// </summary>
        private void OnSolvingStarted(object sender, EventArgs e)
        {
            UIClient.RunOnMainThread(() =>
            {
                SwitchExecutionControlToolbar(false);
                SolvingStatus.Visible = true;
                SolvingStatus.Invalidate();
                CancelSolutionButton.Visible = true;
                CancelSolutionButton.Invalidate();
            });
        }

        private void OnSolvingProgressed(object sender, EventArgs e)
        {
            UIClient.RunOnMainThread(() =>
            {
                // Missing progress becomes NaN; NaN fails the < 1 test, as does a finished value
                // of 1 or more, so in both cases the label keeps its last text. Under #00.## a
                // value of 0.1234 shows 12.34% and 0.05 shows 05%.
                var progress = Solver.SolvingProgress?.Progress ?? double.NaN;
                if (progress < 1)
                {
                    var text = double.IsNaN(progress)
                        ? ""
                        : $"{progress * 100:#00.##}%";

                    SolvingStatus.Text = text;
                    SolvingStatus.Invalidate();
                }
            });
        }

        private void OnSolvingStopped(object sender, EventArgs e)
        {
            UIClient.RunOnMainThread(() =>
            {
                var session = GrasshopperSession.Current;
                SolvingStatus.Visible = false;
                SolvingStatus.Invalidate();
                CancelSolutionButton.Visible = false;
                CancelSolutionButton.Invalidate();

                // Execution controls come back only when the session has an unlocked executor and
                // an execution control reporting CanExecute; otherwise they stay hidden.
                SwitchExecutionControlToolbar(session?.Executor != null && !session.Executor.Locked && session.ExecutionControl != null && session.ExecutionControl.CanExecute);
            });
        }

        /// <summary>
        /// CheckOnClick flips Checked before Click fires, so SolveButton.Checked is already the new
        /// state; if GetWorkToggle yields no GH_BooleanToggle the click changes only the button.
        /// </summary>
        private void OnSolveButtonClicked(object sender, EventArgs e)
        {
            var session = RENDALOR.Runtime.Session.Current as GrasshopperSession;

            if (!(session?.Solver?.GetWorkToggle() is GHKS.GH_BooleanToggle toggle))
                return;

            var check = SolveButton.Checked;
            // Switching solving on first reinitializes the solver's jobs with both flags set.
            if (check)
                session.Solver.ReinitializeJobs(true, true);

            // Clearing the toggle's data and expiring it with recompute true makes Grasshopper
            // solve again with the new value.
            toggle.ClearData();
            toggle.Value = check;
            toggle.ExpireSolution(true);
        }

        private void OnCancelSolutionButtonClicked(object sender, EventArgs e)
        {
            var session = RENDALOR.Runtime.Session.Current as GrasshopperSession;
            if (!(session?.Solver?.GetWorkToggle() is GHKS.GH_BooleanToggle toggle))
                return;

            // Acts only while the toggle is on, so clicking cancel after solving is already off
            // triggers no extra solution.
            if (toggle.Value is true)
            {
                toggle.Value = false;
                toggle.ClearData();
                toggle.ExpireSolution(true);
            }
        }

        #endregion

        #region execution

        /// <summary>
        /// The executor whose events are currently subscribed; the click handlers call into it, and
        /// while it is null most of them do nothing.
        /// </summary>
        private ControlGroupExecutor Executor { get; set; }

        internal ToolStripButton ResetButton { get; }
        internal ToolStripButton ExecuteToggleButton { get; }

        internal ToolStripButton StepPreviousButton { get; }
        internal ToolStripButton StepNextButton { get; }

        internal ToolStripButton LoopToggleButton { get; }
        internal ToolStripItem ExecutionStatus { get; }

        internal ToolStripButton MonitorToggleButton { get; }
        internal ToolStripButton ShowSimulationDashboardButton { get; }

        /// <summary>
        /// Every button except the monitor button is unchecked, so monitoring keeps its state
        /// across switches; enable drives both Enabled and Visible, so the group is hidden rather
        /// than greyed out.
        /// </summary>
        public void UpdateExecutionControlToolbar(bool enable)
        {
            foreach (var item in ExecutionControlItems)
            {
                if (item is ToolStripButton button && button != MonitorToggleButton)
                    button.Checked = false;

                item.Enabled = enable;
                item.Visible = enable;
                item.Invalidate();
            }
        }

        /// <summary>
        /// Executor events are rebound on every call, even when enable is false, so handlers stay
        /// attached to the session's current executor while the controls are hidden.
        /// </summary>
        internal void SwitchExecutionControlToolbar(bool enable)
        {
            UpdateExecutionControlToolbar(enable);

            var session = RENDALOR.Runtime.Session.Current as GrasshopperSession;
            if (Executor != null)
            {
                Executor.ExecutionStarted -= OnExecutionStarted;
                Executor.ExecutionProgressed -= OnExecutionProgressed;
                Executor.ExecutionStopped -= OnExecutionStopped;
                Executor.LoopModeChanged -= OnLoopModeChanged;
                Executor = null;
            }

            if (session?.ControlGroup?.Executor != null)
            {
                Executor = session.ControlGroup.Executor;
                Executor.ExecutionStarted += OnExecutionStarted;
                Executor.ExecutionProgressed += OnExecutionProgressed;
                Executor.ExecutionStopped += OnExecutionStopped;
                Executor.LoopModeChanged += OnLoopModeChanged;
            }
        }

        /// <summary>
        /// The click handlers start executor calls with Task.Run, so these events may arrive off
        /// the UI thread; Checked mirrors IsExecuting rather than the last click, so starts and
        /// stops from elsewhere are reflected too.
        /// </summary>
        private void OnExecutionStarted(object sender, EventArgs e)
        {
            UIClient.RunOnMainThread(() =>
            {
                ExecuteToggleButton.Checked = Executor.IsExecuting;
                ExecuteToggleButton.Invalidate();
            });
        }

        private void OnExecutionProgressed(object sender, EventArgs e)
        {
            UIClient.RunOnMainThread(() =>
            {
                // ExecutionTime is read as seconds: 75.5 becomes a TimeSpan of 1 minute 15.5
                // seconds before formatting with PlotHelpers.TimeSpanFormat.
                ExecutionStatus.Text = TimeSpan.FromSeconds(Executor.ExecutionTime.Value).ToString(PlotHelpers.TimeSpanFormat) ?? "";
                ExecutionStatus.Invalidate();

                ExecuteToggleButton.Checked = Executor.IsExecuting;
                ExecuteToggleButton.Invalidate();
            });
        }

        private void OnExecutionStopped(object sender, EventArgs e)
        {
            UIClient.RunOnMainThread(() =>
            {
                ExecuteToggleButton.Checked = Executor.IsExecuting;
                ExecuteToggleButton.Invalidate();
            });
        }

        /// <summary>
        /// Keeps the loop button in step with Executor.Loop, including changes made through
        /// OnLoopButtonClicked.
        /// </summary>
        private void OnLoopModeChanged(object sender, EventArgs e)
        {
            UIClient.RunOnMainThread(() =>
            {
                LoopToggleButton.Checked = Executor.Loop;
                LoopToggleButton.Invalidate();
            });
        }

        /// <summary>
        /// Executor calls run on the thread pool so the click handler returns without waiting for
        /// them.
        /// </summary>
        private void OnResetButtonClicked(object sender, EventArgs e)
        {
            STA.Task.Run(() => Executor?.ResetExecution());
        }

        /// <summary>
        /// Checked has already flipped: checked means start and unchecked means stop. A run that
        /// reports IsExecutionComplete is reset before StartExecution is called.
        /// </summary>
        private void OnPlayButtonClicked(object sender, EventArgs e)
        {
            if (ExecuteToggleButton.Checked)
            {
                STA.Task.Run(() =>
                {
                    if (Executor.IsExecutionComplete)
                    {
                        Executor.ResetExecution();
                    }

                    Executor?.StartExecution();
                });

                return;
            }

            STA.Task.Run(() => Executor?.StopExecution());
        }

        private void OnStepPreviousButtonClicked(object sender, EventArgs e)
        {
            STA.Task.Run(() => Executor?.StepPrevious());
        }

        private void OnStepNextButtonClicked(object sender, EventArgs e)
        {
            STA.Task.Run(() => Executor?.StepNext());
        }

        /// <summary>
        /// Writes the button state into Executor.Loop; with no executor only the button's own check
        /// changes.
        /// </summary>
        private void OnLoopButtonClicked(object sender, EventArgs e)
        {
            if (Executor is null) return;
            Executor.Loop = LoopToggleButton.Checked;
        }

        private void OnMonitorButtonClicked(object sender, EventArgs e)
        {
            var session = RENDALOR.Runtime.Session.Current as GrasshopperSession;
            // Uses the fourth input of the session's executor component and proceeds only when it
            // has exactly one source and that source is a GH_BooleanToggle.
            var collectMonitoringData = session?.Executor != null && session.Executor.Params.Input[3] is var param && param.SourceCount == 1 && param.Sources[0] is GHKS.GH_BooleanToggle toggle ? toggle : null;
            if (collectMonitoringData != null)
            {
                // The toggle takes the button's checked state and is expired with recompute so the
                // new value is solved.
                collectMonitoringData.Value = MonitorToggleButton.Checked;
                collectMonitoringData.ClearData();
                collectMonitoringData.ExpireSolution(true);
            }
        }

        private void OnShowSimulationDashboardButtonClicked(object sender, EventArgs e)
        {
            var session = RENDALOR.Runtime.Session.Current as GrasshopperSession;
            // The execution control's attributes are cast to IGHA_ChildWindow to open its window.
            if (session?.ExecutionControl != null)
            {
                ((IGHA_ChildWindow)session.ExecutionControl.Attributes).ShowWindow();
            }
        }

        #endregion

        #region IDispose

        /// <summary>
        /// Detaches from the current solver and executor so they stop calling into this object; the
        /// toolbar items stay in place and can be taken out with Clear.
        /// </summary>
        public void Dispose()
        {
            if (Solver != null)
            {
                Solver.SolvingStarted -= OnSolvingStarted;
                Solver.SolvingProgressed -= OnSolvingProgressed;
                Solver.SolvingStopped -= OnSolvingStopped;
            }

            if (Executor != null)
            {
                Executor.ExecutionStarted -= OnExecutionStarted;
                Executor.ExecutionProgressed -= OnExecutionProgressed;
                Executor.ExecutionStopped -= OnExecutionStopped;
                Executor.LoopModeChanged -= OnLoopModeChanged;
            }
        }

        #endregion
    }
}
