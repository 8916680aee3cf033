using System.Threading;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Runtime;
using RENDALOR.Spatial;

namespace RENDALOR.Streaming.Providers {

    /// <summary>
    /// A target provider to supply a concrete <see cref="Target"/>. This class exists to allow weak production of <see cref="Target"/> instances from a <see cref="MatrixFrame"/> validated for production purposes.
    /// </summary>
    public class CartesianFrameProvider : ICartesianTargetProvider {
        private MatrixFrame _frame;
        private Reference _reference;
        private bool _inWorld;

        /// <summary>
        /// This lock guards the cached target, which is rebuilt lazily after any input changes.
        /// </summary>
        private readonly ReaderWriterLockSlim _targetLock = new ReaderWriterLockSlim();
        private Target _target;

        /// <summary>Creates a <see cref="CartesianFrameProvider"/>.</summary>
        /// <param name="frame">The <see cref="MatrixFrame"/> representing a Cartesian6D target at which the <see cref="Node"/> should be moved.</param>
        /// <param name="reference">
        /// The <see cref="Reference"/> from which to draw <see cref="CartesianFrame"/> coordinate values
        /// <para> A <see langword="null"/> value will set the <see cref="Reference"/> to the world, regardless of the <see cref="InWorld" /> value.</para></param>
        /// <param name="inWorld">Indicates whether the frame is in world space, or relative to <see cref="Reference"/>.
        /// <para>Note that this value is ignored if the <see cref="Reference"/> is <see langword="null" />, in which case it will be assumed to be <see langword="true" />.</para></param>
        public CartesianFrameProvider(MatrixFrame frame, Reference reference, bool inWorld) {
            _frame     = frame;
            // A null reference falls back to the object graph root of the current session, so a
            // reference is always stored.
            _reference = reference ?? (Reference)Session.Current.ObjectGraph.Root;
            _inWorld   = inWorld;
        }

        /// <summary>The <see cref="MatrixFrame"/> representing a Cartesian6D target.</summary>
        public MatrixFrame Frame {
            get => _frame;
            set {
                // Setting the same frame again keeps the cached target, so repeated identical
                // inputs cause no rebuild.
                if (_frame == value)
                    return;

                try {
                    _targetLock.EnterWriteLock();
                    _frame  = value;
                    // Clearing the cache forces the next GetTarget call to build a target from the
                    // new frame.
                    _target = null;
                } finally {
                    _targetLock.ExitWriteLock();
                }
            }
        }

        /// <summary>The <see cref="Reference"/> from which to draw <see cref="CartesianFrame"/> coordinate values.</summary>
        public Reference Reference {
            get => _reference;
            set {
                if (_reference == value)
                    return;

                try {
                    _targetLock.EnterWriteLock();
                    _reference = value;
                    // Clearing the cache forces the next GetTarget call to use the new reference.
                    _target    = null;
                } finally {
                    _targetLock.ExitWriteLock();
                }
            }
        }

        /// <summary>Indicates whether the frame is in world space, or relative to <see cref="Reference"/>.
        /// <para>Note that this value is ignored if the <see cref="Reference"/> is <see langword="null" />, in which case it will be assumed to be <see langword="true" />.</para></summary>
        public bool InWorld {
            get => _inWorld;
            set {
                if (value == _inWorld)
                    return;

                try {
                    _targetLock.EnterWriteLock();
                    _inWorld = value;
                    // This setter clears the cache under the write lock, like the Frame and
                    // Reference setters.
                    _target  = null;
                } finally {
                    _targetLock.ExitWriteLock();
                }
            }
        }

        #region Target Provider

        /// <inheritdoc />
        public Target GetTarget() {
            // A cached target is returned without locking; a target is built only after the cache
            // has been cleared.
            var target = _target;
            if (target != null)
                return target;

            try {
                _targetLock.EnterWriteLock();
                // The target is built from the public properties, so it reflects the latest frame,
                // reference and world flag.
                target = _target = new Target(new CompositeFrame(new ReferencedFrame(Reference, Frame, InWorld)));
            } finally {
                _targetLock.ExitWriteLock();
            }

            return target;
        }

        #endregion Target Provider
    }
}
