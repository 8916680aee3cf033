/*
 * Holds the parameters of one assembly action: an operation, a host mechanism, an optional target,
 * two flags, and a placement on the host given as either a connection socket or a matrix frame.
 * The two placement setters clear each other, so when both are assigned only through properties,
 * at most one is non-null. Setters raise change notifications through the base class, and those
 * that feed IsValid also notify it. Public constructors chain into a shared core constructor. The
 * copy constructor backs Clone, and equality and hashing use the same set of fields.
 */
using System;
using RENDALOR.Objects;
using RENDALOR.Objects.Mechanisms;
using RENDALOR.Spatial;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RENDALOR.Procedures.Actions
{
    [DataContract]
    public class AssemblyActionSettings : SettingsBase, IEquatable<AssemblyActionSettings>
    {
        private AssemblyOperation operation;
        private Mechanism host;
        private Mechanism target;
        /// <summary>
        /// Defaults stay true for constructors that do not pass the flags explicitly.
        /// </summary>
        private bool updateActiveEndPoint = true;
        private bool isTargetOnHost = true;
        private MatrixFrame _locationOnHost;
        private Connection _socketOnHost;

        /// <summary>
        /// Json.NET builds an empty instance here and then fills the DataMember properties through
        /// their setters, so the socket/location clearing also applies during deserialization.
        /// </summary>
        [JsonConstructor]
        protected AssemblyActionSettings()
        {
        }

        /// <summary>
        /// The isTargetEndEffector argument is stored as UpdateActiveEndPoint. The socket is
        /// assigned after the core constructor has run.
        /// </summary>
        public AssemblyActionSettings(AssemblyOperation operation, Mechanism host, Connection socketOnHost,
            Mechanism target, bool isTargetEndEffector, bool isTargetOnHost)
            : this(operation, host, target, isTargetEndEffector, isTargetOnHost)
        {
            SocketOnHost = socketOnHost;
        }

        public AssemblyActionSettings(AssemblyOperation operation, Mechanism host, MatrixFrame locationOnHost,
            Mechanism target, bool isTargetEndEffector, bool isTargetOnHost)
            : this(operation, host, target, isTargetEndEffector, isTargetOnHost)
        {
            LocationOnHost = locationOnHost;
        }

        /// <summary>
        /// Leaves target null. Because IsValid needs a target whenever only a socket is set, this
        /// instance reports invalid until a target is assigned.
        /// </summary>
        public AssemblyActionSettings(Mechanism host, Connection endPoint)
        {
            operation = AssemblyOperation.ChangeActiveEndPoint;
            this.host = host;
            SocketOnHost = endPoint;
        }

        public AssemblyActionSettings(Mechanism host, MatrixFrame locationOnHost)
        {
            operation = AssemblyOperation.ChangeActiveEndPoint;
            this.host = host;
            LocationOnHost = locationOnHost;
        }

        public AssemblyActionSettings(AssemblyOperation operation, Mechanism host, Mechanism target)
        {
            this.operation = operation;
            this.host = host;
            this.target = target;
        }

        /// <summary>
        /// Core constructor shared by the two public overloads above. It overrides both flag
        /// defaults.
        /// </summary>
        private AssemblyActionSettings(AssemblyOperation operation, Mechanism host, Mechanism target,
            bool updateActiveEndPoint, bool isTargetOnHost)
            : this(operation, host, target)
        {
            this.updateActiveEndPoint = updateActiveEndPoint;
            this.isTargetOnHost = isTargetOnHost;
        }

        /// <summary>
        /// Host and target are copied as references. The socket is assigned before the location,
        /// and at most one of them is non-null on the clonee, so the later setter never clears a
        /// value just copied.
        /// </summary>
        protected AssemblyActionSettings(AssemblyActionSettings clonee) : base(clonee, false)
        {
            operation = clonee.Operation;
            host = clonee.Host;
            SocketOnHost = clonee.SocketOnHost;
            target = clonee.Target;
            updateActiveEndPoint = clonee.UpdateActiveEndPoint;
            isTargetOnHost = clonee.IsTargetOnHost;
            LocationOnHost = clonee.LocationOnHost;
        }

        [DataMember]
        public AssemblyOperation Operation
        {
            get { return operation; }
            set
            {
                // A repeated value returns early, so no notification fires. IsValid is notified
                // because the Disconnect branch depends on Operation.
                if (operation == value) return;
                operation = value;
                OnPropertyChanged(nameof(Operation));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        [DataMember]
        public Mechanism Host
        {
            get { return host; }
            set
            {
                // The static object.Equals tolerates nulls on either side before it defers to the
                // mechanism's own Equals.
                if (Equals(host, value)) return;
                host = value;
                OnPropertyChanged(nameof(Host));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        [DataMember]
        public Mechanism Target
        {
            get { return target; }
            set
            {
                if (Equals(target, value)) return;
                target = value;
                OnPropertyChanged(nameof(Target));
                OnPropertyChanged(nameof(IsValid));
            }
        }

        [DataMember]
        public bool UpdateActiveEndPoint
        {
            get { return updateActiveEndPoint; }
            set
            {
                // No IsValid notification is raised here, because IsValid does not read this flag.
                if (updateActiveEndPoint == value) return;
                updateActiveEndPoint = value;
                OnPropertyChanged(nameof(UpdateActiveEndPoint));
            }
        }

        [DataMember]
        public bool IsTargetOnHost
        {
            get { return isTargetOnHost; }
            set
            {
                if (isTargetOnHost == value) return;
                isTargetOnHost = value;
                OnPropertyChanged(nameof(IsTargetOnHost));
            }
        }

        [DataMember]
        public MatrixFrame LocationOnHost
        {
            get { return _locationOnHost; }
            set
            {
                // Setting the same value returns early. When value is null the other placement is
                // left untouched, so clearing one side never wipes out the other.
                if (_locationOnHost == value) return;
                _locationOnHost = value;
                OnPropertyChanged(nameof(LocationOnHost));
                OnPropertyChanged(nameof(IsValid));

                //if there is a value to be set, clear the connection because it is either or
                if (value != null)
                {
                    // Assigning null runs the SocketOnHost setter, and that setter skips its own
                    // clearing step for null, so the two setters do not recurse.
                    SocketOnHost = null;
                }
            }
        }

        [DataMember]
        public Connection SocketOnHost
        {
            get { return _socketOnHost; }
            set
            {
                if (Equals(_socketOnHost, value)) return;

                _socketOnHost = value;

                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(SocketOnHost));

                //if there is a connection to set, clear the location on host because it is either or
                if (value != null)
                {
                    // Mirrors LocationOnHost: a non-null socket removes any frame set earlier.
                    LocationOnHost = null;
                }
            }
        }

        public override bool IsValid
        {
            get
            {
                //is there a host always required and for assembly needs to have a connection,
                //Moving the end effector requires a location on host, and MUST have a target
                //which can be either a connection or matrix

                if (Operation == AssemblyOperation.Disconnect)
                    return Host != null;

                // For any operation except Disconnect, for example: a host with a location is
                // valid whatever the target; a host with only a socket is valid only when a target
                // is present; a host with a target but no placement is invalid.
                if (Host == null) return false;
                if (Host != null && LocationOnHost != null) return true;
                if (Target == null) return false;
                if (SocketOnHost != null) return true;

                return false;
            }
        }
        public override SettingsBase Clone()
        {
            return new AssemblyActionSettings(this);
        }

        public bool Equals(AssemblyActionSettings other)
        {
            if (other is null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // IsTargetOnHost is not compared, so two settings that differ only in that flag count
            // as equal.
            return base.Equals(other) && Equals(_locationOnHost, other._locationOnHost) &&
                   Equals(_socketOnHost, other._socketOnHost) && Operation == other.Operation &&
                   Equals(Host, other.Host) && Equals(Target, other.Target) &&
                   UpdateActiveEndPoint == other.UpdateActiveEndPoint;
        }

        public override bool Equals(object other)
        {
            return Equals(other as AssemblyActionSettings);
        }

        public override int GetHashCode()
        {
            // Folds the same fields that Equals compares, multiplying by 397 and XOR-ing each one
            // in, with 0 standing in for a null reference.
            return (((((base.GetHashCode() * 397 ^ (_locationOnHost != null ? _locationOnHost.GetHashCode() : 0))
                       * 397 ^ (_socketOnHost != null ? _socketOnHost.GetHashCode() : 0)) * 397 ^ (int) Operation)
                    * 397 ^ (Host != null ? Host.GetHashCode() : 0)) * 397 ^ (Target != null ? Target.GetHashCode() : 0))
                    * 397 ^ UpdateActiveEndPoint.GetHashCode();
        }

        #region Boilerplate testing
        /// <summary>
        /// The static object.Equals returns true when both sides are null and false when only one
        /// is. Otherwise it reaches the typed Equals through the override above.
        /// </summary>
        public static bool operator ==(AssemblyActionSettings left, AssemblyActionSettings right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(AssemblyActionSettings left, AssemblyActionSettings right)
        {
            return !Equals(left, right);
        }
        #endregion
    }
}
