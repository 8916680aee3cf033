/*
 * Draws the overview plot, where each procedure of a timeline gets one row on a shared vertical
 * axis, along with alert markers and a double-click that executes at a time. AddProcedure and
 * RemoveProcedure attach or detach a procedure's legend and overview series. They then rescale the
 * procedure axis and, on the dashboard's UI context, number the rows from the dashboard's
 * procedures view. Row i sits at Y = -i, and alert placement and alert selection both depend on
 * that mapping. Each click disables the execution cursor's selection and turns it back on after 20
 * ms on a background task.
 */
using RENDALOR.UI.WPF.ViewModels.Simulation;
using RENDALOR.Procedures;
using RENDALOR.Units.Time;
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations;
using RENDALOR.UI.ViewModels;
using System.Windows.Data;
using RENDALOR.Helpers;
using RENDALOR.Alerts;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting {
    public sealed class VM_OverviewPlot : VM_PlotBase, IDisposable {
        /// <summary>
        /// Row height in plot units, used by TotalHeight.
        /// </summary>
        private double _procedureHeight = 24.0;
        public VM_OverviewPlot(VM_Timeline timeline) : base(timeline) {
            PlotHelpers.ApplyOverviewStyle(PlotModel);
            var timeAxisTitle = new TimeAxisTitle(TimeAxis);
            PlotHelpers.ApplyAxisTitleStyle(timeAxisTitle);
            AddAnnotation(timeAxisTitle);

            // The procedure axis shares the time axis and sits on the left, keyed by the procedure
            // type's name.
            ProcedureAxis = new VerticalAxis(typeof(Procedure).Name,
                                             TimeAxis,
                                             height: 75,
                                             position: AxisPosition.Left);
            PlotHelpers.ApplyProcedureOverviewAxisStyle(ProcedureAxis);
            AddAxis(ProcedureAxis, true);
            // The execution cursor is drawn against the procedure axis, so it spans all rows.
            ExecutionCursor.YAxisKey = ProcedureAxis.Key;
        }
        internal VerticalAxis ProcedureAxis { get; }
        /// <summary>
        /// The setter also raises TotalHeight because that value depends on this height.
        /// </summary>
        private double ProcedureHeight {
            get => _procedureHeight; set {
                if(_procedureHeight != value) {
                    _procedureHeight = value;
                    OnPropertyChanged(nameof(ProcedureHeight));
                    OnPropertyChanged(nameof(TotalHeight));
                }
            }
        }
        /// <summary>
        /// For example, a top margin of 20 with 3 procedures at 24 gives 20 + 72 = 92.
        /// </summary>
        public double TotalHeight => PlotModel.PlotMargins.Top + Timeline.ProcedureCount * (ProcedureHeight);
        /// <summary>
        /// This is true only when every procedure plot is cached, and it is also true when there
        /// are no procedure plots.
        /// </summary>
        public override bool IsCached =>
            Timeline.ProcedurePlots.All(p => p.IsCached);
        public override void Refresh(bool rebuildDataCache = true, bool redistributeVerticalAxes = false) {
            // While the timeline is constructing or initializing, nothing is redrawn and
            // TotalHeight is not raised.
            if(Timeline._isConstructing || Timeline._isInitializing)
                return;
            base.Refresh(rebuildDataCache, redistributeVerticalAxes);
            OnPropertyChanged(nameof(TotalHeight));
        }
        /// <summary>
        /// The axis is rescaled only after the new series exists, and the plot is refreshed last so
        /// the redraw sees both.
        /// </summary>
        internal void AddProcedure(VM_ProcedurePlot procedure) {
            AddAnnotation(procedure.Legend);
            procedure.CreateOverviewPlotSeries();
            UpdateVerticalAxis();
            Refresh();
        }
        internal void RemoveProcedure(VM_ProcedurePlot procedure) {
            RemoveAnnotation(procedure.Legend, true);
            procedure.RemoveOverviewPlotSeries();
            UpdateVerticalAxis();
            Refresh();
        }

        private void UpdateVerticalAxis() {
            // With no procedures, the axis spans -0.5 to 0.5, which is one empty row.
            if(Timeline.ProcedureCount < 1) {
                ProcedureAxis.AbsoluteMaximum = 0.5;
                ProcedureAxis.AbsoluteMinimum = -0.5;
            } else {
                // For example, 3 procedures give a minimum of -2.5 and a maximum of 0.5, so the
                // rows at 0, -1 and -2 each get half a unit of padding.
                ProcedureAxis.AbsoluteMinimum = -(Timeline.ProcedureCount - 1) - 0.5;
                ProcedureAxis.AbsoluteMaximum = 0.5;
            }
            // The visible range is pinned to the absolute range, and Reset drops any zoom or pan.
            ProcedureAxis.Minimum = ProcedureAxis.AbsoluteMinimum;
            ProcedureAxis.Maximum = ProcedureAxis.AbsoluteMaximum;

            ProcedureAxis.Reset();
            UpdateProcedureHeights();
        }
        /// <summary>
        /// This is posted to the dashboard's UI context because it reads the dashboard's
        /// CollectionView.
        /// </summary>
        private void UpdateProcedureHeights() => AsyncHelpers.BeginInvoke(Timeline.SimulationDashboard.UISyncContext,
                                                                          () => {
            var view = (CollectionView)Timeline.SimulationDashboard.ProceduresView;
            // sort the indices of all procedures first
            var indices = new SortedDictionary<int, VM_ProcedurePlot>();
            foreach(var procedure in Timeline.ProcedurePlots) {
                // Plots are matched to dashboard entries by Procedure equality, and plots with no
                // matching entry get no new index.
                var index = Timeline.SimulationDashboard.Procedures.FirstOrDefault(p => Equals(p.Procedure, procedure.Procedure));
                if(index != null) {
                    var i = view.IndexOf(index);
                    // SortedDictionary.Add throws on a repeated key, so each plot must resolve to
                    // a distinct view position.
                    indices.Add(i, procedure);
                }
            }
            // store each position as the procedure's index
            foreach(var pair in indices)
                pair.Value.Index = (byte)System.Math.Abs(pair.Key);
            // then refresh the sorted view
            AsyncHelpers.BeginInvoke(Timeline.UISyncContext, () => Timeline.ProcedurePlotsView.Refresh());
        });
        /// <summary>
        /// This override is empty, so the base class removes no axes from this plot.
        /// </summary>
        protected override void RemoveEmptyAxes() {
        }

        /// <summary>
        /// The single procedure axis fills the whole plot height.
        /// </summary>
        protected override void DistributeVerticalAxesHeight() {
            ProcedureAxis.StartPosition = 0;
            ProcedureAxis.EndPosition = 1;
        }
        /// <summary>
        /// Places one marker at the given time on row Y = -procedureIdex, styled after the most
        /// severe alert.
        /// </summary>
        internal Annotation PlotNotifications(int procedureIdex, List<Alert> alerts, double time) {
            #region plot time annotation
            var annotation = new AlertAnnotation(HighestSeverity(alerts), (s)time) {
                YAxisKey = ProcedureAxis.Key,
            };
            annotation.Y = -procedureIdex;
            // Unsubscribing first keeps SelectAnnotation attached only once per annotation.
            annotation.MouseDown -= SelectAnnotation;
            annotation.MouseDown += SelectAnnotation;
            AddAnnotation(annotation);
            return annotation;
            #endregion
            // Picks the first Error, then the first Warning, then the first Info, and otherwise
            // the first alert, so the list must not be empty.
            static Alert HighestSeverity(List<Alert> alerts) {
                return alerts.FirstOrDefault(a => a.Severity == AlertLevel.Error)
                       ?? alerts.FirstOrDefault(a => a.Severity == AlertLevel.Warning)
                       ?? alerts.FirstOrDefault(a => a.Severity == AlertLevel.Info)
                       ?? alerts[0];
            }
        }
        /// <summary>
        /// This override is empty, so the fixed range set in UpdateVerticalAxis is kept.
        /// </summary>
        protected internal override void ScaleVerticalAxesToFitSeries() {
        }
        /// <summary>
        /// Detaches SelectAnnotation from every annotation currently in the model.
        /// </summary>
        public void Dispose() {
            foreach(var annotation in PlotModel.Annotations) {
                annotation.MouseDown -= SelectAnnotation;
            }
        }

        public ICommand ToggleOverviewLegendVisibilityCommand { get; }
        /// <summary>
        /// A null hint flips each legend on its own, while a value sets all legends alike;
        /// Refresh(false) redraws without rebuilding the data cache.
        /// </summary>
        protected internal override void ToggleLegendVisiblity(bool? hint = null) {
            foreach(var procedurePlot in Timeline.ProcedurePlots) {
                procedurePlot.Legend.IsVisible = hint ?? !procedurePlot.Legend.IsVisible;
            }
            Refresh(false);
        }
        protected override PlotController InitializePlotController() {
            var controller = base.InitializePlotController();
            // Fires on a left double-click with no modifier keys.
            controller.BindMouseDown(OxyMouseButton.Left, modifiers: OxyModifierKeys.None, clickCount: 2,
                                     command: new DelegatePlotCommand<OxyMouseDownEventArgs>(
                                     (view, _, args) => {
                                         #region Handle Selection
                                         AsyncHelpers.BeginInvoke(Timeline.SimulationDashboard.UISyncContext,
                                                                       () => {
                                                                           try {
                                                                               Timeline.ExecutionCursor.IsSelectable = false;

                                                                               // Converts the click's screen X position into a time
                                                                               // on the time axis.
                                                                               Timeline.ExecuteAt((s)TimeAxis.InverseTransform(args.Position.X));
                                                                           } finally {
                                                                               // This runs in a finally block, so selection comes
                                                                               // back even if ExecuteAt throws, and the 20 ms wait
                                                                               // runs off the UI thread.
                                                                               Task.Run(async () => {
                                                                                   await Task.Delay(20);
                                                                                   Timeline.ExecutionCursor.IsSelectable = true;
                                                                               });
                                                                           }
                                                                       });
                                         #endregion
                                     }));
            return controller;
        }
        #region event handlers
        internal async void SelectAnnotation(object s, OxyMouseDownEventArgs e) {
            // Selection is turned off before the work is posted, so the cursor is already
            // unselectable while that work is pending.
            Timeline.ExecutionCursor.IsSelectable = false;
            AsyncHelpers.BeginInvoke(Timeline.SimulationDashboard.UISyncContext,
                                           () => {
                                               try {
                                                   var ann = (AlertAnnotation)s;
                                                   var time = ann.Time.Value;
                                                   // Y is the negated row, so Abs recovers the row
                                                   // number, which then indexes the dashboard's
                                                   // Procedures.
                                                   var proc = Timeline.SimulationDashboard.Procedures[System.Math.Abs((int)ann.Y)];
                                                   // Steps the dashboard to the alert's time for that
                                                   // procedure, then selects the procedure's current
                                                   // action in its alert manager.
                                                   Timeline.SimulationDashboard.StepTo((s)time, null, proc?.Procedure, true);
                                                   if(proc != null)
                                                       proc.AlertManager.SelectedAction = proc.CurrentAction;
                                               } finally {
                                                   // This runs in a finally block, so selection comes
                                                   // back after 20 ms even if the step throws.
                                                   _ = Task.Run(async () => {
                                                       await Task.Delay(20);
                                                       Timeline.ExecutionCursor.IsSelectable = true;
                                                   });
                                               }
                                           });
        }
        #endregion
    }
}
