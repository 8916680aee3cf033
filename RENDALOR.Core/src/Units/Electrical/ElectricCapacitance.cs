/*
 * Wraps a Capacitance value in a serializable measurement that also carries a range and a
 * tolerance interval, and supplies epsilon-based comparison helpers for raw doubles and
 * capacitances. The tolerance is built lazily from ToleranceSettings on first read. Clone copies
 * value, range bounds and tolerance, so each arithmetic operator returns a new measurement with
 * only its value replaced. Comparing a measurement with a bare Capacitance uses the tolerance
 * interval for equality, while the static Equal family uses the fixed 1E-6 epsilon or a threshold
 * the caller passes.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace RENDALOR.Units.Electrical
{
	[DataContract]
	public class ElectricCapacitance : Measurement<Capacitance, ElectricCapacitance>
	{
		public ElectricCapacitance() : this( default(Capacitance) ) { }
		/// <summary>
		/// The interface value is read in system units and cast to Capacitance, so any unit it was
		/// expressed in is normalised before the base constructor sees it.
		/// </summary>
		public ElectricCapacitance(IElectricCapacitance value) : this((Capacitance)value.InSystemUnits()) { }
		public ElectricCapacitance( Capacitance value ) : base( value ) { }
		public ElectricCapacitance( Capacitance value, Capacitance min, Capacitance max ) : base( value, min, max ) { }
		protected ElectricCapacitance( ElectricCapacitance clonee ) : base( clonee ) { }

		[DataMember]
		public override UnitizedInterval<Capacitance> Tolerance
		{
			get
			{
				// Assigning null through the setter makes the next read rebuild the default
				// interval, so a reader of this property always gets an interval built here or one
				// assigned earlier.
				if ( this._tolerance == null )
				{
					Capacitance delta = ToleranceSettings.Get<ElectricCapacitance, Capacitance>();
					// The interval is symmetric around zero, [-delta, +delta], because it is
					// tested against the difference between two values rather than against a value
					// itself.
					this._tolerance = new UnitizedInterval<Capacitance>( new Capacitance( -delta.InSystemUnits() ), (Capacitance)delta.InSystemUnits() );
				}
				return this._tolerance;
			}
			set
			{
				this._tolerance = value;
			}
		}

		public override Type CompatibilityInterface
		{
			get { return _compatibilityInterface; }
		}

		public override ElectricCapacitance Clone()
		{
			// Reading Tolerance on the next line also forces the lazy default to be created on the
			// source instance if it has none yet.
			ElectricCapacitance result = new ElectricCapacitance( Value, Range.Min, Range.Max );
			result.Tolerance = new UnitizedInterval<Capacitance>( Tolerance );
			return result;
		}

		public static readonly double DefaultEpsilon = 1E-6;
		public static readonly double DefaultEpsilonSquared = DefaultEpsilon * DefaultEpsilon;
		/// <summary>
		/// A fixed ±1E-6 interval built the same way as the lazy default, for callers that want the
		/// epsilon rule in interval form.
		/// </summary>
		public static readonly UnitizedInterval<Capacitance> EpsilonTolerance = new UnitizedInterval<Capacitance>( new Capacitance( -DefaultEpsilon ), (Capacitance)DefaultEpsilon );

		public static Boolean Equal( Double a, Double b )
		{
			// A NaN first argument equals only another NaN. A NaN second argument makes the
			// difference NaN, and the comparison with epsilon is then false. For example, 1.0 and
			// 1.0000005 differ by 5E-7, under 1E-6, so they are equal.
			if ( !Double.IsNaN( a ) )
				return Math.Abs( a - b ) < DefaultEpsilon;
			return Double.IsNaN( b );
		}

		public static Boolean NotEqual( Double a, Double b )
		{
			return !Equal( a, b );
		}

		public static Boolean LessThan( Double a, Double b )
		{
			// Strictly less is not enough: the pair must also differ by at least epsilon, so
			// LessThan(1.0, 1.0000005) is false.
			if ( a < b )
				return NotEqual( a, b );
			return false;
		}

		public static Boolean LessThanOrEqual( Double a, Double b )
		{
			// True when a is below b by at least epsilon or within epsilon of it, so
			// LessThanOrEqual(1.0000005, 1.0) is true through the Equal branch.
			if ( !LessThan( a, b ) )
				return Equal( a, b );
			return true;
		}

		public static Boolean GreaterThan( Double a, Double b )
		{
			if ( a > b )
				return NotEqual( a, b );
			return false;
		}

		public static Boolean GreaterThanOrEqual( Double a, Double b )
		{
			if ( !GreaterThan( a, b ) )
				return Equal( a, b );
			return true;
		}

		/// <summary>
		/// The ordering step uses the Capacitance operators, and the closeness test uses the Value
		/// of each operand.
		/// </summary>
		public static Boolean Equal( Capacitance a, Capacitance b )
		{
			if ( !Double.IsNaN( a.Value ) )
				return Math.Abs( a.Value - b.Value ) < DefaultEpsilon;
			return Double.IsNaN( b.Value );
		}

		public static Boolean NotEqual( Capacitance a, Capacitance b )
		{
			return !Equal( a, b );
		}

		public static Boolean LessThan( Capacitance a, Capacitance b )
		{
			if ( a < b )
				return NotEqual( a, b );
			return false;
		}

		public static Boolean LessThanOrEqual( Capacitance a, Capacitance b )
		{
			if ( !LessThan( a, b ) )
				return Equal( a, b );
			return true;
		}

		public static Boolean GreaterThan( Capacitance a, Capacitance b )
		{
			if ( a > b )
				return NotEqual( a, b );
			return false;
		}

		public static Boolean GreaterThanOrEqual( Capacitance a, Capacitance b )
		{
			if ( !GreaterThan( a, b ) )
				return Equal( a, b );
			return true;
		}

		public static Boolean Equal( Capacitance a, Capacitance b, Double toleranceOverride )
		{
			// Same NaN rules as the default overloads, with the caller's threshold taking the
			// place of DefaultEpsilon.
			if ( !Double.IsNaN( a.Value ) )
				return Math.Abs( a.Value - b.Value ) < toleranceOverride;
			return Double.IsNaN( b.Value );
		}

		public static Boolean NotEqual( Capacitance a, Capacitance b, Double toleranceOverride )
		{
			return !Equal( a, b, toleranceOverride );
		}

		public static Boolean LessThan( Capacitance a, Capacitance b, Double toleranceOverride )
		{
			if ( a < b )
				return NotEqual( a, b, toleranceOverride );
			return false;
		}

		public static Boolean LessThanOrEqual( Capacitance a, Capacitance b, Double toleranceOverride )
		{
			if ( !LessThan( a, b, toleranceOverride ) )
				return Equal( a, b, toleranceOverride );
			return true;
		}

		public static Boolean GreaterThan( Capacitance a, Capacitance b, Double toleranceOverride )
		{
			if ( a > b )
				return NotEqual( a, b, toleranceOverride );
			return false;
		}

		public static Boolean GreaterThanOrEqual( Capacitance a, Capacitance b, Double toleranceOverride )
		{
			if ( !GreaterThan( a, b, toleranceOverride ) )
				return Equal( a, b, toleranceOverride );
			return true;
		}

		public static Boolean Equal( Capacitance a, Capacitance b, Capacitance toleranceOverride )
		{
			// A Capacitance threshold is turned into its system-unit number and passed to the
			// double-threshold overload.
			return Equal( a, b, toleranceOverride.InSystemUnits() );
		}

		public static Boolean NotEqual( Capacitance a, Capacitance b, Capacitance toleranceOverride )
		{
			return NotEqual( a, b, toleranceOverride.InSystemUnits() );
		}

		public static Boolean LessThan( Capacitance a, Capacitance b, Capacitance toleranceOverride )
		{
			return LessThan( a, b, toleranceOverride.InSystemUnits() );
		}

		public static Boolean LessThanOrEqual( Capacitance a, Capacitance b, Capacitance toleranceOverride )
		{
			return LessThanOrEqual( a, b, toleranceOverride.InSystemUnits() );
		}

		public static Boolean GreaterThan( Capacitance a, Capacitance b, Capacitance toleranceOverride )
		{
			return GreaterThan( a, b, toleranceOverride.InSystemUnits() );
		}

		public static Boolean GreaterThanOrEqual( Capacitance a, Capacitance b, Capacitance toleranceOverride )
		{
			return GreaterThanOrEqual( a, b, toleranceOverride.InSystemUnits() );
		}

		public override Boolean Equals( ElectricCapacitance other )
		{
			// Range and Tolerance match if they are the same reference or equal by Equals. A null
			// Range on this side fails unless both references are null.
			if ( other is null ) return false;
			else if ( Value != other.Value ) return false;
			else if ( (object)this.Range != (object)other.Range && !( this.Range?.Equals( other.Range ) ?? false ) ) return false;
			else if ( (object)Tolerance != (object)other.Tolerance ) return Tolerance?.Equals( other.Tolerance ) ?? false;
			return true;
		}

		public override Boolean Equals( Object other )
		{
			return this.Equals( other as ElectricCapacitance );
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public static Boolean operator ==( ElectricCapacitance object1, ElectricCapacitance object2 )
		{
			if ( object1 is null )
				return object2 is null;
			return object1.Equals( object2 );
		}

		public static Boolean operator !=( ElectricCapacitance object1, ElectricCapacitance object2 )
		{
			return !( object1 is null ? object2 is null : object1.Equals( object2 ) );
		}

		public static Boolean operator ==( ElectricCapacitance object1, Capacitance object2 )
		{
			if ( !( object1 is null ) )
				return object1.Tolerance == null ? object1.Value.Equals( object2 ) : object1.Tolerance.Contains( new Capacitance( object1.Value.InSystemUnits() - object2.InSystemUnits() ), true, true );
			return false;
		}

		public static Boolean operator !=( ElectricCapacitance object1, Capacitance object2 )
		{
			return !( object1 == object2 );
		}

		public static Boolean operator >( ElectricCapacitance object1, Capacitance object2 )
		{
			if ( !( object1 is null ) )
				return object1.Value.InSystemUnits() > object2.InSystemUnits();
			return false;
		}

		public static Boolean operator >=( ElectricCapacitance object1, Capacitance object2 )
		{
			if ( !( object1 is null ) )
				return object1.Value.InSystemUnits() >= object2.InSystemUnits() || object1 == object2;
			return false;
		}

		public static Boolean operator <( ElectricCapacitance object1, Capacitance object2 )
		{
			if ( !( object1 is null ) )
				return object1.Value.InSystemUnits() < object2.InSystemUnits();
			return false;
		}

		public static Boolean operator <=( ElectricCapacitance object1, Capacitance object2 )
		{
			if ( !( object1 is null ) )
				return object1.Value.InSystemUnits() <= object2.InSystemUnits() || object1 == object2;
			return false;
		}

		public static ElectricCapacitance operator +( ElectricCapacitance object1, Capacitance object2 )
		{
			// The clone keeps the range and tolerance, and ReassignClone gives a new Capacitance
			// carrying the system-unit sum.
			ElectricCapacitance result = object1.Clone();
			result.Value = result.Value.ReassignClone( object1.Value.InSystemUnits() + object2.InSystemUnits() );
			return result;
		}

		public static ElectricCapacitance operator -( ElectricCapacitance object1, Capacitance object2 )
		{
			ElectricCapacitance result = object1.Clone();
			result.Value = result.Value.ReassignClone( object1.Value.InSystemUnits() - object2.InSystemUnits() );
			return result;
		}

		public static ElectricCapacitance operator *( ElectricCapacitance object1, Double object2 )
		{
			ElectricCapacitance result = object1.Clone();
			result.Value = result.Value.ReassignClone( object1.Value.InSystemUnits() * object2 );
			return result;
		}

		public static ElectricCapacitance operator /( ElectricCapacitance object1, Double object2 )
		{
			ElectricCapacitance result = object1.Clone();
			// Double division does not throw on zero, so dividing by zero yields an infinite or
			// NaN value rather than an exception.
			result.Value = result.Value.ReassignClone( object1.Value.InSystemUnits() / object2 );
			return result;
		}

		public static implicit operator ElectricCapacitance( Capacitance value )
		{
			return new ElectricCapacitance( value );
		}

		public static implicit operator Capacitance( ElectricCapacitance measurement )
		{
			// A null measurement converts to default(Capacitance) rather than throwing.
			return measurement?.Value ?? default(Capacitance);
		}

		/// <summary>
		/// Matches the interface taken by the converting constructor, and the
		/// CompatibilityInterface property returns it.
		/// </summary>
		private static readonly Type _compatibilityInterface = typeof( IElectricCapacitance );
	}
}
