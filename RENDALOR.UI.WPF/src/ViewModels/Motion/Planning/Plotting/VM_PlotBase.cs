/*
 * Abstract base view model that owns an OxyPlot PlotModel, one shared horizontal time axis, an
 * execution cursor annotation and a custom PlotController, while derived classes supply the
 * vertical axis layout and legend handling. Annotations are kept in layered order by five
 * insertion counters. AddAnnotation advances these counters as it inserts, and any removal
 * rebuilds them by scanning the list. Adding, removing or hiding a vertical axis also adds or
 * removes that axis's annotations. Mouse wheel input zooms time through the Timeline, or zooms one
 * vertical axis with Shift, and mouse presses hand off to manipulators that are created on first
 * use.
 */
using RENDALOR;
using RENDALOR.UI.Attributes;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Annotations;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions.Manipulators;
using RENDALOR.Units.Time;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting {
    /// <summary>
    /// A view model tailored towards plotting data that is distributed across multiple <see cref="XYAxisSeries"/> instances and <see cref="Axis"/>.
    /// </summary>
    public abstract class VM_PlotBase : VM_Base {

        #region Constructors

        /// <summary>
        /// The order matters here. Timeline is set first because CreateTimeAxis reads
        /// Timeline.Duration, and PlotModel must exist before AddAxis or AddAnnotation use it. The
        /// hit tolerance passed to the cursor is the field's initial value of 6, because field
        /// initializers run before this body.
        /// </summary>
        protected VM_PlotBase(VM_Timeline timeline) {
            Timeline = timeline;
            PlotModel = new PlotModel();
            TimeAxis = CreateTimeAxis();
            AddAxis(axis: TimeAxis, redistributeVerticalAxes: false);
            ExecutionCursor = new ExecutionCursorSegment(plot: this) { HitTolerance = ExecutionCursorHitTolerance };
            PlotHelpers.ApplyExecutionCursorStyle(annotation: ExecutionCursor);
            AddAnnotation(ExecutionCursor);
            PlotController = InitializePlotController();
        }

        #endregion

        #region Instance Properties

        public abstract bool IsCached { get; }

        protected internal VM_Timeline Timeline { get; }

        public PlotModel PlotModel { get; }

        /// <summary>
        /// Gives the <see cref="PlotModel"/> a custom controller with panning and zooming based on the layout of the plots in this viewmodels.
        /// </summary>
        public PlotController PlotController { get; }

        /// <summary>
        /// Gets the shared horizontal time axis.
        /// </summary>
        protected internal LinearAxis TimeAxis { get; }

        /// <summary>
        /// Gets a vertical line that represents the execution cursor over the x-axis.
        /// </summary>
        public ExecutionCursorSegment ExecutionCursor { get; }

        private object? toolTip;
        public object? ToolTip {
            get => toolTip;
            set {
                // HasToolTip is derived from ToolTip, so both change notifications are raised
                // together. Equals lets an equal replacement object skip the notifications.
                if (!Equals(toolTip, value)) {
                    toolTip = value;
                    OnPropertyChanged(propertyName: nameof(HasToolTip));
                    OnPropertyChanged(propertyName: nameof(ToolTip));
                }
            }
        }

        public bool HasToolTip => ToolTip is not null;

        private bool isMouseDown;
        public bool IsMouseDown {
            get => isMouseDown;
            set {
                if (isMouseDown != value) {
                    isMouseDown = value;
                    OnPropertyChanged(nameof(IsMouseDown));
                }
            }
        }

        #endregion

        #region Instance Events

        /// <summary>
        /// While the timeline is still constructing or initializing, the whole call does nothing:
        /// no redistribution and no redraw. A true rebuildDataCache makes OxyPlot re-read the
        /// series data, while false only redraws.
        /// </summary>
        public virtual void Refresh(bool rebuildDataCache = true, bool redistributeVerticalAxes = false) {
            if (!Timeline._isConstructing && !Timeline._isInitializing) {
                if (redistributeVerticalAxes)
                    DistributeVerticalAxesHeight();
                PlotModel.InvalidatePlot(rebuildDataCache);
            }
        }

        #endregion

        #region Instance Methods

        protected internal abstract void ToggleLegendVisiblity(bool? hint = null);

        protected abstract void DistributeVerticalAxesHeight();

        /// <summary>
        /// Called from the constructor, so an override runs before any derived constructor body and
        /// should rely only on Timeline.
        /// </summary>
        protected virtual LinearAxis CreateTimeAxis() {
            LinearAxis linearAxis = new LinearAxis { Title = "Time", Unit = "hh:mm:ss" };
            PlotHelpers.ApplyTimeAxisStyle(axis: linearAxis, endTime: Timeline.Duration);
            return linearAxis;
        }

        protected internal abstract void ScaleVerticalAxesToFitSeries();

        /// <summary>
        /// Setting the absolute bounds and the visible range to the same span, from 0 to the
        /// adjusted timeline duration, resets the view to the full span and stops panning or
        /// zooming past either end.
        /// </summary>
        public virtual void ResizeTimeAxis(bool scaleToFit) {
            TimeAxis.AbsoluteMinimum = 0d;
            TimeAxis.Minimum = 0d;
            TimeAxis.AbsoluteMaximum = PlotHelpers.GetSafeMinimumDuration(duration: Timeline.Duration);
            TimeAxis.Maximum = TimeAxis.AbsoluteMaximum;
        }

        /// <summary>
        /// A null axis or one already in the model is ignored. Only a vertical axis can trigger
        /// redistribution and bring its annotations into the layered list. It is added first, so
        /// DistributeVerticalAxesHeight counts it.
        /// </summary>
        protected virtual void AddAxis(Axis axis, bool redistributeVerticalAxes) {
            if (axis != null && !PlotModel.Axes.Contains(axis)) {
                PlotModel.Axes.Add(axis);
                if (axis is VerticalAxis verticalAxis) {
                    if (redistributeVerticalAxes) {
                        DistributeVerticalAxesHeight();
                    }
                    AddAnnotations(verticalAxis.Annotations);
                }
            }
        }

        /// <summary>
        /// When redistributing, the axis is removed before DistributeVerticalAxesHeight so that the
        /// layout excludes it. The final Remove is then a no-op that returns false. Annotations are
        /// removed first in every vertical case.
        /// </summary>
        protected virtual void RemoveAxis(Axis? axis, bool redistributeVerticalAxes) {
            if (axis is null) {
                return;
            }
            if (axis is VerticalAxis verticalAxis) {
                RemoveAnnotations(verticalAxis.Annotations);
                if (redistributeVerticalAxes) {
                    PlotModel.Axes.Remove(axis);
                    DistributeVerticalAxesHeight();
                }
            }
            PlotModel.Axes.Remove(axis);
        }

        /// <summary>
        /// A vertical axis counts as empty when no DataPointSeries has a YAxisKey equal to the axis
        /// Key. The horizontal time axis is never selected. The list is materialized because
        /// RemoveAxis changes PlotModel.Axes, and no redistribution happens here.
        /// </summary>
        protected virtual void RemoveEmptyAxes() {
            List<Axis> emptyAxes = PlotModel.Axes
                .Where(a => a.IsVertical() && !PlotModel.Series.OfType<DataPointSeries>().Any(s => Equals(a.Key, s.YAxisKey)))
            .ToList();
            foreach (Axis emptyAxis in emptyAxes) {
                RemoveAxis(emptyAxis, redistributeVerticalAxes: false);
            }
        }

        /// <summary>
        /// Returns a snapshot, so callers can change axes while they iterate over the result.
        /// </summary>
        protected internal IEnumerable<VerticalAxis> GetVisibleVerticalAxes() => PlotModel
            .Axes
            .OfType<VerticalAxis>()
            .Where(a => a.IsAxisVisible)
            .ToList();

        /// <summary>
        /// An axis is shown exactly when at least one visible XYAxisSeries targets its key. The
        /// series query is lazy, so it is evaluated again for each axis.
        /// </summary>
        public void UpdateVerticalAxesVisibility() {
            IEnumerable<XYAxisSeries> visibleSeries = PlotModel
                .Series
                .OfType<XYAxisSeries>()
                .Where(s => s.IsVisible);
            foreach (VerticalAxis axis in PlotModel.Axes.OfType<VerticalAxis>()) {
                bool wasVisible = axis.IsAxisVisible;
                bool isVisible = axis.IsAxisVisible = visibleSeries.Any(s => s.YAxisKey == axis.Key);
                // On any change the annotations are removed first and then re-added only if the
                // axis became visible. This keeps a hidden axis from leaving annotations behind
                // and a shown axis from adding them twice.
                if (isVisible != wasVisible) {
                    RemoveAnnotations(annotations: axis.Annotations);
                    if (isVisible) {
                        AddAnnotations(annotations: axis.Annotations);
                    }
                }
            }
            // Rescaling runs before redistribution, after every axis has its final visibility.
            ScaleVerticalAxesToFitSeries();
            DistributeVerticalAxesHeight();
        }

        /// <summary>
        /// Adding a series creates no axis. A series whose YAxisKey matches no axis has to have
        /// that axis added separately.
        /// </summary>
        public virtual void AddSeries(XYAxisSeries series) {
            if (series is not null && !PlotModel.Series.Contains(series)) {
                PlotModel.Series.Add(series);
            }
        }

        /// <summary>
        /// Any Series type is accepted. With removeEmptyAxes, vertical axes left without a
        /// DataPointSeries are dropped, but the remaining heights are not redistributed.
        /// </summary>
        public virtual void RemoveSeries(Series series, bool removeEmptyAxes = true) {
            if (series is null) {
                return;
            }
            PlotModel.Series.Remove(series);
            if (removeEmptyAxes) {
                RemoveEmptyAxes();
            }
        }

        public void AddAnnotations(IEnumerable<Annotation> annotations) {
            if (annotations is not null) {
                foreach (Annotation annotation in annotations) {
                    AddAnnotation(annotation);
                }
            }
        }

        /// <summary>
        /// The annotation list is ordered Layer -2, Layer -1, untagged (layer 0), Layer 1, Layer 2,
        /// and each counter points one past the end of its layer. An annotation is inserted at its
        /// layer's end, and every counter at or above that layer moves up by one. A non-string Tag
        /// is treated as layer 0, and an unrecognized string tag is not added. For example, with
        /// counters -2:1, -1:2, 0:4, 1:5, 2:5, an untagged annotation goes in at index 4 and the
        /// counters become 0:5, 1:6, 2:6.
        /// </summary>
        public void AddAnnotation(Annotation? annotation) {
            if (annotation is null) {
                return;
            }
            int? insertionIndex;
            string? layerString = annotation.Tag as string;
            if (layerString is null) {
                insertionIndex = _layer0InsertionIndex;
                _layer0InsertionIndex++;
                _layer1InsertionIndex++;
                _layer2InsertionIndex++;
            }
            else if (layerString == "Layer -2") {
                insertionIndex = _baseLayer2InsertionIndex;
                _baseLayer2InsertionIndex++;
                _baseLayer1InsertionIndex++;
                _layer0InsertionIndex++;
                _layer1InsertionIndex++;
                _layer2InsertionIndex++;
            }
            else if (layerString == "Layer -1") {
                insertionIndex = _baseLayer1InsertionIndex;
                _baseLayer1InsertionIndex++;
                _layer0InsertionIndex++;
                _layer1InsertionIndex++;
                _layer2InsertionIndex++;
            }
            else if (layerString == "Layer 1") {
                insertionIndex = _layer1InsertionIndex;
                _layer1InsertionIndex++;
                _layer2InsertionIndex++;
            }
            else if (layerString == "Layer 2") {
                insertionIndex = _layer2InsertionIndex;
                _layer2InsertionIndex++;
            }
            else {
                return;
            }
            PlotModel.Annotations.Insert(index: insertionIndex.Value, item: annotation);
        }

        /// <summary>
        /// The input is copied first, so passing PlotModel.Annotations itself, or a collection that
        /// changes during removal, is safe to enumerate. The counters are rebuilt once, after all
        /// removals.
        /// </summary>
        public void RemoveAnnotations(IEnumerable<Annotation>? annotations) {
            if (annotations is null) {
                return;
            }
            foreach (Annotation annotation in annotations.ToList()) {
                RemoveAnnotation(annotation: annotation, rebuildAnnotationIndices: false);
            }
            CacheAnnotationIndices();
        }

        public void RemoveAnnotation(Annotation? annotation, bool rebuildAnnotationIndices = true) {
            if (annotation is null) {
                return;
            }
            // Counters are rebuilt only when something was actually removed. A caller passing
            // false must call CacheAnnotationIndices itself.
            if (PlotModel.Annotations.Remove(annotation) && rebuildAnnotationIndices) {
                CacheAnnotationIndices();
            }
        }

        /// <summary>
        /// This assumes the list is already in layer order. Each counter becomes one past the last
        /// annotation carrying its tag, and annotations with unrecognized tags are skipped.
        /// </summary>
        private void CacheAnnotationIndices() {
            _baseLayer2InsertionIndex = 0;
            _baseLayer1InsertionIndex = 0;
            _layer0InsertionIndex = 0;
            _layer1InsertionIndex = 0;
            _layer2InsertionIndex = 0;
            // An empty layer takes the index of the layer below it afterwards, matching the
            // cumulative counters in AddAnnotation.
            for (int i = 0; i < PlotModel.Annotations.Count; i++) {
                Annotation annotation = PlotModel.Annotations[i];
                string? tag = annotation.Tag as string;
                if (tag is null) {
                    _layer0InsertionIndex = i + 1;
                }
                else if (tag == "Layer -2") {
                    _baseLayer2InsertionIndex = i + 1;
                }
                else if (tag == "Layer -1") {
                    _baseLayer1InsertionIndex = i + 1;
                }
                else if (tag == "Layer 1") {
                    _layer1InsertionIndex = i + 1;
                }
                else if (tag == "Layer 2") {
                    _layer2InsertionIndex = i + 1;
                }
            }
            // For example, the list [Layer -2, untagged, Layer 2] scans to -2:1, -1:0, 0:2, 1:0,
            // 2:3. The Max chain then lifts -1 to 1 and 1 to 2, so the empty layers sit at the end
            // of the layer below them.
            _baseLayer1InsertionIndex = Math.Max(_baseLayer1InsertionIndex, _baseLayer2InsertionIndex);
            _layer0InsertionIndex = Math.Max(_layer0InsertionIndex, _baseLayer1InsertionIndex);
            _layer1InsertionIndex = Math.Max(_layer1InsertionIndex, _layer0InsertionIndex);
            _layer2InsertionIndex = Math.Max(_layer2InsertionIndex, _layer1InsertionIndex);
        }

        #region Interactions - UI Parameters

        /// <summary>
        /// The number of pixels surrounding the execution cursor by which the underlying point coordinate may differ by before 
        /// clicking or dragging the mouse will no longer interact with the execution cursor.
        /// </summary>
        public int ExecutionCursorHitTolerance {
            // This value is read on every left press for the cursor hit test. It is copied into
            // ExecutionCursor.HitTolerance only once, in the constructor.
            get => executionCursorHitTolerance;
            set {
                if (executionCursorHitTolerance != value) {
                    executionCursorHitTolerance = value;
                    OnPropertyChanged(nameof(ExecutionCursorHitTolerance));
                }
            }
        }
        private int executionCursorHitTolerance = 6;

        /// <summary>
        /// Gets or sets the vertical distance, relative to the center of the viewport, that tooltips will be offset by.
        /// [units] := pixels 
        /// </summary>
        [PropertyGridSubpanelSectionName(name: HALSDK_WPF.FosterHALSDK_PropertyGridSection_UI)]
        public double TooltipVerticalOffset {
            get => tooltipVerticalOffset;
            set {
                // Exact double comparison: any different value, however small the difference,
                // raises the notification.
                if (tooltipVerticalOffset != value) {
                    tooltipVerticalOffset = value;
                    OnPropertyChanged(nameof(TooltipVerticalOffset));
                }
            }
        }
        private double tooltipVerticalOffset;

        /// <summary>
        /// Gets or sets the horizontal distance, relative to the center of the viewport, that tooltips will be offset by.
        /// [units] := pixels
        /// </summary>
        [PropertyGridSubpanelSectionName(name: HALSDK_WPF.FosterHALSDK_PropertyGridSection_UI)]
        public double TooltipHorizontalOffset {
            get => tooltipHorizontalOffset;
            set {
                if (tooltipHorizontalOffset != value) {
                    tooltipHorizontalOffset = value;
                    OnPropertyChanged(nameof(TooltipHorizontalOffset));
                }
            }
        }
        private double tooltipHorizontalOffset;

        #endregion

        #region Interactions - Setup Plot Controller

        /// <summary>
        /// UnbindAll clears OxyPlot's default bindings, so the bindings below are the only input
        /// handling. Each manipulator is captured by these closures, created on its first event
        /// with that event's view, and then reused for every later event.
        /// </summary>
        protected virtual PlotController InitializePlotController() {
            PlotController controller = new PlotController();
            controller.UnbindAll();
            // Manipulators
            HoverManipulator? multiSeriesHoverManipulator = null;
            MultiSeriesTrackerMouseManipulator? multiSeriesTrackerMouseManipulator = null;
            PanningManipulator? multiPlotPanManipulator = null;
            ExecutionCursorManipulator? executionCursorManipulator = null;
            // The zoom factor is 1 + Delta × 0.001, clamped at 0.1. For example, Delta 120 gives
            // 1.12, Delta -120 gives 0.88, and Delta -1000 gives 0 before the clamp, so 0.1. The
            // zoom centers on the time under the pointer.
            void HorizontalZoom(OxyMouseWheelEventArgs e) {
                double factor = e.Delta * 0.001;
                factor += 1;
                factor = factor < 0.1 ? 0.1 : factor;
                Timeline.HorizontalZoom(scale: factor, x: TimeAxis.InverseTransform(e.Position.X));
                PlotModel.InvalidatePlot(updateData: false);
                e.Handled = true;
            }
            // When no axis is under the pointer, the method returns without marking the event
            // handled. Otherwise it redraws and marks the event handled, even when the axis has
            // zoom disabled.
            void VerticalZoom(IPlotView view, OxyMouseWheelEventArgs e) {
                view.ActualModel.GetAxesFromPoint(pt: e.Position, xaxis: out _, yaxis: out Axis? yAxis);
                if (yAxis is null) {
                    return;
                }
                double factor = e.Delta * 0.001;
                factor += 1;
                factor = factor < 0.1 ? 0.1 : factor;
                if (yAxis.IsZoomEnabled) {
                    yAxis.ZoomAtCenter(factor);
                }
                PlotModel.InvalidatePlot(updateData: false);
                e.Handled = true;
            }
            // Controller extensions and manipulator initialization
            controller.BindMouseWheel(
                modifiers: OxyModifierKeys.None,
                command: new DelegatePlotCommand<OxyMouseWheelEventArgs>((view, _, args) => HorizontalZoom(args))
            );
            // Shift with the mouse wheel zooms only the vertical axis under the pointer.
            DelegatePlotCommand<OxyMouseWheelEventArgs> verticalZoomEventHandler = new DelegatePlotCommand<OxyMouseWheelEventArgs>((view, _, args) => VerticalZoom(view, args));
            controller.BindMouseWheel(
                modifiers: OxyModifierKeys.Shift,
                command: verticalZoomEventHandler
            );
            // Entering the plot attaches the hover manipulator.
            controller.BindMouseEnter(
                command: new DelegatePlotCommand<OxyMouseEventArgs>((view, _, args) => {
                    if (multiSeriesHoverManipulator is null) {
                        multiSeriesHoverManipulator = new HoverManipulator(plotView: view, plot: this);
                    }
                    controller.AddHoverManipulator(view: view, manipulator: multiSeriesHoverManipulator, args: args);
                })
            );
            // A right press starts panning across the plots.
            controller.BindMouseDown(
                mouseButton: OxyMouseButton.Right,
                command: new DelegatePlotCommand<OxyMouseDownEventArgs>((view, _, args) => {
                    IsMouseDown = true;
                    if (multiPlotPanManipulator is null) {
                        multiPlotPanManipulator = new PanningManipulator(plotView: view, plot: this);
                    }
                    controller.AddMouseManipulator(view: view, manipulator: multiPlotPanManipulator, args: args);
                })
            );
            controller.BindMouseDown(
                mouseButton: OxyMouseButton.Left,
                command: new DelegatePlotCommand<OxyMouseDownEventArgs>((view, _, args) => {
                    IsMouseDown = true;
                    OxyRect plotArea = view.ActualModel.PlotArea;
                    // Converts the timeline's cursor time into a screen x coordinate, so it can be
                    // compared with the mouse in pixels.
                    double executionCursorScreenPointX = TimeAxis.Transform(x: Timeline.ExecutionCursor.Time.Value);
                    // Execution cursor has priority
                    if (Timeline.ExecutionCursor.IsSelectable && plotArea.Contains(p: args.Position) && Math.Abs(executionCursorScreenPointX - args.Position.X) < ExecutionCursorHitTolerance) {
                        if (executionCursorManipulator is null) {
                            executionCursorManipulator = new ExecutionCursorManipulator(plotView: view, plot: this);
                        }
                        controller.AddMouseManipulator(view: view, manipulator: executionCursorManipulator, args: args);
                    }
                    else {
                        if (multiSeriesTrackerMouseManipulator is null) {
                            multiSeriesTrackerMouseManipulator = new MultiSeriesTrackerMouseManipulator(plotView: view, plot: this);
                        }
                        controller.AddMouseManipulator(view: view, manipulator: multiSeriesTrackerMouseManipulator, args: args);
                    }
                })
            );
            return controller;
        }

        #endregion

        #region Misc

        /// <summary>
        /// These fields are insertion positions, one past the end of each layer in
        /// PlotModel.Annotations. They stay ordered, from baseLayer2 up to layer2, through both
        /// AddAnnotation and CacheAnnotationIndices.
        /// </summary>
        private int _baseLayer2InsertionIndex = 0;
        private int _baseLayer1InsertionIndex = 0;
        private int _layer0InsertionIndex = 0;
        private int _layer1InsertionIndex = 0;
        private int _layer2InsertionIndex = 0;

        #endregion

        #endregion
    }
}
