/*
 * Holds one measurement channel's reading at a tracked time, together with a point marker on the
 * plot. The constructor casts the series' Tag to the channel view model and builds a marker on the
 * series' Y axis in the series colour. Setting Time calls Update. When the time is valid, Update
 * places the marker on the series at that time and formats the Y value with the channel's display
 * format. Otherwise it moves the marker to NaN and clears the text.
 */
using RENDALOR.Units.Time;
using System;
using OxyPlot;
using OxyPlot.Annotations;
using OxyPlot.Series;
using RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Channels;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions
{
    public sealed class MeasurementLabeledResult : RENDALOR.UI.ViewModels.VM_Base
    {
        private RENDALOR.Units.Time.s _time;
        private string _value;
        private bool _isHidden;

        public
        MeasurementLabeledResult(LineSeries series, double time)
        {
            this.Series = series;
            // The series' Tag must hold a VM_MeasurementPlotChannelBase, or this cast throws.
            this.PlotChannel = (VM_MeasurementPlotChannelBase)series.Tag;
            this.Marker = new PointAnnotation { YAxisKey = series.YAxisKey };
            PlotHelpers.ApplyMarkerStyle(
                this.Marker,
                series.Color);
            // Time is assigned last because the setter runs Update, which needs Marker and
            // PlotChannel to be set already.
            this.Time = (RENDALOR.Units.Time.s)time;
        }

        private VM_MeasurementPlotChannelBase
                    PlotChannel { get; }
        internal LineSeries Series { get; }

        public string Alias => this.PlotChannel.Alias;

        public OxyColor? Color => this.Series.Color;

        public RENDALOR.Units.Time.s Time
        {
            get => _time;
            internal set
            {
                if (_time != value)
                {
                    _time = value;
                    base.OnPropertyChanged();
                    this.Update();
                }
            }
        }

        public string Value
        {
            get => _value;
            private set
            {
                if(!string.Equals(_value, value, StringComparison.Ordinal))
                {
                    _value = value;
                    base.OnPropertyChanged();
                }
            }
        }

        public PointAnnotation Marker { get; }

        public bool IsHidden
        {
            get => _isHidden;
            set
            {
                if (_isHidden != value)
                {
                    _isHidden = value;
                    base.OnPropertyChanged();
                }
            }
        }

        private void Update()
        {
            if(Time.IsValid)
            {
                // PlotHelpers.GetY reads Y from the series at the tracked time. The same value
                // both positions the marker and becomes the displayed text, so the two always
                // agree.
                var y = PlotHelpers.GetY(Series, Time.Value);
                Marker.X = Time.Value;
                Marker.Y = y;
                Value = y.ToString(PlotChannel.MeasurementDisplayFormat);
            }
            else
            {
                Marker.X = double.NaN; Marker.Y = double.NaN;
                Value = string.Empty;
            }
        }
    }
}
