/*
 * Holds one cubic polynomial per joint and evaluates them together, so a multi-joint move yields
 * one position vector per query. The internal constructor fills the array from parallel per-joint
 * arrays. Both GetPositionsAt overloads walk it in the same index order and return one value per
 * joint. The array is marked as a data member, so it is serialized with the object.
 */
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;
using RENDALOR.Units.Time;

namespace RENDALOR.Motion.Geometry
{
    [DataContract]
    public class JointCubicPolynomials
    {
        [DataMember]
        internal CubicPolynomial[] CubicPolynomials { get; set; }

        internal JointCubicPolynomials(double[] startPositions, double[] endPositions, double duration, double[] startSlopes, double[] endSlopes)
        {
            InitializesCubicPolynomials(startPositions, endPositions, duration, startSlopes, endSlopes);
        }

        private void InitializesCubicPolynomials(double[] startPositions, double[] endPositions, double duration, double[] startSpeeds = null, double[] endSpeeds = null)
        {
            CubicPolynomials = new CubicPolynomial[startPositions.Length];

            for (var i = 0; i < CubicPolynomials.Length; i++)
            {
                // The array length follows startPositions, so the other arrays must be at least
                // that long. A null speed array gives a slope of 0 for every joint, and duration
                // is cast to the time unit type s.
                CubicPolynomials[i] = new CubicPolynomial(startPositions[i], endPositions[i], (s)duration, startSpeeds?[i] ?? 0, endSpeeds?[i] ?? 0);
            }
        }

        public double[] GetPositionsAt(double parameter)
        {
            var positions = new double[CubicPolynomials.Length];

            for (var i = 0; i < CubicPolynomials.Length; i++)
            {
                positions[i] = CubicPolynomials[i].GetPositionAt(parameter);
            }

            return positions;
        }

        public double[] GetPositionsAt(s time)
        {
            var positions = new double[CubicPolynomials.Length];

            for (var i = 0; i < CubicPolynomials.Length; i++)
            {
                positions[i] = CubicPolynomials[i].GetPositionAt(time);
            }

            return positions;
        }
    }
}
