using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Helpers;
using RENDALOR.LANDALIA.Control;
using RENDALOR.LANDALIA.Control.Subsystems.Procedures;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;
using RENDALOR.Motion;
using RENDALOR.Motion.Settings;
using RENDALOR.Objects;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Simulation;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Tests.Core.Procedures;
using Xunit;

namespace RENDALOR.Tests.LANDALIA {
    [Collection("Core session")]
    public class KrlProcedureExportTests {
        public KrlProcedureExportTests() {
            CoreSession.Start();
            // Done by the extension loader when the add-in loads this part.
            Client.Instance.Content.Register(typeof(KRC4).Assembly);
        }

        private static double[] Values(string line, params string[] names) =>
            names.Select(n => double.Parse(Regex.Match(line, @"[{,]\s*" + n + @"\s+(-?[\d.E-]+)").Groups[1].Value, CultureInfo.InvariantCulture)).ToArray();

        /// <summary>A KRC4 that runs <paramref name="move"/> on <paramref name="robot"/>, alone in the session's solved control group.</summary>
        private static Controller Solved(IControllableObject robot, Procedure move) {
            Controller controller = new KRC4();
            Controller.Create(ref controller, "krc4", new List<IControllableObject> { robot }, new List<Procedure> { move }, null, out controller);
            var group = Session.Current.ControlGroup;
            foreach (var other in group.Controllers.ToList())
                group.Remove(other);
            group.Add(controller);
            group.Solver.StartSolution();
            return controller;
        }

        [Fact]
        public void JointAndLinearMovesExportAsPtpAndLinLines() {
            var robot = RobotCell.Robot("krl robot");
            Procedure move = null;
            MotionAction.Create(ref move, "krl", new List<Target> { RobotCell.Joints(robot, 0.1, 0.2), RobotCell.At(-0.4, -0.2, 0.3) },
                new List<MotionSettings> { new MotionSettings(MotionSpace.Joint, null, null, null), new MotionSettings(MotionSpace.Cartesian, null, null, null) },
                null, out move);
            var controller = Solved(robot, move);
            controller.SubsystemManager.Add(new KRL8ExportingSubsystem(), true, typeof(IProcedureExportingSubsystem));
            var destination = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            Controller.Export(controller, new Solution(Session.Current.ControlGroup), destination, true, CancellationToken.None, null, out var files);

            var src = File.ReadAllLines(files.Single(f => f.EndsWith("krl.src"))).Where(l => l.Length > 0).ToArray();
            var dat = File.ReadAllLines(files.Single(f => f.EndsWith("krl.dat")));
            Assert.Equal(new[] { "DEF krl()", "END" }, new[] { src[0], src[3] });
            Assert.StartsWith("PTP {", src[1]);
            Assert.StartsWith("LIN {", src[2]);
            Assert.Equal(new[] { "DEFDAT krl", "ENDDAT" }, dat);
            var home = new[] { 0, -90.0, 90, -90, -90, 0 };
            var axes = home.Select((q, i) => q + (i == 0 ? 0.1 : i == 1 ? 0.2 : 0) * 180 / Math.PI).ToArray();
            Assert.Equal(axes, Values(src[1], "A1", "A2", "A3", "A4", "A5", "A6"), new ToleranceComparer(1e-4));
            // The target's tool points down with its X along world Y: A 90, B 0, C ±180 in KRL's Z-Y-X angles.
            Assert.Equal(new[] { -400.0, -200, 300, 90, 0 }, Values(src[2], "X", "Y", "Z", "A", "B"), new ToleranceComparer(1e-4));
            Assert.Equal(180, Math.Abs(Values(src[2], "C")[0]), 4);
        }

        [Fact]
        public void ActionRendersItsChangedCallAfterAnUnchangedOne() {
            var robot = RobotCell.Robot("krl spaced robot");
            Procedure move = null;
            MotionAction.Create(ref move, "spaced", new List<Target> { RobotCell.Joints(robot, 0.1), RobotCell.Joints(robot, 0.2) },
                new List<MotionSettings> { new MotionSettings(MotionSpace.Joint, null, null, null), new MotionSettings(MotionSpace.Joint, null, null, null) },
                null, out move);
            Solved(robot, move);
            // KRL with a second call per motion, rendered before the move, whose input stays the same.
            var json = JObject.Parse(new StreamReader(typeof(KRC4).Assembly.GetManifestResourceStream("LANDALIA_KRL_8.0.json")).ReadToEnd());
            var space = (JObject)json["Functions"][0].DeepClone();
            space["Identity"]["Alias"] = "base";
            space["Syntax"]["OriginalString"] = "\"; space \" <!space of REAL>";
            space["SyntaxMaps"][0]["VariableDefinition"]["VariableName"] = "space@get_SolvedSettings@get_Space@RENDALOR.Linguistics.Helpers.IsCartesian";
            ((JArray)json["Functions"]).Add(space);
            var folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "krl.json"), json.ToString());
            var language = SerializationHelpers.DeserializeJson<MachineLanguage>(Path.Combine(folder, "krl.json"));
            language.SetTemplateLanguages();
            var visitor = new LanguageExportGraphProcedureVisitor(language, move, new ProcedureExportSettings(null));

            visitor.Populate(CancellationToken.None, null);
            visitor.Write(CancellationToken.None, null, new ProcedureExportResult(folder, true), folder);

            var src = File.ReadAllLines(Directory.GetFiles(folder, "*.src", SearchOption.AllDirectories).Single()).Where(l => l.Length > 0).ToArray();
            Assert.Equal(new[] { "DEF spaced()", "; space False", "END" }, new[] { src[0], src[1], src.Last() });
            Assert.Equal(new[] { 0.1, 0.2 }.Select(q => q * 180 / Math.PI), src.Where(l => l.StartsWith("PTP {")).Select(l => Values(l, "A1")[0]), new ToleranceComparer(1e-4));
        }
    }
}
