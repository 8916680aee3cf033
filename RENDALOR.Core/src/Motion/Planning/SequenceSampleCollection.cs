/*
 * Presents the samples of a run of motions as one flat read-only list, reading each motion's
 * trajectory samples or, with trajectory false, its key samples. Neighbouring motions share a
 * boundary sample, so the first motion contributes all its samples and each later one all but its
 * first. GetSamples builds the jagged array and start offsets once at construction. The indexer
 * maps a flat index back to a motion through those offsets, and the enumerator walks the jagged
 * array directly with the same skipping rule.
 */
using RENDALOR.Motion.Discretization;
using RENDALOR.Procedures.Actions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// Collection of the combined samples of a sequence.
    /// </summary>
    public class SequenceSampleCollection : IReadOnlyList<Sample>
    {
        private readonly Sample[][] _samples;
        /// <summary>
        /// Flat index of each motion's first sample, which is the running total before that motion:
        /// motions with 3, 4 and 2 samples give 0, 2 and 5.
        /// </summary>
        private readonly int[] _sampleStartIndices;

        /// <summary>
        /// Returns the sequence from which this collection originally derives.
        /// </summary>
        public Sequence Sequence { get; }

        public SequenceSampleCollection(Sequence sequence, bool trajectory = true)
        {
            Sequence = sequence ?? throw new ArgumentNullException(nameof(Sequence));
            _samples = GetSamples(sequence.Motions, trajectory, out _sampleStartIndices, out int count);
            Count = count;
        }

        internal SequenceSampleCollection(IReadOnlyList<MotionAction> motions, bool trajectory = true)
        {
            Sequence = null;
            _samples = GetSamples(motions, trajectory, out _sampleStartIndices, out int counts);
            Count = counts;
        }

        public int Count { get; }

        public Sample this[int index]
        {
            get
            {
                if (index < Count)
                {
                    int previousSampleCount = 0;

                    if (index == 0)
                    {
                        return _samples[0][0];
                    }

                    // Scans offsets from the second motion: an index up to and including the next
                    // motion's offset belongs to the previous motion, so a shared boundary sample
                    // is read as that motion's last. With offsets 0, 2, 5 and Count 7, index 3
                    // passes p = 1 and maps at p = 2 to _samples[1][3 - 2]; index 6 falls out of
                    // the loop to _samples[2][6 - 5].
                    int p = 1;

                    while (p < _samples.Length)
                    {
                        int currentSampleCount = _sampleStartIndices[p];

                        if (index < currentSampleCount + 1)
                        {
                            return _samples[p - 1][index - previousSampleCount];
                        }

                        previousSampleCount = currentSampleCount;
                        p++;
                    }

                    return _samples[p - 1][index - previousSampleCount];
                }

                throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// True selects the timeline's trajectory samples, false its key samples.
        /// </summary>
        private static Sample[] GetSamples(MotionAction motion, bool trajectory)
        {
            if (!trajectory)
            {
                return motion.Timeline.KeySamples;
            }

            return motion.Timeline.TrajectorySamples;
        }

        /// <inheritdoc/>
        public IEnumerator<Sample> GetEnumerator() => new SampleCollectionEnumerator(this);

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private static Sample[][] GetSamples(IReadOnlyList<MotionAction> motions, bool trajectory, out int[] sampleStartIndices, out int sampleCount)
        {
            int motionCount = motions.Count;
            Sample[][] motionsSamples = new Sample[motionCount][];

            sampleCount = 0;
            int m = 0;

            sampleStartIndices = new int[motionCount];

            while (m < motionCount)
            {
                Sample[] samples = GetSamples(motions[m], trajectory);

                motionsSamples[m] = samples;

                sampleStartIndices[m] = sampleCount;
                // Each motion adds one fewer than its length because its last sample is also the
                // next motion's first; the increment after the loop adds back the closing sample
                // of the final motion. For 3, 4 and 2 samples this gives 2 + 3 + 1, plus 1, which
                // is 7.
                sampleCount += samples.Length - 1;

                m++;
            }

            sampleCount++;

            return motionsSamples;
        }

        /// <summary>
        /// Sample collection enumerator.
        /// </summary>
        public class SampleCollectionEnumerator : IEnumerator<Sample>
        {
            private int _motionIndex = 0;
            private int _sampleIndex = -1;

            private Sample[] _currentSamples = null;

            private readonly Sample[][] _samples;

            /// <inheritdoc/>
            public Sample Current { get; private set; }

            object IEnumerator.Current => Current;

            /// <summary>
            /// Initializes a new instance of this enumerator.
            /// </summary>
            /// <param name="sequenceSampleCollection">Sample collection to enumerate.</param>
            public SampleCollectionEnumerator(SequenceSampleCollection sequenceSampleCollection)
            {
                // Shares the collection's jagged array instead of rebuilding it.
                _samples = sequenceSampleCollection._samples;
            }

            /// <inheritdoc/>
            public SampleCollectionEnumerator(Sequence sequence, bool trajectory) : this(sequence.Motions, trajectory) { }

            /// <inheritdoc/>
            public SampleCollectionEnumerator(IReadOnlyList<MotionAction> motions, bool trajectory)
            {
                // Builds its own arrays and discards the offsets and count, which stepping does
                // not use.
                _samples = GetSamples(motions, trajectory, out int[] _, out int _);
            }

            public bool MoveNext()
            {
                if (!IsMotionIndexValid(_motionIndex))
                {
                    return false;
                }

                if (_currentSamples is null)
                {
                    UpdateSamples(_motionIndex);
                }

                _sampleIndex++;

                if (IsSampleIndexValid(_sampleIndex))
                {
                    Current = _currentSamples[_sampleIndex];
                    return true;
                }

                _motionIndex++;

                if (!IsMotionIndexValid(_motionIndex))
                {
                    return false;
                }

                // Starting at index 1 skips the new motion's first sample, already yielded as the
                // previous motion's last, which keeps enumeration in step with Count and the
                // indexer.
                UpdateSamples(_motionIndex);
                _sampleIndex = 1;
                Current = _currentSamples[_sampleIndex];

                return true;
            }

            private bool IsMotionIndexValid(int index) => index < _samples.Length;

            private bool IsSampleIndexValid(int index) => index < _currentSamples.Length;

            private void UpdateSamples(int index) => _currentSamples = _samples[index];

            /// <inheritdoc/>
            public void Reset()
            {
                // Clearing the current array makes the next MoveNext reload the first motion and
                // begin again at its first sample.
                _motionIndex = 0;
                _sampleIndex = -1;
                _currentSamples = null;
            }

            #region IDisposable Support
            private bool disposedValue = false;

            protected virtual void Dispose(bool disposing)
            {
                if (!disposedValue)
                {
                    disposedValue = true;
                }
            }

            public void Dispose()
            {
                Dispose(true);
            }
            #endregion
        }
    }
}
