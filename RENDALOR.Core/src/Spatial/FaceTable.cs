/*
 * Holds a mesh's triangle faces and, for data-contract serialization, flattens them into one int
 * array and rebuilds them from it. Reading JoinedFaces packs Faces through Join and caches the
 * result. The JSON constructor keeps the given array as that cache and unpacks it through Split,
 * so a round trip gives back the same A, B and C indices.
 */
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace RENDALOR.Spatial
{
    [DataContract]
    public class FaceTable
    {
        /// <summary>
        /// Cache for JoinedFaces. It stays null while Faces is null or empty, so the packing is
        /// tried again on each read.
        /// </summary>
        private int[] _joinedFaces;
        public MeshFace[] Faces { get; private set; }

        [DataMember]
        private int[] JoinedFaces =>
            _joinedFaces ?? (Faces is null ? null : _joinedFaces = Join(Faces));

        public MeshFace this[int index] { get => Faces[index]; set => Faces[index] = value; }

        public FaceTable(MeshFace[] faces)
        {
            Faces = faces;
        }

        /// <summary>
        /// Deserialization: rebuilds the faces from their joined form.
        /// </summary>
        [Newtonsoft.Json.JsonConstructor]
        private FaceTable(int[] joinedFaces)
        {
            _joinedFaces = joinedFaces;
            // A null array gives an empty table rather than null Faces.
            Faces = joinedFaces is null ? new MeshFace[0] : Split(joinedFaces);
        }

        private static MeshFace[] Split(int[] joinedFaces)
        {
            int length = joinedFaces.Length;
            // Each face takes four slots and leftover ints are dropped, so 7 ints give one face
            // built from slots 0 to 2. The fourth slot of each group is never read.
            int numberOfFaces = length / 4;

            var vertices = new MeshFace[numberOfFaces];

            Parallel.For(0, numberOfFaces, Runtime.DefaultSettings.Current?.ParallelOptions ?? new ParallelOptions(), nFace =>
            {
                int joinIndex = nFace * 4;
                vertices[nFace] = new MeshFace(joinedFaces[joinIndex], joinedFaces[joinIndex + 1], joinedFaces[joinIndex + 2]);
            });

            return vertices;
        }
        private static int[] Join(MeshFace[] faces)
        {
            if (faces.Length < 1) return null;

            // The stride of four matches Split: two faces give eight ints, with the second face at
            // slots 4, 5 and 6 and slots 3 and 7 left zero. Each iteration writes only its own
            // slots, so the parallel loop needs no locking.
            var joinedFaces = new int[faces.Length * 4];

            Parallel.For(0, faces.Length, Runtime.DefaultSettings.Current?.ParallelOptions ?? new ParallelOptions(), nFace =>
            {
                var face = faces[nFace];
                var joinIndex = nFace * 4;
                joinedFaces[joinIndex] = face.A;
                joinedFaces[joinIndex + 1] = face.B;
                joinedFaces[joinIndex + 2] = face.C;
            });
            return joinedFaces;
        }
    }
}
