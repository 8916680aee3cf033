/*
 * Base class for frame values attached to a parent geometry. It reports the referenced document
 * object as a point, and unless hidden it draws its frame after converting it to a Plane.
 */
using RENDALOR.TelteRa.RhinoCommon5.Display;
using RENDALOR.Runtime.Converters;
using RENDALOR.Spatial;
using Rhino;
using Rhino.Display;
using Rhino.Geometry;
using System.Runtime.Serialization;

namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
	[DataContract]
	public abstract class FrameOn<TParent> : GeometryBased<TParent, MatrixFrame> where TParent : class
	{
		[Newtonsoft.Json.JsonConstructor]
		protected FrameOn(System.Guid? parentIdentity)
			: base(parentIdentity)
		{ }

		protected FrameOn(TParent parent, System.Guid? parentIdentity) : base(parent, parentIdentity)
		{ }

		public override Rhino.DocObjects.ObjectType? ReferencedDocumentObjectType => Rhino.DocObjects.ObjectType.Point;

		public override void Display(DisplayPipeline pipeline)
		{
			// This override skips the hover and eligibility colours that the base drawing applies.
			if (IsHidden) return;

			DisplayHelpers.Draw(pipeline, Converter<MatrixFrame, Plane>.From(Value));
		}
	};
}
