/*
 * Builds a frame on a Brep from a PointOnBrep origin: the origin's location becomes the frame
 * position, and the Brep normal at that point sets its rotation. Parent identity and replaced
 * geometry are passed on to the origin so both stay on the same Brep. Two frames are equal when
 * they share a parent identity and their origin parameters match.
 */
using RENDALOR.Helpers;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using RENDALOR.Spatial;
using Rhino.DocObjects;
using Rhino.Geometry;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
	using RENDALOR.Runtime.Converters;
	[DataContract]
	public class FrameOnBrep : FrameOn<Brep>, IEquatable<FrameOnBrep>
	{
		/// <summary>
		/// On this path the parent is looked up through the origin's identity, so origin must not
		/// be null.
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		public FrameOnBrep(PointOnBrep origin) : base(origin.ParentIdentity)
		{
			Origin = origin;
		}

		public FrameOnBrep(Brep parent, Point3d point, Guid? parentIdentity = null)
			: base(parent, parentIdentity)
		{
			Origin = new PointOnBrep(parent, point, parentIdentity, true);
		}

		public FrameOnBrep(Brep parent, Guid? parentIdentity = null, params double[] parameters)
			: base(parent, parentIdentity)
		{
			Origin = new PointOnBrep(parent, parentIdentity, parameters);
		}

		[DataMember]
		protected PointOnBrep Origin { get; }

		public double[] Parameters => Origin.Parameters;

		public override void SetParent(Guid parentIdentity)
		{
			base.SetParent(parentIdentity);
			Origin?.SetParent(parentIdentity);
		}

		protected internal override void OnEditedParent(RhinoReplaceObjectEventArgs args)
		{
			// The origin takes the new geometry first, so listeners told of the change read a frame
			// built on it rather than on the replaced parent.
			Origin?.OnEditedParent(args);
			base.OnEditedParent(args);
		}

		/// <summary>
		/// Only the origin point is bounded, not the frame's axes.
		/// </summary>
		public override BoundingBox GetBoundingBox()
		{
			return Origin.GetBoundingBox();
		}

		protected override MatrixFrame GetValue()
		{
			var point = Origin.Value.Location;
			var normal = Parent.GetNormal(point);

			return new MatrixFrame(Converter<Vector3D, Point3d>.To(point), new RotationMatrix(Converter<Vector3D, Vector3d>.To(normal), true));
		}

		public override bool Equals(RENDALOR.UI.Interactivity.Selections.ISelectable other) => Equals(other as FrameOnBrep);

		public bool Equals(FrameOnBrep other)
		{
			// A null other fails SharesParentWith first, so the parameter read is never reached
			// for it.
			return SharesParentWith(other) && Parameters.ContentEquals<double>(other?.Parameters);
		}
	};
}
