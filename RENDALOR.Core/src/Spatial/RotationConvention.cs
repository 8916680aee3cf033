#region


using RENDALOR.Reflection.Attributes;
using RENDALOR.Numerics;
using RENDALOR.Spatial;
using RENDALOR.Units;

#endregion

namespace RENDALOR.Spatial;

/// <summary>
/// Whether the axes of a rotation sequence move with the body or stay fixed; the same angles give
/// different results under each.
/// </summary>
public enum RotationConvention
{
	/// <summary>
	/// Sequence of rotations about variable axes. This method is sometimes called a relative or moving axes transformation.
	/// </summary>
	Intrinsic = 0,
	/// <summary>
	/// Sequence of rotations about fixed axes. This method is sometimes called an absolute or fixed axes transformation.
	/// </summary>
	Extrinsic = 1
}
