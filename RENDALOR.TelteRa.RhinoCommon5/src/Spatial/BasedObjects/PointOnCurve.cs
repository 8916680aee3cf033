/*
 * Ties a point to a curve by a single curve parameter and evaluates it with Curve.PointAt when
 * asked. Every constructor assigns through the Parameter setter, so ResetValue runs on each
 * assignment. Equality needs a shared parent and an exactly equal parameter.
 */
using System;
using System.Runtime.Serialization;

using Newtonsoft.Json;

using Rhino;
using Rhino.Geometry;


namespace RENDALOR.TelteRa.RhinoCommon5.Spatial.BasedObjects
{
    [DataContract]
    public class PointOnCurve : PointOn<Curve>, IEquatable<PointOnCurve>
    {
        private double _parameter;

        protected PointOnCurve(Guid? parentIdentity) : base(parentIdentity)
        {
        }

        public PointOnCurve(Curve parent, Point3d point,
            Guid? parentIdentity = null) : base(parent, parentIdentity)
        {
            // A maximum distance of 0 puts no limit on the search, so any point in space maps to
            // the nearest parameter on the curve.
            parent.ClosestPoint(point, out double parameter, 0);
            Parameter = parameter;
        }

        public PointOnCurve(Curve parent, double parameter,
            Guid? parentIdentity = null) : base(parent, parentIdentity)
        {
            Parameter = parameter;
        }

        [JsonConstructor]
        protected PointOnCurve(double parameter, Guid? parentIdentity) : base(parentIdentity)
        {
            Parameter = parameter;
        }

        [DataMember]
        public double Parameter
        {
            get => _parameter;
            set
            {
                _parameter = value;
                ResetValue();
            }
        }

        public override string ToString()
        {
            var parent = ParentIdentity.HasValue ? $" {ParentIdentity.Value}" : "";
            return $"Point @{Parameter} on Curve{parent}";
        }

        protected override Point GetValue()
        {
            return new Point(Parent.PointAt(Parameter));
        }

        public override bool Equals(RENDALOR.UI.Interactivity.Selections.ISelectable other)
        {
            return Equals(other as PointOnCurve);
        }

        public bool Equals(PointOnCurve other)
        {
            // The comparison is exact, with no tolerance. A null other lifts the parameter to a
            // null double?, which Equals treats as unequal.
            return SharesParentWith(other) ?
                Parameter.Equals(other?.Parameter) : false;
        }
    }
}
