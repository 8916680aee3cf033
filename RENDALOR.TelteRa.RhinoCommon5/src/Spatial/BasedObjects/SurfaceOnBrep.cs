/*
 * Refers to one face of a Brep by its index and returns that BrepFace as the surface. The index
 * comes from a caller, from deserialization, or from a search for the face nearest a point. Every
 * path assigns through Index, whose setter calls ResetValue.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Rhino;
using Rhino.Geometry;

using RENDALOR.Alerts;

using MathNet.Numerics;



namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
    [DataContract]
    public class SurfaceOnBrep : SurfaceOn<Brep>, IEquatable<SurfaceOnBrep>
    {
        private int _index;

        public SurfaceOnBrep(Brep parent, Point3d point,
            Guid? parentIdentity = null) : base(parent, parentIdentity)
        {
            // Each face is scored by the distance from the point to that face's own closest point.
            // The strict less-than keeps the first face on a tie. If the Brep has no faces, Index
            // keeps its default of 0 and the setter never runs.
            double minDistance = double.MaxValue;
            foreach (BrepFace face in parent.Faces)
            {
                face.ClosestPoint(point, out double u, out double v);
                Point3d pointAt = face.PointAt(u, v);
                double distance = pointAt.DistanceTo(point);
                if (distance < minDistance)
                {
                    minDistance = distance;
                    Index = face.FaceIndex;
                    // A face that touches the point cannot be beaten, so the search stops there.
                    if (Precision.AlmostEqual(minDistance, 0)) break;
                }
            }
        }

        public SurfaceOnBrep(Brep parent, int index,
            Guid? parentIdentity = null) : base(parent, parentIdentity)
        {
            // Only negative indices are refused; the deserialization constructor does no such
            // check.
            if (index < 0) throw
                new ArgumentInvalidAlert("Surface on brep creation failed.",
                    nameof(index));
            Index = index;
        }

        [JsonConstructor]
        protected SurfaceOnBrep(int index, Guid? parentIdentity) : base(parentIdentity)
        {
            Index = index;
        }

        [DataMember]
        public int Index
        {
            get => _index;
            set
            {
                _index = value;
                ResetValue();
            }
        }

        public override string ToString()
        {
            var parent = string.Empty;
            var identity = ParentIdentity;
            if (identity.HasValue) parent = $" {identity.Value}";
            return $"[Surface] Face #{Index} from Brep{parent}";
        }

        protected override Surface GetValue()
        {
            return Parent.Faces[Index];
        }

        public override bool Equals(RENDALOR.UI.Interactivity.Selections.ISelectable other)
        {
            return Equals(other as SurfaceOnBrep);
        }

        public bool Equals(SurfaceOnBrep other)
        {
            return other != null ? (SharesParentWith(other) ?
                Index == other.Index : false) : false;
        }
    }
}
