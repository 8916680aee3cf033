/*
 * Pull accepts 0D and 1D objects, and Reparametrize accepts objects up to 2D; each returns a
 * result of the argument's dimension.
 */
#region


#endregion

namespace RENDALOR.Spatial;

public interface ISpatialObject2D : ISpatialObject
{
	ISpatialObject0D	Pull(ISpatialObject0D other);
	ISpatialObject1D	Pull(ISpatialObject1D other);

	ISpatialObject0D	Reparametrize(ISpatialObject0D other);
	ISpatialObject1D	Reparametrize(ISpatialObject1D other);
	ISpatialObject2D	Reparametrize(ISpatialObject2D other);
}
