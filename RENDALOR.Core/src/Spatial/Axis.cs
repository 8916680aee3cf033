/*
 * Three coordinate axes, numbered by default as X 0, Y 1 and Z 2.
 */
#region


#endregion

namespace RENDALOR.Spatial;

public enum Axis
{
	X,
	Y,
	Z
}
