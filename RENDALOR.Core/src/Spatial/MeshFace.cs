/*
 * Represents a triangle face as three vertex indices kept in one int array, read and written
 * through A, B and C.
 */
using System;
using System.Runtime.Serialization;

namespace RENDALOR.Spatial
{
    [DataContract]
    public struct MeshFace : ICloneable<MeshFace>
    {
        public MeshFace(int a, int b, int c)
        {
            Indices = new[] { a, b, c };
        }
        private MeshFace(MeshFace clonee) : this(clonee.A, clonee.B, clonee.C) { }

        /// <summary>
        /// Copying the struct copies only this array reference, so copies share indices and a write
        /// through A shows in both. Clone builds a new array instead.
        /// </summary>
        public int[] Indices { get; }
        public int A { get => Indices[0]; set => Indices[0] = value; }
        public int B { get => Indices[1]; set => Indices[1] = value; }
        public int C { get => Indices[2]; set => Indices[2] = value; }

        public override string ToString()
        {
            return $"Mesh Face [{string.Join(",", Indices)}]";
        }
        public MeshFace Clone() => new MeshFace(this);
    }
}
