using System.Threading;
using RENDALOR.Motion.Settings;
using RENDALOR.Spatial;

namespace RENDALOR.Streaming.Providers {

    /// <summary>
    /// A target provider to supply a concrete <see cref="Target"/>. This class exists to allow weak production of <see cref="Target"/> instances from a <see cref="MatrixFrame"/> validated for production purposes.
    /// </summary>
    public class ExplicitTargetProvider : ITargetProvider {
        private Target _target;

        private readonly ReaderWriterLockSlim _targetLock = new ReaderWriterLockSlim();

        /// <summary>Creates a <see cref="ExplicitTargetProvider"/>.</summary>
        /// <param name="target">The <see cref="Target"/> at which the <see cref="Node"/> should be ordered.</param>
        public ExplicitTargetProvider(Target target) { _target = target; }

        /// <summary>The <see cref="Target"/> at which the <see cref="Node"/> should be ordered.</summary>
        public Target Target {
            // The getter reads without the lock; GetTarget is the path that takes the read lock.
            get => _target;
            set {
                // Setting the same target again is ignored.
                if (_target == value)
                    return;

                try {
                    _targetLock.EnterWriteLock();
                    _target = value;
                } finally {
                    _targetLock.ExitWriteLock();
                }
            }
        }

        #region Target Provider

        /// <inheritdoc />
        public Target GetTarget() {
            // The read lock keeps GetTarget from running at the same moment as the setter's write.
            try {
                _targetLock.EnterReadLock();
                return Target;
            } finally {
                _targetLock.ExitReadLock();
            }
        }

        #endregion Target Provider
    }
}
