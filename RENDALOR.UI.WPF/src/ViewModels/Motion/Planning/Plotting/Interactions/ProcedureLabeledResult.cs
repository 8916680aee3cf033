/*
 * Describes one procedure series at a tracked time and whether that time lands on a drawn part of
 * the series. Setting Time recomputes IsVisible by walking the series points. A point with a NaN X
 * splits the series into separate segments.
 */
using RENDALOR.Units.Time;
using RENDALOR.UI.ViewModels;
using OxyPlot.Series;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions
{
    public sealed class ProcedureLabeledResult : VM_Base
    {
        private RENDALOR.Units.Time.s _time;
        private bool _isVisible;
        public ProcedureLabeledResult(double time, LineSeries series)
        {
            Series = series;
            // Series is set first because the Time setter reads it to compute visibility.
            Time = (RENDALOR.Units.Time.s)time;
        }
        public string Alias => this.Series.Title;
        public LineSeries Series { get; }

        public RENDALOR.Units.Time.s Time
        {
            get => _time;
            internal set
            {
                if(_time != value)
                {
                    _time = value;
                    OnPropertyChanged();
                    UpdateVisibility();
                }
            }
        }

        public bool IsVisible
        {
            get => _isVisible;
            private set
            {
                if (_isVisible != value)
                {
                    _isVisible = value;
                    OnPropertyChanged();
                }
            }
        }

        public override string ToString()
        {
            return $"{Alias} @{Time}";
        }

        /// <summary>
        /// Within each segment, p holds the first X and n the latest X. At each NaN break the time
        /// is tested against p to n, and the last segment is tested after the loop against the
        /// final point's X. A comparison with a null p is false, so nothing follows a trailing
        /// break. Example: points at X 0, 2, NaN, 5, 8 form segments 0–2 and 5–8, so time 3 is not
        /// visible and time 6 is.
        /// </summary>
        private void UpdateVisibility()
        {
            this.IsVisible = false;
            var x = Time.Value;
            double? p = null;
            double n = 0;
            foreach (var pixel in Series.Points)
            {
                if (double.IsNaN(pixel.X))
                {
                    if (x >= p && x <= n)
                    {
                        this.IsVisible = true;
                        return;
                    }
                    p = null;
                    continue;
                }
                if (!p.HasValue)
                    p = pixel.X;
                n = pixel.X;
            }
            if (x >= p && x <= Series.Points[Series.Points.Count-1].X)
            {
                this.IsVisible = true;
            }
        }
    }
}
