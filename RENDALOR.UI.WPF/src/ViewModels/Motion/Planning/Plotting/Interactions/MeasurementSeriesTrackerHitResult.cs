/*
 * Keeps one labelled result and plot marker per measurement series in step with a single tracked
 * time. Setting Time first takes each item's marker off the plot. It then gives the item a time
 * based on where the tracked time falls in that series' range, and puts the marker back unless the
 * item is hidden. Clean removes all markers from the plot in one call.
 */
using RENDALOR.Units.Time;
using RENDALOR.UI.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions
{
    public sealed class MeasurementSeriesTrackerHitResult : TimeTrackerHitResultBase
    {
        private List<MeasurementLabeledResult> _measurementResults = new List<MeasurementLabeledResult>();

        public MeasurementSeriesTrackerHitResult(VM_PlotBase plot)
        {
            this.Plot = plot;
        }

        private VM_PlotBase Plot { get; }

        public List<MeasurementLabeledResult>
                MeasurementResults
        {
            get => _measurementResults;
            set
            {
                // List does not override Equals, so this compares references. A new list holding
                // the same items still counts as a change.
                if (!object.Equals(_measurementResults, value))
                {
                    _measurementResults = value;
                    base.OnPropertyChanged();
                }
            }
        }

        #region Time
        public override RENDALOR.Units.Time.s Time
        {
            get => base.Time;
            set
            {
                if (this.Time != value)
                {
                    base.Time = value;
                    foreach(var item in MeasurementResults)
                    {
                        // The marker is removed before the range check so it never stays at an old
                        // position, including for items that end up without a marker.
                        Plot.RemoveAnnotation(item.Marker, true);
                        // Example with a series whose MaxX is 10: a time of 4 is passed through
                        // unchanged. A time of -2 is clamped to 0 and still shows a marker. A time
                        // of 12 gives the item a NaN time and does not re-add its marker.
                        if (this.Time >= (RENDALOR.Units.Time.s)0d &&
                            this.Time <= (RENDALOR.Units.Time.s)item.Series.MaxX)
                        {
                            item.Time = value;
                            if (!item.IsHidden)
                            {
                                Plot.AddAnnotation(item.Marker);
                            }
                        }
                        else if (this.Time < (RENDALOR.Units.Time.s)0d)
                        {
                            item.Time = (RENDALOR.Units.Time.s)0d;
                            if (!item.IsHidden)
                            {
                                Plot.AddAnnotation(item.Marker);
                            }
                        }
                        else
                        {
                            item.Time = (RENDALOR.Units.Time.s)double.NaN;
                        }
                    }
                    base.OnPropertyChanged();
                }
            }
        }
        #endregion

        public void
        Clean()
        {
            if (MeasurementResults != null && MeasurementResults.Count > 0)
            {
                this.Plot?.RemoveAnnotations(MeasurementResults.Select(x => x.Marker));
            }
        }
    }
}
