/*
 * Three representation levels, explicitly numbered Volumetric 0, Low 1 and High 2.
 */
#region


#endregion

namespace RENDALOR.Spatial;

public enum RepresentationLevel
{
	Volumetric = 0,
	Low = 1,
	High = 2
}
