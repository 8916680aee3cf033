using RENDALOR.Spatial;

namespace RENDALOR.Numerics
{
	public partial struct Quaternion
	{
		/// <summary>
		/// Composes the three axis rotations: first · second · third for intrinsic rotations (each
		/// turn about the already rotated axes), third · second · first for extrinsic ones.
		/// </summary>
		public Quaternion(EulerRotation eulerRotation)
		{
			var first = new Quaternion(AxisVector(eulerRotation.FirstAxis), eulerRotation.FirstAngle);
			var second = new Quaternion(AxisVector(eulerRotation.SecondAxis), eulerRotation.SecondAngle);
			var third = new Quaternion(AxisVector(eulerRotation.ThirdAxis), eulerRotation.ThirdAngle);

			this = eulerRotation.Convention == RotationConvention.Intrinsic
				? first.Multiply(second).Multiply(third)
				: third.Multiply(second).Multiply(first);
		}

		private static Vector3D AxisVector(Axis axis) =>
			axis == Axis.X ? Vector3D.XAxis : axis == Axis.Y ? Vector3D.YAxis : Vector3D.ZAxis;
	}
}
