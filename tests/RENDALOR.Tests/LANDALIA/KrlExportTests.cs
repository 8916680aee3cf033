using System.IO;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.LANDALIA.Compatibility.KRL;
using RENDALOR.LANDALIA.Control;
using RENDALOR.LANDALIA.Control.Subsystems.Procedures;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Units.Speed;
using Xunit;
using KrlHelpers = RENDALOR.LANDALIA.Helpers.Linguistics;

namespace RENDALOR.Tests.LANDALIA {
    [Collection("Core session")]
    public class KrlExportTests {
        [Fact]
        public void ExportWithoutProceduresWritesNothing() {
            var controller = new KRC4();
            controller.SubsystemManager.Add(new KRL8ExportingSubsystem(), true, typeof(IProcedureExportingSubsystem));
            var destination = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(destination);

            var results = controller.TryExportAsync(null, destination).Result;

            Assert.Empty(results);
            Assert.Empty(Directory.GetFileSystemEntries(destination));
        }

        [Fact]
        public void RobotIndexTagsProcedureForSyncGroupAndExportFolder() {
            var first = new Procedure("first");
            var third = new Procedure("third");
            var thirdSettings = new ProcedureExportSettings(null, robotIndex: 3);
            thirdSettings.PrepareProcedure(third);
            new ProcedureExportSettings(null, robotIndex: 1).PrepareProcedure(first);
            var sync = new SyncSettings("sync");
            sync.SetAffectedProcedures(new[] { third, first });

            var group = SyncGroup.Create(sync);

            Assert.Equal(new[] { 1, 3 }, group.Indices);
            Assert.Equal(new[] { true, false, true }, group.Flags);
            Assert.Equal("1_3", group.Identity.Alias);
            Assert.Equal(Path.Combine("out", "3"), thirdSettings.UpdateExportPath("out"));
        }

        [Fact]
        public void TurnHoldsOneBitPerNegativeJointOfTheFirstSix() {
            var pos = new Pos { TurnBits = Pos.CreateTurn(new[] { -0.1, 0.2, -0.3, 0.4, 0.5, 0.6, -0.7 }) };

            Assert.Equal(6, pos.TurnBits.Length);
            Assert.Equal(5, pos.Turn);
        }

        [Fact]
        public void ToolSpeedsAboveTheControllerLimitsAreCapped() {
            Assert.Equal(3.0, ((m_s)KrlHelpers.ClampTCPMotionRates(new m_s(5))).Value);
            Assert.Equal(1.0, ((m_s)KrlHelpers.ClampTCPMotionRates(new m_s(1))).Value);
            Assert.Equal(400.0, new deg_s((rad_s)KrlHelpers.ClampTCPMotionRates(new deg_s(500))).Value, 6);
        }
    }
}
