/*
 * Contravariant in T; it produces a sequence of Intersection results against another object.
 */
using System.Collections.Generic;
using RENDALOR;
using RENDALOR.Spatial;

namespace RENDALOR.Spatial.Intersections;

public interface IIntersectable<in T>
{
	IEnumerable<Intersection> Intersect(T other);
}
