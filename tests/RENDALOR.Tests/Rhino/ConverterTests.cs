using System;
using RENDALOR.Spatial;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility.Spatial;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility.Units;
using RENDALOR.Tests.Core.Objects;
using Xunit;
using Doc = Rhino.RhinoDoc;
using FrameConversion = RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.MatrixFrame, Rhino.Geometry.Plane>;
using MeshConversion = RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.Mesh, Rhino.Geometry.Mesh>;
using ArcConversion = RENDALOR.Runtime.Converters.Converter<RENDALOR.Spatial.Curves.Arc, Rhino.Geometry.Arc>;
using MaterialConversion = RENDALOR.Runtime.Converters.Converter<RENDALOR.Display.MeshDisplayStyle, Rhino.Display.DisplayMaterial>;

namespace RENDALOR.Tests.Rhino
{
    /// <summary>Conversions between the core's spatial types and Rhino geometry, in a millimetre document.</summary>
    [Collection("Core session")]
    public class ConverterTests : IDisposable
    {
        public ConverterTests()
        {
            CoreSession.Start();
            new MeterConverter(); new PointConverter(); new VectorConverter(); new FrameConverter(); new MeshConverter(); new ArcConverter(); new RENDALOR.TelteRa.RhinoCommon5.Compatibility.Display.MaterialConverter();
            Doc.ActiveDoc.ModelUnitSystem = global::Rhino.UnitSystem.Millimeters;
            RhinoConverters.ResetUnitConversionCache();
        }

        public void Dispose()
        {
            Doc.ActiveDoc.ModelUnitSystem = global::Rhino.UnitSystem.Meters;
            RhinoConverters.ResetUnitConversionCache();
        }

        [Fact]
        public void FrameBecomesAPlaneInDocumentUnitsAndComesBack()
        {
            var frame = new MatrixFrame(new Vector3D(1, 2, 3), new Vector3D(0, 1, 1));

            var plane = FrameConversion.From(frame);

            Assert.Equal(new global::Rhino.Geometry.Point3d(1000, 2000, 3000), plane.Origin);
            Assert.Equal(0, plane.ZAxis.X, 9);
            Assert.Equal(plane.ZAxis.Y, plane.ZAxis.Z, 9);
            Assert.True(FrameConversion.To(plane).Equals(frame, 9));
        }

        [Fact]
        public void MeshKeepsItsVerticesAndFacesBothWays()
        {
            var mesh = Mesh.CreateCenterBox(new MatrixFrame(new Vector3D(1, 2, 3), RotationMatrix.Identity), 0.2, 0.2, 0.2);

            var rhino = MeshConversion.From(mesh);
            var back = MeshConversion.To(rhino);

            Assert.Equal(8, rhino.Vertices.Count);
            Assert.Equal(12, rhino.Faces.Count);
            Assert.Equal(900, rhino.GetBoundingBox(true).Min.X, 6);
            Assert.Equal(12, back.Faces.Faces.Length);
            for (var i = 0; i < 8; i++)
                Assert.True(back.Vertices[i].Equals(mesh.Vertices[i], 9));
        }

        [Fact]
        public void ArcKeepsItsCircleAndEndsBothWays()
        {
            var arc = new RENDALOR.Spatial.Curves.Arc(new Vector3D(1, 0, 0), new Vector3D(0, 1, 0), new Vector3D(-1, 0, 0));

            var rhino = ArcConversion.From(arc);
            var back = ArcConversion.To(rhino);

            Assert.Equal(1000, rhino.Radius, 6);
            Assert.Equal(Math.PI, rhino.Angle, 6);
            Assert.Equal(1, back.Radius.Value, 9);
            Assert.True(back.PositionAtStart.Equals(arc.PositionAtStart, 9));
            Assert.True(back.PositionAtEnd.Equals(arc.PositionAtEnd, 9));
            Assert.True(back.PositionAt(0.5).Equals(new Vector3D(0, 1, 0), 9));
        }

        [Fact]
        public void ShortHostArcComesBackAsTheSameShortArc()
        {
            var rhino = new global::Rhino.Geometry.Arc(global::Rhino.Geometry.Plane.WorldXY, 1000, 0.2);

            var back = ArcConversion.To(rhino);

            Assert.Equal(0.2, back.Length.Value, 9);
            Assert.True(back.PositionAt(0.5).Equals(new Vector3D(Math.Cos(0.1), Math.Sin(0.1), 0), 9));
        }

        [Fact]
        public void StyleWithoutColourIsDrawnOpaqueInTheDefaultPartColour()
        {
            // The display settings are the ones the add-in registers when it starts.
            RENDALOR.Tests.Grasshopper.AddIn.Load();
            var style = new RENDALOR.Display.MeshDisplayStyle(System.Drawing.Color.Empty);

            var material = MaterialConversion.From(style);

            Assert.Equal(RENDALOR.UI.Display.DisplaySettings.Current.DefaultPartColor.ToArgb(), material.Diffuse.ToArgb());
            Assert.Equal(0, material.Transparency, 9);
        }
    }
}
