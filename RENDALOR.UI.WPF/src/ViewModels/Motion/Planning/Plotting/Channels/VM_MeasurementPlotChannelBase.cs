/*
 * A plot channel view-model that draws one measurement as two OxyPlot line series, one for
 * simulated and one for monitored data. Callers feed Y values in SI units; each point is kept in
 * an SI list and also converted through the unit selector into the display series. Points whose
 * change from the last plotted point is too small are held back rather than drawn. When the
 * selected unit changes, both series are rebuilt from the SI lists. Isolation and stage toggles
 * restyle or hide the two series.
 */
using RENDALOR.Helpers;
using RENDALOR.Units;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using RENDALOR.UI.WPF.ViewModels.Units;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels
{
    public abstract class VM_MeasurementPlotChannelBase : VM_PlotChannelBase, IVM_VariableUnit
    {
        private VerticalAxis _axis;
        /// <summary>
        /// The two deviation properties divide by this axis's DesiredHeight, so they are re-raised
        /// whenever the axis is replaced.
        /// </summary>
        public VerticalAxis Axis
        {
            get => _axis;
            set
            {
                if (!Equals(_axis, value))
                {
                    _axis = value;
                    OnPropertyChanged(nameof(MinimumSimulatedDeviation));
                    OnPropertyChanged(nameof(MinimumMonitoredDeviation));
                    OnPropertyChanged(nameof(Axis));
                }
            }
        }
        /// <summary>
        /// Converts the simulated series' OxyColor into a WPF Color, and uses the base colour while
        /// no simulated series or colour exists.
        /// </summary>
        public sealed override Color? Color => SimulatedSeries?.Color is { } c ? System.Windows.Media.Color.FromArgb(c.A, c.R, c.G, c.B) : base.Color;
        /// <summary>
        /// true emphasises this channel (opaque, thickness 2, monitored series takes the simulated
        /// colour), false fades it to alpha 60, and null restores the normal opaque, thickness-1
        /// style; the monitored line stays one unit thicker, giving 3, 2 and 2.
        /// </summary>
        public virtual void Isolate(bool? state)
        {
            switch (state)
            {
                case true:
                    IsFainted = false;
                    SimulatedSeries.Color = SimulatedSeries.Color.ToOpacity(255);
                    SimulatedSeries.StrokeThickness = 2;
                    MonitoredSeries.Color = SimulatedSeries.Color;
                    break;
                case false:
                    IsFainted = true;
                    SimulatedSeries.Color = SimulatedSeries.Color.ToOpacity(60);
                    SimulatedSeries.StrokeThickness = 1;
                    break;
                default:
                    IsFainted = false;
                    SimulatedSeries.Color = SimulatedSeries.Color.ToOpacity(255);
                    SimulatedSeries.StrokeThickness = 1;
                    break;
            }
            MonitoredSeries.StrokeThickness = SimulatedSeries.StrokeThickness + 1;
        }
        protected override void ToggleSimulatedStage(bool? value)
        {
            base.ToggleSimulatedStage(value);
            // A null flag leaves the series' current visibility unchanged.
            if (SimulatedSeries != null && VisualizeSimulatedData.HasValue) SimulatedSeries.IsVisible = VisualizeSimulatedData.Value;
        }
        protected override void ToggleMonitoredStage(bool? value)
        {
            base.ToggleMonitoredStage(value);
            if (MonitoredSeries != null && VisualizeMonitoredData.HasValue) MonitoredSeries.IsVisible = VisualizeMonitoredData.Value;
        }
        public override void Dispose()
        {
            Clear();
            // Removes the same stored delegate that the UnitSelector setter attached.
            if (_unitSelector != null) _unitSelector.UnitChanged -= _selectedUnitChangedHandler;
        }
        public LineSeries SimulatedSeries { get; }
        public LineSeries MonitoredSeries { get; }
        /// <summary>
        /// Gives the minimum range per unit of axis height, e.g. a range of 0.5 on a 250-high axis
        /// gives 0.002; this is the smallest display-unit step that gets drawn.
        /// </summary>
        public double MinimumSimulatedDeviation => MinimumRange / (Axis?.DesiredHeight ?? Plot.AxisHeight);
        public double MinimumMonitoredDeviation => MinimumRange / (Axis?.DesiredHeight ?? Plot.AxisHeight);
        /// <summary>
        /// The extremes are kept in SI and converted on read, so they follow unit changes without
        /// being recomputed.
        /// </summary>
        public double MaximumY => Convert(_maximumYSi);
        public double MinimumY => Convert(_minimumYSi);
        public double MinimumRange => Convert(GetMinimumRangeSi());
        protected abstract double GetMinimumRangeSi();
        /// <summary>
        /// Each list mirrors its series point for point in SI, with null wherever the series holds
        /// DataPoint.Undefined, so ScaleSeries can rebuild the series in any unit.
        /// </summary>
        protected internal List<DataPoint?> SimulatedDataPointsSI { get; } = new List<DataPoint?>();
        protected internal List<DataPoint?> MonitoredDataPointsSI { get; } = new List<DataPoint?>();
        /// <summary>
        /// Empties both series and both SI lists and resets the Y extremes. It does not clear the
        /// pending skipped points.
        /// </summary>
        protected void Clear()
        {
            SimulatedSeries?.Points.Clear();
            MonitoredSeries?.Points.Clear();
            SimulatedDataPointsSI?.Clear();
            MonitoredDataPointsSI?.Clear();
            _hasYRange = false;
            _minimumYSi = 0;
            _maximumYSi = 0;
        }
        public void AddSimulatedDataPoint(double x, double y, bool lastPoint = false) => AddDataPoint(true, x, y, lastPoint);
        public void AddMonitoredDataPoint(double x, double y, bool lastPoint = false) => AddDataPoint(false, x, y, lastPoint);
        /// <summary>
        /// The simulated and monitored paths share this logic but keep separate pending skipped
        /// points.
        /// </summary>
        private void AddDataPoint(bool isSimulated, double x, double y, bool isLast = false)
        {
            var series = isSimulated ? SimulatedSeries : MonitoredSeries;
            var points = isSimulated ? SimulatedDataPointsSI : MonitoredDataPointsSI;
            DataPoint pointSi = new DataPoint(x, y);
            DataPoint pointU = new DataPoint(x, Convert(y));

            // The extremes include points that are skipped for drawing, and the first point sets
            // both, because _hasYRange is false after Clear.
            if (!_hasYRange || y < _minimumYSi) _minimumYSi = y;
            if (!_hasYRange || y > _maximumYSi) _maximumYSi = y;
            _hasYRange = true;

            // The series' last point is in display units, which is why the skip test below
            // compares the converted Y.
            DataPoint lastPoint = series.Points.Count > 0 ? series.Points[series.Points.Count - 1] : DataPoint.Undefined;
            var lastSkippedPoint = isSimulated ? _lastSkippedSimulatedDataPointSI : _lastSkippedMonitoredDataPointSI;

            // Always add the first point
            if (lastPoint.Equals(DataPoint.Undefined))
            {
                points.Add(pointSi);
                series.Points.Add(pointU);
                return;
            }

            // Close the line after the last point
            if (isLast)
            {
                points.Add(pointSi);
                points.Add(null);
                series.Points.Add(pointU);
                series.Points.Add(DataPoint.Undefined);

                if (isSimulated)
                    _lastSkippedSimulatedDataPointSI = null;
                else
                    _lastSkippedMonitoredDataPointSI = null;

                return;
            }

            // Check if we should skip this point due to minimal change
            bool shouldSkipPoint = Math.Abs(pointU.Y - lastPoint.Y) < (isSimulated ? MinimumSimulatedDeviation : MinimumMonitoredDeviation);

            // Only the newest skipped point is remembered; earlier ones in the same flat run are
            // overwritten.
            if (shouldSkipPoint)
            {
                // Store this point as the last skipped point
                if (isSimulated)
                    _lastSkippedSimulatedDataPointSI = pointSi;
                else
                    _lastSkippedMonitoredDataPointSI = pointSi;
                return;
            }

            // Resume after skipped points
            if (lastSkippedPoint != null)
            {
                points.Add(lastSkippedPoint.Value);
                series.Points.Add(new DataPoint(lastSkippedPoint.Value.X, Convert(lastSkippedPoint.Value.Y)));
                points.Add(pointSi);
                series.Points.Add(pointU);

                if (isSimulated)
                    _lastSkippedSimulatedDataPointSI = null;
                else
                    _lastSkippedMonitoredDataPointSI = null;

                return;
            }

            // Always add the current point
            points.Add(pointSi);
            series.Points.Add(pointU);

            if (isSimulated)
                _lastSkippedSimulatedDataPointSI = null;
            else
                _lastSkippedMonitoredDataPointSI = null;
        }

        private double _maximumYSi;
        private double _minimumYSi;
        private bool _hasYRange;
        private DataPoint? _lastSkippedSimulatedDataPointSI;
        private DataPoint? _lastSkippedMonitoredDataPointSI;
        /// <summary>
        /// Nullable; while it yields no unit, Convert passes SI values through unchanged.
        /// </summary>
        private VM_UnitSelector? _unitSelector;
        public VM_UnitSelector? UnitSelector
        {
            get => _unitSelector;
            set
            {
                if (!Equals(_unitSelector, value))
                {
                    // The handler moves from the old selector to the new one, so a replaced
                    // selector no longer triggers rescaling.
                    if (_unitSelector != null) _unitSelector.UnitChanged -= _selectedUnitChangedHandler;
                    _unitSelector = value;
                    // Every unit-dependent property is re-raised. The existing series points are
                    // not rescaled here; that happens only on the selector's UnitChanged event.
                    OnPropertyChanged(nameof(MaximumY));
                    OnPropertyChanged(nameof(MinimumY));
                    OnPropertyChanged(nameof(MinimumRange));
                    OnPropertyChanged(nameof(MinimumSimulatedDeviation));
                    OnPropertyChanged(nameof(MinimumMonitoredDeviation));
                    OnPropertyChanged(nameof(UnitSelector));
                    if (_unitSelector != null) _unitSelector.UnitChanged += _selectedUnitChangedHandler;
                }
            }
        }
        /// <summary>
        /// Kept as a field so the same delegate instance can be unsubscribed.
        /// </summary>
        private readonly EventHandler _selectedUnitChangedHandler;

        protected VM_MeasurementPlotChannelBase(VM_ProcedurePlot plot, string alias, string description, Type measurementType) 
            : base(plot, alias, description)
        {
            // Created first, before anything else can subscribe it.
            _selectedUnitChangedHandler = (s, e) => OnSelectedUnitChanged();
            MeasurementType = measurementType;
            var prototype = GetMeasurementPrototype();

            SimulatedSeries = new LineSeries();
            SimulatedSeries.ApplyMeasurementStyle(Alias);
            SimulatedSeries.Tag = this;
            // Both series use the measurement's runtime type name as their Y axis key, so channels
            // measuring the same type share one axis.
            SimulatedSeries.YAxisKey = prototype.GetType().Name;
            Series.Add(SimulatedSeries);
            // A null flag hides the series as well; only an explicit true shows it.
            if (VisualizeSimulatedData != true) SimulatedSeries.IsVisible = false;

            MonitoredSeries = new LineSeries();
            MonitoredSeries.ApplyMeasurementStyle(Alias);
            MonitoredSeries.Tag = this;
            MonitoredSeries.YAxisKey = SimulatedSeries.YAxisKey;
            MonitoredSeries.StrokeThickness = SimulatedSeries.StrokeThickness + 1;
            Series.Add(MonitoredSeries);
            if (VisualizeMonitoredData != true) MonitoredSeries.IsVisible = false;

            // Always asks the plot to isolate this channel with true.
            ToggleIsolationCommand = new DelegateCommand(() => { Plot.ToggleChannelIsolation(this, true); });
        }

        public Type MeasurementType { get; }
        /// <summary>
        /// A .NET numeric format string; the default shows three decimals.
        /// </summary>
        private string _measurementDisplayFormat = "0.000";
        public string MeasurementDisplayFormat
        {
            get => _measurementDisplayFormat;
            set
            {
                if (!string.Equals(_measurementDisplayFormat, value))
                {
                    _measurementDisplayFormat = value;
                    OnPropertyChanged(nameof(MeasurementDisplayFormat));
                }
            }
        }

        private IMeasurement? _measurementPrototype;
        /// <summary>
        /// Created once from MeasurementType and then cached. The constructor calls it, so
        /// MeasurementType must be an IMeasurement type that New.Instance can build.
        /// </summary>
        public virtual IMeasurement GetMeasurementPrototype() => _measurementPrototype ??= (IMeasurement)New.Instance(MeasurementType);

        /// <summary>
        /// Converts an SI value into the selected unit, or returns it unchanged when no unit
        /// prototype is available.
        /// </summary>
        protected internal double Convert(double si) => UnitSelector.TryGetUnitPrototype(out var unit) ?
            unit.ConvertFromSystemUnitFromInstance(si) : si;

        protected virtual void OnSelectedUnitChanged()
        {
            // Does nothing unless an axis is attached and the selector yields a unit.
            if (Axis != null)
            {
                if (UnitSelector.TryGetUnitPrototype(out var unit))
                {
                    Axis.Unit = unit.Suffix;
                    // Removes the title annotation and adds it back so the axis title shows the
                    // new unit suffix.
                    Plot.RemoveAnnotation(Axis.TitleAnnotation, true);
                    Plot.AddAnnotation(Axis.TitleAnnotation);
                    ScaleSeries(SimulatedSeries, SimulatedDataPointsSI);
                    ScaleSeries(MonitoredSeries, MonitoredDataPointsSI);
                }
            }
        }

        private void ScaleSeries(LineSeries series, IEnumerable<DataPoint?> siPoints)
        {
            // Rebuilds from SI, not from the current display values, so repeated unit changes add
            // no rounding. Null entries become Undefined again, which keeps line breaks, and
            // skipped points stay absent.
            series.Points.Clear();
            foreach (var point in siPoints) series.Points.Add(point is { } p ? new DataPoint(p.X, Convert(p.Y)) : DataPoint.Undefined);
        }
    }
}
