using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Logic
{
    /// <summary>
    /// An <see cref="IncrementalEvaluator"/> is a fundamental unit of
    /// comparison for the RENDALOR_Runtime to incrementally step through
    /// a <see cref="Value"/> up to the <see cref="End"/>.
    /// </summary>
    [DataContract]
    public class IncrementalEvaluator : Evaluable
    {
        [DataMember] internal double Step { get; set; } = 1.0;

        /// <summary>
        /// Defaults to strict less-than, so the counter stops once Value reaches End rather than
        /// after it.
        /// </summary>
        [DataMember]
        internal Comparator Comparator { get; set; } = new Comparator() {LogicalRelationship = LogicalRelationship.LessThan};

        internal IncrementalEvaluator()
        {
        }

        [DataMember] internal double Value { get; set; }

        [DataMember] internal double End { get; set; }

        [DataMember] internal bool PreIncrement { get; set; }

        [DataMember] internal bool Result { get; set; }

        [DataMember] internal string Name { get; set; }

        /// <inheritdoc cref="Evaluable"/> 
        public override string ToString()
        {
            // Describes the starting value as Step when pre-incrementing, since the first check
            // happens after one step has been added.
            return $"from {Name}{(this.PreIncrement ? $" = {this.Step}" : "= 0")} to {this.End} step {this.Step}";
        }

        /// <inheritdoc cref="Evaluable"/> 
        public override bool Evaluate()
        {
            // Pre-increment steps before comparing: with Value 0, Step 1 and End 3, calls return
            // true, true, false.
            if (this.PreIncrement)
            {
                this.Value += this.Step;
                this.Result = this.Comparator.Evaluate(this.Value, this.End);
                return this.Result;
            }

            // Post-increment compares before stepping: with Value 0, Step 1 and End 3, calls
            // return true, true, true, then false.
            this.Result = this.Comparator.Evaluate(this.Value, this.End);
            this.Value += this.Step;
            return this.Result;
        }
    }
}
