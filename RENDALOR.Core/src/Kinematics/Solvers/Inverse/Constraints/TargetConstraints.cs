/*
 * Describes when an inverse-kinematics target counts as reached: the whole position may be free,
 * the whole orientation may be free, and bounded translation or rotation intervals per axis may be
 * added through a CartesianConstraints. Static Create overloads, exposed as functions under one
 * shared function set, turn optional min/max pairs into intervals and finish in the constructor.
 * GetProperties passes a target and these constraints to workspace analysis to list frames inside
 * the reach envelope. Property setters raise change notifications, and equality and hashing cover
 * the two flags, Identity and the additional freedom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using RENDALOR.Kinematics.Workspace;
using RENDALOR.Motion.Settings;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;

namespace RENDALOR.Kinematics.Solvers.Inverse.Constraints
{
    [DataContract]
    public class TargetConstraints : SettingsBase, IEquatable<TargetConstraints>
    {
        /// <summary>
        /// Shared identifier that groups every Create overload into one function set; it is only an
        /// opaque key and is never parsed.
        /// </summary>
        private const string TargetConstraintsFunctionSet = "b35ab49d-846e-49c5-bf0b-e296d7080e63";

        /// <summary>
        /// Backing field for IsPositionFree; written directly by the constructors so that building
        /// an instance raises no change notifications.
        /// </summary>
        private bool isPositionFree;

        private bool isOrientationFree;

        /// <summary>
        /// Per-axis translation and rotation intervals; the public constructor replaces null with
        /// an empty CartesianConstraints, but the property setter can still store null.
        /// </summary>
        private CartesianConstraints additionalFreedom;

        [Function("773b3965-95c1-4546-abf4-d9ece73b0ec0", "Target Constraints",
            "Constraints", "", 0)]
        [FunctionSet(TargetConstraintsFunctionSet, "Target Constraints",
            "Constraints",
            "Defines how a target can be considered reached.\nE.g. adding rotational freedom around the Z-axis will allow the endpoint to rotate freely about that axis.", -1)]
        public static void Create([Default(null)] string alias, [Default(false)] bool isPositionFree, [Default(false)] bool isOrientationFree, out TargetConstraints constraints)
        {
            // Passing null freedom makes the constructor substitute a new empty
            // CartesianConstraints, so only the two flags carry meaning here.
            constraints = new TargetConstraints(alias, null, isPositionFree, isOrientationFree);
        }

        [FunctionSet(TargetConstraintsFunctionSet)]
        [FunctionSuite("{8121981E-84E2-41DF-8907-5CA59CBABBE6}")]
        [Function("7b99fb0b-111c-4ae5-be53-b4b3c9d24ef6", "Target Constraints", "Constraints", "", 1)]
        public static void Create([Default(null)] string alias, [Default(Axis.Z)] Axis rotationAxis, [Default(null)] Angle minRotation, [Default(null)] Angle maxRotation,
            out TargetConstraints constraints)
        {
            // Delegates to the full overload with both flags false and no translation bounds, so
            // only the single-axis rotation interval can survive.
            Create(alias, false, false, null, null, null, null, null, null, rotationAxis, minRotation, maxRotation, out constraints);
        }

        [FunctionSet(TargetConstraintsFunctionSet)]
        [Function("{07419818-CAAE-4DAD-821E-36BAAB9D5D9E}", "Target Constraints",
            "Constraints", "", 2)]
        public static void Create([Default(null)] string alias, [Default(null)] Length minXTranslation, [Default(null)] Length maxXTranslation,
            [Default(null)] Length minYTranslation, [Default(null)] Length maxYTranslation, [Default(null)] Length minZTranslation, [Default(null)] Length maxZTranslation,
            out TargetConstraints constraints)
        {
            Create(alias, false, false, minXTranslation, maxXTranslation, minYTranslation, maxYTranslation,
                minZTranslation, maxZTranslation, Axis.Z, null, null, out constraints);
        }

        [FunctionSet(TargetConstraintsFunctionSet)]
        [Function("{7B11F023-D57A-4F93-A121-7101AAD128F5}", "Target Constraints",
            "Constraints", "", 3)]
        public static void Create([Default(null)] string alias, [Default(false)] bool isPositionFree, [Default(false)] bool isOrientationFree, [Default(null)] Length minXTranslation, [Default(null)] Length maxXTranslation,
            [Default(null)] Length minYTranslation, [Default(null)] Length maxYTranslation, [Default(null)] Length minZTranslation, [Default(null)] Length maxZTranslation, [Default(Axis.Z)] Axis rotationAxis, [Default(null)] Angle minRotation, [Default(null)] Angle maxRotation,
            out TargetConstraints constraints)
        {
            // An axis gets an interval only when both bounds are given: minX = 0 m with maxX =
            // null yields null, and that axis carries no translation freedom.
            var xTranslation = minXTranslation != null && maxXTranslation != null ? new UnitizedInterval<Metre>(minXTranslation, maxXTranslation) : null;
            var yTranslation = minYTranslation != null && maxYTranslation != null ? new UnitizedInterval<Metre>(minYTranslation, maxYTranslation) : null;
            var zTranslation = minZTranslation != null && maxZTranslation != null ? new UnitizedInterval<Metre>(minZTranslation, maxZTranslation) : null;

            // Here the alias becomes the Identity of the CartesianConstraints; the
            // TargetConstraints itself gets the alias through the base constructor.
            var translation = new CartesianConstraints(xTranslation, yTranslation, zTranslation)
            {
                Identity = new Identifier(alias)
            };

            // Rotation freedom is added about one chosen axis only, and only when both angle
            // bounds are present; otherwise rotationAxis is ignored.
            if (minRotation != null && maxRotation != null)
                translation.SetOrientationFreedom(rotationAxis, new UnitizedInterval<rad>(minRotation, maxRotation));

            // The flags are stored separately from the intervals, so a caller can set
            // IsPositionFree and also give translation bounds.
            constraints = new TargetConstraints(alias, translation, isPositionFree, isOrientationFree);
        }

        [FunctionSet(TargetConstraintsFunctionSet)]
        [Function("{2D617F60-C358-4717-A663-34129B920323}", "Target Constraints",
            "Constraints", "", 4)]
        public static void Create([Default(null)] string alias, [Default(null)] Length minXTranslation, [Default(null)] Length maxXTranslation,
            [Default(null)] Length minYTranslation, [Default(null)] Length maxYTranslation, [Default(null)] Length minZTranslation, [Default(null)] Length maxZTranslation,
            [Default(null)] Angle minXRotation, [Default(null)] Angle maxXRotation,
            [Default(null)] Angle minYRotation, [Default(null)] Angle maxYRotation,
            [Default(null)] Angle minZRotation, [Default(null)] Angle maxZRotation,
            out TargetConstraints constraints)
        {
            var xTranslation = minXTranslation != null && maxXTranslation != null ? new UnitizedInterval<Metre>(minXTranslation, maxXTranslation) : null;
            var yTranslation = minYTranslation != null && maxYTranslation != null ? new UnitizedInterval<Metre>(minYTranslation, maxYTranslation) : null;
            var zTranslation = minZTranslation != null && maxZTranslation != null ? new UnitizedInterval<Metre>(minZTranslation, maxZTranslation) : null;

            var xRotation = minXRotation != null && maxXRotation != null ? new UnitizedInterval<rad>(minXRotation, maxXRotation) : null;
            var yRotation = minYRotation != null && maxYRotation != null ? new UnitizedInterval<rad>(minYRotation, maxYRotation) : null;
            var zRotation = minZRotation != null && maxZRotation != null ? new UnitizedInterval<rad>(minZRotation, maxZRotation) : null;

            // The six-argument constructor receives all intervals at once; each stays null unless
            // both of its bounds were supplied.
            var freedom = new CartesianConstraints(xTranslation, yTranslation, zTranslation, xRotation, yRotation, zRotation);

            // The object initializer runs after base(alias), so Identity is assigned a second time
            // from the same alias.
            constraints = new TargetConstraints(alias, freedom)
            {
                Identity = new Identifier(alias)
            };
        }

        [FunctionSet(TargetConstraintsFunctionSet)]
        [Function("{006DBC13-2ED4-4B69-B3FD-17B77F2458B1}", "Target Constraints",
            "Constraints", "", 5)]
        public static void Create([Default(null)] string alias,
            [Default(null)] Angle minXRotation, [Default(null)] Angle maxXRotation,
            [Default(null)] Angle minYRotation, [Default(null)] Angle maxYRotation,
            [Default(null)] Angle minZRotation, [Default(null)] Angle maxZRotation,
            out TargetConstraints constraints)
        {
            // Uses explicit if statements instead of the ternaries above, with the same rule: a
            // rotation interval exists only when both its bounds are given.
            UnitizedInterval<rad> x = null, y = null, z = null;

            if (minXRotation != null && maxXRotation != null)
                x = new UnitizedInterval<rad>(minXRotation, maxXRotation);

            if (minYRotation != null && maxYRotation != null)
                y = new UnitizedInterval<rad>(minYRotation, maxYRotation);

            if (minZRotation != null && maxZRotation != null)
                z = new UnitizedInterval<rad>(minZRotation, maxZRotation);

            // Null translation intervals leave position fixed, so only orientation can vary within
            // the given angle bounds.
            var orientation = new CartesianConstraints(null, null, null, x, y, z);

            constraints = new TargetConstraints(alias, orientation)
            {
                Identity = new Identifier(alias)
            };
        }

        /// <summary>
        /// Creates a sequence of frames that corresponds to each target frame within this target's
        /// reach envelope.
        /// </summary>
        /// <param name="targetGoal">The target from which the reach envelope will be computed.</param>
        /// <param name="regionConstraints">The constraints that define how the region is computed about the target.</param>
        /// <param name="frames">A sequence of frames along the reach envelope.</param>
        public static void GetProperties(Target targetGoal, TargetConstraints regionConstraints,
            [Default(null)]                      Length regionLengthDivision,
            [Default(null)]                       Angle regionAngleDivision,
            [Default(false)]                        bool axisCombination,
            out List<MatrixFrame>                   frames)
        {
            // All the work happens in InverseWorkspaceAnalysis.GetRegionFrames; this method only
            // adapts the call to the out-parameter form used by the function attributes.
            frames = InverseWorkspaceAnalysis.GetRegionFrames(targetGoal, regionConstraints, regionLengthDivision, regionAngleDivision, axisCombination);
        }

        public TargetConstraints(string alias = null, CartesianConstraints additionalFreedom = null, bool isPositionFree = false, bool isOrientationFree = false) : base(alias)
        {
            // Guarantees a non-null freedom object after construction, which keeps the IsDefault
            // test meaningful for freshly built instances.
            this.additionalFreedom = additionalFreedom ?? new CartesianConstraints();
            this.isPositionFree = isPositionFree;
            this.isOrientationFree = isOrientationFree;
        }

        /// <summary>
        /// Copy constructor used by Clone; it copies the flags directly and clones the freedom
        /// object so the copy does not share it.
        /// </summary>
        protected TargetConstraints(TargetConstraints clonee) : base(clonee, false)
        {
            // The null-conditional call keeps a null AdditionalFreedom as null in the copy instead
            // of throwing.
            additionalFreedom = (CartesianConstraints) clonee.AdditionalFreedom?.Clone();
            isPositionFree = clonee.IsPositionFree;
            isOrientationFree = clonee.IsOrientationFree;
        }

        [DataMember]
        public bool IsPositionFree
        {
            get { return isPositionFree; }
            set
            {
                // Returning early on an unchanged value avoids raising a change notification when
                // nothing changed.
                if (isPositionFree == value)
                    return;

                isPositionFree = value;

               OnPropertyChanged(nameof(IsPositionFree));
            }
        }

        [DataMember]
        public bool IsOrientationFree
        {
            get { return isOrientationFree; }
            set
            {
                if (isOrientationFree == value)
                    return;

                isOrientationFree = value;

                // Raised before the property's own notification because IsDefault reads
                // IsOrientationFree.
                OnPropertyChanged(nameof(IsDefault));
                OnPropertyChanged();
            }
        }

        [DataMember]
        public CartesianConstraints AdditionalFreedom
        {
            get { return additionalFreedom; }
            set
            {
                // If the same value is assigned again, the method returns here and raises no
                // notifications.
                if (additionalFreedom == value)
                    return;

                additionalFreedom = value;

                OnPropertyChanged();
                OnPropertyChanged(nameof(IsDefault));
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this reads as (no flags and freedom is
        /// default) or freedom is null; for example, IsPositionFree = true with null freedom still
        /// returns true.
        /// </summary>
        public bool IsDefault => !IsPositionFree && !IsOrientationFree && AdditionalFreedom?.IsDefault == true || AdditionalFreedom == null;

        public override SettingsBase Clone() => new TargetConstraints(this);

        /// <summary>
        /// Value equality over the same four members that GetHashCode combines, so equal instances
        /// hash alike.
        /// </summary>
        public bool Equals(TargetConstraints other)
        {
            // This uses the overloaded == operator, which calls the two-argument static
            // object.Equals; it returns true only when other is null and does not recurse back
            // into this method.
            if (other == null)
                return false;

            if (ReferenceEquals(this, other))
                return true;

            // object.Equals handles a null freedom on either side, so two null freedoms compare
            // equal and a single null compares unequal.
            return IsPositionFree == other.IsPositionFree && IsOrientationFree == other.IsOrientationFree &&
                   Identity.Equals(other.Identity) && object.Equals(AdditionalFreedom, other.AdditionalFreedom);
        }

        public override bool Equals(object obj) => Equals(obj as TargetConstraints);

        public override int GetHashCode()
        {
            // Starts from Identity and folds in each field with the prime multiplier 397, so the
            // same flag values in a different order give different hashes.
            var hashCode = Identity.GetHashCode();

            hashCode = (hashCode * 397) ^ IsPositionFree.GetHashCode();
            hashCode = (hashCode * 397) ^ IsOrientationFree.GetHashCode();
            // A null freedom contributes 0, which matches the Equals rule that two null freedoms
            // are equal.
            hashCode = (hashCode * 397) ^ (AdditionalFreedom != null ? AdditionalFreedom.GetHashCode() : 0);

            return hashCode;
        }

        /// <summary>
        /// Equals(left, right) resolves to the static object.Equals: two nulls are equal, a single
        /// null is unequal, otherwise it dispatches to the typed Equals.
        /// </summary>
        public static bool operator ==(TargetConstraints left, TargetConstraints right) => Equals(left, right);

        public static bool operator !=(TargetConstraints left, TargetConstraints right) => !Equals(left, right);
    }
}
