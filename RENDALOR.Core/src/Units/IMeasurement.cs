#region

using RENDALOR;
using RENDALOR.Numerics;
using RENDALOR.Units;
using System;

#endregion

namespace RENDALOR.Units;

/// <summary>
/// Value bound to a unit, with range and tolerance.
/// </summary>
public interface IMeasurement : ICloneable<IMeasurement>, IComparable
{
	IUnitizedValue Value { get; set; }
	IInterval Range { get; set; }
	IInterval Tolerance { get; set; }
	bool IsValid { get; }
	Type CompatibilityInterface { get; }
	Type BaseUnit { get; }
	/// <summary>
	/// Value as a plain double.
	/// </summary>
	double ToDouble();
	/// <summary>
	/// Returns a copy that holds the new value.
	/// </summary>
	IMeasurement ReassignClone(double value);
	IMeasurement ReassignClone(IUnitizedValue value);

	/// <summary>
	/// Builds a range from this measurement.
	/// </summary>
	IInterval CreateRange();

	/// <summary>
	/// Used to create a Minimum Extent to this measurement.
	/// </summary>
	/// <param name="end">The inclusive End IUnitizedValue of this Measurement.</param>
	IInterval CreateRange(IUnitizedValue end);

	/// <summary>
	/// Used to create a Range for this measurement.
	/// </summary>
	/// <param name="start">The inclusive Start IUnitizedValue of this Measurement Range.</param>
	/// <param name="end">The inclusive End IUnitizedValue of this Measurement Range.</param>
	IInterval CreateRange(IUnitizedValue start, IUnitizedValue end);

	/// <summary>
	/// Used to create a Range for this measurement.
	/// </summary>
	/// <param name="start">The inclusive Start IUnitizedValue of this Measurement Range.</param>
	/// <param name="end">The inclusive End IUnitizedValue of this Measurement Range.</param>
	IInterval CreateRange(double start, double end);
	/// <summary>
	/// Sets the value to the top of its range.
	/// </summary>
	void SetToMax();
	/// <summary>
	/// Sets the value to the bottom of its range.
	/// </summary>
	void SetToMin();
}
