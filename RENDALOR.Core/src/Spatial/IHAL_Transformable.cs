/*
 * Redeclares ITransformable's operations with the new keyword, so each returns TReturn and takes
 * frame-typed arguments.
 */
#region


#endregion

namespace RENDALOR.Spatial;

public interface IHAL_Transformable<out TReturn, TFrame, out TPosition, TRotation> :
	ITransformable
	where TFrame : IFrame<TFrame, TPosition, TRotation>
	where TPosition : IPosition
	where TRotation : IRotation
{
	/// <summary>
	/// The new modifier hides any inherited member of the same signature, so a call made through an
	/// ITransformable reference binds to that interface's own declaration instead.
	/// </summary>
	new TReturn Translate(Vector3D vector);
	new TReturn Translate(TFrame frame, Units.Length.m distance);
	new TReturn Rotate(TRotation rotation);
	new TReturn Rotate(TFrame frame, Units.Angle.rad angle);
	new TReturn Transform(TFrame transformation);
	new TReturn Relocate(TFrame reference, TFrame target);
}
