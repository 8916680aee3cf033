/*
 * A transformation that exposes a position and a rotation, both as covariant, constrained generic
 * type parameters.
 */
#region


#endregion

namespace RENDALOR.Spatial;

public interface IFrame<TFrame, out TPosition, out TRotation> : ITransformation
	where TPosition : IPosition
	where TRotation : IRotation
{
	TPosition	Position { get; }
	TRotation	Rotation { get; }
}
