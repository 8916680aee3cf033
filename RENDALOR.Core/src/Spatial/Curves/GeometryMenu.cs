/*
 * Holds internal GUID-formatted string constants for three curve components, visible only inside
 * this assembly.
 */
#region

using RENDALOR;
using RENDALOR.Numerics;
using RENDALOR.Reflection.Attributes;
using RENDALOR.Spatial.Curves;
using RENDALOR.Procedures.Actions;
using RENDALOR.Spatial;
using RENDALOR.Units;

// ReSharper disable InconsistentNaming

#endregion

namespace RENDALOR.Spatial.Curves;

internal static class GeometryMenu
{
	/// <summary>
	/// The value is split across two lines but is still one compile-time constant, and being
	/// internal, it can be referenced only from this assembly.
	/// </summary>
	internal const string EvaluateComponent
		= "{7CFC25C5-9A89-4FBA-BB10-5B7A7EF940E9}";

	internal const string ClosestComponent
		= "{6C44105E-7039-43AB-834F-53C67898A026}";

	internal const string CurvePropertiesComponent
		= "{176F7795-D489-42D5-B747-8D99D493B308}";
}
