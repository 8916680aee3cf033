/*
 * Reports the dimensions of an intersection and of its host, plus validity and overlap flags.
 */
#region

using RENDALOR;
using RENDALOR.Numerics;
using RENDALOR.Spatial.Intersections;
using QuikGraph;

#endregion

namespace RENDALOR.Spatial.Intersections;

public interface IIntersectionEvent
{
	int		IntersectionDimension { get; }
	int		HostDimension { get; }

	bool	IsValid { get; }
	bool	IsOverlap { get; }
}
