using System.Collections.Generic;
using System.IO;
using System.Linq;
using RENDALOR.Linguistics.Import;
using RENDALOR.Linguistics.Import.GCode;
using RENDALOR.Linguistics.Import.ReplacementRules;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Units.Speed;
using Xunit;

namespace RENDALOR.Tests.Core.Linguistics
{
    [Collection("Core session")]
    public class GCodeImportTests
    {
        public GCodeImportTests() => CoreSession.Start();

        private static string Program()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".nc");
            File.WriteAllText(path, "(square)\nG21 G90\nG0 X10 Y20 Z5\nG1 X30 F600\nG4 P500\nM3 S1200\n");
            return path;
        }

        [Fact]
        public void ParserAndInterpreterTurnAFileIntoMotionsAndWaits()
        {
            GCodeVisitor.Parse(Program(), null, 1.0, null, out List<CodeLine> lines, out List<Target> targets);

            Assert.Equal(6, lines.Count);
            Assert.True(lines[0].IsComment);
            Assert.Equal(2, targets.Count);
            GCodeVisitor.GetInstructionProperties(lines[3], out var index, out var text, out var code, out var argCodes,
                out var argValues, out var target, out var rapid, out var feed, out var wait);
            Assert.Equal(3, index);
            Assert.Equal("G1 X30 F600", text);
            Assert.Equal("G1", code);
            Assert.Equal(30, argValues[argCodes.IndexOf("X")]);
            Assert.False(rapid);
            Assert.Equal(600, feed);
            Assert.Equal(0.03, target.Frame.CartesianFrame.LocationInWorld(false).Position.X, 9);
            Assert.Equal(0.02, target.Frame.CartesianFrame.LocationInWorld(false).Position.Y, 9);
            GCodeVisitor.GetInstructionProperties(lines[4], out _, out _, out code, out _, out _, out _, out _, out _, out wait);
            Assert.Equal(0.5, wait.ToDouble(), 9);

            GCodeVisitor.Interpret(lines, null, out var procedure);

            Assert.Equal(2, procedure.SimulationGraph.Motions.Count);
            Assert.Equal(MotionSpace.Joint, procedure.SimulationGraph.Motions[0].Settings.Space);
            Assert.Single(procedure.Vertices.OfType<WaitTimeAction>());
        }

        [Fact]
        public void ToolLengthOffsetIsAppliedOnceAcrossRelativeMoves()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".nc");
            File.WriteAllText(path, "G21 G90\nH10\nG0 X0 Y0 Z5\nG91\nG1 Z1 F600\nG1 Z1\n");

            GCodeVisitor.Parse(path, null, 1.0, null, out List<CodeLine> _, out List<Target> targets);

            var heights = targets.Select(t => t.Frame.CartesianFrame.LocationInWorld(false).Position.Z).ToList();
            Assert.Equal(3, heights.Count);
            Assert.Equal(0.015, heights[0], 9);
            Assert.Equal(0.016, heights[1], 9);
            Assert.Equal(0.017, heights[2], 9);
        }

        [Fact]
        public void ReplacementRulesRewriteMatchingLines()
        {
            GCodeVisitor.Parse(Program(), null, 1.0, null, out List<CodeLine> lines, out _);
            ReplacementRule.ReplaceArgument("S", "\"spindle(\"<S>/2\")\"", out var argument);
            ReplacementRule.Replace("G21 G90", "\"units()\"", out var pattern);
            ReplacementRule.Replace("G4 P500", new Procedure("pause", new WaitTimeAction(new RENDALOR.Units.Time.s(2))), out var match);
            var speed = new SpeedSettings(new m_s(0.25), null);
            ReplacementRule.ReplaceSpeed(600, speed, out var feed);

            GCodeVisitor.Interpret(lines, new List<ReplacementRule> { argument, pattern, match, feed }, out var procedure);

            var overrides = procedure.Vertices.OfType<ActionSet>().Where(a => a.RenderContentOverride != null)
                .Select(a => a.RenderContentOverride.SyntaxString).ToList();
            Assert.Contains("\"spindle(600)\"", overrides);
            Assert.Contains("\"units()\"", overrides);
            Assert.Equal(2, procedure.Vertices.OfType<WaitTimeAction>().Single().Duration.Value, 9);
            Assert.Same(speed, procedure.SimulationGraph.Motions[1].Settings.SpeedSettings);
        }
    }
}
