using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Spatial;
using RENDALOR.TelteRa.Grasshopper1.Compatibility;
using RENDALOR.TelteRa.RhinoCommon5.Compatibility;
using RENDALOR.Units.Angle;
using Rhino;
using Rhino.Geometry;
using Xunit;

namespace RENDALOR.Tests.Grasshopper
{
    [Collection("Core session")]
    public class AddInTests
    {
        private const string Frame = "{3B6D71E3-31C4-48FB-9406-1BA60015A674}", Target = "{368CCE5F-D7E8-4A40-B53A-6AE623149F0C}", Monitor = "{8B13F1A3-45B4-4F36-BE06-7F719BEEA9F8}", DecomposeFrame = "{a5886f51-51cb-41db-bc90-63f01e6f159b}", Relocate = "{EEA9B0A4-5FFD-4A8C-9825-6BBB101D0C39}";

        [Fact]
        public void AddInLoadsThroughItsClientLoaderAndOffersItsComponents()
        {
            Assert.True(AddIn.Load());

            var offered = Instances.ComponentServer.ObjectProxies.Where(p => p.Desc.Category.StartsWith("RENDALOR")).Select(p => p.Desc.Name.Replace("\u200B", "")).ToList();
            Assert.Equal(115, offered.Count);
            // The core's functions and the Grasshopper part's own components and parameters.
            Assert.Subset(offered.ToHashSet(), new[] { "Move", "Target", "Solve", "Export Procedure", "Optimize Mesh", "Controller", "Decompose Frame" }.ToHashSet());
        }

        [Fact]
        public void FrameTargetAndMoveSolveToTheFrameGiven()
        {
            AddIn.Load();
            var (target, move, decompose) = AddIn.Run(() =>
            {
            var doc = Instances.DocumentServer.AddNewDocument();
            var frame = AddIn.Place(doc, Frame);
            var target = AddIn.Place(doc, Target);
            var move = AddIn.Place(doc, AddIn.Move);
            var decompose = AddIn.Place(doc, DecomposeFrame);
            foreach (var (input, value) in new[] { ("Tx1", 0.4), ("Tz2", 0.3) })
            {
                var number = new Param_Number();
                number.SetPersistentData(value);
                doc.AddObject(number, false);
                AddIn.Input(frame, input).AddSource(number);
            }
            AddIn.Input(target, "Frame").AddSource(frame.Params.Output[0]);
            AddIn.Input(move, "Target").AddSource(target.Params.Output[0]);
            AddIn.Input(decompose, "Frame").AddSource(frame.Params.Output[0]);

            doc.NewSolution(false);
            return (target, move, decompose);
            });
            AddIn.Until(() => !move.Params.Output[0].VolatileData.IsEmpty && !decompose.Params.Output[0].VolatileData.IsEmpty);

            var made = (Target)((IWrapper)target.Params.Output[0].VolatileData.AllData(true).Single()).Wrapped;
            var position = made.Frame.CartesianFrame.LocationInWorld().Position;
            Assert.Equal(new[] { 0.4, 0, 0.3 }, new[] { position.X, position.Y, position.Z });
            var procedure = (Procedure)((IWrapper)move.Params.Output[0].VolatileData.AllData(true).Single()).Wrapped;
            Procedure.GetAllTargets(procedure, out var targets);
            Assert.Equal(made, targets.Single());
            // Decompose Frame gives back the origin of the frame it is given.
            var origin = (Vector3D)((IWrapper)decompose.Params.Output[0].VolatileData.AllData(true).Single()).Wrapped;
            Assert.Equal(new[] { 0.4, 0, 0.3 }, new[] { origin.X, origin.Y, origin.Z });
        }

        [Fact]
        public void QuarterTurnPlaneInAMillimetreDocumentDecomposesToAQuarterTurn()
        {
            AddIn.Load();
            var decompose = AddIn.Run(() =>
            {
                RhinoDoc.ActiveDoc.ModelUnitSystem = UnitSystem.Millimeters;
                RhinoConverters.ResetUnitConversionCache();
                var doc = Instances.DocumentServer.AddNewDocument();
                var placed = AddIn.Place(doc, DecomposeFrame);
                var plane = new Param_Plane();
                plane.SetPersistentData(new GH_Plane(new Plane(new Point3d(400, 0, 300), Vector3d.YAxis, -Vector3d.XAxis)));
                doc.AddObject(plane, false);
                AddIn.Input(placed, "Frame").AddSource(plane);
                doc.NewSolution(false);
                return placed;
            });
            try
            {
                AddIn.Until(() => !decompose.Params.Output[2].VolatileData.IsEmpty);
                // A plane's axes are directions: the document's length unit leaves them unit long.
                var angle = (Angle)((IWrapper)decompose.Params.Output[2].VolatileData.AllData(true).Single()).Wrapped;
                Assert.Equal(System.Math.PI / 2, angle.Value.Value, 9);
            }
            finally
            {
                RhinoDoc.ActiveDoc.ModelUnitSystem = UnitSystem.Meters;
                RhinoConverters.ResetUnitConversionCache();
            }
        }

        [Fact]
        public void TypedInWordLoadsTheTemplateItNamesMostClosely()
        {
            AddIn.Load();
            var message = AddIn.Run(() =>
            {
                var relocate = AddIn.Place(Instances.DocumentServer.AddNewDocument(), Relocate);
                ((IGH_InitCodeAware)relocate).SetInitCode("relocate");
                return relocate.Message;
            });

            // Relocate Part, the second of Relocate Mechanism, Relocate Part and Clone And Relocate Part.
            Assert.Equal("Template 2/3", message);
        }

        [Fact]
        public void LicensedExecutionStateReportsTheMissingLicence()
        {
            AddIn.Load();
            var monitor = AddIn.Run(() =>
            {
                var doc = Instances.DocumentServer.AddNewDocument();
                var placed = AddIn.Place(doc, Monitor);
                ((IGH_InitCodeAware)placed).SetInitCode("execution");
                doc.NewSolution(false);
                return placed;
            });
            AddIn.Until(() => monitor.RuntimeMessages(GH_RuntimeMessageLevel.Error).Any());

            Assert.Contains(monitor.RuntimeMessages(GH_RuntimeMessageLevel.Error), m => m.Contains("License not found."));
        }
    }
}
