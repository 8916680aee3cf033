/*
 * Abstract base for Rhino Point values on a parent geometry. It reports the referenced document
 * object as a point and keeps the base drawing and bounding box.
 */
using Rhino.Geometry;
using System;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
	[DataContract]
	public abstract class PointOn<TParent> : GeometryBased<TParent, Point> where TParent : class
	{
		[Newtonsoft.Json.JsonConstructor]
		protected PointOn(Guid? parentIdentity)
			: base(parentIdentity)
		{ }

		protected PointOn(TParent parent, Guid? parentIdentity) : base(parent, parentIdentity)
		{ }

		public override Rhino.DocObjects.ObjectType? ReferencedDocumentObjectType => Rhino.DocObjects.ObjectType.Point;
	}
}
