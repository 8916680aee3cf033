using RENDALOR.Alerts;
using RENDALOR.Control;
using RENDALOR.Extensibility;
using RENDALOR.Graphs;
using RENDALOR.Helpers;
using RENDALOR.Motion.Settings;
using RENDALOR.Numerics;
using RENDALOR.Objects.Parts;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Resources;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Acceleration;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using RENDALOR.Units.Speed;
using RENDALOR.Units.Torque;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuikGraph;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using RENDALOR.Communication;
using RuntimeSession = RENDALOR.Runtime.Session;
using AlertTopics = RENDALOR.Resources.AlertTopics;
using AlertLevel = RENDALOR.Alerts.AlertLevel;

namespace RENDALOR.Objects
{
    /// <summary>
    /// A RENDALOR joint. Represents a joint in a kinematic structure.
    /// </summary>
    [DataContract]
    public sealed partial class Joint : ObjectGraphEdgeBase, IGraphConnection<IObjectGraphVertex, Joint>, INotifyStateChanged<IJointState>, INotifyStateChanged, ILocatable, IControllableObject
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Joint"/> class.
        /// </summary>
        /// <param name="identity">The joint identifier.</param>
        /// <param name="type">The joint type.</param>
        /// <param name="source">The joint source.</param>
        /// <param name="locationOnSource">The joint position with respect to the source locator.</param>
        /// <param name="target">The joint target.</param>
        /// <param name="locationOnTarget">The target position with respect to the target locator.</param>
        /// <param name="position">The current joint position.</param>
        /// <param name="speed">The current speed of the joint (optional).</param>
        /// <param name="acceleration">The current acceleration of the joint (optional).</param>
        /// <param name="torque">The current torque of the joint (optional).</param>
        /// <param name="driver">The driver joint in case of a virtual driver mechanism (optional).</param>
        /// <param name="virtualPosition">The current position of a virtual joint (optional).</param>
        /// <param name="driverWithInvertedOrientation">A flag that indicates a virtual driver joint has an inverted orientation as compared the the virtual joint.</param>
        [JsonConstructor]
        public Joint(Identifier identity, JointType type, Part source, MatrixFrame locationOnSource, Part target, MatrixFrame locationOnTarget, IJointPosition position, IJointSpeed speed = null, IJointAcceleration acceleration = null, Torque torque = null, Joint driver = null, IJointPosition virtualPosition = null, bool driverWithInvertedOrientation = false)
            : base(identity)
        {
            #region if (source == target) throw new ArgumentAlert()

            // Compares references; a part may not be its own parent, and this check runs before
            // any state is set.
            if (source == target)
                throw new ArgumentInvalidAlert(AlertTopics.Modeling, AlertLevel.Error,
                    "Connection made between object and itself.",
                    "An object cannot be connected to itself.");

            #endregion if (Source == Target) throw new ArgumentAlert()

            Source = source;
            Target = target;

            // An empty alias is replaced by "Source to Target", but only when both part aliases
            // exist.
            if (string.IsNullOrEmpty(Identity.Alias) && !string.IsNullOrEmpty(Source.Identity?.Alias) && !string.IsNullOrEmpty(Target.Identity?.Alias))
            {
                Identity.Alias = Source.Identity.Alias + " to " + Target.Identity.Alias;
            }

            _type = type;

            // A null location is replaced by a new MatrixFrame so that the transform properties
            // never see null.
            LocationOnSource = locationOnSource ?? new MatrixFrame();
            LocationOnTarget = locationOnTarget ?? new MatrixFrame();

            var defaults = DefaultSettings.Get<JointSettings>();

            // Assigning Position runs Actuate with override, so _type must already be set; _speed
            // and _acceleration are still null at this point.
            Position = position;

            #region Speed

            // A null speed or one whose range has zero length (for example 0..0 from a max speed
            // of 0) falls back to a clone of the type's default.
            speed = speed != null && !MathNet.Numerics.Precision.AlmostEqual(speed.Range.Length.Value, 0)
                ? speed
                : Type == JointType.Revolute
                    ? (IJointSpeed)defaults?.RevoluteJointSpeed?.Clone()
                    : defaults?.PrismaticJointSpeed?.Clone();
            _speed = speed;

            #endregion Speed

            #region Acceleration

            // The same zero-length fallback applies to acceleration.
            acceleration = acceleration != null && !MathNet.Numerics.Precision.AlmostEqual(acceleration.Range.Length.Value, 0)
                ? acceleration
                : Type == JointType.Revolute
                    ? (IJointAcceleration)defaults?.RevoluteJointAcceleration?.Clone()
                    : defaults?.PrismaticJointAcceleration?.Clone();
            _acceleration = acceleration;

            #endregion Acceleration

            _torque = torque;
            _driver = driver;
            _virtualPosition = virtualPosition;
            _driverWithInvertedOrientation = driverWithInvertedOrientation;

            // Reset here; the passive constructor sets it to true after this one has run.
            _isPassive = false;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Joint"/> class.
        /// </summary>
        /// <param name="identity">The joint identifier.</param>
        /// <param name="type">The joint type.</param>
        /// <param name="source">The joint source.</param>
        /// <param name="locationOnSource">The joint position with respect to the source locator.</param>
        /// <param name="target">The joint target.</param>
        /// <param name="locationOnTarget">The target position with respect to the target locator.</param>
        /// <param name="position">The current joint position.</param>
        /// <param name="driver">The driver joint in case of a virtual driver mechanism (optional).</param>
        /// <param name="virtualPosition">The current position of a virtual joint (optional).</param>
        /// <param name="driverWithInvertedOrientation">A flag that indicates a virtual driver joint has an inverted orientation as compared the the virtual joint.</param>
        public Joint(Identifier identity, JointType type, Part source, MatrixFrame locationOnSource, Part target, MatrixFrame locationOnTarget, IJointPosition position, Joint driver = null, IJointPosition virtualPosition = null, bool driverWithInvertedOrientation = false)
            : this(identity, type, source, locationOnSource, target, locationOnTarget, position, null, null, null, driver, virtualPosition, driverWithInvertedOrientation)
        {
            // Runs after the chained constructor, which has already actuated the joint and stored
            // defaults.
            _isPassive = true;

            var defaults = DefaultSettings.Get<JointSettings>();

            // Overwrites speed and acceleration again with fresh default clones, whatever the
            // chained constructor chose.
            _speed = type == JointType.Revolute ? (IJointSpeed)defaults?.RevoluteJointSpeed?.Clone() : defaults?.PrismaticJointSpeed?.Clone();
            _acceleration = type == JointType.Revolute ? (IJointAcceleration)defaults?.RevoluteJointAcceleration?.Clone() : defaults?.PrismaticJointAcceleration?.Clone();
        }

        private IController _controller;

        [DataMember]
        public IController Controller
        {
            get { return _controller; }
            set
            {
                if (!Equals(_controller, value))
                {
                    // Detaches this joint from the previous controller's list so that it is listed
                    // by at most one controller.
                    if (_controller?.Controlled.Contains(this) == true)
                    {
                        _controller.Controlled.Remove(this);
                    }

                    _controller = value;
                    OnPropertyChanged(nameof(Controller));

                    if (_controller != null)
                    {
                        // The new controller is notified after the property change has been
                        // raised.
                        Controller.Controlled.Add(this);
                    }
                }
            }
        }

        private MatrixFrame _actuatedFrame = new MatrixFrame();
        public MatrixFrame ActuatedFrame
        {
            get { return _actuatedFrame; }
            private set
            {
                if (_actuatedFrame != value)
                {
                    _actuatedFrame = value;

                    // TargetLocationInParent depends on the actuated frame, so it is announced as
                    // changed too.
                    OnPropertyChanged(nameof(TargetLocationInParent));
                    OnPropertyChanged(nameof(ActuatedFrame));
                }
            }
        }

        private JointType _type;

        [DataMember]
        public JointType Type
        {
            get { return this._type; }
            private set
            {
                if (this._type != value)
                {
                    this._type = value;

                    OnPropertyChanged(nameof(Type));
                }
            }
        }

        private bool _isPassive;

        [DataMember]
        public bool IsPassive
        {
            get { return this._isPassive; }
            private set
            {
                if (this._isPassive != value)
                {
                    this._isPassive = value;

                    OnPropertyChanged(nameof(IsPassive));
                }
            }
        }

        private IJointPosition _position;

        /// <summary>
        /// Returns the joint position.
        /// </summary>
        /// <returns>The joint position.</returns>
        [DataMember(Order = 2)]
        public IJointPosition Position
        {
            get { return _position; }
            private set
            {
                if (!Equals(_position, value))
                {
                    _position = value;

                    if (value != null)
                    {
                        Actuate(_position, true);
                    }

                    OnPropertyChanged(nameof(Position));
                }
            }
        }

        private IJointSpeed _speed;

        [DataMember]
        public IJointSpeed Speed
        {
            get { return this._speed; }
            private set
            {
                if (!object.Equals(this._speed, value))
                {
                    this._speed = value;

                    OnPropertyChanged(nameof(Speed));
                }
            }
        }

        private IJointAcceleration _acceleration;

        [DataMember]
        public IJointAcceleration Acceleration
        {
            get { return this._acceleration; }
            private set
            {
                if (!Equals(this._acceleration, value))
                {
                    this._acceleration = value;

                    OnPropertyChanged(nameof(Acceleration));
                }
            }
        }

        private Torque _torque;

        [DataMember]
        public Torque Torque
        {
            get { return this._torque; }
            private set
            {
                if (this._torque != value)
                {
                    this._torque = value;

                    OnPropertyChanged(nameof(Torque));
                }
            }
        }

        public override MatrixFrame TargetLocationInParent
        {
            // Cached product source × actuated × target⁻¹; it stays stale until ExpireCache clears
            // the base field.
            get { return _targetLocationInParent ?? (_targetLocationInParent = LocationOnSource.Multiply(ActuatedFrame.Multiply(LocationOnTarget.Inverse()))); }
        }

        private MatrixFrame _neutralTargetLocationInParent;

        /// <summary>
        /// Returns the location that the child (<see cref="ObjectGraphEdgeBase.Target"/>) object has
        /// with respect to the parent (<see cref="ObjectGraphEdgeBase.Source"/>) object
        /// when the joint is in its default position.
        /// The result is cached until the cache expires.
        /// </summary>
        /// <returns>A the <see cref="MatrixFrame"/> instance.</returns>
        public MatrixFrame NeutralTargetLocationInParent
        {
            // The same product without the actuated frame, i.e. the pose at position zero; cleared
            // in ExpireCache.
            get { return _neutralTargetLocationInParent ?? (_neutralTargetLocationInParent = LocationOnSource.Multiply(LocationOnTarget.Inverse())); }
        }

        private Joint _driver;

        [DataMember]
        public Joint Driver
        {
            get { return this._driver; }
            internal set
            {
                if (!Equals(this._driver, value))
                {
                    this._driver = value;

                    OnPropertyChanged(nameof(Driver));
                }
            }
        }

        private IJointPosition _virtualPosition;

        [DataMember]
        public IJointPosition VirtualPosition
        {
            get { return this._virtualPosition; }
            private set
            {
                if (!Equals(this._virtualPosition, value))
                {
                    this._virtualPosition = value;

                    OnPropertyChanged(nameof(VirtualPosition));
                }
            }
        }

        private bool _driverWithInvertedOrientation;

        [DataMember]
        public bool DriverWithInvertedOrientation
        {
            get { return this._driverWithInvertedOrientation; }
            internal set
            {
                if (this._driverWithInvertedOrientation != value)
                {
                    this._driverWithInvertedOrientation = value;

                    OnPropertyChanged(nameof(DriverWithInvertedOrientation));
                }
            }
        }

        public override string ToString() => StringHelpers.ToStringFromAlias(
            this,
            $"{StringHelpers.ApplyStringConvention(JointTypeDescriptions.Description(Type), StringConvention.Start)} Joint");

        public event EventHandler StateChanged;

        public void NotifyStateChanged() => NotifyStateChanged(null);

        public void NotifyStateChanged(IJointState state)
        {
            // With no state given, a snapshot of the current state is taken at the time of the
            // event.
            StateChanged?.Invoke(this, new StateChangedEventArguments(state ?? GetCurrentState()));
        }

        public void ClearStateChangeSubscriptions()
        {
            // Drops all subscribers at once.
            StateChanged = null;
        }

        IState INotifyStateChanged.GetCurrentState() => GetCurrentState();

        public IJointState GetCurrentState() => new JointState(this);

        Joint IGraphConnection<IObjectGraphVertex, Joint>.CloneEdge() => DoCloneEdgeTo(Source, Target);

        public override IObjectGraphEdge CloneEdge() => DoCloneEdgeTo(Source, Target);

        Joint IGraphConnection<IObjectGraphVertex, Joint>.CloneEdgeTo(IObjectGraphVertex source, IObjectGraphVertex target, bool retainGuid) => DoCloneEdgeTo(source, target, retainGuid);

        public override IObjectGraphEdge CloneEdgeTo(IObjectGraphVertex source, IObjectGraphVertex target, bool retainGuid = true) => DoCloneEdgeTo(source, target, retainGuid);

        private Joint DoCloneEdgeTo(IObjectGraphVertex source, IObjectGraphVertex target, bool retainGuid = true)
        {
            // Passive joints are cloned through the passive constructor, so their speed and
            // acceleration go back to defaults; active ones copy speed, acceleration and torque.
            // The driver reference is shared, not cloned.
            var edge = this.IsPassive
                ? new Joint(Identity.Clone(retainGuid), this.Type, source as Part, LocationOnSource.Clone(), target as Part, LocationOnTarget.Clone(), this.Position?.Clone() as IJointPosition, this.Driver, this.VirtualPosition?.Clone() as IJointPosition, this.DriverWithInvertedOrientation)
                : new Joint(Identity.Clone(retainGuid), this.Type, source as Part, LocationOnSource.Clone(), target as Part, LocationOnTarget.Clone(), this.Position?.Clone() as IJointPosition, this.Speed?.Clone() as IJointSpeed, this.Acceleration?.Clone() as IJointAcceleration, this.Torque?.Clone(), this.Driver, this.VirtualPosition?.Clone() as IJointPosition, this.DriverWithInvertedOrientation);

            if (this.IsExtended)
            {
                // Extension properties are copied only when present.
                CloneExtensionPropertiesTo(edge);
            }

            return edge;
        }

        /// <summary>
        /// Sets the position of the joint and calculates the <see cref="ActuatedFrame"/>.
        /// </summary>
        /// <param name="position">The value to be set.</param>
        /// <param name="override">A flag indicating whether the value is set from the outside.</param>
        /// <param name="clamp">If `true` values that are out of bounds will be clamped to the allowed range of values.</param>
        /// <param name="speed">The joint speed (optional).</param>
        /// <param name="acceleration">The joint acceleration (optional).</param>
        /// <returns>The actuated transformation frame as matrix frame.</returns>
        public MatrixFrame Actuate(IJointPosition position, bool @override, bool clamp = true, IJointSpeed speed = null, IJointAcceleration acceleration = null)
        {
            // Converts to raw doubles; a null position would throw here.
            return Actuate(((IMeasurement) position).ToDouble(), @override, clamp, (speed != null ? ((IMeasurement) speed).ToDouble() : (double?) null), (acceleration != null ? ((IMeasurement) acceleration).ToDouble() : (double?) null));
        }

        /// <summary>
        /// Sets the position of the joint and calculates the <see cref="ActuatedFrame"/>.
        /// </summary>
        /// <param name="position">The value to be set.</param>
        /// <param name="override">A flag indicating whether the value is set from the outside.</param>
        /// <param name="clamp">If `true` values that are out of bounds will be clamped to the allowed range of values.</param>
        /// <param name="speed">The joint speed (optional).</param>
        /// <param name="acceleration">The joint acceleration (optional).</param>
        /// <param name="virtualPosition">The virtual position of a virtual joint (optional).</param>
        /// <returns>The actuated transformation frame as matrix frame.</returns>
        public MatrixFrame Actuate(double position, bool @override, bool clamp = true, double? speed = null, double? acceleration = null, double virtualPosition = double.NaN)
        {
            // The identity frame is returned for joint types other than revolute and prismatic.
            var actuatedFrame = MatrixFrame.Identity;
            var jointType = Type;

            if (jointType == JointType.Revolute)
            {
                // Clamping uses the position range, e.g. 4 rad with limits -3..3 gives 3 rad.
                var angle = clamp ? (rad)_position.Range.Clamp((rad)position) : (rad)position;

                // The stored position changes only with override, together with ActuatedFrame;
                // otherwise the frame is just a preview.
                if (@override)
                {
                    _position.Value = angle;
                }

                if (speed != null)
                {
                    // Throws if Speed is null, which can happen when no default settings were
                    // found.
                    Speed.Value = (rad_s)speed.Value;
                }

                if (acceleration != null)
                {
                    Acceleration.Value = (rad_s2)acceleration.Value;
                }

                {
                    if (double.IsNaN(virtualPosition))
                    {
                        actuatedFrame = MatrixFrame.Identity.RotateAroundZ(angle);
                    }
                    else
                    {
                        // A virtual position takes precedence over the clamped angle for the
                        // frame, though the stored position is still the clamped angle.
                        actuatedFrame = MatrixFrame.Identity.RotateAroundZ((rad)virtualPosition);
                    }

                    if (@override)
                    {
                        // Only an override updates the frame and clears the caches; otherwise the
                        // frame is just returned as a preview.
                        ActuatedFrame = actuatedFrame;
                        ExpireCache();
                    }
                }

                return actuatedFrame;
            }
            else if (jointType == JointType.Prismatic)
            {
                // Prismatic positions are clamped in metres.
                var d = clamp ? (m)_position.Range.Clamp((m)position) : (m)position;

                if (@override)
                {
                    _position.Value = d;
                }

                if (speed != null)
                {
                    Speed.Value = (m_s)speed.Value;
                }

                if (acceleration != null)
                {
                    Acceleration.Value = (m_s2)acceleration.Value;
                }

                {
                    if (double.IsNaN(virtualPosition))
                    {
                        actuatedFrame = MatrixFrame.Identity.TranslateAlongZ(d);
                    }
                    else
                    {
                        // The virtual position replaces the clamped distance for the frame.
                        actuatedFrame = MatrixFrame.Identity.TranslateAlongZ((m)virtualPosition);
                    }

                    if (@override)
                    {
                        ActuatedFrame = actuatedFrame;
                        ExpireCache();
                    }
                }

                return actuatedFrame;
            }

            return actuatedFrame;
        }

        public DualQuaternion ActuateDual(IJointPosition position, bool @override, bool derivative, bool clamp = true)
        {
            return ActuateDual(((IMeasurement) position).ToDouble(), @override, derivative, clamp);
        }

        public DualQuaternion ActuateDual(double position, bool @override = false, bool derivative = false, bool clamp = true)
        {
            var output = new DualQuaternion();

            if (Type == JointType.Revolute)
            {
                // The value is clamped in radians but kept as a raw double for the quaternion
                // maths.
                var angle = clamp ? _position.Range.Clamp((rad) position).Value : position;

                if (derivative)
                {
                    // Derivative of the half-angle rotation quaternion: d/dθ (cos θ/2, sin θ/2) =
                    // ½(−sin θ/2, cos θ/2).
                    double cos = .5 * Math.Cos(angle * .5);
                    double sin = .5 * -Math.Sin(angle * .5);

                    output = new DualQuaternion(Quaternion.Zero, new Quaternion(sin, 0, 0, Vector3D.ZAxis.Z * cos, false), false);
                }
                else
                {
                    output = new DualQuaternion(Quaternion.Zero, new Quaternion(Vector3D.ZAxis, (rad) angle), true);
                }

                // A derivative or non-override call returns before any state changes.
                if (!@override || derivative)
                {
                    return output;
                }

                _position.Value = (rad)angle;
            }
            else if (Type == JointType.Prismatic)
            {
                var z = clamp ? _position.Range.Clamp((m) position).Value : position;

                if (derivative)
                {
                    // The derivative of a translation along Z is constant and independent of z;
                    // the real part is zeroed.
                    output = new DualQuaternion(new QuaternionFrame(new Numerics.Quaternion(0, 0, 0, 1), Numerics.Quaternion.Unit, true), false);
                    output.Real = Quaternion.Zero;
                }
                else
                {
                    output = new DualQuaternion(new QuaternionFrame(new Numerics.Quaternion(0, 0, 0, z), Numerics.Quaternion.Unit, true), true);
                }

                if (!@override || derivative)
                {
                    return output;
                }

                _position.Value = (m)z;
            }

            // Reached only when override is set and derivative is false, or for other joint types,
            // in which case the identity dual quaternion is stored.
            ActuatedFrame = new MatrixFrame(new QuaternionFrame(output));
            ExpireCache();

            return output;
        }

        /// <summary>
        /// Calculates the location of the child object with respect to the parent object of to another object.
        /// </summary>
        /// <param name="reference">The other object.</param>
        /// <param name="graph">The object graph in which the calculation shall be performed.</param>
        /// <param name="neutral">If true, use the neutral poses, otherwise the current actual poses.</param>
        /// <returns>A <see cref="MatrixFrame"/> instance.</returns>
        public MatrixFrame LocationWithRespectTo(IObjectGraphVertex reference, ObjectGraph graph, bool neutral = false)
        {
            return LocationIn(graph, neutral).RelativeTo(((ILocatable)reference).LocationIn(graph, neutral));
        }

        /// <summary>
        /// Calculates the location of the child object with respect to the parent object in the <see cref="RuntimeSession.Current"/> graph .
        /// </summary>
        /// <param name="neutral">If true, use the neutral poses, otherwise the current actual poses.</param>
        /// <returns>A <see cref="MatrixFrame"/> instance.</returns>
        public MatrixFrame LocationInWorld(bool neutral = false)
        {
            // Only the neutral world location is cached until ExpireCache; the actual pose is
            // computed on every call.
            if (neutral && _neutralLocationInWorld != null)
            {
                return _neutralLocationInWorld;
            }

            var location = LocationIn(RuntimeSession.Current.ObjectGraph, neutral);

            if (neutral)
            {
                _neutralLocationInWorld = location;
            }

            return location;
        }

        private MatrixFrame _neutralLocationInWorld = null;

        /// <summary>
        /// Calculates the location of the child object with respect the parent object in the world coordinate system of a given <see cref="ObjectGraph"/>.
        /// </summary>
        /// <param name="graph">The object graph in which the calculation shall be performed.</param>
        /// <param name="neutral">If true, use the neutral poses, otherwise the current actual poses.</param>
        /// <returns>A <see cref="MatrixFrame"/> instance.</returns>
        public MatrixFrame LocationIn(ObjectGraph graph, bool neutral = false)
        {
            // The world pose of the source times the joint's offset on the source.
            return graph.LocateInRoot(Source, neutral).Multiply(LocationOnSource);
        }

        public override void ExpireCache()
        {
            _neutralTargetLocationInParent = null;
            _neutralLocationInWorld = null;

            base.ExpireCache();

            // Every cache expiry raises StateChanged, including each override actuation.
            NotifyStateChanged();
        }
    }
}
