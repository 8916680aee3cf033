/*
 * Presents a parameter interval of a host curve as a curve of its own, mapping its local parameter
 * 0..1 linearly onto the host range StartParameter..EndParameter. Queries are forwarded to the
 * host after that mapping. Host parameters that come back are clamped to the interval and mapped
 * back to 0..1 by the private Reparametrize. Endpoint positions and rotations, the segment's
 * length and rotation, and the offsets from the host's parameter 0 are read from the host on first
 * use and cached, each with its own flag. The distance-based lookups add those offsets so that a
 * distance along the segment becomes a distance along the host.
 */
using RENDALOR.Numerics;
using RENDALOR.Units;
using RENDALOR.Units.Angle;
using RENDALOR.Units.Length;
using Math = System.Math;

namespace RENDALOR.Spatial.Curves
{
    public struct TrimmedCurve : ICurve
    {
        /// <summary>
        /// Width of the host interval, EndParameter minus StartParameter; it is never negative
        /// because the constructor orders the bounds.
        /// </summary>
        private readonly double _parameterLength;

        /// <summary>
        /// Lazily filled caches; each value is valid only while its matching _has flag below is
        /// true.
        /// </summary>
        private Vector3D _positionAtStart;
        private Vector3D _positionAtEnd;
        private Quaternion _rotationAtStart;
        private Quaternion _rotationAtEnd;
        private m _lengthFromHostStart;
        private rad _rotationFromHostStart;
        private m _length;
        private rad _rotation;

        /// <summary>
        /// Set by the getters on first use. Because this is a struct, a value cached this way is
        /// stored only in the copy whose getter ran, and other copies compute it again.
        /// </summary>
        private bool _hasPositionAtStart;
        private bool _hasPositionAtEnd;
        private bool _hasRotationAtStart;
        private bool _hasRotationAtEnd;
        private bool _hasLengthFromHostStart;
        private bool _hasRotationFromHostStart;
        private bool _hasLength;
        private bool _hasRotation;

        private const int _parameterDimensions = 1;

        public TrimmedCurve(ICurve host, double start, double end)
        {
            Host = host;

            // The bounds may arrive in either order; swapping keeps StartParameter <=
            // EndParameter, so (0.6, 0.2) gives the interval 0.2 to 0.6.
            var isOrdered = start < end;

            StartParameter = isOrdered ? start : end;
            EndParameter = isOrdered ? end : start;

            _parameterLength = EndParameter - StartParameter;

            // The caches start at default values with their flags false, so the first getter call
            // on each one queries the host.
            _positionAtStart = new Vector3D();
            _positionAtEnd = new Vector3D();
            _rotationAtStart = new Quaternion();
            _rotationAtEnd = new Quaternion();
            _lengthFromHostStart = new m();
            _rotationFromHostStart = new rad();
            _length = new m();
            _rotation = new rad();

            _hasPositionAtStart = false;
            _hasPositionAtEnd = false;
            _hasRotationAtStart = false;
            _hasRotationAtEnd = false;
            _hasLengthFromHostStart = false;
            _hasRotationFromHostStart = false;
            _hasLength = false;
            _hasRotation = false;
        }

        public ICurve Host { get; }
        public double StartParameter { get; }
        public double EndParameter { get; }

        /// <summary>
        /// Only NaN bounds are rejected here; the host decides the rest.
        /// </summary>
        public bool IsValid => !double.IsNaN(StartParameter) && !double.IsNaN(EndParameter) && Host.IsValid;

        /// <summary>
        /// Compares the two endpoint positions with Vector3D.Equals, computing and caching both if
        /// needed.
        /// </summary>
        public bool IsClosed => PositionAtStart.Equals(PositionAtEnd);

        public Vector3D PositionAtStart
        {
            get
            {
                if (!_hasPositionAtStart)
                {
                    _positionAtStart = Host.PositionAt(StartParameter);
                    _hasPositionAtStart = true;
                }
                return _positionAtStart;
            }
        }

        public Vector3D PositionAtEnd
        {
            get
            {
                if (!_hasPositionAtEnd)
                {
                    _positionAtEnd = Host.PositionAt(EndParameter);
                    _hasPositionAtEnd = true;
                }
                return _positionAtEnd;
            }
        }

        public Quaternion RotationAtStart
        {
            get
            {
                if (!_hasRotationAtStart)
                {
                    _rotationAtStart = Host.RotationAt(StartParameter);
                    _hasRotationAtStart = true;
                }
                return _rotationAtStart;
            }
        }

        public Quaternion RotationAtEnd
        {
            get
            {
                if (!_hasRotationAtEnd)
                {
                    _rotationAtEnd = Host.RotationAt(EndParameter);
                    _hasRotationAtEnd = true;
                }
                return _rotationAtEnd;
            }
        }

        public m Length
        {
            get
            {
                if (!_hasLength)
                {
                    // Measures only the kept interval on the host, passing 6 as the sampling
                    // number.
                    _length = Host.LengthFrom(StartParameter, EndParameter, 6);
                    _hasLength = true;
                }
                return _length;
            }
        }

        public rad Rotation
        {
            get
            {
                if (!_hasRotation)
                {
                    _rotation = Host.RotationFrom(StartParameter, EndParameter, 6);
                    _hasRotation = true;
                }
                return _rotation;
            }
        }

        internal m LengthFromHostStart
        {
            get
            {
                if (!_hasLengthFromHostStart)
                {
                    // Host length from its parameter 0 up to StartParameter. PositionAt(m) and
                    // ParameterAt(m) add it to turn a distance along this segment into one along
                    // the host.
                    _lengthFromHostStart = Host.LengthFrom(0d, StartParameter, 6);
                    _hasLengthFromHostStart = true;
                }
                return _lengthFromHostStart;
            }
        }

        public rad RotationFromHostStart
        {
            get
            {
                if (!_hasRotationFromHostStart)
                {
                    // Host rotation from its parameter 0 up to StartParameter, used the same way
                    // by RotationAt(rad) and ParameterAt(rad).
                    _rotationFromHostStart = Host.RotationFrom(0d, StartParameter, 6);
                    _hasRotationFromHostStart = true;
                }
                return _rotationFromHostStart;
            }
        }

        public int ParameterDimensions => _parameterDimensions;

        /// <summary>
        /// Maps local 0..1 onto the host interval. For example, with start 0.2 and end 0.6,
        /// parameter 0.5 gives host parameter 0.4. Values outside 0..1 are passed on unclamped.
        /// </summary>
        public Vector3D PositionAt(double parameter) => Host.PositionAt(StartParameter + _parameterLength * parameter);
        public Vector3D PositionAt(m distance)
        {
            // Distances at or below zero return the cached start, and those at or beyond Length
            // return the cached end. Only distances strictly between the two are offset by
            // LengthFromHostStart and sent to the host.
            if (distance < Length)
            {
                if (distance > (m)0d)
                {
                    return Host.PositionAt(LengthFromHostStart + distance);
                }

                return PositionAtStart;
            }
            else
                return PositionAtEnd;
        }

        public Quaternion RotationAt(double parameter) => Host.RotationAt(StartParameter + _parameterLength * parameter);
        public Quaternion RotationAt(rad distance)
        {
            // Same three cases as PositionAt(m), using Rotation and RotationFromHostStart.
            if (distance < Rotation)
            {
                if (distance > (rad)0d)
                {
                    return Host.RotationAt(RotationFromHostStart + distance);
                }

                return RotationAtStart;
            }
            else
                return RotationAtEnd;
        }

        public Vector3D TangentAt(double parameter) => Host.TangentAt(StartParameter + _parameterLength * parameter);

        /// <summary>
        /// Shifts the distance onto the host, then clamps the host parameter and maps it back into
        /// 0..1.
        /// </summary>
        public double ParameterAt(m distance) => Reparametrize(Host.ParameterAt(LengthFromHostStart + distance));
        public double ParameterAt(rad distance) => Reparametrize(Host.ParameterAt(RotationFromHostStart + distance));

        public double Reparametrize(Vector3D point) => Reparametrize(Host.Reparametrize(point));
        /// <summary>
        /// Projects the other curve's endpoints onto this segment, turns the local results back
        /// into host parameters and trims the same host there. The constructor reorders the bounds
        /// if the other curve runs backward.
        /// </summary>
        public TrimmedCurve Reparametrize(ICurve other) => new TrimmedCurve(Host, StartParameter + _parameterLength * Reparametrize(other.PositionAtStart), StartParameter + _parameterLength * Reparametrize(other.PositionAtEnd));

        /// <summary>
        /// The projected parameter is clamped to 0..1, so the position is taken from within the
        /// kept interval.
        /// </summary>
        public Vector3D Pull(Vector3D point) => PositionAt(Reparametrize(point));

        /// <summary>
        /// Converts both local parameters to host parameters before measuring, so 0 and 1 measure
        /// the whole segment.
        /// </summary>
        public m LengthFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 6)
            => Host.LengthFrom(StartParameter + _parameterLength * entryPositionParameter, StartParameter + _parameterLength * exitPositionParameter, samplingNumber);
        public rad RotationFrom(double entryPositionParameter, double exitPositionParameter, int samplingNumber = 6)
            => Host.RotationFrom(StartParameter + _parameterLength * entryPositionParameter, StartParameter + _parameterLength * exitPositionParameter, samplingNumber);

        /// <summary>
        /// Only Vector3D points and ICurve curves are handled; other inputs give null, or NaN for a
        /// parameter.
        /// </summary>
        ISpatialObject0D? ISpatialObject1D.Pull(ISpatialObject0D other) => other is Vector3D vector ? (ISpatialObject0D)Pull(vector) : null;
        double ISpatialObject1D.Reparametrize(ISpatialObject0D other) => other is Vector3D vector ? Reparametrize(vector) : double.NaN;
        ISpatialObject1D? ISpatialObject1D.Reparametrize(ISpatialObject1D other) => other is ICurve curve ? (ISpatialObject1D)Reparametrize(curve) : null;

        /// <summary>
        /// Clamps into [StartParameter, EndParameter]. A NaN parameter fails both comparisons and
        /// becomes StartParameter.
        /// </summary>
        private double ClampParameter(double parameter) => parameter > EndParameter ? EndParameter : parameter >= StartParameter ? parameter : StartParameter;
        /// <summary>
        /// Inverse of the mapping in PositionAt(double). With start 0.2 and end 0.6, host 0.5 gives
        /// (0.5 - 0.2) / 0.4 = 0.75, and host 0.9 clamps to 0.6, giving 1.
        /// </summary>
        private double Reparametrize(double parameter) => (ClampParameter(parameter) - StartParameter) / _parameterLength;

        /// <summary>
        /// The bounds are mirrored onto the flipped host, so the same segment of the host is kept.
        /// </summary>
        public ICurve Flip(bool transformRotation) => new TrimmedCurve(Host.Flip(transformRotation), 1d - EndParameter, 1d - StartParameter);

        /// <summary>
        /// Relocates the host and keeps the same parameter range on it.
        /// </summary>
        public ICurve Relocate(MatrixFrame reference, MatrixFrame target) => new TrimmedCurve(Host.Relocate(reference, target), StartParameter, EndParameter);
    }
}
