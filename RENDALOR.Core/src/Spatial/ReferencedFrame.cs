/*
 * Holds a matrix frame expressed relative to a host reference, and the host falls back to the
 * current session's object graph root when none is given. Location queries multiply the host's own
 * location by the stored frame, and the recursion ends at the root host. Both setters raise a
 * change notification for IsValid as well as for the property itself. Equality and hashing compare
 * frame and host by value.
 */
using System;
using System.Runtime.Serialization;
using RENDALOR.Objects;
using RENDALOR.Runtime;
using Newtonsoft.Json;

namespace RENDALOR.Spatial
{
    [DataContract]
    public class ReferencedFrame : ChangeNotifyingObjectBase, ICloneable<ReferencedFrame>, IEquatable<ReferencedFrame>
    {
        public ReferencedFrame()
            : this(new MatrixFrame())
        { }

        /// <summary>
        /// Copy constructor used by Clone: it copies the frame through new MatrixFrame, but the new
        /// instance shares the same host reference.
        /// </summary>
        protected ReferencedFrame(ReferencedFrame frame)
            : this(frame.Host, new MatrixFrame(frame.Frame), false)
        { }

        public ReferencedFrame(MatrixFrame frame)
            : this((Reference)Session.Current.ObjectGraph.Root, frame, false)
        { }

        [JsonConstructor]
        public ReferencedFrame(Reference host, MatrixFrame frame, bool inWorld = false)
        {
            _host = host ?? (Reference)Session.Current.ObjectGraph.Root;
            // A world-space frame is converted into the host's local space only when a host was
            // actually passed; with a null host the frame is kept unchanged, even though the host
            // becomes the root.
            _frame = inWorld && host != null ? frame.RelativeTo(host.LocationInWorld(true)) : frame;
        }

        [DataMember]
        public MatrixFrame Frame
        {
            get => _frame;
            set
            {
                if (_frame == value)
                    return;

                _frame = value;
                // IsValid is derived from Frame, so bound listeners must also be told that it may
                // have changed.
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        [DataMember]
        public Reference Host
        {
            get => _host;
            private set
            {
                if (Equals(_host, value))
                    return;

                _host = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged();
            }
        }

        public bool IsValid => Host != null && Frame != null && Frame.IsValid;

        public ReferencedFrame Clone() => new ReferencedFrame(this);

        public MatrixFrame LocationIn(ObjectGraph objectGraph, bool neutral) =>
            Equals(Host, objectGraph.Root) ? Frame : Host.LocationIn(objectGraph, neutral).Multiply(Frame);

        public MatrixFrame LocationInWorld(bool neutral = false) =>
            Equals(Host, Session.Current.ObjectGraph.Root) ? Frame : Host.LocationInWorld(neutral).Multiply(Frame);

        public override bool Equals(object obj) => Equals(obj as ReferencedFrame);

        public bool Equals(ReferencedFrame other)
        {
            if (other is null)
                return false;

            return ReferenceEquals(other, this) ||
                   (Equals(Frame, other.Frame) && Equals(Host, other.Host));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiply by 397 wrap on overflow instead of throwing, and a
                // null member contributes 0.
                return ((Frame != null ? Frame.GetHashCode() : 0) * 397) ^ (Host != null ? Host.GetHashCode() : 0);
            }
        }

        /// <summary>
        /// The static object.Equals handles null on either side before it calls the virtual Equals.
        /// </summary>
        public static bool operator ==(ReferencedFrame left, ReferencedFrame right) => Equals(left, right);

        public static bool operator !=(ReferencedFrame left, ReferencedFrame right) => !Equals(left, right);

        private Reference _host;
        private MatrixFrame _frame;
    }
}
