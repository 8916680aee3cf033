/*
 * Stores where two spatial objects meet and translates that shared result into each object's own
 * parameter space on demand. An Intersection holds the shared Result and caches one event for the
 * A side and one for the B side. Each event is built lazily by GetResultOnA or GetResultOnB, which
 * choose an event class from two numbers: the host object's parameter dimension and the result's
 * parameter dimension. The event classes in this file differ only in those two dimensions and in
 * the type of the parameter they carry. InvertEvents swaps the cached events when the roles of A
 * and B are exchanged.
 */
using RENDALOR.Alerts;
using System;

namespace RENDALOR.Spatial.Intersections
{
    public class Intersection
    {
        /// <summary>
        /// The intersection in space, shared by both objects. A null Result makes both GetResultOn
        /// methods return null.
        /// </summary>
        public ISpatialObject Result { get; }
        /// <summary>
        /// Cache for the A-side event. It stays null until it is supplied to the constructor or
        /// built on the first GetResultOnA call.
        /// </summary>
        internal IIntersectionEvent EventA { get; set; } = null;
        internal IIntersectionEvent EventB { get; set; } = null;

        /// <summary>
        /// Only the Point constructor assigns A and B. The other constructor leaves them null, and
        /// nothing in this class reads them.
        /// </summary>
        public ISpatialObject A { get; set; }
        public ISpatialObject B { get; set; }

        /// <summary>
        /// An intersection point of <paramref name="a"/> and <paramref name="b"/>; the result is the point's position.
        /// </summary>
        public Intersection(Point point, ISpatialObject a, ISpatialObject b)
        {
            // Only the position is kept, so the Point's Precision does not reach the Intersection.
            // No events are built here; they are created on first request.
            Result = point.Position;
            A = a;
            B = b;
        }

        /// <summary>
        /// A located intersection point and the distance within which points are taken as the same.
        /// </summary>
        public class Point
        {
            public Point(Vector3D position, double precision)
            {
                Position = position;
                Precision = precision;
            }

            public Vector3D Position { get; }

            /// <summary>
            /// Carried with the position but not read anywhere in this file.
            /// </summary>
            public double Precision { get; }
        }

        /// <summary>
        /// The shared result, with the events on A and B when they are already known; a null event is built on
        /// first request by GetResultOnA or GetResultOnB.
        /// </summary>
        public Intersection(ISpatialObject result, IIntersectionEvent eventA = null, IIntersectionEvent eventB = null)
        {
            Result = result;
            EventA = eventA;
            EventB = eventB;
        }

        /// <summary>
        /// The first call reparametrizes Result onto a and caches the event without a dimension
        /// check. Later calls return the cached event only if a has the same parameter dimension,
        /// whichever object it is. If the result is null, the cache stays null and the next call
        /// tries to build the event again.
        /// </summary>
        public IIntersectionEvent GetResultOnA(ISpatialObject a)
        {
            // This check runs only on cached events, including events passed to the constructor.
            // For example, a cached Intersection0DIn2D requested for a curve (dimension 1) throws.
            if (EventA != null)
                return EventA.HostDimension == a.ParameterDimensions ? EventA :
                    throw new ArgumentInvalidAlert("Intersection retrieval failed.", nameof(a));

            EventA = GetIntersectionResultOn(ref a);

            return EventA;
        }

        /// <summary>
        /// Unlike GetResultOnA, the dimension check here also applies to a freshly built event. A
        /// null event returns null before that check, so the dimension of b is never compared in
        /// that case.
        /// </summary>
        public IIntersectionEvent GetResultOnB(ISpatialObject b)
        {
            if (EventB == null)
                EventB = GetIntersectionResultOn(ref b);

            if (EventB == null)
                return null;

            return EventB.HostDimension == b.ParameterDimensions ? EventB :
                throw new ArgumentInvalidAlert("Intersection retrieval failed.", nameof(b));
        }

        /// <summary>
        /// Picks the event type from the host dimension of obj and the dimension of Result, then
        /// calls the host's Reparametrize on Result. For example, a curve meeting a surface at one
        /// point has a Result of dimension 0. On the curve this gives an Intersection0DIn1D with a
        /// scalar parameter, and on the surface an Intersection0DIn2D.
        /// </summary>
        private IIntersectionEvent GetIntersectionResultOn(ref ISpatialObject obj)
        {
            if (Result == null)
                return null;

            // Only the cast matching obj.ParameterDimensions is used. An object that reports
            // dimension n must implement the matching ISpatialObject interface, because the cast
            // result is used without a null check.
            ISpatialObject1D vs1d = obj as ISpatialObject1D;
            ISpatialObject2D vs2d = obj as ISpatialObject2D;
            ISpatialObject3D vs3d = obj as ISpatialObject3D;

            IIntersectionEvent intersectionEvent;
            // Result is likewise cast to the interface for its own dimension. A Result that
            // reports dimension 1 must therefore be an ISpatialObject1D.
            int intersectionDimension = Result.ParameterDimensions;

            // Results of a higher dimension than their host fall through to the default branches
            // and throw. Host dimensions outside 0 to 3 throw as unknown.
            switch (obj.ParameterDimensions)
            {
                case 0:
                    switch (intersectionDimension)
                    {
                        // A point host gets an overlap whose parameter is Vector3D.Default, not a
                        // value derived from Result.
                        case 0: intersectionEvent = new Overlap0D(Vector3D.Default); break;
                        default: throw new ArgumentInvalidAlert("Spatial object is of incompatible parameter dimension.", nameof(obj));
                    }
                    break;
                case 1:
                    switch (intersectionDimension)
                    {
                        // Reparametrize on a 1D host returns a single double. NaN marks the
                        // resulting event invalid.
                        case 0: intersectionEvent = new Intersection0DIn1D(vs1d.Reparametrize((ISpatialObject0D)Result)); break;
                        case 1: intersectionEvent = new Overlap1D(vs1d.Reparametrize((ISpatialObject1D)Result)); break;
                        default: throw new ArgumentInvalidAlert("Spatial object is of incompatible parameter dimension.", nameof(obj));
                    }
                    break;
                case 2:
                    switch (intersectionDimension)
                    {
                        case 0: intersectionEvent = new Intersection0DIn2D(vs2d.Reparametrize((ISpatialObject0D)Result)); break;
                        case 1: intersectionEvent = new Intersection1DIn2D(vs2d.Reparametrize((ISpatialObject1D)Result)); break;
                        case 2: intersectionEvent = new Overlap2D(vs2d.Reparametrize((ISpatialObject2D)Result)); break;
                        default: throw new ArgumentInvalidAlert("Spatial object is of incompatible parameter dimension.", nameof(obj));
                    }
                    break;
                case 3:
                    switch (intersectionDimension)
                    {
                        case 0: intersectionEvent = new Intersection0DIn3D(vs3d.Reparametrize((ISpatialObject0D)Result)); break;
                        case 1: intersectionEvent = new Intersection1DIn3D(vs3d.Reparametrize((ISpatialObject1D)Result)); break;
                        case 2: intersectionEvent = new Intersection2DIn3D(vs3d.Reparametrize((ISpatialObject2D)Result)); break;
                        // On a 3D host, a 3D result throws NotImplementedException, not
                        // ArgumentInvalidAlert.
                        default: throw new NotImplementedException("3D overlaps are not currently implemented.");
                    }
                    break;
                // Negative dimensions and dimensions above 3 end here.
                default: throw new ArgumentInvalidAlert("Spatial object is of unknown parameter dimension.", nameof(obj));
            }

            return intersectionEvent;
        }

        /// <summary>
        /// Swaps only the cached events; A and B keep their values. The instance is changed in
        /// place and returned, so the call can be chained. If an event is still null, the swap
        /// moves the null across, and that side is built on its next request.
        /// </summary>
        internal Intersection InvertEvents()
        {
            IIntersectionEvent tmp = EventB;
            EventB = EventA;
            EventA = tmp;

            return this;
        }
    }

    #region << intersection events on A >>

    /// <summary>
    /// A point on a curve, located by one parameter value.
    /// </summary>
    public class Intersection0DIn1D : IIntersectionEvent
    {
        private const int _intersectionDimension = 0; // the dimension of this intersection type
        private const int _hostDimension = 1;         // the parameter dimension that this intersection is valid to

        public Intersection0DIn1D(double parameter)
        {
            Parameter = parameter;
            // Validity comes only from the parameter. Any number other than NaN, including
            // infinities, counts as valid.
            IsValid = !double.IsNaN(Parameter);
        }

        public double Parameter { get; }
        public bool IsValid { get; }
        public bool IsOverlap => false;
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    public class Intersection0DIn2D : IIntersectionEvent
    {
        private const int _intersectionDimension = 0; // the dimension of this intersection type
        private const int _hostDimension = 2;         // the parameter dimension that this intersection is valid to

        public Intersection0DIn2D(ISpatialObject0D parameter)
        {
            Parameter = parameter;
            // A null parameter makes the event invalid; otherwise the parameter's own IsValid is
            // used. The remaining event classes follow the same rule.
            IsValid = parameter != null ? parameter.IsValid : false;
        }

        public ISpatialObject0D Parameter { get; }
        public bool IsValid { get; }
        public bool IsOverlap => false;
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    public class Intersection0DIn3D : IIntersectionEvent
    {
        private const int _intersectionDimension = 0; // the dimension of this intersection type
        private const int _hostDimension = 3;         // the parameter dimension that this intersection is valid to

        /// <summary>
        /// The single-argument constructors, which GetIntersectionResultOn uses, set ComponentIndex
        /// to -1.
        /// </summary>
        public Intersection0DIn3D(ISpatialObject0D parameter) : this(parameter, -1) { }
        public Intersection0DIn3D(ISpatialObject0D parameter, int componentIndex)
        {
            ComponentIndex = componentIndex;
            Parameter = parameter;
            IsValid = parameter != null ? parameter.IsValid : false;
        }

        public ISpatialObject0D Parameter { get; }
        public int ComponentIndex { get; }
        public bool IsValid { get; }
        public bool IsOverlap => false;
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    public class Intersection1DIn2D : IIntersectionEvent
    {
        private const int _intersectionDimension = 1; // the dimension of this intersection type
        private const int _hostDimension = 2;         // the parameter dimension that this intersection is valid to

        public Intersection1DIn2D(ISpatialObject1D parameter)
        {
            Parameter = parameter;
            IsValid = Parameter?.IsValid ?? false;
        }

        public ISpatialObject1D Parameter { get; }
        public bool IsValid { get; }
        public bool IsOverlap => false;
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    public class Intersection1DIn3D : IIntersectionEvent
    {
        private const int _intersectionDimension = 1; // the dimension of this intersection type
        private const int _hostDimension = 3;         // the parameter dimension that this intersection is valid to

        public Intersection1DIn3D(ISpatialObject1D parameter) : this(parameter, -1) { }
        public Intersection1DIn3D(ISpatialObject1D parameter, int componentIndex)
        {
            ComponentIndex = componentIndex;
            Parameter = parameter;
            IsValid = Parameter?.IsValid ?? false;
        }

        public ISpatialObject1D Parameter { get; }
        public int ComponentIndex { get; }
        public bool IsValid { get; }
        public bool IsOverlap => false;
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    public class Intersection2DIn3D : IIntersectionEvent
    {
        private const int _intersectionDimension = 2; // the dimension of this intersection type
        private const int _hostDimension = 3;         // the parameter dimension that this intersection is valid to

        public Intersection2DIn3D(ISpatialObject2D parameter)
        {
            Parameter = parameter;
            IsValid = Parameter?.IsValid ?? false;
        }

        public ISpatialObject2D Parameter { get; }
        public bool IsValid { get; }
        public bool IsOverlap => false;
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    #endregion

    #region << overlap events >>

    /// <summary>
    /// Overlap events mark a result whose dimension equals the host's. They implement IOverlap, and
    /// their IsOverlap is true, while the intersection events above return false.
    /// </summary>
    public class Overlap0D : IIntersectionEvent, IOverlap
    {
        private const int _intersectionDimension = 0; // the dimension of this intersection type
        private const int _hostDimension = 0;         // the parameter dimension that this intersection is valid to

        /// <summary>
        /// Initialized to true and never changed after construction.
        /// </summary>
        public bool IsOverlap { get; } = true;

        public Overlap0D(ISpatialObject0D parameter)
        {
            Parameter = parameter;
            IsValid = Parameter?.IsValid ?? false;
        }

        public ISpatialObject0D Parameter { get; }
        public bool IsValid { get; }
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    public class Overlap1D : IIntersectionEvent, IOverlap
    {
        private const int _intersectionDimension = 1; // the dimension of this intersection type
        private const int _hostDimension = 1;         // the parameter dimension that this intersection is valid to

        public bool IsOverlap { get; } = true;

        public Overlap1D(ISpatialObject1D parameter)
        {
            Parameter = parameter;
            IsValid = Parameter?.IsValid ?? false;
        }

        public ISpatialObject1D Parameter { get; }
        public bool IsValid { get; }
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    public class Overlap2D : IIntersectionEvent, IOverlap
    {
        private const int _intersectionDimension = 2; // the dimension of this intersection type
        private const int _hostDimension = 2;         // the parameter dimension that this intersection is valid to

        public bool IsOverlap { get; } = true;

        public Overlap2D(ISpatialObject2D parameter)
        {
            Parameter = parameter;
            IsValid = Parameter?.IsValid ?? false;
        }

        public ISpatialObject2D Parameter { get; }
        public bool IsValid { get; }
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    /// <summary>
    /// A 3D overlap carries an ISpatialObject3D parameter. GetIntersectionResultOn does not build
    /// it, since a 3D result on a 3D host throws there.
    /// </summary>
    public class Overlap3D : IIntersectionEvent, IOverlap
    {
        private const int _intersectionDimension = 3; // the dimension of this intersection type
        private const int _hostDimension = 3;         // the parameter dimension that this intersection is valid to

        public bool IsOverlap { get; } = true;

        public Overlap3D(ISpatialObject3D parameter)
        {
            Parameter = parameter;
            IsValid = Parameter?.IsValid ?? false;
        }

        public ISpatialObject3D Parameter { get; }
        public bool IsValid { get; }
        public int IntersectionDimension => _intersectionDimension;
        public int HostDimension => _hostDimension;
    }

    #endregion
}
