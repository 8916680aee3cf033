/*
 * Locates a point on a Brep by an element index plus zero, one or two parameters, and rebuilds the
 * point from the parent geometry when asked. The length of Parameters picks the element. One entry
 * is a vertex index. Two are an edge index and an edge parameter. Three are a face index and a u,
 * v pair. ToString and GetValue both read this layout. The BrepHelpers ClosestPoint helper turns a
 * point in space into such an array, and equality compares the parent and the array contents.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Rhino;
using Rhino.Geometry;

using RENDALOR.Alerts;
using RENDALOR.Helpers;

using static RENDALOR.TelteRa.RhinoCommon5.Spatial.Helpers.BrepHelpers;


namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
    [DataContract]
    public class PointOnBrep : PointOn<Brep>, IEquatable<PointOnBrep>
    {
        /// <summary>
        /// Index entries are held as doubles and turned back into indices with Convert.ToInt32,
        /// which rounds halves to even, so 2.5 selects element 2 and 3.5 selects element 4.
        /// </summary>
        private double[] _parameters;

        [JsonConstructor]
        protected PointOnBrep(Guid? parentIdentity) : base(parentIdentity)
        {
        }

        public PointOnBrep(Brep parent, Point3d point, Guid? parentIdentity = null, 
            bool useSnaps = true) : base(parent, parentIdentity)
        {
            // The helper's out result is discarded, so only the returned array is kept; useSnaps
            // is passed through unchanged.
            _parameters = Helpers.BrepHelpers.ClosestPoint(parent, point, out _, useSnaps);
        }

        public PointOnBrep(Brep parent, Guid? parentIdentity = null,
            params double[] parameters) : base(parent, parentIdentity)
        {
            // An empty array has no index to read, so it is refused. Lengths above three pass this
            // check but render no body and yield no point.
            if (parameters.Length < 1) throw new ArgumentInvalidAlert(
                "Point on Brep creation failed.", nameof(parameters));
            _parameters = parameters;
        }

        [JsonConstructor]
        protected PointOnBrep(double[] parameters, Guid? parentIdentity) : 
            base(parentIdentity)
        {
            _parameters = parameters;
        }

        [DataMember]
        public double[] Parameters
        {
            get => _parameters;
            set
            {
                // Unlike the constructors, which write the field directly, assignment here also
                // calls ResetValue.
                _parameters = value;
                ResetValue();
            }
        }

        public override string ToString()
        {
            var body = string.Empty;
            var parent = string.Empty;
            var identity = ParentIdentity;
            if (identity.HasValue) parent = $" {identity.Value}";
            if (Parameters.Length == 1)
                body = $"Vertex #{Convert.ToInt32(Parameters[0])} from BRep{parent}";
            else if (Parameters.Length == 2)
                body = $"Point @{Parameters[1]} on Edge #" +
                       $"{Convert.ToInt32(Parameters[0])} from BRep{parent}";
            else if (Parameters.Length == 3)
                body = $"Point @[{Parameters[1]},{Parameters[2]}] on Face #" +
                       $"{Convert.ToInt32(Parameters[0])} from BRep{parent}";
            return $"[Point] {body}";
        }

        protected override Point GetValue()
        {
            Point value = null;

            // Any length other than one, two or three leaves value null.
            if (Parameters.Length == 1)
                value = new Point(Parent.Vertices[Convert.ToInt32(Parameters[0])].Location);

            else if (Parameters.Length == 2)
                value = new Point(Parent.Edges[Convert.ToInt32(Parameters[0])].PointAt(Parameters[1]));

            else if (Parameters.Length == 3)
                value = new Point(Parent.Faces[Convert.ToInt32(Parameters[0])].PointAt(Parameters[1], Parameters[2]));

            return value;
        }

        public virtual Vector3d GetNormal()
        {
            return Helpers.BrepHelpers.GetNormal(Parent, Value.Location);
        }

        public override bool Equals(RENDALOR.UI.Interactivity.Selections.ISelectable other)
        {
            return Equals(other as PointOnBrep);
        }

        public bool Equals(PointOnBrep other)
        {
            return SharesParentWith(other) ?
                Parameters.ContentEquals<double>(other?.Parameters) : false;
        }
    }
}
