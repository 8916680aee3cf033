/*
 * Tracks one time over the overview plot and builds one label per matching procedure series. The
 * constructor fills the labels, wraps them in the default WPF collection view for binding, and
 * only then sets Time. Each later Time change passes the same value to every label, and each label
 * then recomputes its own visibility.
 */
using OxyPlot.Series;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Data;
using System.Collections.ObjectModel;

namespace RENDALOR.UI.WPF.ViewModels.Motion.Planning.Plotting.Interactions
{
    public sealed class VM_OverviewPlotTracker
        : TimeTrackerHitResultBase
    {
        public
        VM_OverviewPlotTracker(
            double time,
            IEnumerable<LineSeries> matchingSeries)
        {
            {
                ObservableCollection<ProcedureLabeledResult> labels = new ObservableCollection<ProcedureLabeledResult>();
                foreach (var l in matchingSeries)
                    labels.Add(new ProcedureLabeledResult(time, l));
                this.ProcedureLabels = labels;
            }

            // The view is taken after the collection is filled and is the only public way to reach
            // the labels.
            this.ProcedureLabelsView = CollectionViewSource.GetDefaultView(this.ProcedureLabels);

            this.Time = (RENDALOR.Units.Time.s)time;
        }

        #region Time
        public override RENDALOR.Units.Time.s Time
        {
            get => base.Time;
            set
            {
                if(this.Time != value)
                {
                    base.Time = value;
                    foreach (var p in ProcedureLabels)
                        p.Time = value;
                    // base.Time has already raised the Time and TimeLabel changes. This raises
                    // Time once more, after every label has been updated.
                    OnPropertyChanged(nameof(Time));
                }
            }
        }
        #endregion

        #region Labels
        private ObservableCollection<ProcedureLabeledResult>
                ProcedureLabels { get; }

        /// <summary>
        /// Provides a parent interface for managing the collection of <see cref="ProcedureLabeledResult"/>
        /// instances.
        /// </summary>
        public ICollectionView
                ProcedureLabelsView { get; }
        #endregion
    }
}
