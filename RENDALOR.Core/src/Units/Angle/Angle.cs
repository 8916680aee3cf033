/*
 * Holds an angle in radians as a measurement with a tolerance interval and a range. It adds
 * wrapping into a 2π window, the shortest signed difference between two angles, epsilon-based
 * static comparisons, tolerance-aware operators against raw rad values, arithmetic and
 * conversions. NormalizeAbsolute and NormalizeMinusToPlusPi both go through Normalize.
 * EquivalentAngleDifference normalizes both angles before measuring, and ClosestEquivalentAngle
 * adds that difference to the unnormalized value. Tolerance is filled lazily from
 * ToleranceSettings on first read, and Normalize, Clone and the arithmetic operators copy it into
 * each new instance.
 */
using System;
using System.Runtime.Serialization;
using MathNet.Numerics;

namespace RENDALOR.Units.Angle
{
    /// <summary>
    /// Angle measurement whose stored value is a rad; results of normalization, difference and
    /// arithmetic are always new instances, and this instance is never modified by them.
    /// </summary>
    [DataContract]
    public class Angle : Measurement< rad, Angle >, ICloneable< IMeasurement >, IJointPosition
    {
        #region SPECIAL CLASS MEMBERS

        /// <summary>
        /// Absolute epsilon used by the two-argument static comparison methods; values closer than
        /// this count as equal.
        /// </summary>
        public static readonly double DefaultEpsilon        = 0.00001;
        /// <summary>
        /// Square of DefaultEpsilon, 1e-10.
        /// </summary>
        public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;

        /// <summary>
        /// Symmetric interval of ±DefaultEpsilon; the Tolerance property does not use it and builds
        /// its default from ToleranceSettings instead.
        /// </summary>
        public static readonly UnitizedInterval< rad > EpsilonTolerance =
                new UnitizedInterval< rad >( new rad( -DefaultEpsilon ), new rad( DefaultEpsilon ) );

        /// <summary>
        /// Returned by CompatibilityInterface to report IAngle as the interface this measurement is
        /// compatible with.
        /// </summary>
        private static readonly Type _compatibilityInterface = typeof( IAngle );

        #endregion
        #region INSTANCE METHODS

        /// <summary>
        /// Wraps the value into [0, 2π) by centering on π; for example -π/2 gives floor(-0.25) =
        /// -1, so the result is -1.571 + 6.283 = 4.712 (3π/2).
        /// </summary>
        public Angle NormalizeAbsolute( )
        {
            return Normalize( new rad( Math.PI ) );
        }

        /// <summary>
        /// Wraps the value into [-π, π) by centering on 0; for example 3π/2 = 4.712 gives
        /// floor((4.712 + 3.142) / 6.283) = floor(1.25) = 1, so the result is 4.712 - 6.283 =
        /// -1.571 (-π/2).
        /// </summary>
        public Angle NormalizeMinusToPlusPi( )
        {
            return Normalize( new rad( 0 ) );
        }

        /// <summary>
        /// Shifts the value by whole turns into the half-open window [center - π, center + π); the
        /// result keeps this instance's Tolerance but not its Range, because it is built with the
        /// single-value constructor.
        /// </summary>
        private Angle Normalize( IAngle center )
        {
            const double TWO_PI = 2.0 * Math.PI;

            double    centerOffset = center.InSystemUnits( );
            double    modVal;
            double    rollOver;
            rad       thisAngle;
            double    thisValRaw;
            double    modValCentered;

            rollOver = TWO_PI;
            // Only centers within 1e-5 of a multiple of π are accepted; any other center throws
            // NotImplementedException before any work is done.
            if ( !Precision.AlmostEqual( centerOffset % Math.PI, 0.0, 0.00001 ) )
            {
                throw new NotImplementedException( "Angle normalization can only be performed with a center that is a multiple of Pi." );
            }

            // Two-step modulo reduces the center into [0, 2π) even when it is negative, because C#
            // % keeps the sign of the dividend; for example -π becomes -π, then π.
            modVal   = centerOffset % rollOver;
            modVal   = ( modVal + rollOver ) % rollOver;

            thisAngle       = this.Value;
            thisValRaw = thisAngle.Value;

            modValCentered = modVal;

            // Subtracts floor((x + π - c) / 2π) whole turns from x, so x lands in [c - π, c + π);
            // a value exactly at c + π wraps down to c - π.
            return new Angle( new rad( thisValRaw - ( rollOver * Math.Floor( ( thisValRaw + Math.PI - modValCentered ) / rollOver ) ) ) ) { Tolerance = Tolerance };
        }

        /// <summary>
        /// Returns the shortest signed rotation from this angle to the target, in [-π, π]. A
        /// positive result turns forward and a negative one turns back; when the two ways are
        /// equal, as for angles π apart or identical angles, the negative form is chosen.
        /// </summary>
        public Angle EquivalentAngleDifference( Angle targetAngle )
        {
            const double TWO_PI = 2.0 * Math.PI;

            Angle current;
            Angle target;
            double diff1;
            double diff2;

            // Both angles are first brought into [-π, π), so their difference lies in (-2π, 2π)
            // and adding 2π before % keeps the remainder non-negative.
            current = this.NormalizeMinusToPlusPi( );
            target  = targetAngle.NormalizeMinusToPlusPi( );

            // diff1 is the forward distance to the target and diff2 the backward one; for current
            // 170° (2.967) and target -170° (-2.967), diff1 = 0.349 (20°) and diff2 = 5.934, so
            // +0.349 is returned.
            diff1   = ( ( target.ToDouble( ) - current.Value.Value ) + TWO_PI ) % TWO_PI;
            diff2   = ( ( current.ToDouble( ) - target.Value.Value ) + TWO_PI ) % TWO_PI;
            return new Angle( new rad( diff2 <= diff1 ? -diff2 : diff1 ) ) { Tolerance = Tolerance };
        }

        /// <summary>
        /// Gives the value equivalent to the target that lies nearest this angle's raw,
        /// unnormalized value; for example this = 370° and target = 0° gives difference -10° and
        /// result 360°, not 0°.
        /// </summary>
        public Angle ClosestEquivalentAngle( Angle targetAngle )
        {
            return new Angle( this.Value + ( rad ) EquivalentAngleDifference( targetAngle ) ) { Tolerance = Tolerance };
        }

        #endregion
        #region Class Management

        /// <summary>
        /// Delegates to the rad constructor with a default rad.
        /// </summary>
        public Angle( )
            : this( new rad( ) )
        { }

        /// <summary>
        /// Converts any IAngle through its system-unit (radian) value.
        /// </summary>
        public Angle( IAngle value ) 
            : this( new rad( value.InSystemUnits() ) )
        { }

        public Angle( rad value )
            : base( value )
        { }

        /// <summary>
        /// Creates an angle whose range is bounded by min and max; Clone uses this constructor to
        /// carry Range over.
        /// </summary>
        public Angle( rad value,
                      rad min,
                      rad max )
            : base( value, min, max )
        { }

        /// <summary>
        /// Copy constructor passed to the base class; Clone does not use it.
        /// </summary>
        protected Angle( Angle clonee ) 
            : base( clonee )
        { }

        #endregion

        #region PUBLIC INSTANCE PROPERTIES

        /// <summary>
        /// On first read, builds a symmetric interval of ±t from the configured ToleranceSettings
        /// value t and caches it. Because the getter refills a null field, setting null makes the
        /// next read reload the configured default.
        /// </summary>
        [DataMember]
        public override UnitizedInterval< rad > Tolerance
        {
            get
            {
                rad toleranceValue;

                if ( this._tolerance == null )
                {
                    toleranceValue = ToleranceSettings.Get< Angle, rad >( );
                    this._tolerance = new UnitizedInterval< rad >( new rad( -toleranceValue.InSystemUnits( ) ), new rad( toleranceValue.InSystemUnits( ) ) );
                }

                return this._tolerance;
            }
            set => this._tolerance = value;
        }

        #endregion

        #region PUBLIC OVERRIDDEN INSTANCE PROPERTIES

        public override Type CompatibilityInterface
        {
            get => _compatibilityInterface;
        }

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Copies value and range and gives the clone its own copy of the tolerance interval, so
        /// later changes to one interval do not reach the other; reading Tolerance here also
        /// creates this instance's default if it was unset.
        /// </summary>
        public override Angle Clone( )
        {
            Angle retObj;

            retObj = new Angle( this.Value, this.Range.Min, this.Range.Max );
            retObj.Tolerance = new UnitizedInterval< rad >( this.Tolerance );

            return retObj;
        }

        #endregion

        #region PUBLIC STATIC COMMON BOOLEAN COMPARISON METHODS

        // NOTE: The comparison methods below transform the arguments to double precision before doing a comparison

        #region COMPARISON METHODS WITHOUT PRECISION LIMIT OVERRIDE

        //
        // These methods use the default precision
        //

        public static bool Equal( double a, double b )
        {
            // NaN equals only NaN, so Equal(NaN, NaN) is true and any NaN against a number is
            // false.
            if ( double.IsNaN( a ) )
            {
                return double.IsNaN( b ) ? true : false;
            }
            else if ( double.IsNaN( b ) )
            {
                return false;
            }

            // Strict comparison: a difference of exactly DefaultEpsilon is not equal.
            return ( Math.Abs( a - b ) < Angle.DefaultEpsilon ) ? true : false;
        }

        public static bool NotEqual( double a, double b )
        {
            return !( Angle.Equal( a, b ) );
        }

        public static bool LessThan( double a, double b )
        {
            // Near-equal pairs are excluded; for a = 1.0 and b = 1.000005, a < b holds but the gap
            // is under 1e-5, so LessThan is false while LessThanOrEqual is true.
            return ( a < b ) ? Angle.NotEqual( a, b ) : false;
        }

        public static bool LessThanOrEqual( double a, double b )
        {
            // A pair with a NaN fails LessThan, so it falls to Equal, which is true only when both
            // are NaN.
            return ( Angle.LessThan( a, b ) ) ? true : Angle.Equal( a, b );
        }

        public static bool GreaterThan( double a, double b )
        {
            // Mirrors LessThan: a must exceed b by at least DefaultEpsilon.
            return ( a > b ) ? Angle.NotEqual( a, b ) : false;
        }

        public static bool GreaterThanOrEqual( double a, double b )
        {
            return ( Angle.GreaterThan( a, b ) ) ? true : Angle.Equal( a, b );
        }

        /// <summary>
        /// The rad overloads compare the rad Value fields through the double overloads, so the same
        /// fixed DefaultEpsilon applies.
        /// </summary>
        public static bool Equal( rad a, rad b )
        {
            return Angle.Equal( a.Value, b.Value );
        }

        public static bool NotEqual( rad a, rad b )
        {
            return Angle.NotEqual( a.Value, b.Value );
        }

        public static bool LessThan( rad a, rad b )
        {
            return Angle.LessThan( a.Value, b.Value );
        }

        public static bool LessThanOrEqual( rad a, rad b )
        {
            return Angle.LessThanOrEqual( a.Value, b.Value );
        }

        public static bool GreaterThan( rad a, rad b )
        {
            return Angle.GreaterThan( a.Value, b.Value );
        }

        public static bool GreaterThanOrEqual( rad a, rad b )
        {
            return Angle.GreaterThanOrEqual( a.Value, b.Value );
        }

        #endregion

        #region COMPARISON METHODS WITH PRECISION LIMIT OVERRIDE (DOUBLE)

        //
        // These methods use a user-specified value for the precision
        //

        public static bool Equal( rad a, rad b, double toleranceOverride )
        {
            // Same NaN handling and strict test as the double overload, but with the caller's
            // tolerance in place of DefaultEpsilon.
            if ( double.IsNaN( a.Value ) )
            {
                return double.IsNaN( b.Value ) ? true : false;
            }
            else if ( double.IsNaN( b.Value ) )
            {
                return false;
            }

            return ( Math.Abs( a.Value - b.Value ) < toleranceOverride ) ? true : false;
        }

        public static bool NotEqual( rad a, rad b, double toleranceOverride )
        {
            return !( Angle.Equal( a, b, toleranceOverride ) );
        }

        public static bool LessThan( rad a, rad b, double toleranceOverride )
        {
            // The ordering test uses rad's own < operator, and then only pairs farther apart than
            // the tolerance count as less.
            return ( a < b ) ? Angle.NotEqual( a, b, toleranceOverride ) : false;
        }

        public static bool LessThanOrEqual( rad a, rad b, double toleranceOverride )
        {
            return ( Angle.LessThan( a, b, toleranceOverride ) ) ? true : Angle.Equal( a, b, toleranceOverride );
        }

        public static bool GreaterThan( rad a, rad b, double toleranceOverride )
        {
            return ( a > b ) ? Angle.NotEqual( a, b, toleranceOverride ) : false;
        }

        public static bool GreaterThanOrEqual( rad a, rad b, double toleranceOverride )
        {
            return ( Angle.GreaterThan( a, b, toleranceOverride ) ) ? true : Angle.Equal( a, b, toleranceOverride );
        }

        #endregion

        #region COMPARISON METHODS WITH PRECISION LIMIT OVERRIDE (RAD)

        public static bool Equal( rad a, rad b, rad toleranceOverride )
        {
            // The rad tolerance is converted to system units (radians) and passed to the
            // double-tolerance overload.
            return Angle.Equal( a, b, toleranceOverride.InSystemUnits( ) );
        }

        public static bool NotEqual( rad a, rad b, rad toleranceOverride )
        {
            return Angle.NotEqual( a, b, toleranceOverride.InSystemUnits( ) );
        }

        public static bool LessThan( rad a, rad b, rad toleranceOverride )
        {
            return Angle.LessThan( a, b, toleranceOverride.InSystemUnits( ) );
        }

        public static bool LessThanOrEqual( rad a, rad b, rad toleranceOverride )
        {
            return Angle.LessThanOrEqual( a, b, toleranceOverride.InSystemUnits( ) );
        }

        public static bool GreaterThan( rad a, rad b, rad toleranceOverride )
        {
            return Angle.GreaterThan( a, b, toleranceOverride.InSystemUnits( ) );
        }

        public static bool GreaterThanOrEqual( rad a, rad b, rad toleranceOverride )
        {
            return Angle.GreaterThanOrEqual( a, b, toleranceOverride.InSystemUnits( ) );
        }

        #endregion

        #endregion

        #region IEquatable< T > INTERFACE IMPLEMENTATION

        /// <summary>
        /// Equality requires the same value, an equal tolerance interval and an equal range; no
        /// epsilon is applied. Reading Tolerance on both sides fills in any unset defaults.
        /// </summary>
        public override bool Equals( Angle other )
        {
            if ( ( object ) other == null )
            {
                return false;
            }

            return ( ( Value     == other.Value )     &&
                     ( object.Equals( Tolerance, other.Tolerance ) ) && 
                     ( object.Equals( Range, other.Range ) ) ) ? true : false;
        }
        #endregion IEquatable< T > INTERFACE IMPLEMENTATION

        #region GENERAL OVERRIDES

        public override bool Equals( object other )
        {
            // Any object that is not an Angle, including null, compares unequal.
            return this.Equals( other as Angle);
        }


        public override int GetHashCode( )
        {
            return base.GetHashCode( );
        }

        #endregion

        #region EQUALITY REGION

        public static bool operator ==( Angle object1, Angle object2 )
        {
            // Two null references are equal; a null against a non-null Angle is not.
            return ( ( object ) object1 == null ) ? ( ( ( object ) object2 == null ) ? true : false ) : ( object1.Equals( object2 ) );
        }


        public static bool operator !=( Angle object1, Angle object2 )
        {
            // Exact inverse of operator ==, including the null cases.
            if ( ( object ) object1 != null )
            {
                return !( object1.Equals( object2 ) );
            }

            return !( ( object ) object2 == null );
        }

        /// <summary>
        /// Equality with a raw rad tests whether this value minus the other lies inside this
        /// angle's tolerance interval, inclusive at both ends; with ±1e-5, 1.000004 == 1.0 holds. A
        /// null Angle is never equal.
        /// </summary>
        public static bool operator ==( Angle object1, rad object2 )
        {
            UnitizedInterval< rad > toleranceInterval;

            if ( ( object ) object1 != null )
            {
                toleranceInterval = object1.Tolerance;
                return ( toleranceInterval == null ) ? object1.Value.Equals( object2 ) : toleranceInterval.Contains( new rad( object1.Value.InSystemUnits( ) - object2.InSystemUnits( ) ), true, true );
            }

            return false;
        }

        public static bool operator !=( Angle object1, rad object2 )
        {
            // A null Angle is therefore unequal to every rad.
            return !( object1 == object2 );
        }


        public static bool operator >( Angle object1, rad object2 )
        {
            // Strict radian comparison with no tolerance; a null Angle gives false.
            return ( ( object ) object1 != null ) ? object1.Value.InSystemUnits( ) > object2.InSystemUnits( ) : false;
        }

        public static bool operator >=( Angle object1, rad object2 )
        {
            if ( ( object ) object1 != null )
            {
                // A value below the other still counts as >= when the gap lies inside the
                // tolerance interval, so >= is tolerance-aware while > is not.
                return ( object1.Value.InSystemUnits( ) < object2.InSystemUnits( ) ) ? object1 == object2 : true;
            }

            return false;
        }

        public static bool operator <( Angle object1, rad object2 )
        {
            // Strict radian comparison with no tolerance; a null Angle gives false.
            return ( ( object ) object1 != null ) ? object1.Value.InSystemUnits( ) < object2.InSystemUnits( ) : false;
        }

        public static bool operator <=( Angle object1, rad object2 )
        {
            rad value;

            if ( ( object ) object1 != null )
            {
                value = object1.Value;
                // Values at or below pass at once; slightly larger values pass only through the
                // tolerance test in operator ==.
                if ( value.InSystemUnits( ) <= object2.InSystemUnits( ) )
                {
                    return true;
                }

                return object1 == object2;
            }

            return false;
        }

        /// <summary>
        /// Adds in radians on a clone, so the result keeps this angle's range and a copy of its
        /// tolerance; object1 must not be null, since Clone is called on it. The sum is not
        /// normalized.
        /// </summary>
        public static Angle operator +( Angle object1, rad object2 )
        {
            Angle retValue;

            // Clone the this object (storing in new Measurement class instance)
            retValue = object1.Clone();

            // Assign a new value based on the sum of this value and the other value
            retValue.Value = retValue.Value.ReassignClone( object1.Value.InSystemUnits() + object2.InSystemUnits() );

            // return the new measurement
            return retValue;
        }

        /// <summary>
        /// Subtracts in radians on a clone, keeping range and tolerance; the result is not
        /// normalized.
        /// </summary>
        public static Angle operator -( Angle object1, rad object2 )
        {
            Angle retValue;

            // Clone the this object (storing in new Measurement class instance)
            retValue = object1.Clone();

            // Assign a new value based on the difference between the this value and the other value
            retValue.Value = retValue.Value.ReassignClone( object1.Value.InSystemUnits() - object2.InSystemUnits() );

            // return the new measurement
            return retValue;
        }

        /// <summary>
        /// Scales the radian value on a clone, keeping range and tolerance.
        /// </summary>
        public static Angle operator *( Angle object1, double object2 )
        {
            Angle retValue;

            // Clone the this object (storing in new Measurement class instance)
            retValue = object1.Clone();

            // Assign a new value based on the this measurement's value with the other double value multiplied in
             retValue.Value = retValue.Value.ReassignClone( object1.Value.InSystemUnits() * object2 );

            // return the new measurement
            return retValue;
        }

        /// <summary>
        /// Divides the radian value on a clone; as with any double division, a zero divisor yields
        /// infinity or NaN rather than an exception.
        /// </summary>
        public static Angle operator /( Angle object1, double object2 )
        {
            Angle retValue;

            // Clone the this object (storing in new Measurement class instance)
            retValue = object1.Clone();

            // Assign a new value based on the this measurement's value divided by the other double value
            retValue.Value = retValue.Value.ReassignClone( object1.Value.InSystemUnits() / object2 );

            // return the new measurement
            return retValue;
        }

        #endregion

        #region IMPLICIT CASTS

        /// <summary>
        /// Converts degrees through the rad conversion of deg and builds an angle with the default
        /// tolerance and range.
        /// </summary>
        public static implicit operator Angle( deg value )
        {
            return new Angle( ( rad ) value );
        }

        public static implicit operator Angle( quad value )
        {
            return new Angle( ( rad ) value );
        }

        public static implicit operator Angle( rad value )
        {
            return new Angle( value );
        }

        /// <summary>
        /// Rotation values convert through their own rad conversion in the same way.
        /// </summary>
        public static implicit operator Angle( Rotation value )
        {
            return new Angle( ( rad ) value );
        }

        public static implicit operator rad( Angle measurement)
        {
            // A null Angle converts to a default rad instead of throwing; tolerance and range are
            // dropped in every case.
            return ( ( object ) measurement == null ) ? new rad() : (measurement.Value);
        }

        #endregion IMPLICIT CASTS
    }
}
