using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RENDALOR.Motion.Discretization;
namespace RENDALOR.Motion.Planning
{
    /// <summary>
    /// Enumerates through multiple IEnumerable{RENDALOR.Motion.Discretization.Sample} in parallel.
    /// </summary>
    public class MultiSequenceSampleEnumerator : IDisposable, IEnumerator, IEnumerator<List<Sample>>
    {
        readonly List<IEnumerator<Sample>> _sampleEnumerators;
        /// <summary>
        /// Creates a new MultiSequenceSampleEnumerator instance.
        /// </summary>
        /// <param name="sampleCollections">IEnumerable{Sample} collections to enumerate through, in parallel.</param>
        public MultiSequenceSampleEnumerator(IEnumerable<IEnumerable<Sample>> sampleCollections)
        {
            // Enumerators are created once here; Reset relies on each of them supporting Reset.
            _sampleEnumerators = sampleCollections.Select(sC => sC.GetEnumerator()).ToList();
        }
        public List<Sample> Current
        {
            get
            {
                return _currentSamples;
            }
        }

        object IEnumerator.Current => Current;

        List<Sample> _currentSamples;
        /// <summary>
        /// Moves the "enumerator position" forwards.
        /// </summary>
        /// <returns>Whether the new position is valid.</returns>
        public bool MoveNext()
        {
            _previousSamples = _currentSamples;
            // A new list each step, so lists handed out earlier are not overwritten by later
            // moves.
            _currentSamples = new List<Sample>(_sampleEnumerators.Count);
            foreach(var sampleEnumerator in _sampleEnumerators)
            {
                if (sampleEnumerator.MoveNext())
                    _currentSamples.Add(sampleEnumerator.Current);
                else
                {
                    // Any exhausted sequence ends the whole walk, so sequences of lengths 5 and 3
                    // yield only 3 sample sets and later samples of the longer one are dropped.
                    _currentSamples = null;
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Moves the "enumerator position" one frame forwards and returns the collections at the previous, current and the furthest forwards position.<para />
        /// Useful for collschecking individual track sections consisting of 3 samples. Note that <paramref name="next"/> may be null.
        /// </summary>
        /// <param name="previous">Out: Previous collection</param>
        /// <param name="current">Out: Current collection</param>
        /// <param name="next">Out: Next collection</param>
        /// <returns>Whether the enumerator could be moved.</returns>
        public bool MoveNext(out List<Sample> previous, out List<Sample> current, out List<Sample> next)
        {
            // Taken before any move, so previous is the set from two steps back only after the
            // first call; on the first call it is null.
            previous = _previousSamples;
            // On the first call nothing has been read yet, so one extra step fills current before
            // the step that fills next.
            if (_currentSamples == null && !MoveNext())
            {
                current = null;
                next = null;
                return false;
            }
            current = _currentSamples;
            var result = MoveNext();
            next = _currentSamples;
            // The previous result is returned, since after the last move the current and next sample lists are still valid.
            bool prev = _previousResult;
            _previousResult = result;
            return prev;
        }
        bool _previousResult = true;
        List<Sample> _previousSamples;
        /// <summary>
        /// Resets the enumerator to its initial position.
        /// </summary>
        public void Reset()
        {
            _currentSamples = null;
            _previousSamples = null;
            // Back to true so the three-way MoveNext again reports success on its first call.
            _previousResult = true;
            foreach (var enumerator in _sampleEnumerators)
                enumerator.Reset();
        }
        #region IDisposable Support
        private bool disposedValue = false; // To detect redundant calls

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only marks the object as disposed; the inner enumerators are not disposed here.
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
