/*
 * Converts between the RENDALOR mesh and Grasshopper's GH_Mesh by handing the work to the generic
 * converters for Rhino meshes and Rhino document objects.
 */
using Grasshopper.Kernel.Types;

using RENDALOR.Spatial;

using RhinoMesh = Rhino.Geometry.Mesh;
using Rhino.DocObjects;
using Rhino;
using RENDALORMesh = RENDALOR.Spatial.Mesh;

namespace RENDALOR.TelteRa.Grasshopper1.Compatibility.Spatial
{
	public class GH_MeshConverter : RENDALOR.Runtime.Converters.Converter<RENDALORMesh, GH_Mesh>
	{
		#region Inherited Methods

		public override RENDALORMesh ToRENDALOR(GH_Mesh mesh)
		{
			var obj = RhinoDoc.ActiveDoc.Objects.Find(mesh.ReferenceID);

			// When the reference id finds a document object, conversion goes through that
			// RhinoObject; otherwise only the mesh geometry held in Value is converted.
			return (obj == null)
					? RENDALOR.Runtime.Converters.Converter<RENDALORMesh, RhinoMesh>.To(mesh.Value)
					: RENDALOR.Runtime.Converters.Converter<RENDALORMesh, RhinoObject>.To(obj);
		}
			

		public override GH_Mesh FromRENDALOR(RENDALORMesh mesh)
		{
			// The GH_Mesh is built from geometry alone, so no document reference is passed back.
			return new GH_Mesh(RENDALOR.Runtime.Converters.Converter<RENDALORMesh, RhinoMesh>.From(mesh));
		}

		#endregion
	}
}
