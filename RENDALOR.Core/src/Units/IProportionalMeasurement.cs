/*
 * Ties an optional factor to a measurement and applies it to measurements of any class type.
 */
using System;
using RENDALOR.Numerics;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units;

namespace RENDALOR.Units;

public interface IProportionalMeasurement : IEquatable<IProportionalMeasurement>, ICloneable<IProportionalMeasurement>
{
	double? Factor { get; set; }
	IMeasurement Measurement { get; }

	/// <summary>
	/// The clone argument defaults to true, and the result has the same type T as the argument
	/// passed in.
	/// </summary>
	T ApplyTo<T>(T measurement, bool clone = true)
		where T : class, IMeasurement;
}
