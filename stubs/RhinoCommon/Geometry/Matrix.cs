// Stand-in for RhinoCommon (the Rhino host program's SDK), not the real one: a dense matrix.
using System;

namespace Rhino.Geometry
{
    /// <summary>
    /// A dense matrix of doubles.
    /// </summary>
    [Serializable]
    public class Matrix
    {
        readonly double[,] _values;

        public Matrix(int rowCount, int columnCount) { _values = new double[rowCount, columnCount]; }
        public Matrix(Transform xform) : this(4, 4) { for (int i = 0; i < 4; i++) for (int j = 0; j < 4; j++) _values[i, j] = xform[i, j]; }

        public int RowCount => _values.GetLength(0);
        public int ColumnCount => _values.GetLength(1);
        public bool IsSquare => RowCount == ColumnCount;
        public bool IsValid => true;
        public double this[int row, int column] { get => _values[row, column]; set => _values[row, column] = value; }
        public Matrix Duplicate()
        {
            var copy = new Matrix(RowCount, ColumnCount);
            for (int i = 0; i < RowCount; i++) for (int j = 0; j < ColumnCount; j++) copy[i, j] = this[i, j];
            return copy;
        }
    }
}
