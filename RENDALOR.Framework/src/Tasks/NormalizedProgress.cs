/*
 * Reports progress as a fraction of a window. Each Report call passes an increment that OnReport
 * adds to Value, then forwards Value divided by Window to the Progress<double> base, which
 * notifies subscribers. Equality and hashing rest on Identity alone. BackgroundProgress fixes a
 * window of 100 with an empty identifier, so its increments act as percentage points.
 */
using System;

using RENDALOR.Tasks;

namespace RENDALOR.Tasks
{
    public sealed class BackgroundProgress : NormalizedProgress
    {
        /// <summary>
        /// With window 100 and value 0, two ReportProgress(25) calls give Value 50, and subscribers
        /// see 0.25 then 0.5.
        /// </summary>
        public BackgroundProgress() : base(new Identifier(""), 100d, 0d)
        { }

        public void ReportProgress(double progressIncrement)
        {
            Report(progressIncrement);
        }
    }

    public abstract class MultiStageProgress : NormalizedProgress
    {
        protected MultiStageProgress(Identifier identity) : base(identity)
        {
        }
    }

    public abstract class NormalizedProgress : Progress<double>, IIdentifiable, IEquatable<Identifier>, IEquatable<IIdentifiable>
    {
        protected NormalizedProgress(Identifier identity, double window = 0d, double value = 0d)
        {
            Identity = identity;
            Window = window;
            Value = value;
        }

        public virtual Identifier Identity { get; }

        protected virtual double Value { get; set; }

        public virtual double Window { get; protected set; }

        /// <summary>
        /// With Window at its default of 0, this is NaN for Value 0 and infinity for a positive
        /// Value.
        /// </summary>
        public virtual double Progress { get { return Value / Window; } }

        protected IProgress<double> AsIProgress { get { return this; } }

        public virtual void Reset()
        {
            Value = 0d;
            // Reporting zero adds nothing to Value but pushes the reset fraction to subscribers.
            Report(0d);
        }

        public virtual void ResizeWindow(double window)
        {
            // This emits no report; the new window only affects the next reported fraction.
            Window = window;
        }

        protected virtual void Report(double value)
        {
            AsIProgress.Report(value);
        }

        protected override void OnReport(double value)
        {
            // This runs on the thread calling Report, before the base hands the fraction to
            // subscribers, so Value is accumulated at once.
            Value += value;
            base.OnReport(Progress);
        }

        #region IEquatable
        public override bool Equals(object obj)
        {
            return obj is IIdentifiable identifiable ? Equals(identifiable) : Equals(obj as Identifier);
        }

        public bool Equals(IIdentifiable other)
        {
            // The same reference short-circuits to true. A null other becomes a null Identifier,
            // which compares false.
            if (other != this)
                return Equals(other?.Identity);

            return true;
        }

        public bool Equals(Identifier other)
        {
            if (!ReferenceEquals(other, null))
                return Equals(Identity, other);

            return false;
        }

        #endregion

        public override int GetHashCode()
        {
            // A null Identity hashes to 0.
            return Identity?.GetHashCode() ?? 0;
        }
    }
}
