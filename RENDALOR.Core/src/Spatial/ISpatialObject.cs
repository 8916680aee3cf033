/*
 * The root spatial contract: a validity flag and a count of parameter dimensions.
 */
#region


#endregion

namespace RENDALOR.Spatial;

public interface ISpatialObject
{
	bool IsValid { get; }
	int ParameterDimensions { get; }
}
