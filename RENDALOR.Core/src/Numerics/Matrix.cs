using RENDALOR.Alerts;
using RENDALOR.Resources;
using RENDALOR.Units.Absolute;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MathNet.Numerics.LinearAlgebra.Factorization;
using MathNet.Numerics.LinearAlgebra.Solvers;
using MathNet.Numerics.LinearAlgebra.Storage;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace RENDALOR.Numerics
{
    /// <summary>
    /// A mathematical matrix.
    /// </summary>
    [DataContract]
    public class Matrix
    {
        /// <summary>
        /// This stays null after the parameterless constructor. Until it is assigned, RowCount,
        /// ColumnCount and IsValid throw, and Values returns null.
        /// </summary>
        internal DenseMatrix _matrix;

        #region Construction & Serialization
        /// <summary>
        /// Create empty matrix.
        /// </summary>
        public Matrix() { }

        /// <summary>
        /// Create a matrix with the defined number of rows and columns.
        /// </summary>
        /// <param name="rows">The number of rows in the matrix.</param>
        /// <param name="columns">The number of columns in the matrix.</param>
        public Matrix(int rows, int columns) : this(rows, columns, null) { }

        /// <summary>
        /// Create a matrix with the defined number of rows and columns.
        /// </summary>
        /// <param name="rows">The number of rows in the matrix.</param>
        /// <param name="columns">The number of columns in the matrix.</param>
        /// <param name="filler">The default value to fill this matrix with.</param>
        public Matrix(int rows, int columns, double[] filler)
        {
            // A null or empty filler gives an all-zero matrix. Otherwise the array is read in
            // column-major order and its length must equal rows × columns. For example, a 2×2
            // matrix from {1, 2, 3, 4} has first column (1, 2).
            _matrix = (filler == null || filler.Length < 1) ? new DenseMatrix(rows, columns) : new DenseMatrix(rows, columns, filler);
        }

        /// <summary>
        /// Create a matrix from the array of the source matrix values.
        /// </summary>
        /// <param name="matrix">The source matrix.</param>
        public Matrix(Matrix matrix) : this(matrix.RowCount, matrix.ColumnCount, matrix.ToColumnMajorArray()) { }

        /// <summary>
        /// The array of the values in this matrix.
        /// </summary>
        public double[] Values
        {
            // This is the raw column-major storage, or null when no matrix exists yet.
            get => _matrix?.Values;
            set
            {
                // The new array keeps the current shape, so a matrix must already exist and the
                // array length must equal RowCount × ColumnCount.
                _matrix = new DenseMatrix(RowCount, ColumnCount, value);
            }
        }
        #endregion

        /// <summary>
        /// Get or set the value in a given row and column in the matrix.
        /// </summary>
        /// <param name="row">The row of the value.</param>
        /// <param name="column">The column of the value.</param>
        public double this[int row, int column] { get => _matrix[row, column]; set => _matrix[row, column] = value; }

        /// <summary>
        /// The number of rows in this matrix.
        /// </summary>
        public int RowCount => _matrix.RowCount;

        /// <summary>
        /// The number of columns in this matrix.
        /// </summary>
        public int ColumnCount => _matrix.ColumnCount;

        /// <summary>
        /// Indicates whether a matrix is valid (non-empty)
        /// </summary>
        public bool IsValid => RowCount >= 1 && ColumnCount >= 1;

        /// <summary>
        /// Returns a string that represents this matrix.
        /// </summary>
        public override string ToString()
        {
            // A matrix with zero rows or columns is reported as invalid and is not enumerated.
            if (IsValid)
            {
                var list = new List<string>(ColumnCount);
                for (int i = 0; i < ColumnCount; i++)
                {
                    // Each output line lists one column, not one row. The values are rounded to 8
                    // decimals for display only and the stored values are unchanged.
                    list.Add($"Column #{i} [{string.Join(", ", _matrix.Column(i).Select(v => Math.Round(v, 8)))}] ");
                }

                return string.Join(Environment.NewLine, list);
            }

            return "Invalid Matrix";
        }

        /// <summary>
        /// Sets the values of a column of the matrix.
        /// </summary>
        /// <param name="columnIndex">The index of the column to set.</param>
        /// <param name="content">The column values to set.</param>
        public void SetColumn(int columnIndex, double[] content)
        {
            _matrix.SetColumn(columnIndex, content);
        }

        /// <summary>
        /// Sets a sub-matrix of this matrix.
        /// </summary>
        /// <param name="rowIndex">The row to start the sub matrix.</param>
        /// <param name="rowCount">The number of rows in the new sub matrix.</param>
        /// <param name="columnIndex">The column to start the sub matrix.</param>
        /// <param name="columnCount">The number of columns in the new sub matrix.</param>
        /// <param name="content">The sub matrix contents to set.</param>
        public void SetSubMatrix(int rowIndex, int rowCount, int columnIndex, int columnCount, Matrix content)
        {
            // The content is converted to a DenseMatrix through the implicit operator below before
            // it is copied in. Its shape must match rowCount × columnCount.
            _matrix.SetSubMatrix(rowIndex, rowCount, columnIndex, columnCount, content);
        }

        /// <summary>
        /// Returns the value from the specified row and column.
        /// </summary>
        /// <param name="row">The row number to reference.</param>
        /// <param name="column">The column number to reference.</param>
        public double At(int row, int column)
        {
            return _matrix.At(row, column);
        }

        /// <summary>
        /// Returns an array containing the matrix elements in column-major order.
        /// </summary>
        public double[] ToColumnMajorArray() => _matrix.ToColumnMajorArray();

        /// <summary>
        /// Returns an array containing the matrix elements in row-major order.
        /// </summary>
        public double[] ToRowMajorArray() => _matrix.ToRowMajorArray();

        /// <summary>
        /// Returns a jagged array containing the matrix elements in column-major order.
        /// </summary>
        public double[][] ToColumnArrays() => _matrix.ToColumnArrays();

        /// <summary>
        /// Returns a jagged array containing the matrix elements in row-major order.
        /// </summary>
        public double[][] ToRowArrays() => _matrix.ToRowArrays();

        /// <summary>
        /// Returns the diagonal of the matrix as a Vector.
        /// </summary>
        public Vector Diagonal() => new Vector(_matrix.Diagonal().ToArray());

        /// <summary>
        /// Returns the lower triangle of the matrix into a new Matrix.
        /// </summary>
        public Matrix LowerTriangle() => _matrix.LowerTriangle();

        /// <summary>
        /// Returns the upper triangle of the matrix into a new Matrix.
        /// </summary>
        public Matrix UpperTriangle() => _matrix.UpperTriangle();

        /// <summary>
        /// Returns a new matrix that contains the elements of the source matrix but without one of the columns.
        /// </summary>
        /// <param name="columnIndex">The index of the column to skip.</param>
        public Matrix RemoveColumn(int columnIndex) => _matrix.RemoveColumn(columnIndex);

        /// <summary>
        /// Returns a new matrix that contains the elements of the source matrix but without one of the rows.
        /// </summary>
        /// <param name="rowIndex">The index of the row to skip.</param>
        public Matrix RemoveRow(int rowIndex) => _matrix.RemoveRow(rowIndex);

        /// <summary>
        /// Returns the column of the matrix with the specified index as a Vector
        /// </summary>
        public Vector Column(int index) => new Vector(_matrix.Column(index).ToArray());

        /// <summary>
        /// Returns a sub-matrix of the given matrix.
        /// </summary>
        /// <param name="rowIndex">The row to start the sub matrix.</param>
        /// <param name="rowCount">The number of rows in the new sub matrix.</param>
        /// <param name="columnIndex">The column to start the sub matrix.</param>
        /// <param name="columnCount">The number of columns in the new sub matrix.</param>
        /// <returns>The sub matrix defined by the indices.</returns>
        public Matrix SubMatrix(int rowIndex, int rowCount, int columnIndex, int columnCount) => _matrix.SubMatrix(rowIndex, rowCount, columnIndex, columnCount);

        /// <summary>
        /// Adds another matrix to this matrix.
        /// </summary>
        /// <param name="matrix">The matrix to add to this matrix.</param>
        public Matrix Add(Matrix matrix) => _matrix.Add(matrix);

        /// <summary>
        /// Adds a scalar to each element of the matrix.
        /// </summary>
        /// <param name="scalar">The scalar to add.</param>
        public Matrix Add(double scalar) => _matrix.Add(scalar);

        /// <summary>
        /// Returns the sum of each column.
        /// </summary>
        public Vector ColumnSums() => new Vector(_matrix.ColumnSums().ToArray());

        /// <summary>
        /// Subtracts another matrix to this matrix.
        /// </summary>
        /// <param name="matrix">The matrix to subtract to this matrix.</param>
        public Matrix Subtract(Matrix matrix) => _matrix.Subtract(matrix);

        /// <summary>
        /// Subtracts a scalar to each element of the matrix.
        /// </summary>
        /// <param name="scalar">The scalar to subtract.</param>
        public Matrix Subtract(double scalar) => _matrix.Subtract(scalar);

        /// <summary>
        /// Multiplies this matrix with another matrix and returns the result.
        /// </summary>
        /// <param name="matrix">The matrix to multiply with.</param>
        public Matrix Multiply(Matrix matrix) => _matrix.Multiply(matrix);

        /// <summary>
        /// Multiplies this matrix with another vector and returns the result.
        /// </summary>
        /// <param name="vector">The vector to multiply with.</param>
        public Vector Multiply(Vector vector) => new Vector(_matrix.Multiply(new DenseVector(vector.Values)).ToArray());

        /// <summary>
        /// Multiplies each element of the matrix by a scalar and returns the result.
        /// </summary>
        /// <param name="scalar">The scalar to multiply the matrix with.</param>
        public Matrix Multiply(double scalar) => _matrix.Multiply(scalar);

        /// <summary>
        /// Divides each element of the matrix by a scalar and returns the result.
        /// </summary>
        /// <param name="scalar">The scalar to divide the matrix with.</param>
        public Matrix Divide(double scalar) => _matrix.Divide(scalar);

        /// <summary>
        /// Computes the singular value decomposition of this matrix.
        /// </summary>
        /// <param name="computeVectors">Set to true to compute U and VT, or false to compute just the singular values.</param>
        public Svd<double> Svd(bool computeVectors) => _matrix.Svd(computeVectors);

        /// <summary>
        /// Creates a covariance matrix from a set of vector pair correspondences
        /// </summary>
        /// <param name="vectors">The vectors to build the matrix with</param>
        /// <param name="centroidA">The centroid of the first vectors in the correspondences</param>
        /// <param name="centroidB">The centroid of the second vectors in the correspondences</param>
        public static Matrix CreateCovariance(List<KeyValuePair<Vector, Vector>> vectors, out Vector centroidA,
            out Vector centroidB)
        {
            // The dimension is taken from the first key. An empty list throws here, before the
            // dimension check runs.
            var dimension = vectors.First().Key.Count;
            // Every key and every value must have this same length. A mismatch is reported as an
            // alert instead of failing later in the arithmetic.
            if (vectors.Any(v => v.Key.Count != dimension || v.Value.Count != dimension))
            {
                throw new ArgumentInvalidAlert(AlertTopics.Argument, AlertLevel.Error, "Create Covariance Failed",
                    "All vectors are not the same dimension.");
            }

            // Both centroids are needed before the loop, because every pair is centred against
            // them.
            centroidA = Vector.Average(vectors.Select(v => v.Key).ToArray());
            centroidB = Vector.Average(vectors.Select(v => v.Value).ToArray());
            // This is a d×d zero matrix that accumulates the sum of the outer products.
            var result = new Matrix(dimension, dimension);

            foreach (var kvp in vectors)
            {
                var pMinusX = kvp.Key - centroidA;
                // The centred key is shaped as a d×1 column, so multiplying by a 1×d row gives a
                // d×d outer product.
                var pMinusXTranspose = new Matrix(dimension, 1, pMinusX.Values);
                var qMinusY = kvp.Value - centroidB;
                var qMinusYTranspose = new Matrix(1, dimension, qMinusY.Values);

                // For example, a centred key (1, 2) and a centred value (3, 4) give [[3, 4], [6,
                // 8]].
                var temp = pMinusXTranspose.Multiply(qMinusYTranspose);
                // Add returns a new matrix, so the sum must be reassigned.
                result = result.Add(temp);
            }

            // The sum is not divided by the number of pairs. A positive scale changes the singular
            // values but not the singular vectors.
            return result;
        }

        /// <summary>
        /// Computes the transpose of this matrix.
        /// </summary>
        public Matrix Transpose() => _matrix.Transpose();

        /// <summary>
        /// Computes the inverse of this matrix.
        /// </summary>
        public Matrix Inverse()
        {
            // Squareness is checked before the determinant is computed, so a non-square matrix is
            // reported as its own failure.
            if (RowCount == ColumnCount)
            {
                // Any determinant that Absolute.Equal treats as zero is reported as singular
                // instead of being inverted.
                if (!Absolute.Equal(_matrix.Determinant(), 0))
                {
                    // The library's result is wrapped back into this type by the implicit
                    // conversion below.
                    return _matrix.Inverse();
                }
                else
                {
                    throw new Alert(AlertTopics.Argument, AlertLevel.Error, "Matrix inverse computation failed.", "The matrix is singular.");
                }
            }
            else
            {
                throw new Alert(AlertTopics.Argument, AlertLevel.Error, "Matrix inverse computation failed.", "The matrix is not square.");
            }
        }

        /// <summary>
        /// Converts a <see cref="DenseMatrix"/> to a <see cref="Matrix"/>
        /// </summary>
        public static implicit operator Matrix(DenseMatrix matrix) => new Matrix(
            matrix.RowCount,
            matrix.ColumnCount,
            matrix.Values);

        /// <summary>
        /// Converts a <see cref="Matrix"/> to a <see cref="Matrix"/>
        /// </summary>
        public static implicit operator Matrix(Matrix<double> matrix) => new Matrix(
            matrix.RowCount,
            matrix.ColumnCount,
            matrix.Storage.AsColumnMajorArray());

        /// <summary>
        /// Converts a <see cref="Matrix"/> to a <see cref="DenseMatrix"/>
        /// </summary>
        public static implicit operator DenseMatrix(Matrix matrix) => new DenseMatrix(
            matrix.RowCount,
            matrix.ColumnCount,
            matrix.Values);
    }
}
