using System;
using RENDALOR.Units;

namespace RENDALOR.Units;

/// <summary>
/// An interface that acts as a container for all Units.  This interface allows for some
/// standardization to be defined between all UnitValue types while still allowing them
/// to independently define their own units, can be used with a UnitizedValue.
/// </summary>
public interface IUnitizedValue : IComparable
{
	/// <summary>
	/// Stored in the value's own unit, not the system unit.
	/// </summary>
	double Value { get; }
	string Suffix { get; }
	bool IsValid { get; }
	Type CategoryType { get; }
	/// <summary>
	/// Converts from this unit to the system unit; InSystemUnits does the same for Value.
	/// </summary>
	double ConvertToSystemUnitFromInstance(double value);
	double ConvertFromSystemUnitFromInstance(double value);
	/// <summary>
	/// Value in the system unit, which makes values in different units comparable.
	/// </summary>
	double InSystemUnits();
	/// <summary>
	/// Copy in the same unit with a new value.
	/// </summary>
	IUnitizedValue ReassignClone(double newValue);
	IUnitizedValue Clone();
	string ToString(int decimalPlaces);
	/// <summary>
	/// Arithmetic returns new values and leaves this one unchanged.
	/// </summary>
	IUnitizedValue Add(IUnitizedValue addend);
	IUnitizedValue Subtract(IUnitizedValue subtrahend);
	IUnitizedValue Multiply(double multiplier);
	IUnitizedValue Divide(double divisor);

	#region Comparison Operations

	// IUnitizedValue vs DOUBLE
	bool Equals(double testValue);
	/// <summary>
	/// Comparisons with a double use the value in its own unit.
	/// </summary>
	bool NotEqual(double testValue);
	bool LessThan(double testValue);
	bool LessThanOrEqual(double testValue);
	bool GreaterThan(double testValue);
	bool GreaterThanOrEqual(double testValue);

	// IUnitizedValue vs IUnitizedValue
	bool Equals(IUnitizedValue testValue);
	/// <summary>
	/// Comparisons between unitized values can differ in unit.
	/// </summary>
	bool NotEqual(IUnitizedValue testValue);
	bool LessThan(IUnitizedValue testValue);
	bool LessThanOrEqual(IUnitizedValue testValue);
	bool GreaterThan(IUnitizedValue testValue);
	bool GreaterThanOrEqual(IUnitizedValue testValue);

	#endregion
}
