/*
 * Holds a square tridiagonal matrix as three arrays and solves A x = d with the Thomas algorithm.
 * A forward sweep turns each row into scaled coefficients betaPrime (upper) and alphaPrime
 * (right-hand side), and back substitution then yields x from the last entry upward.
 * LowerDiagonalValues[i - 1] is the entry of row i, and UpperDiagonalValues[i] the entry right of
 * the diagonal in row i.
 */
using RENDALOR.Alerts;

namespace RENDALOR.Numerics
{
    public class TriDiagonalMatrix
    {
        /// <summary>
        /// Both off-diagonals must hold exactly Dimension - 1 entries. The arrays are kept by
        /// reference, so later edits by the caller change what Solve uses.
        /// </summary>
        public TriDiagonalMatrix(double[] diagonalValues, double[] upperDiagonalValues, double[] lowerDiagonalValues)
        {
            Dimension = diagonalValues.Length;

            if (upperDiagonalValues.Length != Dimension - 1)
            {
                throw new ArgumentInvalidAlert("Invalid values.", "Upper diagonal values doesn't match matrix dimension");
            }

            if (lowerDiagonalValues.Length != Dimension - 1)
            {
                throw new ArgumentInvalidAlert("Invalid values.", "Lower diagonal values doesn't match matrix dimension");
            }

            DiagonalValues = diagonalValues;
            UpperDiagonalValues = upperDiagonalValues;
            LowerDiagonalValues = lowerDiagonalValues;
        }

        public double[] DiagonalValues { get; }
        public double[] UpperDiagonalValues { get; }
        public double[] LowerDiagonalValues { get; }

        public int Dimension { get; }

        public double[] Solve(double[] resultingValues)
        {
            var results = new double[Dimension];
            var betaPrime = new double[Dimension];
            var alphaPrime = new double[Dimension];

            if (resultingValues.Length != Dimension)
            {
                throw new ArgumentInvalidAlert("Invalid values.", "Resulting values doesn't match matrix dimension");
            }

            if (Dimension > 1)
            {
                // A zero leading pivot gives 0 coefficients instead of a division, and the sweep
                // continues.
                alphaPrime[0] = !DiagonalValues[0].Equals(0.0)
                    ? resultingValues[0] / DiagonalValues[0]
                    : 0;

                betaPrime[0] = !DiagonalValues[0].Equals(0.0)
                    ? UpperDiagonalValues[0] / DiagonalValues[0]
                    : 0;

                for (int i = 1; i < Dimension; ++i)
                {
                    var w = 0.0;
                    // Pivot of row i after the lower entry is eliminated with the previous row's
                    // scaled upper coefficient. A zero pivot leaves w at 0, which zeroes this
                    // row's coefficients.
                    var denom = (DiagonalValues[i] - (betaPrime[i - 1] * LowerDiagonalValues[i - 1]));

                    if (!denom.Equals(0.0))
                    {
                        w = 1.0 / denom;
                    }

                    // The last row has no upper entry, so its betaPrime stays 0.
                    if (i < Dimension - 1)
                    {
                        betaPrime[i] = UpperDiagonalValues[i] * w;
                    }

                    alphaPrime[i] = (resultingValues[i] - (LowerDiagonalValues[i - 1] * alphaPrime[i - 1])) * w;
                }

                results[Dimension - 1] = alphaPrime[Dimension - 1];

                // Example: diagonal {2, 2}, upper {1}, lower {1} and rhs {3, 3} give alphaPrime
                // {1.5, 1} and betaPrime[0] = 0.5. So x1 = 1 and x0 = 1.5 - 0.5 * 1 = 1.
                for (int j = Dimension - 2; j >= 0; j--)
                {
                    results[j] = (alphaPrime[j] - (betaPrime[j] * results[j + 1]));
                }
            }
            else
            {
                // A one-element system divides directly, without the zero-pivot check used above.
                alphaPrime[0] = resultingValues[0] / DiagonalValues[0];
                results[Dimension - 1] = alphaPrime[Dimension - 1];
            }

            return results;
        }
    }
}
