/*
 * Builds a frame on a mesh from a PointOnMesh origin. It makes a Rhino Plane at the origin's
 * location, using the mesh normal at the origin's parameters, and converts it to a MatrixFrame.
 * Parent identity and replaced geometry are handed on to the origin. Two frames are equal when
 * they share a parent identity and their parameters match.
 */
using RENDALOR.Helpers;
using RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers;
using RENDALOR.Spatial;
using Rhino.DocObjects;
using Rhino.Geometry;
using Mesh = Rhino.Geometry.Mesh;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
	using RENDALOR.Runtime.Converters;
	[DataContract]
	public class FrameOnMesh : FrameOn<Mesh>, IEquatable<FrameOnMesh>
	{
		[Newtonsoft.Json.JsonConstructor]
		public FrameOnMesh(PointOnMesh origin) : base(origin.ParentIdentity)
		{
			Origin = origin;
		}

		public FrameOnMesh(Mesh parent, Point3d point, Guid? parentIdentity = null)
			: base(parent, parentIdentity)
		{
			Origin = new PointOnMesh(parent, point, parentIdentity, true);
		}

		public FrameOnMesh(Mesh parent, Guid? parentIdentity = null, params double[] parameters)
			: base(parent, parentIdentity)
		{
			Origin = new PointOnMesh(parent, parentIdentity, parameters);
		}

		[DataMember]
		protected PointOnMesh Origin { get; }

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

		public override BoundingBox GetBoundingBox()
		{
			// Only the origin point bounds the frame.
			return Origin.GetBoundingBox();
		}

		protected override MatrixFrame GetValue()
		{
			// The normal is looked up from the stored parameters rather than from the location,
			// whereas the Brep frame queries by point.
			return Converter<MatrixFrame, Plane>.To(new Plane(Origin.Value.Location, Parent.GetNormal(Parameters)));
		}

		public override bool Equals(RENDALOR.UI.Interactivity.Selections.ISelectable other) => Equals(other as FrameOnMesh);

		public bool Equals(FrameOnMesh other)
		{
			return SharesParentWith(other) && Parameters.ContentEquals<double>(other?.Parameters);
		}
	};
}
