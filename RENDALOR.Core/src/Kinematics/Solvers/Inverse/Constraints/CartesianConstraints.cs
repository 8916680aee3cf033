/*
 * Describes the allowed Cartesian freedom of an inverse-kinematics target as six optional
 * intervals, three translations in metres and three rotations in radians, where a null interval
 * marks that axis as held fixed. The interval properties raise change notifications for themselves
 * and for the flags derived from them. The fluent Constrain and SetOrientationFreedom methods
 * write those intervals and return the same instance for chaining. Equality compares the inherited
 * Identity first and then all six intervals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using RENDALOR.Spatial;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Newtonsoft.Json;

namespace RENDALOR.Kinematics.Solvers.Inverse.Constraints
{
	[DataContract]
	public class CartesianConstraints : SettingsBase, IEquatable<CartesianConstraints>
	{
		/// <summary>
		/// Backing fields for the six axes; null means the axis is locked, and a non-null interval
		/// gives the range the axis may move within.
		/// </summary>
		private UnitizedInterval<Metre> _xTranslation;
		private UnitizedInterval<Metre> _yTranslation;
		private UnitizedInterval<Metre> _zTranslation;
		private UnitizedInterval<rad> _xRotation;
		private UnitizedInterval<rad> _yRotation;
		private UnitizedInterval<rad> _zRotation;

		/// <summary>
		/// Leaves every axis null, so a freshly deserialized or default instance starts with
		/// position and orientation fully fixed.
		/// </summary>
		[JsonConstructor]
		public CartesianConstraints()
		{
		}
		
		/// <summary>
		/// Sets only translations; the rotation fields stay null, so orientation is fully fixed.
		/// </summary>
		public CartesianConstraints(UnitizedInterval<Metre> xTranslation = null, UnitizedInterval<Metre> yTranslation = null, UnitizedInterval<Metre> zTranslation = null)
		{
			_xTranslation = xTranslation;
			_yTranslation = yTranslation;
			_zTranslation = zTranslation;
		}

		/// <summary>
		/// Translations stay null (position fixed); exactly one rotation axis is freed, defaulting
		/// to a ±1e9 rad range rather than the ±π default SetOrientationFreedom would use.
		/// </summary>
		public CartesianConstraints(Axis axis = Axis.Z, UnitizedInterval<rad> rotation = null)
		{
			SetOrientationFreedom(axis, rotation ?? new UnitizedInterval<rad>(-1e9, 1e9));
		}
		
		/// <summary>
		/// Chains to the translation-only constructor, then frees the single chosen rotation axis
		/// the same way as the axis-only constructor.
		/// </summary>
		public CartesianConstraints(
			UnitizedInterval<Metre> xTranslation = null, 
			UnitizedInterval<Metre> yTranslation = null, 
			UnitizedInterval<Metre> zTranslation = null,
			Axis axis = Axis.Z,
			UnitizedInterval<rad> rotation = null)
			: this(xTranslation, yTranslation, zTranslation)
		{
			SetOrientationFreedom(axis, rotation ?? new UnitizedInterval<rad>(-1e9, 1e9));
		}
		
		/// <summary>
		/// Assigns all six fields directly without validation, so more than one rotation may be set
		/// here and IsValid can then be false.
		/// </summary>
		public CartesianConstraints(
			UnitizedInterval<Metre> xTranslation = null, 
			UnitizedInterval<Metre> yTranslation = null, 
			UnitizedInterval<Metre> zTranslation = null,
			UnitizedInterval<rad> xRotation = null,
			UnitizedInterval<rad> yRotation = null,
			UnitizedInterval<rad> zRotation = null)
		{
			_xTranslation = xTranslation;
			_yTranslation = yTranslation;
			_zTranslation = zTranslation;
			_xRotation = xRotation;
			_yRotation = yRotation;
			_zRotation = zRotation;
		}

		/// <summary>
		/// Copies the interval references from the source instance; the rotations are read from its
		/// fields and the translations through its properties.
		/// </summary>
		protected CartesianConstraints(CartesianConstraints clonee) : base(clonee, false)
		{
			_xTranslation = clonee.XTranslation;
			_yTranslation = clonee.YTranslation;
			_zTranslation = clonee.ZTranslation;
			_zRotation = clonee._zRotation;
			_yRotation = clonee._yRotation;
			_xRotation = clonee._xRotation;
		}

		/// <summary>
		/// True when the axis interval is null, that is, when the axis has no range and is locked.
		/// </summary>
		public bool IsXTranslationConstrained => XTranslation == null;

		public bool IsYTranslationConstrained => YTranslation == null;

		public bool IsZTranslationConstrained => ZTranslation == null;

		[DataMember]
		public UnitizedInterval<Metre> XTranslation
		{
			get { return _xTranslation; }
			private set
			{
				// Skips assignment and notifications when the value is unchanged, so bindings are
				// not refreshed for no-op writes.
				if (Equals(_xTranslation, value))
					return;
				_xTranslation = value;
				// Notifies every flag that reads this field before the property itself, so
				// listeners reacting to XTranslation see consistent derived values.
				OnPropertyChanged(nameof(IsXTranslationConstrained));
				OnPropertyChanged(nameof(IsPositionFixed));
				OnPropertyChanged(nameof(IsDefault));
				OnPropertyChanged(nameof(XTranslation));
			}
		}

		[DataMember]
		public UnitizedInterval<Metre> YTranslation
		{
			get { return _yTranslation; }
			private set
			{
				if (Equals(_yTranslation, value))
					return;
				_yTranslation = value;
				OnPropertyChanged(nameof(IsYTranslationConstrained));
				OnPropertyChanged(nameof(IsPositionFixed));
				OnPropertyChanged(nameof(IsDefault));
				OnPropertyChanged(nameof(YTranslation));
			}
		}

		[DataMember]
		public UnitizedInterval<Metre> ZTranslation
		{
			get { return _zTranslation; }
			private set
			{
				if (Equals(_zTranslation, value))
					return;
				_zTranslation = value;
				OnPropertyChanged(nameof(IsZTranslationConstrained));
				OnPropertyChanged(nameof(IsPositionFixed));
				OnPropertyChanged(nameof(IsDefault));
				OnPropertyChanged(nameof(ZTranslation));
			}
		}

		public bool IsXRotationConstrained => XRotation == null;
		
		public bool IsYRotationConstrained => YRotation == null;

		public bool IsZRotationConstrained => ZRotation == null;

		[DataMember]
		public UnitizedInterval<rad> XRotation
		{
			get => _xRotation;
			private set
			{
				if (Equals(_xRotation, value))
					return;
				// Assigns only this axis, so the other two rotations keep their ranges.
				_xRotation = value;
				OnPropertyChanged(nameof(IsXRotationConstrained));
				OnPropertyChanged(nameof(IsOrientationFixed));
				OnPropertyChanged(nameof(IsDefault));
				OnPropertyChanged(nameof(IsOrientationConstrained));
				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged(nameof(IsOverConstrainedOrientation));
				OnPropertyChanged(nameof(XRotation));
			}
		}

		[DataMember]
		public UnitizedInterval<rad> YRotation
		{
			get => _yRotation;
			private set
			{
				if (Equals(_yRotation, value))
					return;
				_yRotation = value;
				OnPropertyChanged(nameof(IsYRotationConstrained));
				OnPropertyChanged(nameof(IsOrientationFixed));
				OnPropertyChanged(nameof(IsDefault));
				OnPropertyChanged(nameof(IsOrientationConstrained));
				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged(nameof(IsOverConstrainedOrientation));
				OnPropertyChanged(nameof(YRotation));
			}
		}

		[DataMember]
		public UnitizedInterval<rad> ZRotation
		{
			get => _zRotation;
			private set
			{
				if (Equals(_zRotation, value))
					return;
				_zRotation = value;
				OnPropertyChanged(nameof(IsZRotationConstrained));
				OnPropertyChanged(nameof(IsOrientationFixed));
				OnPropertyChanged(nameof(IsDefault));
				OnPropertyChanged(nameof(IsOrientationConstrained));
				OnPropertyChanged(nameof(IsValid));
				OnPropertyChanged(nameof(IsOverConstrainedOrientation));
				OnPropertyChanged(nameof(ZRotation));
			}
		}

		/// <summary>
		/// True only when all three translation intervals are null.
		/// </summary>
		public bool IsPositionFixed => XTranslation == null 
									   && YTranslation == null 
									   && ZTranslation == null;

		public bool IsOrientationFixed => XRotation == null 
									   && YRotation == null 
									   && ZRotation == null;

		/// <summary>
		/// True when at least one rotation axis has a range, so this is always the negation of
		/// IsOrientationFixed.
		/// </summary>
		public bool IsOrientationConstrained => XRotation != null 
											   || YRotation != null 
											   || ZRotation != null;

		/// <summary>
		/// Counts non-null rotation intervals; for example, X and Z set with Y null gives a count
		/// of 2, so this is true.
		/// </summary>
		public bool IsOverConstrainedOrientation =>
			new List<UnitizedInterval<rad>>{XRotation, YRotation, ZRotation}.Count(x => x != null) > 1;

		/// <summary>
		/// Over-constraint already implies IsOrientationConstrained, so this is false exactly when
		/// two or three rotation axes carry ranges; zero or one is valid.
		/// </summary>
		public override bool IsValid => IsOrientationConstrained && IsOverConstrainedOrientation ? false : true;

		/// <summary>
		/// Because IsOrientationFixed already rules out any rotation range, this reduces to all six
		/// intervals being null.
		/// </summary>
		public bool IsDefault => IsPositionFixed && IsOrientationFixed && !IsOrientationConstrained;

		public override SettingsBase Clone()
		{
			return new CartesianConstraints(this);
		}

		/// <summary>
		/// Locking nulls all three translations; unlocking gives every axis a ±1e9 m range. The
		/// setters run, so change notifications fire.
		/// </summary>
		public CartesianConstraints ConstrainPosition(bool @lock)
		{
			if (@lock)
			{
				XTranslation = null;
				YTranslation = null;
				ZTranslation = null;
				return this;
			}

			// One interval instance is shared by all three translation axes.
			var range = new UnitizedInterval<Metre>(-1e9, 1e9);
			XTranslation = range;
			YTranslation = range;
			ZTranslation = range;
			return this;
		}

		public CartesianConstraints ConstrainOrientation(bool @lock,
			UnitizedInterval<rad> x,
			UnitizedInterval<rad> y,
			UnitizedInterval<rad> z)
		{
			// This overload writes the backing fields directly, so none of the rotation
			// property-changed notifications are raised.
			if (@lock)
			{
				_xRotation = null;
				_yRotation = null;
				_zRotation = null;
				return this;
			}

			// A null argument for an axis falls back to the full turn −π..π.
			_xRotation = x ?? new UnitizedInterval<rad>(-Math.PI, Math.PI);
			_yRotation = y ?? new UnitizedInterval<rad>(-Math.PI, Math.PI);
			_zRotation = z ?? new UnitizedInterval<rad>(-Math.PI, Math.PI);
			return this;
		}

		public CartesianConstraints ConstrainOrientation(bool @lock, UnitizedInterval<rad> range = null)
		{
			// The single range, defaulting to ±π, is passed for all three axes, so unlocking
			// through this overload always sets three rotations and makes IsValid false.
			range ??= new UnitizedInterval<rad>(-Math.PI, Math.PI);
			ConstrainOrientation(@lock, range, range, range);
			return this;
		}

		public CartesianConstraints SetOrientationFreedom(Axis axis, UnitizedInterval<rad> range = null)
		{
			// Resolves to the single-range overload with lock true, which nulls all three
			// rotations before one axis is reopened below.
			ConstrainOrientation(true);
			// Only one axis ends up non-null; an axis value outside X, Y and Z matches no case and
			// leaves orientation fully fixed.
			switch (axis)
			{
				case Axis.X:
					_xRotation = range ?? new UnitizedInterval<rad>(-Math.PI, Math.PI);
					break;
				case Axis.Y:
					_yRotation = range ?? new UnitizedInterval<rad>(-Math.PI, Math.PI);
					break;
				case Axis.Z:
					_zRotation = range ?? new UnitizedInterval<rad>(-Math.PI, Math.PI);
					break;
			}

			return this;
		}

		#region Equality
		public bool Equals(CartesianConstraints other)
		{
			if (ReferenceEquals(null, other)) 
				return false;
			if (ReferenceEquals(this, other)) 
				return true;
			// Instances with different Identity values are never equal, even when all six
			// intervals match.
			if (!Identity.Equals(other.Identity))
				return false;
			return Equals(_xRotation, other._xRotation) 
			       && Equals(_yRotation, other._yRotation) 
			       && Equals(_zRotation, other._zRotation) 
			       && Equals(XTranslation, other.XTranslation) 
			       && Equals(YTranslation, other.YTranslation) 
			       && Equals(ZTranslation, other.ZTranslation);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CartesianConstraints);
		}

		/// <summary>
		/// Combines the six interval hashes with the multiplier 397 and XOR, using 0 for a null
		/// axis; Identity is not part of the hash.
		/// </summary>
		public override int GetHashCode()
		{
			// ReSharper disable NonReadonlyMemberInGetHashCode
			return (((((_xRotation != null ? _xRotation.GetHashCode() : 0)*397 ^ (_yRotation != null ? _yRotation.GetHashCode() : 0))*397 ^ (_zRotation != null ? _zRotation.GetHashCode() : 0))*397 ^ (XTranslation != null ? XTranslation.GetHashCode() : 0))*397 ^ (YTranslation != null ? YTranslation.GetHashCode() : 0))*397 ^ (ZTranslation != null ? ZTranslation.GetHashCode() : 0);
			// ReSharper restore NonReadonlyMemberInGetHashCode
		}

		/// <summary>
		/// Uses the static object.Equals, which handles null on either side before calling the
		/// overridden Equals.
		/// </summary>
		public static bool operator ==(CartesianConstraints left, CartesianConstraints right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(CartesianConstraints left, CartesianConstraints right)
		{
			return !Equals(left, right);
		}
		#endregion
	}
}
