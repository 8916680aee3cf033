using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using RENDALOR.Alerts;
using RENDALOR.Communications;
using RENDALOR.Control;
using RENDALOR.Control.Subsystems;
using RENDALOR.Control.Subsystems.Procedures;
using RENDALOR.Linguistics;
using RENDALOR.Linguistics.Definition;
using RENDALOR.Linguistics.Export;
using RENDALOR.Motion.Settings;
using RENDALOR.Procedures;
using RENDALOR.Procedures.Actions;
using RENDALOR.Runtime;
using RENDALOR.Simulation;
using RENDALOR.Tasks;
using RENDALOR.Tests.Core.Objects;
using RENDALOR.Tests.Core.Procedures;
using RENDALOR.Units.Electrical;
using RENDALOR.Units.Time;
using Xunit;

namespace RENDALOR.Tests.Core.Control
{
    /// <summary>
    /// A controller language of the test's own, one function, written as the exporter reads language files (gzipped
    /// JSON named Provider_Alias_Version.language): a motion renders as "MOVEJ" and its solved joint values.
    /// </summary>
    internal class PlainExport : ProcedureExportingSubsystem
    {
        private const string Definition = @"{'Identity':{'Alias':'Plain','Provider':'Test','Version':'1'},
'Settings':{'FileStructure':{'Root':{'$id':'r','Alias':'root'},'VertexStore':[{'$ref':'r'},
 {'$id':'f','$type':'RENDALOR.Linguistics.Export.FileCodeBlock, RENDALOR.Core','Alias':'file','Value':'program','Extension':'txt'},{'$id':'e','Alias':'execution'}],
 'EdgeStore':[{'Source':{'$ref':'r'},'Target':{'$ref':'f'}},{'Source':{'$ref':'f'},'Target':{'$ref':'e'}}]}},
'Functions':[{'Identity':{'Alias':'move'},'Syntax':{'OriginalString':'\""MOVEJ \"" <move of Joints>'},'SyntaxMaps':[{
 'ValueType':'RENDALOR.Procedures.Actions.MotionAction, RENDALOR.Core','Value':{'$type':'RENDALOR.Procedures.Actions.MotionAction, RENDALOR.Core'},
 'VariableDefinition':{'VariableName':'move@RENDALOR.Linguistics.Helpers.GetJointPositions@ToString'}}]}]}";

        /// <summary>The same language with sub-procedures: each action set is defined as "SUB name" and called as "CALL name".</summary>
        private static readonly string Nested = Definition.Replace("'Plain'", "'Nested'")
            .Replace("'Settings':{", @"'Settings':{'ProcedureCallTemplate':'\""CALL \"" <ProcedureName of NAME>',")
            .Replace("{'$id':'e','Alias':'execution'}]", "{'$id':'e','Alias':'execution'},{'$id':'p','Alias':'procedure'},{'$id':'t','Alias':'procedureTemplate'}," +
                @"{'$id':'d','Alias':'def','IsTemplated':true,'NewLine':true,'Value':'\""SUB \"" <ProcedureName of NAME>'},{'$id':'b','Alias':'execution'}]")
            .Replace("'Target':{'$ref':'e'}}]", "'Target':{'$ref':'e'}},{'Source':{'$ref':'f'},'Target':{'$ref':'p'}},{'Source':{'$ref':'r'},'Target':{'$ref':'t'}}," +
                "{'Source':{'$ref':'t'},'Target':{'$ref':'d'}},{'Source':{'$ref':'t'},'Target':{'$ref':'b'}}]");

        static PlainExport()
        {
            var directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(directory);
            foreach (var (alias, definition) in new[] { ("Plain", Definition), ("Nested", Nested) })
                using (var zip = new GZipStream(File.Create(Path.Combine(directory, "Test_" + alias + "_1.language")), CompressionMode.Compress))
                {
                    var bytes = Encoding.UTF8.GetBytes(definition.Replace('\'', '"'));
                    zip.Write(bytes, 0, bytes.Length);
                }
            LanguageManager.Instance.AddSearchDirectory(directory);
        }

        private readonly string _language;

        public PlainExport(string language = "Plain") : base(new LanguageIdentifier(language, "Test", "1")) => _language = language;
        public override bool SupportsMultipleProcedures => true;
        public override IControllerSubsystem Clone() => new PlainExport(_language);
        protected override ProcedureExportSettingsBase GetDefaultExportSettings() => new Settings();

        private class Settings : ProcedureExportSettingsBase
        {
            public Settings() : base(null) { }
            public override SettingsBase Clone() => new Settings();
        }

        /// <summary>Solves a move to a Cartesian target on a controller that exports in this language.</summary>
        public static Controller Solve(out Procedure move, string alias)
        {
            var robot = RobotCell.Robot(alias);
            move = RobotCell.Move(RobotCell.At(-0.4, -0.2, 0.3));
            var controller = RobotCell.Solve(robot, move);
            controller.SubsystemManager.Add(new PlainExport(), true, typeof(IProcedureExportingSubsystem));
            return controller;
        }
    }

    /// <summary>A controller's loading end: connects over TCP to the address it is set to, and reports a refusal.</summary>
    internal class NetworkLoader : ILoadingCapableSubsystem
    {
        private IPAddress _address;
        private int? _port;

        public IController Controller { get; set; }
        public ProcedureLoadingSettings DefaultSettings => null;
        public string Program { get; private set; }
        public string Source { get; private set; }
        public IControllerSubsystem Clone() => new NetworkLoader();
        public bool TrySetNetworkIdentity(string hint) => this.TryParseIPAndPort(hint, out _address, out _port);

        public async Task<bool> TryLoadProcedureAsync(List<ProcedureExportResult> sources, ProcedureLoadingSettings settings = null,
            CancellationToken? cancel = null, BackgroundProgress progress = null)
        {
            Source = sources.Single().RootPath;
            Program = File.ReadAllText(sources.Single().Paths.Single());
            try
            {
                using (var client = new TcpClient())
                    await client.ConnectAsync(_address, _port.Value);
                return true;
            }
            catch (SocketException e)
            {
                ((Controller)Controller).Alerts.Add(new ProgramLoadingAlert(AlertLevel.Error, "Upload failed", e.Message));
                return false;
            }
        }
    }

    [Collection("Core session")]
    public class ControllerTests
    {
        public ControllerTests() => CoreSession.Start();

        [Fact]
        public void ControllerTakesItsMechanismProcedureAndSignals()
        {
            var robot = DHRobot.Place("ctrl robot", CoreSession.At(0, 0, 0));
            var procedure = new Procedure("pause", new WaitTimeAction(new s(1)));
            ElectricSignal lamp = null;
            ElectricSignal.CreateOutput(ref lamp, "ctrl lamp", new Voltage(0), new Voltage(24), false, out lamp);
            Controller instance = null;

            Controller.Create(ref instance, "cell", new List<IControllableObject> { robot }, new List<Procedure> { procedure },
                new List<ElectricSignal> { lamp }, out var controller);

            Assert.Same(controller, robot.Controller);
            Assert.Contains(robot, controller.Controlled);
            Assert.Contains(procedure, ((RobotController)controller).ProcedureManager.Procedures);
            Assert.True(Session.Current.ObjectGraph.ContainsVertex(controller));
            Assert.NotEmpty(Session.Current.CommunicationGraph.GetAllBuses(controller, new[] { lamp }, Direction.Out));
        }

        [Fact]
        public void ExportWritesTheSolvedMoveInTheControllersLanguage()
        {
            var controller = PlainExport.Solve(out var move, "export robot");
            var destination = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            Controller.Export(controller, new Solution(Session.Current.ControlGroup), destination, true, CancellationToken.None, null, out var file);

            var end = move.SimulationGraph.Motions.Single().GetFinalSample().JointPositions.Values;
            var line = File.ReadAllText(file.Single()).Trim();
            Assert.StartsWith("MOVEJ ", line);
            var joints = line.Substring(6).Split(',').Select(double.Parse).ToArray();
            Assert.Equal(end, joints, new ToleranceComparer(1e-5));
        }

        [Fact]
        public void UploadToAControllerThatRefusesIsReportedWithoutThrowing()
        {
            var controller = PlainExport.Solve(out _, "upload robot");
            var loader = new NetworkLoader();
            controller.SubsystemManager.Add(loader, true, typeof(ILoadingCapableSubsystem));
            var closed = new TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            var port = ((IPEndPoint)closed.LocalEndpoint).Port;
            closed.Stop();
            Assert.True(loader.TrySetNetworkIdentity("127.0.0.1:" + port));

            Controller.Upload(controller, new Solution(Session.Current.ControlGroup), null, null, DeclarationMode.Inline, false, true,
                CancellationToken.None, null);

            Assert.StartsWith("MOVEJ ", loader.Program);
            Assert.False(Directory.Exists(loader.Source));
            Assert.Contains(controller.Alerts.Values.SelectMany(a => a), a => a is ProgramLoadingAlert);
        }

        [Fact]
        public async Task WritingToAChannelReachesOnlyTheSignalOnThatChannel()
        {
            ElectricSignal first = null, second = null;
            ElectricSignal.CreateOutput(ref first, "channel lamp", new Voltage(0), new Voltage(24), false, out var lamp);
            ElectricSignal.CreateOutput(ref second, "channel horn", new Voltage(0), new Voltage(24), false, out var horn);
            Controller instance = null;
            Controller.Create(ref instance, "channels", null, null, new List<ElectricSignal> { lamp }, out var controller);
            Session.Current.CommunicationGraph.Connect(controller, horn, Direction.In, RENDALOR.Communications.Protocols.Electrical.Instance, out _);
            var bus = Session.Current.CommunicationGraph.GetAllBuses(controller, new[] { lamp }, Direction.Out).Single();
            lamp.MessageQueue.Start();
            horn.MessageQueue.Start();

            await controller.WriteChannelAsync(bus.Identity, "on");

            Assert.True(lamp.MessageQueue.TryRead(out var message));
            Assert.Equal("on", message);
            Assert.False(horn.MessageQueue.TryRead(out _));
        }

        [Fact]
        public void NestedSetWithAnIllegalAliasIsDefinedAndCalledByItsLegalName()
        {
            var robot = RobotCell.Robot("nested robot");
            Procedure move = null, combined = null;
            MotionAction.Create(ref move, "2nd pass", new List<Target> { RobotCell.At(-0.4, -0.2, 0.3) }, null, null, out move);
            Procedure.Combine(ref combined, "nested", new List<Procedure> { move }, false, out combined);
            var controller = RobotCell.Solve(robot, combined);
            controller.SubsystemManager.Add(new PlainExport("Nested"), true, typeof(IProcedureExportingSubsystem));
            var destination = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

            Controller.Export(controller, new Solution(Session.Current.ControlGroup), destination, true, CancellationToken.None, null, out var file);

            var lines = File.ReadAllLines(file.Single());
            Assert.Contains("CALL _2ndpass", lines);
            Assert.Contains("SUB _2ndpass", lines);
        }
    }
}
