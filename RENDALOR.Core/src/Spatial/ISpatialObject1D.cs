/*
 * Adds pulling a 0D object onto this object and reparametrizing 0D or 1D objects against it.
 */
#region


#endregion

namespace RENDALOR.Spatial;

public interface ISpatialObject1D : ISpatialObject
{
	ISpatialObject0D	Pull(ISpatialObject0D other);
	double				Reparametrize(ISpatialObject0D other);
	ISpatialObject1D	Reparametrize(ISpatialObject1D other);
}
