/*
 * Holds the settings for a force-control action: a force reference, a six-component force/torque
 * screw and a displacement frame. Both constructors check IsValid and throw when it fails. The
 * static Create builds the screw from a single force on one axis, leaving the other five
 * components at zero, and starts the displacement frame from the default settings' displacements.
 * The setters raise change notifications, and Clone goes through the protected copy constructor.
 */
using RENDALOR.Alerts;
using RENDALOR.Physics;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Runtime;
using RENDALOR.Spatial;
using RENDALOR.Units.Force;
using RENDALOR.Units.Torque;
using RENDALOR.Units.Length;
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Procedures.Actions
{
    [DataContract]
    public class ForceControlSettings : SettingsBase, IEquatable<ForceControlSettings>
    {
        private ForceReference _reference;

        private ForceTorqueScrew _forces;

        private EulerFrame _displacements;

        public static void Create(
            [Default(null)] string alias,
            Force force,
            ForceReference reference,
            Axis direction,
            [Default(null)] Length displacement,
            out ForceControlSettings settings)
        {
            // Slots 0–2 become the newton force components and slots 3–5 the newton-metre torques;
            // any slot that is not set stays 0.
            var forcesDouble = new double[6];

            EulerFrame DisplacementFrame = new EulerFrame(DefaultSettings.Get<ForceControlSettings>(false).Displacements);
            // A non-null displacement puts the same length on x, y and z of the position; when it
            // is null, the position from the defaults is kept.
            if (displacement != null)
                DisplacementFrame.Position = new Vector3D(
                    x: (Metre)displacement,
                    y: (Metre)displacement,
                    z: (Metre)displacement
                    );

            // The axis value is used as the array index, so it must lie between 0 and 5. For
            // example, an axis whose value is 2 fills only the third force component.
            forcesDouble[(int) direction] = force.ToDouble();
            settings = new ForceControlSettings(
            reference: reference,
            forces: new ForceTorqueScrew((Newton)forcesDouble[0], (Newton)forcesDouble[1], (Newton)forcesDouble[2], (NewtonMeter)forcesDouble[3], (NewtonMeter)forcesDouble[4], (NewtonMeter)forcesDouble[5]),
            displacements: DisplacementFrame,
            alias: alias);
        }

        [JsonConstructor]
        public ForceControlSettings(ForceReference reference, ForceTorqueScrew forces, EulerFrame displacements, string alias = null) : base(alias)
        {
            _reference = reference;
            _forces = forces;
            _displacements = displacements;

            // IsValid reads the properties, so this check must come after all three fields are
            // assigned. A null screw or an invalid displacement frame throws here.
            if (!IsValid)
                throw new ArgumentInvalidAlert(
                "Force control settings construction failed.",
                nameof(reference) + ", "
                + nameof(forces) + ", "
                + nameof(displacements)
                );

        }

        protected ForceControlSettings(ForceControlSettings clonee) : base(clonee, false)
        {
            _reference = clonee.Reference;
            _forces = clonee.Forces.Clone();
            // The frame is rebuilt from the clonee's position and rotation instead of reusing the
            // clonee's frame object.
            _displacements = new EulerFrame(clonee.Displacements.Position, clonee.Displacements.Rotation);

            if (!IsValid)
                throw new ArgumentInvalidAlert(
                "Force control settings construction failed.",
                "reference, forces, displacements"
                );
        }

        [DataMember]
        public ForceReference Reference
        {
            get => _reference;
            set
            {
                if (_reference == value)
                    return;
                _reference = value;
                OnPropertyChanged(nameof(Reference));
            }
        }

        [DataMember]
        public ForceTorqueScrew Forces
        {
            get => _forces;
            set
            {
                // The static Equals also copes with a null on either side. The setter reports
                // IsValid as changed because validity depends on this value.
                if (Equals(_forces, value))
                    return;
                _forces = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Forces));
            }
        }

        [DataMember]
        public EulerFrame Displacements
        {
            get => _displacements;
            set
            {
                if (Equals(_displacements, value))
                    return;
                _displacements = value;
                OnPropertyChanged(nameof(IsValid));
                OnPropertyChanged(nameof(Displacements));
            }
        }
        /// <summary>
        /// Reference plays no part in validity.
        /// </summary>
        public override bool IsValid =>
            Forces != null && Displacements?.IsValid == true;

        public override SettingsBase Clone() => new ForceControlSettings(this);

        public bool Equals(ForceControlSettings other)
        {
            if (other == null)
                return false;
            // && binds tighter than ||, so the result is true either for the same instance or when
            // the identity and all three values match.
            return ReferenceEquals(this, other)
                || Identity.Equals(other.Identity)
                && (Reference == other.Reference)
                && Forces.Equals(other.Forces)
                && Displacements.Equals(other.Displacements);
        }

        /// <summary>
        /// An object that is not a ForceControlSettings becomes null and compares false.
        /// </summary>
        public override bool Equals(object obj) => Equals(obj as ForceControlSettings);
    }
}
