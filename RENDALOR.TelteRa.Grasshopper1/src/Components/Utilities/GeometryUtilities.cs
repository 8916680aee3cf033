/*
 * Exposes mesh simplification as a registered function. OptimizeMesh runs MeshHelpers.Reduce
 * twice, both times with the same deviation. The first pass uses the caller's iterationReduction
 * (0.30 by default), and the second pass uses a fixed 0.02.
 */
using RENDALOR.Reflection.Attributes;
using RENDALOR.Units.Length;
using Rhino.Geometry;

namespace RENDALOR.TelteRa.Grasshopper1.Components.Utilities
{
    public static class GeometryUtilities
    {
        [Function(
            "{F83D431B-DE56-4192-8364-40B88811E1EE}", 
            "Optimize Mesh", 
            "Optimize", 
            "",
            -1, 
            "",
            false,
            null)]

        [FunctionSuite(
            "{143C55BC-7FBB-4F31-9B44-2510731EAA47}", 
            "Optimize Mesh", 
            "Optimize", 
            "Optimizes a mesh to be used in RENDALOR.",
            -1,
            nameof(OptimizeMesh))]

        [FunctionCategory("cbf6e3ca-9b89-4b65-ba82-ec5a56893ece")]
        [FunctionSubcategory("79c0dc9d-80a6-4d7f-90e7-ffebf23a4368")]
        
        public static void OptimizeMesh(Mesh mesh, [Default(0.0004)] Length deviation, [Default(.30)] double iterationReduction, out Mesh optimized)
        {
            double finalRatio;
            double firstRatio;


            // The inner Reduce runs first on the input mesh, and the outer Reduce works on its
            // result, not on the original mesh.
            optimized = TelteRa.RhinoCommon5.Spatial.Helpers.MeshHelpers.Reduce(
                TelteRa.RhinoCommon5.Spatial.Helpers.MeshHelpers.Reduce(
                    mesh, out firstRatio, iterationReduction, deviation), out finalRatio, .02, deviation);
        }
    }
}
