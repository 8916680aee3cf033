/*
 * Follows the same pattern one level up: Pull covers 0D to 2D and Reparametrize 0D to 3D, each
 * returning the argument's dimension, unlike the 1D interface, which returns a double.
 */
#region


#endregion

namespace RENDALOR.Spatial;

public interface ISpatialObject3D : ISpatialObject
{
	ISpatialObject0D	Pull(ISpatialObject0D other);
	ISpatialObject1D	Pull(ISpatialObject1D other);
	ISpatialObject2D	Pull(ISpatialObject2D other);

	ISpatialObject0D	Reparametrize(ISpatialObject0D other);
	ISpatialObject1D	Reparametrize(ISpatialObject1D other);
	ISpatialObject2D	Reparametrize(ISpatialObject2D other);
	ISpatialObject3D	Reparametrize(ISpatialObject3D other);
}
