// Stand-in for Grasshopper (the host program), not the real one: the standard parameters.
using System;
using System.Collections.Generic;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel.Parameters
{
    public class Param_Number : GH_PersistentParam<GH_Number>
    {
        public Param_Number() : base(new GH_InstanceDescription("Number", "Num", "Contains a collection of floating point numbers", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("1253b4be-2dc6-519d-a234-1d2a5dacc9ff");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Number value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Number> values) => GH_GetterResult.cancel;
    }

    public class Param_Integer : GH_PersistentParam<GH_Integer>
    {
        readonly Dictionary<int, string> _namedValues = new Dictionary<int, string>();
        public bool HasNamedValues => _namedValues.Count > 0;
        public void AddNamedValue(string name, int value) => _namedValues[value] = name;

        public Param_Integer() : base(new GH_InstanceDescription("Integer", "Int", "Contains a collection of integer numbers", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("4ed1164c-e294-5fd7-9d84-8933a6f6b7ec");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Integer value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Integer> values) => GH_GetterResult.cancel;
    }

    public class Param_String : GH_PersistentParam<GH_String>
    {
        public Param_String() : base(new GH_InstanceDescription("Text", "Tex", "Contains a collection of text fragments", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("d3300546-cc7a-58f8-b686-9afd0260b924");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_String value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_String> values) => GH_GetterResult.cancel;
    }

    public class Param_Boolean : GH_PersistentParam<GH_Boolean>
    {
        public Param_Boolean() : base(new GH_InstanceDescription("Boolean", "Boo", "Contains a collection of boolean values", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("a3e62738-c834-51c7-bb19-69bc994eb884");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Boolean value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Boolean> values) => GH_GetterResult.cancel;
    }

    public class Param_Point : GH_PersistentParam<GH_Point> , IGH_PreviewObject
    {
        public Param_Point() : base(new GH_InstanceDescription("Point", "Poi", "Contains a collection of three-dimensional points", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("4501c829-2a90-5938-83f1-502cafcd6d42");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Point value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Point> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Vector : GH_PersistentParam<GH_Vector> , IGH_PreviewObject
    {
        public Param_Vector() : base(new GH_InstanceDescription("Vector", "Vec", "Contains a collection of three-dimensional vectors", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("aef8843c-226e-53d0-840c-8a2da84aaba7");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Vector value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Vector> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Plane : GH_PersistentParam<GH_Plane> , IGH_PreviewObject
    {
        public Param_Plane() : base(new GH_InstanceDescription("Plane", "Pla", "Contains a collection of three-dimensional planes", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("e004076d-e159-5244-bc10-6ac26f2aa0c1");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Plane value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Plane> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Line : GH_PersistentParam<GH_Line> , IGH_PreviewObject
    {
        public Param_Line() : base(new GH_InstanceDescription("Line", "Lin", "Contains a collection of line segments", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("a5d65678-602d-5cd2-9299-b2fb09d6b7a3");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Line value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Line> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Arc : GH_PersistentParam<GH_Arc> , IGH_PreviewObject
    {
        public Param_Arc() : base(new GH_InstanceDescription("Arc", "Arc", "Contains a collection of arcs", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("73b4fa9a-89c8-58b6-b29c-67af4d751465");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Arc value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Arc> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Circle : GH_PersistentParam<GH_Circle> , IGH_PreviewObject
    {
        public Param_Circle() : base(new GH_InstanceDescription("Circle", "Cir", "Contains a collection of circles", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("32ffa206-a613-58e6-a717-9fe495bc9be1");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Circle value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Circle> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Curve : GH_PersistentParam<GH_Curve> , IGH_PreviewObject
    {
        public Param_Curve() : base(new GH_InstanceDescription("Curve", "Cur", "Contains a collection of generic curves", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("cdb6132a-d031-58a6-b9b0-389a75c1c4b9");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Curve value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Curve> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Mesh : GH_PersistentParam<GH_Mesh> , IGH_PreviewObject
    {
        public Param_Mesh() : base(new GH_InstanceDescription("Mesh", "Mes", "Contains a collection of polygon meshes", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("dc574d3b-edfd-5862-bc1a-ce8fdd7bd525");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Mesh value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Mesh> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Brep : GH_PersistentParam<GH_Brep> , IGH_PreviewObject
    {
        public Param_Brep() : base(new GH_InstanceDescription("Brep", "Bre", "Contains a collection of Breps (Boundary REPresentations)", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("9de8262e-ee88-5d4e-95b7-00dd6f1330cd");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Brep value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Brep> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Surface : GH_PersistentParam<GH_Surface> , IGH_PreviewObject
    {
        public Param_Surface() : base(new GH_InstanceDescription("Surface", "Sur", "Contains a collection of generic surfaces", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("ee51d095-3297-5abe-bf32-4bc89a067751");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Surface value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Surface> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Box : GH_PersistentParam<GH_Box> , IGH_PreviewObject
    {
        public Param_Box() : base(new GH_InstanceDescription("Box", "Box", "Contains a collection of boxes", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("798f0ad9-1625-5267-b93a-c840fce5490f");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Box value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Box> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Rectangle : GH_PersistentParam<GH_Rectangle> , IGH_PreviewObject
    {
        public Param_Rectangle() : base(new GH_InstanceDescription("Rectangle", "Rec", "Contains a collection of rectangles", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("42e2deac-1824-5e3b-b027-325661248f1b");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Rectangle value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Rectangle> values) => GH_GetterResult.cancel;
        public bool Hidden { get; set; }
        public bool IsPreviewCapable => true;
        public BoundingBox ClippingBox
        {
            get
            {
                var box = BoundingBox.Empty;
                foreach (var item in m_data) if (item is IGH_GeometricGoo g) box.Union(g.Boundingbox);
                return box;
            }
        }
        public void DrawViewportWires(IGH_PreviewArgs args) { }
        public void DrawViewportMeshes(IGH_PreviewArgs args) { }
    }

    public class Param_Interval : GH_PersistentParam<GH_Interval>
    {
        public Param_Interval() : base(new GH_InstanceDescription("Domain", "Dom", "Contains a collection of numeric domains", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("385c5705-dd8f-5c19-9224-c7d35651fcbe");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Interval value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Interval> values) => GH_GetterResult.cancel;
    }

    public class Param_Transform : GH_PersistentParam<GH_Transform>
    {
        public Param_Transform() : base(new GH_InstanceDescription("Transform", "Tra", "Contains a collection of transformations", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("fd888f5f-d0ce-51d0-9e5f-be46dbd165bf");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Transform value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Transform> values) => GH_GetterResult.cancel;
    }

    public class Param_Matrix : GH_PersistentParam<GH_Matrix>
    {
        public Param_Matrix() : base(new GH_InstanceDescription("Matrix", "Mat", "Contains a collection of matrices", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("b0f3a234-3d45-5cb2-acc5-865142db9ccf");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Matrix value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Matrix> values) => GH_GetterResult.cancel;
    }

    public class Param_Colour : GH_PersistentParam<GH_Colour>
    {
        public Param_Colour() : base(new GH_InstanceDescription("Colour", "Col", "Contains a collection of colours", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("dc9e51e4-c443-59b8-b444-2d3005f67751");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Colour value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Colour> values) => GH_GetterResult.cancel;
    }

    public class Param_Time : GH_PersistentParam<GH_Time>
    {
        public Param_Time() : base(new GH_InstanceDescription("Time", "Tim", "Contains a collection of times", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("df054afc-a94f-5705-b52e-63001c0a6295");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Time value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Time> values) => GH_GetterResult.cancel;
    }

    public class Param_Guid : GH_PersistentParam<GH_Guid>
    {
        public Param_Guid() : base(new GH_InstanceDescription("Guid", "Gui", "Contains a collection of globally unique identifiers", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("a0392988-7fb6-5309-aca5-dbb4d36ab641");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Guid value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Guid> values) => GH_GetterResult.cancel;
    }

    public class Param_MeshFace : GH_PersistentParam<GH_MeshFace>
    {
        public Param_MeshFace() : base(new GH_InstanceDescription("Mesh Face", "Mes", "Contains a collection of mesh faces", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("783b22e3-c78d-58d2-80b8-c116d154a6d7");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_MeshFace value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_MeshFace> values) => GH_GetterResult.cancel;
    }

    public class Param_OGLShader : GH_PersistentParam<GH_Material>
    {
        public Param_OGLShader() : base(new GH_InstanceDescription("Shader", "Sha", "Contains a collection of display materials", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("5c72dc93-5d19-5865-a5a1-e19983a5a1ad");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_Material value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_Material> values) => GH_GetterResult.cancel;
    }

    public class Param_FilePath : GH_PersistentParam<GH_String>
    {
        public Param_FilePath() : base(new GH_InstanceDescription("File Path", "Fil", "Contains a collection of file paths", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("6910201e-3c87-5d94-9824-7e9359c42c12");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref GH_String value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<GH_String> values) => GH_GetterResult.cancel;
    }

    public class Param_GenericObject : GH_PersistentParam<IGH_Goo>
    {
        public Param_GenericObject() : base(new GH_InstanceDescription("Data", "Dat", "Contains a collection of generic data", "Params", "Primitive")) { }
        public override Guid ComponentGuid => new Guid("edeb5ead-f1b6-5fb6-96f0-1f827a2e3469");
        public override GH_Exposure Exposure => GH_Exposure.primary;
        protected override GH_GetterResult Prompt_Singular(ref IGH_Goo value) => GH_GetterResult.cancel;
        protected override GH_GetterResult Prompt_Plural(ref List<IGH_Goo> values) => GH_GetterResult.cancel;
    }
}
