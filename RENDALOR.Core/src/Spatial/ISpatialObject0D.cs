/*
 * A zero-dimensional spatial object that gives its distance to another as a double.
 */
#region


#endregion

namespace RENDALOR.Spatial;

public interface ISpatialObject0D : ISpatialObject
{
	double DistanceTo(ISpatialObject0D other);
}
