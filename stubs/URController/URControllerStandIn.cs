// Stand-in for a UniversalRobots controller's network ends (not a real controller): the
// dashboard server (line commands, port 29999) and the RTDE server (port 30004, protocol
// version 1, an output recipe and an input recipe that sets the digital outputs). Address and
// ports are settings; runs and tests use 127.0.0.1.
// Programs are looked up on the local file system, which stands for the controller's disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RENDALOR.Stubs.URController
{
    public sealed class URControllerStandIn : IDisposable
    {
        private const byte SetupInputs = 73, InputRecipeId = 1, SetupOutputs = 79, Pause = 80, Start = 83, DataPackage = 85;

        private readonly TcpListener _dashboard;
        private readonly TcpListener _rtde;
        private readonly object _lock = new object();
        private readonly List<TcpClient> _clients = new List<TcpClient>();

        public URControllerStandIn(IPAddress address, int dashboardPort = 29999, int rtdePort = 30004)
        {
            _dashboard = new TcpListener(address, dashboardPort);
            _rtde = new TcpListener(address, rtdePort);
            foreach (var listener in new[] { _dashboard, _rtde })
            {
                // A port left in TIME_WAIT by an earlier run can be listened on again.
                listener.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
                listener.Start();
            }
            Task.Run(() => AcceptAsync(_dashboard, ServeDashboardAsync));
            Task.Run(() => AcceptAsync(_rtde, ServeRtdeAsync));
        }

        /// <summary>The program loaded through the dashboard, or null.</summary>
        public string LoadedProgram { get; private set; }

        /// <summary>STOPPED, PLAYING or PAUSED, as the dashboard's programState reports it.</summary>
        public string ProgramState { get; private set; } = "STOPPED";

        /// <summary>Every dashboard command received, in order.</summary>
        public List<string> Commands { get; } = new List<string>();

        /// <summary>Joint positions in radians, streamed as actual_q.</summary>
        public double[] JointPositions { get; set; } = new double[6];

        /// <summary>Tool pose (x, y, z in metres, rotation vector in radians), streamed as actual_TCP_pose.</summary>
        public double[] TcpPose { get; set; } = new double[6];

        public ulong DigitalOutputBits { get; set; }
        public ulong DigitalInputBits { get; set; }

        /// <summary>Data packages sent per second while streaming.</summary>
        public int Frequency { get; set; } = 125;

        private async Task AcceptAsync(TcpListener listener, Func<TcpClient, Task> serve)
        {
            while (true)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync(); }
                catch (Exception) { return; }
                lock (_clients) _clients.Add(client);
                _ = Task.Run(async () =>
                {
                    using (client)
                    {
                        try { await serve(client); }
                        catch (IOException) { }
                        catch (ObjectDisposedException) { }
                    }
                });
            }
        }

        #region Dashboard

        private async Task ServeDashboardAsync(TcpClient client)
        {
            var stream = client.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            var writer = new StreamWriter(stream, Encoding.ASCII) { NewLine = "\n", AutoFlush = true };
            await writer.WriteLineAsync("Connected: Universal Robots Dashboard Server");

            string line;
            while ((line = await reader.ReadLineAsync()) != null)
            {
                var command = line.Trim();
                string reply;
                lock (_lock)
                {
                    Commands.Add(command);
                    reply = Execute(command);
                }
                await writer.WriteLineAsync(reply);
                if (command == "shutdown")
                    return;
            }
        }

        private string Execute(string command)
        {
            if (command.StartsWith("load "))
            {
                var path = command.Substring(5).Trim();
                if (!File.Exists(path))
                    return "File not found: " + path;
                LoadedProgram = path;
                ProgramState = "STOPPED";
                return "Loading program: " + path;
            }

            switch (command)
            {
                case "play":
                    if (LoadedProgram == null)
                        return "Failed to execute: play";
                    ProgramState = "PLAYING";
                    return "Starting program";
                case "pause":
                    if (ProgramState != "PLAYING")
                        return "Failed to execute: pause";
                    ProgramState = "PAUSED";
                    return "Pausing program";
                case "stop":
                    if (ProgramState == "STOPPED")
                        return "Failed to execute: stop";
                    ProgramState = "STOPPED";
                    return "Stopped";
                case "programState":
                    return ProgramState + " " + (LoadedProgram == null ? "<unnamed>" : Path.GetFileName(LoadedProgram));
                case "get loaded program":
                    return LoadedProgram == null ? "No program loaded" : "Loaded program: " + LoadedProgram;
                case "shutdown":
                    return "Shutting down";
                default:
                    return "could not understand: '" + command + "'";
            }
        }

        #endregion

        #region RTDE

        /// <summary>
        /// Each message is a big-endian uint16 size (counting itself), a type byte and the payload.
        /// </summary>
        private async Task ServeRtdeAsync(TcpClient client)
        {
            var stream = client.GetStream();
            var send = new SemaphoreSlim(1, 1);
            string[] recipe = null, inputs = null;
            CancellationTokenSource streaming = null;

            async Task SendAsync(byte type, byte[] payload)
            {
                var message = new byte[3 + payload.Length];
                message[0] = (byte)(message.Length >> 8);
                message[1] = (byte)message.Length;
                message[2] = type;
                payload.CopyTo(message, 3);
                await send.WaitAsync();
                try { await stream.WriteAsync(message, 0, message.Length); }
                finally { send.Release(); }
            }

            try
            {
                while (true)
                {
                    var header = await ReadExactlyAsync(stream, 3);
                    if (header == null)
                        return;
                    var payload = await ReadExactlyAsync(stream, ((header[0] << 8) | header[1]) - 3);
                    if (payload == null)
                        return;

                    switch (header[2])
                    {
                        case SetupInputs:
                            inputs = Encoding.UTF8.GetString(payload).Split(',');
                            await SendAsync(SetupInputs, new[] { InputRecipeId }.Concat(Encoding.UTF8.GetBytes(string.Join(",", inputs.Select(GetInputType)))).ToArray());
                            break;
                        case DataPackage:
                            // A package of another recipe is ignored.
                            if (inputs != null && payload[0] == InputRecipeId)
                                SetOutputs(inputs, payload);
                            break;
                        case SetupOutputs:
                            recipe = Encoding.UTF8.GetString(payload).Split(',');
                            await SendAsync(SetupOutputs, Encoding.UTF8.GetBytes(string.Join(",", recipe.Select(GetOutputType))));
                            break;
                        case Start:
                            var accepted = recipe != null && recipe.All(n => GetOutputType(n) != "NOT_FOUND");
                            await SendAsync(Start, new[] { (byte)(accepted ? 1 : 0) });
                            if (accepted && streaming == null)
                            {
                                streaming = new CancellationTokenSource();
                                var names = recipe;
                                var token = streaming.Token;
                                _ = Task.Run(async () =>
                                {
                                    try
                                    {
                                        while (!token.IsCancellationRequested)
                                        {
                                            await SendAsync(DataPackage, GetDataPackage(names));
                                            await Task.Delay(1000 / Frequency, token);
                                        }
                                    }
                                    catch (Exception) { }
                                });
                            }
                            break;
                        case Pause:
                            streaming?.Cancel();
                            streaming = null;
                            await SendAsync(Pause, new byte[] { 1 });
                            break;
                    }
                }
            }
            finally
            {
                streaming?.Cancel();
            }
        }

        private static async Task<byte[]> ReadExactlyAsync(Stream stream, int count)
        {
            var buffer = new byte[count];
            for (var read = 0; read < count;)
            {
                var n = await stream.ReadAsync(buffer, read, count - read);
                if (n == 0)
                    return null;
                read += n;
            }
            return buffer;
        }

        private static string GetOutputType(string name)
        {
            switch (name.Trim())
            {
                case "actual_q":
                case "actual_TCP_pose":
                    return "VECTOR6D";
                case "actual_digital_output_bits":
                case "actual_digital_input_bits":
                    return "UINT64";
                case "analog_io_types":
                case "tool_analog_input_types":
                    return "UINT32";
                case "standard_analog_input0":
                case "standard_analog_input1":
                case "standard_analog_output0":
                case "standard_analog_output1":
                case "tool_analog_input0":
                case "tool_analog_input1":
                    return "DOUBLE";
                default:
                    return "NOT_FOUND";
            }
        }

        private static string GetInputType(string name)
        {
            switch (name.Trim())
            {
                case "standard_digital_output":
                case "standard_digital_output_mask":
                case "configurable_digital_output":
                case "configurable_digital_output_mask":
                case "tool_digital_output":
                case "tool_digital_output_mask":
                case "standard_analog_output_mask":
                case "standard_analog_output_type":
                    return "UINT8";
                case "standard_analog_output_0":
                case "standard_analog_output_1":
                    return "DOUBLE";
                default:
                    return "NOT_FOUND";
            }
        }

        /// <summary>
        /// Applies the masked bits of the digital, configurable (from bit 8) and tool (from bit 16)
        /// outputs of an input package, which follows the recipe id in the recipe's order. Analog
        /// outputs are not kept.
        /// </summary>
        private void SetOutputs(string[] names, byte[] payload)
        {
            var values = new Dictionary<string, byte>();
            for (int i = 0, at = 1; i < names.Length; at += GetInputType(names[i]) == "DOUBLE" ? 8 : 1, i++)
                values[names[i].Trim()] = payload[at];
            lock (_lock)
                foreach (var group in new[] { "standard", "configurable", "tool" })
                {
                    var shift = group == "standard" ? 0 : group == "configurable" ? 8 : 16;
                    if (values.TryGetValue(group + "_digital_output", out var bits) && values.TryGetValue(group + "_digital_output_mask", out var mask))
                        DigitalOutputBits = DigitalOutputBits & ~((ulong)mask << shift) | (ulong)(bits & mask) << shift;
                }
        }

        /// <summary>
        /// The recipe's values in its order, big-endian. Analog channels are in current mode (type
        /// bits clear) and read 0.
        /// </summary>
        private byte[] GetDataPackage(string[] names)
        {
            var bytes = new List<byte>();
            void Add(byte[] value) => bytes.AddRange(BitConverter.IsLittleEndian ? Enumerable.Reverse(value) : value);
            lock (_lock)
            {
                foreach (var name in names.Select(n => n.Trim()))
                {
                    switch (name)
                    {
                        case "actual_q":
                            foreach (var v in JointPositions) Add(BitConverter.GetBytes(v));
                            break;
                        case "actual_TCP_pose":
                            foreach (var v in TcpPose) Add(BitConverter.GetBytes(v));
                            break;
                        case "actual_digital_output_bits":
                            Add(BitConverter.GetBytes(DigitalOutputBits));
                            break;
                        case "actual_digital_input_bits":
                            Add(BitConverter.GetBytes(DigitalInputBits));
                            break;
                        case "analog_io_types":
                        case "tool_analog_input_types":
                            Add(BitConverter.GetBytes(0u));
                            break;
                        default:
                            Add(BitConverter.GetBytes(0d));
                            break;
                    }
                }
            }
            return bytes.ToArray();
        }

        #endregion

        public void Dispose()
        {
            _dashboard.Stop();
            _rtde.Stop();
            lock (_clients) _clients.ForEach(c => c.Close());
        }
    }
}
