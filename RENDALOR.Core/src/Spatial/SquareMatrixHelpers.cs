using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using MathNet.Numerics;

namespace RENDALOR.Spatial
{
    /// <summary>
    /// Every matrix here is stored with the outer index as the column and the inner index as the
    /// row, so m[c][r] is row r of column c. The multiply, vector and array conversion routines all
    /// depend on this layout.
    /// </summary>
    internal static class SquareMatrixHelpers
    {
        private static readonly string[] MatrixPrefixes = { "X", "Y", "Z", "O" };
        private static readonly int DisplayPrecision = 6;

        // initialize a dimensionxdimension zero valued matrix as double[][]
        public static double[][] Initialize(int dimension)
        {
            double[][] matrix = new double[dimension][];
            for (var i = 0; i < dimension; i++)
            {
                matrix[i] = new double[dimension];
            }
            return matrix;
        }

        // initialize a dimensionxdimension double valued matrix as double[][]
        public static double[][] Initialize(int dimension, double defaultValue)
        {
            double[][] matrix = new double[dimension][];
            for (var i = 0; i < dimension; i++)
            {
                matrix[i] = new double[dimension];
                for (var j = 0; j < dimension; j++)
                {
                    matrix[i][j] = defaultValue;
                }
            }
            return matrix;
        }

        // initialize an dimensionxdimension identity double[][] matrix
        public static double[][] Identity(this int dimension)
        {
            // Starting from explicit zeros means only the diagonal has to be set afterwards.
            var matrix = Initialize(dimension, 0.0);
            for (var i = 0; i < dimension; i++)
                matrix[i][i] = 1;
            return matrix;
        }

        // deep copy a double[][] matrix of a given dimension
        public static double[][] Clone(this double[][] matrix, int dimension)
        {
            var clonedMatrix = new double[dimension][];
            for (var d1 = 0; d1 < dimension; d1++)
            {
                var arr = new double[dimension];
                // Only the first dimension entries of each inner array are copied. The copy gets
                // new arrays, so changes to it never reach the source.
                var nd1 = matrix[d1];
                for (var d2 = 0; d2 < dimension; d2++)
                    arr[d2] = nd1[d2];
                clonedMatrix[d1] = arr;
            }
            return clonedMatrix;
        }

        // get the original matrix as a 1D array from a dimensionxdimension double[][] matrix
        public static double[] ToColumnWiseArray(this double[][] matrix, int dimension)
        {
            // The outer index goes first, so under the column-first layout the flat array holds
            // column 0, then column 1, and so on. For example, a 3x3 with element m[1][2] places
            // it at index 1*3+2 = 5.
            var resultArray = new double[dimension * dimension];
            for (var i = 0; i < dimension; i++)
            {
                for (var j = 0; j < dimension; j++)
                {
                    resultArray[i * dimension + j] = matrix[i][j];
                }
            }
            return resultArray;
        }

        // create a dimensionxdimension double[][] matrix from a 1D arrary (double[]) in column-wise order
        public static double[][] FromColumnWiseArray(this double[] matrix, int dimension)
        {
            // as matrix[row][col] is accessed in
            // sequential order as much as possible
            var resultMatrix = Initialize(dimension);
            for (var row = 0; row < dimension; row++)
            {
                for (var col = 0; col < dimension; col++)
                {
                    // This is the exact inverse of ToColumnWiseArray, so a round trip gives the
                    // same matrix.
                    resultMatrix[row][col] = matrix[(row * dimension) + col];
                }
            }
            return resultMatrix;
        }

        // create a dimensionxdimension double[][] matrix from a 1D arrary (double[]) in row-wise order
        public static double[][] FromRowWiseArray(this double[] matrix, int dimension)
        {
            // as matrix[row][col] is accessed in
            // sequential order as much as possible
            var resultMatrix = Initialize(dimension);
            for (var col = 0; col < dimension; col++)
            {
                for (var row = 0; row < dimension; row++)
                {
                    // The flat input is read as row-major, so flat[row*dim + col] is stored in
                    // column col at position row.
                    resultMatrix[col][row] = matrix[(row * dimension) + col];
                }
            }
            return resultMatrix;
        }

        // human-friendly string representation of a matrix with optional column separation
        internal static string ToString(this double[][] matrix, int dimension,
            bool showPrefixes = true, string[] columnPrefix = null)
        {
            // The default prefixes X, Y, Z and O cover at most four lines, which matches the
            // dimension < 5 check below.
            if (showPrefixes && columnPrefix == null)
                columnPrefix = MatrixPrefixes;

            var stringLengths = new string[dimension];

            bool shouldSetPrefix = showPrefixes && columnPrefix != null;
            // first set up the column strings with suitable lengths and prefixes
            for (int i = 0; i < dimension; i++)
            {
                // Prefixes are dropped for dimensions of 5 or more because the default array has
                // only four entries.
                var colPrefix = dimension < 5 && shouldSetPrefix ? columnPrefix[i] ?? "" : "";
                var columns = new string[dimension];

                // collect the value for this element in each column into one string
                // "0.332, 0.0, 0.43"
                for (int j = 0; j < matrix[i].Length; j++)
                {
                    var value = matrix[i][j];
                    // Values are rounded to 6 decimals and formatted with the invariant culture,
                    // so the decimal separator is always '.'. For example, 0.1234567 becomes
                    // "0.123457".
                    columns[j] = Math.Round(value, DisplayPrecision)
                                     .ToString(CultureInfo.InvariantCulture);
                }
                // finally wrap it
                stringLengths[i] = colPrefix + "[" + String.Join(", ", columns) + "]";
            }
            // The text starts with a space and every line break is followed by one, so all lines
            // line up. For example, a 2x2 identity without prefixes gives " [1, 0]\n [0, 1]".
            return " " + String.Join("\n ", stringLengths);
        }

        // render the transpose of a double[][] dimensionxdimension matrix as a string without prefixes
        internal static string Render(this double[][] matrix, int dimension)
        {
            // Transposing turns stored columns into printed lines that read as rows. Prefixes are
            // turned off.
            return ToString(Transpose(matrix, dimension), dimension, false);
        }

        // get the sum of the diagonal elements of a matrix
        public static double GetTrace(this double[][] matrix, int dimension)
        {
            double sum = 0;
            // The trace is the same in either storage layout, because the diagonal is m[i][i] in
            // both.
            for (var i = 0; i < dimension; i++)
                sum = sum + matrix[i][i];
            return sum;
        }

        // plus operator for double[][]
        internal static double[][] Add(this double[][] firstMatrix, double[][] secondMatrix, int dimension)
        {
            // A new result array is allocated, so the inputs stay unchanged and can also be passed
            // in as the same array.
            var result = new double[dimension][];
            for (int i = 0; i < dimension; i++)
            {
                result[i] = new double[dimension];
                for (int j = 0; j < dimension; j++)
                {
                    result[i][j] = firstMatrix[i][j] + secondMatrix[i][j];
                }
            }
            return result;
        }

        // minus operator for double[][]
        internal static double[][] Subtract(this double[][] firstMatrix, double[][] secondMatrix, int dimension)
        {
            var result = new double[dimension][];
            for (int i = 0; i < dimension; i++)
            {
                result[i] = new double[dimension];
                for (int j = 0; j < dimension; j++)
                {
                    result[i][j] = firstMatrix[i][j] - secondMatrix[i][j];
                }
            }
            return result;
        }

        // multiplication operator for double[][]
        internal static double[][] Multiply(this double[][] matrixA, double[][] matrixB, int dimension)
        {
            // Dimensions 3 and 4 go to the unrolled versions. Every other size, including 0, uses
            // the general loop and returns an empty array for 0.
            double[][] result;
            if (dimension == 3)
                return Multiply3x3Matrices(matrixA, matrixB);
            if (dimension == 4)
                return Multiply4x4Matrices(matrixA, matrixB);
            result = Initialize(dimension);
            for (int i = 0; i < dimension; i++)
            {
                for (int j = 0; j < dimension; j++)
                {
                    for (int k = 0; k < dimension; k++)
                    {
                        result[i][j] = result[i][j] + matrixA[k][j] * matrixB[i][k];
                    }
                }
            }
            return result;
        }

        // multiplication operator for a double[][] matrix and a double[] vector
        internal static double[] Multiply(this double[][] matrix, double[] vector, int dimension)
        {
            if (dimension == 3)
                return Multiply3x3MatrixVector(matrix, vector);
            if (dimension == 4)
                return Multiply4x4MatrixVector(matrix, vector);
            double[] result = new double[dimension];
            for (int j = 0; j < dimension; j++)
            {
                for (int i = 0; i < dimension; i++)
                {
                    result[j] = result[j] + matrix[i][j] * vector[i];
                }
            }
            return result;
        }

        // multiplication operator for a double[][] matrix and a double scalar
        internal static double[][] Multiply(this double[][] matrix, double scalar, int dimension)
        {
            double[][] result;
            if (dimension == 3)
                return Multiply3x3MatrixScalar(matrix, scalar);
            if (dimension == 4)
                return Multiply4x4MatrixScalar(matrix, scalar);
            result = Initialize(dimension);
            for (int i = 0; i < dimension; i++)
            {
                for (int j = 0; j < dimension; j++)
                {
                    result[i][j] = matrix[i][j] * scalar;
                }
            }
            return result;
        }

        // 3-D matrix multiplication operator for a double[][] matrix and a double[][] matrix - performance optimized
        [MethodImpl(MethodImplOptions.AggressiveInlining)] // inline for performance
        internal static double[][] Multiply3x3Matrices(this double[][] matrixA, double[][] matrixB)
        {
            double[][] result = Initialize(3);
            // a00*b00 + a10*b01 + a20*b02
            result[0][0] = matrixA[0][0] * matrixB[0][0] + matrixA[1][0] * matrixB[0][1] + matrixA[2][0] * matrixB[0][2];
            // a00*b10 + a10*b11 + a20*b12
            result[1][0] = matrixA[0][0] * matrixB[1][0] + matrixA[1][0] * matrixB[1][1] + matrixA[2][0] * matrixB[1][2];
            // a00*b20 + a10*b21 + a20*b22
            result[2][0] = matrixA[0][0] * matrixB[2][0] + matrixA[1][0] * matrixB[2][1] + matrixA[2][0] * matrixB[2][2];
            // a01*b00 + a11*b01 + a21*b02
            result[0][1] = matrixA[0][1] * matrixB[0][0] + matrixA[1][1] * matrixB[0][1] + matrixA[2][1] * matrixB[0][2];
            // a01*b10 + a11*b11 + a21*b12
            result[1][1] = matrixA[0][1] * matrixB[1][0] + matrixA[1][1] * matrixB[1][1] + matrixA[2][1] * matrixB[1][2];
            // a01*b20 + a11*b21 + a21*b22
            result[2][1] = matrixA[0][1] * matrixB[2][0] + matrixA[1][1] * matrixB[2][1] + matrixA[2][1] * matrixB[2][2];
            // a02*b00 + a12*b01 + a22*b02
            result[0][2] = matrixA[0][2] * matrixB[0][0] + matrixA[1][2] * matrixB[0][1] + matrixA[2][2] * matrixB[0][2];
            // a02*b10 + a12*b11 + a22*b12
            result[1][2] = matrixA[0][2] * matrixB[1][0] + matrixA[1][2] * matrixB[1][1] + matrixA[2][2] * matrixB[1][2];
            // a02*b20 + a12*b21 + a22*b22
            result[2][2] = matrixA[0][2] * matrixB[2][0] + matrixA[1][2] * matrixB[2][1] + matrixA[2][2] * matrixB[2][2];
            return result;
        }

        // 4-D matrix multiplication operator for a double[][] matrix and a double[][] matrix - performance optimized
        [MethodImpl(MethodImplOptions.AggressiveInlining)] // inline for performance
        internal static double[][] Multiply4x4Matrices(this double[][] matrixA, double[][] matrixB)
        {
            double[][] result = Initialize(4);
            // a00*b00 + a10*b01 + a20*b02 + a30*b03
            result[0][0] = matrixA[0][0] * matrixB[0][0] + matrixA[1][0] * matrixB[0][1] + matrixA[2][0] * matrixB[0][2] + matrixA[3][0] * matrixB[0][3];
            // a00*b10 + a10*b11 + a20*b12 + a30*b13
            result[1][0] = matrixA[0][0] * matrixB[1][0] + matrixA[1][0] * matrixB[1][1] + matrixA[2][0] * matrixB[1][2] + matrixA[3][0] * matrixB[1][3];
            // a00*b20 + a10*b21 + a20*b22 + a30*b23
            result[2][0] = matrixA[0][0] * matrixB[2][0] + matrixA[1][0] * matrixB[2][1] + matrixA[2][0] * matrixB[2][2] + matrixA[3][0] * matrixB[2][3];
            // a00*b30 + a10*b31 + a20*b32 + a30*b33
            result[3][0] = matrixA[0][0] * matrixB[3][0] + matrixA[1][0] * matrixB[3][1] + matrixA[2][0] * matrixB[3][2] + matrixA[3][0] * matrixB[3][3];
            // a01*b00 + a11*b01 + a21*b02 + a31*b03
            result[0][1] = matrixA[0][1] * matrixB[0][0] + matrixA[1][1] * matrixB[0][1] + matrixA[2][1] * matrixB[0][2] + matrixA[3][1] * matrixB[0][3];
            // a01*b10 + a11*b11 + a21*b12 + a31*b13
            result[1][1] = matrixA[0][1] * matrixB[1][0] + matrixA[1][1] * matrixB[1][1] + matrixA[2][1] * matrixB[1][2] + matrixA[3][1] * matrixB[1][3];
            // a01*b20 + a11*b21 + a21*b22 + a31*b23
            result[2][1] = matrixA[0][1] * matrixB[2][0] + matrixA[1][1] * matrixB[2][1] + matrixA[2][1] * matrixB[2][2] + matrixA[3][1] * matrixB[2][3];
            // a01*b30 + a11*b31 + a21*b32 + a31*b33
            result[3][1] = matrixA[0][1] * matrixB[3][0] + matrixA[1][1] * matrixB[3][1] + matrixA[2][1] * matrixB[3][2] + matrixA[3][1] * matrixB[3][3];
            // a02*b00 + a12*b01 + a22*b02 + a32*b03
            result[0][2] = matrixA[0][2] * matrixB[0][0] + matrixA[1][2] * matrixB[0][1] + matrixA[2][2] * matrixB[0][2] + matrixA[3][2] * matrixB[0][3];
            // a02*b10 + a12*b11 + a22*b12 + a32*b13
            result[1][2] = matrixA[0][2] * matrixB[1][0] + matrixA[1][2] * matrixB[1][1] + matrixA[2][2] * matrixB[1][2] + matrixA[3][2] * matrixB[1][3];
            // a02*b20 + a12*b21 + a22*b22 + a32*b23
            result[2][2] = matrixA[0][2] * matrixB[2][0] + matrixA[1][2] * matrixB[2][1] + matrixA[2][2] * matrixB[2][2] + matrixA[3][2] * matrixB[2][3];
            // a02*b30 + a12*b31 + a22*b32 + a32*b33
            result[3][2] = matrixA[0][2] * matrixB[3][0] + matrixA[1][2] * matrixB[3][1] + matrixA[2][2] * matrixB[3][2] + matrixA[3][2] * matrixB[3][3];
            // a03*b00 + a13*b01 + a23*b02 + a33*b03
            result[0][3] = matrixA[0][3] * matrixB[0][0] + matrixA[1][3] * matrixB[0][1] + matrixA[2][3] * matrixB[0][2] + matrixA[3][3] * matrixB[0][3];
            // a03*b10 + a13*b11 + a23*b12 + a33*b13
            result[1][3] = matrixA[0][3] * matrixB[1][0] + matrixA[1][3] * matrixB[1][1] + matrixA[2][3] * matrixB[1][2] + matrixA[3][3] * matrixB[1][3];
            // a03*b20 + a13*b21 + a23*b22 + a33*b23
            result[2][3] = matrixA[0][3] * matrixB[2][0] + matrixA[1][3] * matrixB[2][1] + matrixA[2][3] * matrixB[2][2] + matrixA[3][3] * matrixB[2][3];
            // a03*b30 + a13*b31 + a23*b32 + a33*b33
            result[3][3] = matrixA[0][3] * matrixB[3][0] + matrixA[1][3] * matrixB[3][1] + matrixA[2][3] * matrixB[3][2] + matrixA[3][3] * matrixB[3][3];
            return result;
        }

        // 3-D matrix-vector multiplication operator for a double[][] matrix and a double[] vector - performance optimized
        [MethodImpl(MethodImplOptions.AggressiveInlining)] // inline for performance
        internal static double[] Multiply3x3MatrixVector(this double[][] matrix, double[] vector)
        {
            return new[] {
                matrix[0][0] * vector[0] + matrix[1][0] * vector[1] + matrix[2][0] * vector[2],  //   result[0]: a00*v0 + a10*v1 + a20*v2
                matrix[0][1] * vector[0] + matrix[1][1] * vector[1] + matrix[2][1] * vector[2],  //   result[1]: a01*v0 + a11*v1 + a21*v2
                matrix[0][2] * vector[0] + matrix[1][2] * vector[1] + matrix[2][2] * vector[2],  //   result[2]: a02*v0 + a12*v1 + a22*v2
            };
        }

        // 4-D matrix-vector multiplication operator for a double[][] matrix and a double[] vector - performance optimized
        [MethodImpl(MethodImplOptions.AggressiveInlining)] // inline for performance
        internal static double[] Multiply4x4MatrixVector(this double[][] matrix, double[] vector)
        {
            return new[] {
                matrix[0][0] * vector[0] + matrix[1][0] * vector[1] + matrix[2][0] * vector[2] + matrix[3][0] * vector[3],  //   result[0]: a00*v0 + a10*v1 + a20*v2 + a30*v3
                matrix[0][1] * vector[0] + matrix[1][1] * vector[1] + matrix[2][1] * vector[2] + matrix[3][1] * vector[3],  //   result[1]: a01*v0 + a11*v1 + a21*v2 + a31*v3
                matrix[0][2] * vector[0] + matrix[1][2] * vector[1] + matrix[2][2] * vector[2] + matrix[3][2] * vector[3],  //   result[2]: a02*v0 + a12*v1 + a22*v2 + a32*v3
                matrix[0][3] * vector[0] + matrix[1][3] * vector[1] + matrix[2][3] * vector[2] + matrix[3][3] * vector[3]   //   result[3]: a03*v0 + a13*v1 + a23*v2 + a33*v3
            };
        }
        [MethodImpl(MethodImplOptions.AggressiveInlining)] // inline for performance
        internal static double[] Multiply4x4MatrixVector3(this double[][] matrix, double[] vector)
        {
            return new[] {
                matrix[0][0] * vector[0] + matrix[1][0] * vector[1] + matrix[2][0] * vector[2] + matrix[3][0],  //   result[0]: a00*v0 + a10*v1 + a20*v2 + a30
                matrix[0][1] * vector[0] + matrix[1][1] * vector[1] + matrix[2][1] * vector[2] + matrix[3][1],  //   result[1]: a01*v0 + a11*v1 + a21*v2 + a31
                matrix[0][2] * vector[0] + matrix[1][2] * vector[1] + matrix[2][2] * vector[2] + matrix[3][2]  //   result[2]: a02*v0 + a12*v1 + a22*v2 + a32
            };
        }

        // 3-D matrix-with-scalar multiplication operator for a double[][] matrix and a double scalar - performance optimized
        [MethodImpl(MethodImplOptions.AggressiveInlining)] // inline for performance
        internal static double[][] Multiply3x3MatrixScalar(this double[][] matrix, double scalar)
        {
            double[][] result = Initialize(3);

            result[0][0] = matrix[0][0] * scalar;
            result[1][0] = matrix[1][0] * scalar;
            result[2][0] = matrix[2][0] * scalar;

            result[0][1] = matrix[0][1] * scalar;
            result[1][1] = matrix[1][1] * scalar;
            result[2][1] = matrix[2][1] * scalar;

            result[0][2] = matrix[0][2] * scalar;
            result[1][2] = matrix[1][2] * scalar;
            result[2][2] = matrix[2][2] * scalar;

            return result;
        }

        // 4-D matrix-with-scalar multiplication operator for a double[][] matrix and a double scalar - performance optimized
        [MethodImpl(MethodImplOptions.AggressiveInlining)] // inline for performance
        internal static double[][] Multiply4x4MatrixScalar(this double[][] matrix, double scalar)
        {
            double[][] result = Initialize(4);

            result[0][0] = matrix[0][0] * scalar;
            result[1][0] = matrix[1][0] * scalar;
            result[2][0] = matrix[2][0] * scalar;
            result[3][0] = matrix[3][0] * scalar;

            result[0][1] = matrix[0][1] * scalar;
            result[1][1] = matrix[1][1] * scalar;
            result[2][1] = matrix[2][1] * scalar;
            result[3][1] = matrix[3][1] * scalar;

            result[0][2] = matrix[0][2] * scalar;
            result[1][2] = matrix[1][2] * scalar;
            result[2][2] = matrix[2][2] * scalar;
            result[3][2] = matrix[3][2] * scalar;

            result[0][3] = matrix[0][3] * scalar;
            result[1][3] = matrix[1][3] * scalar;
            result[2][3] = matrix[2][3] * scalar;
            result[3][3] = matrix[3][3] * scalar;

            return result;
        }

        // get the inverse of a matrix
        internal static double[][] Inverse(this double[][] matrix, int dimension)
        {
            double[][] luMatrix;
            int[] perm;
            // Clone only supplies storage of the right shape. Every entry is overwritten in the
            // loop below.
            var result = Clone(matrix, dimension);
            Decompose(matrix, dimension, out luMatrix, out perm);
            var bVector = new double[dimension];
            for (var i = 0; i < dimension; i++)
            {
                for (var j = 0; j < dimension; j++)
                    bVector[j] = (i == perm[j]) ? 1 : 0;
                var luResult = InverseHelper(luMatrix, dimension, bVector);
                for (var j = 0; j < dimension; j++)
                    result[j][i] = luResult[j];
            }
            return result;
        }

        // lu matrix inversion helper
        private static double[] InverseHelper(double[][] luMatrix, int dimension, double[] b)
        {
            var x = new double[dimension];
            b.CopyTo(x, 0);
            for (var i = 1; i < dimension; i++)
            {
                var sum = x[i];
                for (var counter = 0; counter < i; counter++)
                    sum -= luMatrix[i][counter] * x[counter];
                x[i] = sum;
            }
            // The last unknown has nothing to its right, so it only needs the division.
            x[dimension - 1] /= luMatrix[dimension - 1][dimension - 1];
            for (var i = dimension - 2; i >= 0; --i)
            {
                var sum = x[i];
                for (var counter = i + 1; counter < dimension; counter++)
                    sum -= luMatrix[i][counter] * x[counter];
                x[i] = sum / luMatrix[i][i];
            }
            return x;
        }

        // lu decomposition helper
        private static int Decompose(double[][] matrix, int dimension, out double[][] lum, out int[] perm)
        {
            var toggle = 1;
            // The decomposition works on a copy, so callers' matrices are never modified.
            lum = Clone(matrix, dimension);
            perm = new int[dimension];
            for (var i = 0; i < dimension; i++)
                perm[i] = i;
            for (int i = 0; i < dimension - 1; i++)
            {
                // Picks the entry with the largest magnitude at or below the diagonal position as
                // the pivot. This keeps every multiplier at 1 or less in magnitude and limits the
                // growth of rounding error.
                var largest = Math.Abs(lum[i][i]);
                int k = i;
                for (int j = i + 1; j < dimension; j++)
                {
                    var value = Math.Abs(lum[j][i]);
                    if (value > largest)
                    {
                        largest = value;
                        k = j;
                    }
                }
                // Swaps whole inner-array references instead of copying values. perm records the
                // swap so the inverse can permute its unit vectors, and toggle flips the
                // determinant sign once per swap.
                if (k != i)
                {
                    var temp = lum[k];
                    lum[k] = lum[i];
                    lum[i] = temp;
                    var j = perm[k];
                    perm[k] = perm[i];
                    perm[i] = j;
                    toggle = -toggle;
                }
                var pivot = lum[i][i];
                // A pivot that is almost zero under the Math.NET tolerance skips elimination for
                // this step. The column is left as it is and no exception is raised.
                if (!Precision.AlmostEqual(pivot, 0.0))
                {
                    for (var j = i + 1; j < dimension; j++)
                    {
                        // The multiplier is stored where the eliminated entry was, which builds L
                        // in the same array.
                        var value = lum[j][i] / pivot;
                        lum[j][i] = value;
                        for (var m = i + 1; m < dimension; m++)
                            lum[j][m] -= value * lum[i][m];
                    }
                }
            }
            return toggle;
        }

        // get the lower triangle of a matrix
        private static double[][] GetLowerTriangle(double[][] lum, int dimension)
        {
            var lower = Initialize(dimension);
            for (int i = 0; i < dimension; i++)
            {
                for (int j = 0; j < dimension; j++)
                {
                    if (i > j)
                        lower[i][j] = lum[i][j];
                    else if (i == j)
                        lower[i][j] = 1.0;
                    else
                        lower[i][j] = 0.0;
                }
            }
            return lower;
        }

        // get the upper triangle of a matrix
        private static double[][] GetUpperTriangle(double[][] lum, int dimension)
        {
            var upper = Initialize(dimension);
            for (int i = 0; i < dimension; i++)
                for (int j = 0; j < dimension; j++)
                    if (i <= j)
                        upper[i][j] = lum[i][j];
            return upper;
        }

        // transpose a matrix
        internal static double[][] Transpose(this double[][] matrix, int dimension)
        {
            double[][] result = Initialize(dimension);
            for (int i = 0; i < dimension; i++)
                for (int j = 0; j < dimension; j++)
                    result[j][i] = matrix[i][j];
            return result;
        }

        // get the matrix determinant
        internal static double GetDeterminant(this double[][] matrix, int dimension)
        {
            double[][] luMatrix;
            int[] perm;
            double det = Decompose(matrix, dimension, out luMatrix, out perm);
            // A pivot skipped as near zero stays on the diagonal, so a singular matrix gives a
            // determinant of 0 or almost 0.
            for (var i = 0; i < luMatrix.Length; i++)
                det *= luMatrix[i][i];
            return det;
        }
    }
}
