using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Helpers;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Simulation;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Tests.Core.Procedures;
using RENDALOR.UniversalRobots.Control;
using RENDALOR.UniversalRobots.Control.Subsystems.Procedures;
using Xunit;

namespace RENDALOR.Tests.UniversalRobots
{
    [Collection("Core session")]
    public class URScriptExportTests
    {
        public URScriptExportTests()
        {
            CoreSession.Start();
            // Done by the extension loader when the add-in loads this part.
            Client.Instance.Content.Register(typeof(CB3).Assembly);
        }

        private static double[] Values(string line, string open) =>
            line.Substring(open.Length, line.Length - open.Length - 2).Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray();

        [Fact]
        public void JointAndLinearMovesExportAsMovejAndMovelLines()
        {
            var robot = RobotCell.Robot("ur robot");
            Procedure move = null;
            MotionAction.Create(ref move, "ur", new List<Target> { RobotCell.At(-0.4, -0.1, 0.3), RobotCell.At(-0.4, -0.2, 0.3) },
                new List<MotionSettings> { new MotionSettings(MotionSpace.Joint, null, null, null), new MotionSettings(MotionSpace.Cartesian, null, null, null) },
                null, out move);
            Controller controller = new CB3();
            Controller.Create(ref controller, "cb3", new List<IControllableObject> { robot }, new List<Procedure> { move }, null, out controller);
            var group = Session.Current.ControlGroup;
            foreach (var other in group.Controllers.ToList())
                group.Remove(other);
            group.Add(controller);
            group.Solver.StartSolution();
            controller.SubsystemManager.Add(new URScript3ExportingSubsystem(), true, typeof(IProcedureExportingSubsystem));
            var destination = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            Controller.Export(controller, new Solution(group), destination, true, CancellationToken.None, null, out var files);

            var script = File.ReadAllLines(files.Single(f => f.EndsWith("ur.script"))).Where(l => l.Length > 0).ToArray();
            Assert.Equal(new[] { "def ur():", "end" }, new[] { script[0], script[3] });
            // A joint move to a pose goes to the joint values solved for it.
            var solved = move.SimulationGraph.Motions.First().GetFinalSample().JointPositions.Values;
            Assert.Equal(solved, Values(script[1], "movej(["), new ToleranceComparer(1e-4));
            // The target's tool points down with its X along world Y: half a turn about (1, 1, 0).
            var pose = Values(script[2], "movel(p[");
            Assert.Equal(new[] { -0.4, -0.2, 0.3 }, pose.Take(3), new ToleranceComparer(1e-4));
            Assert.Equal(new[] { Math.PI / Math.Sqrt(2), Math.PI / Math.Sqrt(2), 0 }, pose.Skip(3).Select(Math.Abs), new ToleranceComparer(1e-4));
        }

        [Fact]
        public void SettingsReloadWithTheirProcessMoveOptionAndDifferByIt()
        {
            var saved = new ProcedureExportSettings(null);
            var loaded = SerializationHelpers.DeserializeCompressedJson<ProcedureExportSettings>(saved.SerializeJsonAndCompress());

            Assert.True(loaded.UseProcessMove);
            Assert.Equal(saved, loaded);
            loaded.UseProcessMove = false;
            Assert.NotEqual(saved, loaded);
        }
    }
}
