using System.Linq;
using Grasshopper;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using RENDALOR.TelteRa.Grasshopper1.Compatibility.Units;
using Rhino.Geometry;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    [Collection("Core session")]
    public class ParameterTests
    {
        private const string DecomposeFrame = "{a5886f51-51cb-41db-bc90-63f01e6f159b}";

        [Fact]
        public void FloatingLengthParameterTakesTheNameGiven()
        {
            AddIn.Load();
            var name = AddIn.Run(() =>
            {
                var length = new LengthParameter();
                Instances.DocumentServer.AddNewDocument().AddObject(length, false);
                length.NickName = "Offset";
                return length.NickName;
            });

            Assert.Equal("Offset", name);
        }

        [Fact]
        public void FrameOriginWiredIntoAGrasshopperPointIsThatPoint()
        {
            AddIn.Load();
            var (decompose, point) = AddIn.Run(() =>
            {
                var doc = Instances.DocumentServer.AddNewDocument();
                var placed = AddIn.Place(doc, DecomposeFrame);
                var plane = new Param_Plane();
                plane.SetPersistentData(new GH_Plane(new Plane(new Point3d(400, 0, 300), Vector3d.XAxis, Vector3d.YAxis)));
                doc.AddObject(plane, false);
                AddIn.Input(placed, "Frame").AddSource(plane);
                var ghPoint = new Param_Point();
                doc.AddObject(ghPoint, false);
                ghPoint.AddSource(placed.Params.Output[0]);
                doc.NewSolution(false);
                return (placed, ghPoint);
            });
            AddIn.Until(() => !decompose.Params.Output[0].VolatileData.IsEmpty);
            var origin = AddIn.Run(() =>
            {
                point.OnPingDocument().NewSolution(false);
                return point.VolatileData.AllData(true).Cast<GH_Point>().Single().Value;
            });

            Assert.Equal(new[] { 400.0, 0, 300 }, new[] { origin.X, origin.Y, origin.Z }.Select(v => System.Math.Round(v, 9)));
        }
    }
}
