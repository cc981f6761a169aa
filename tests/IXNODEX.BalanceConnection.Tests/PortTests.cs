using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.BalanceConnection.Parser.Generator;
using IXNODEX.BalanceConnection.Parser.Protocol;
using IXNODEX.StandIns;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The 003 input ports carry bytes from their peer into DataReceived: RS-232 over a
    /// pseudo-terminal pair (socat), IPPort as TCP client, TCP server and over UDP, the simulator,
    /// the dummy port, BLE through its WinRT stand-in (no device, and its balance on a loopback
    /// source); the balance stand-ins answer both port kinds.
    /// </summary>
    public class PortTests
    {
        // IPPort applies its configuration on thread-pool tasks; other test classes running in
        // parallel must not hold those tasks back.
        static PortTests() { ThreadPool.SetMinThreads(64, 64); }

        /// <summary>Collects what a port raises in DataReceived, as ASCII text.</summary>
        private static BlockingCollection<string> Received(Com.IComPort port)
        {
            var received = new BlockingCollection<string>();
            port.DataReceived += (p, buffer, data) => { received.Add(data.ToEncodedString()); return 0; };
            return received;
        }

        /// <summary>Reads from the port until text has arrived whole (a port may split it).</summary>
        private static string Take(BlockingCollection<string> received, string expected)
        {
            var text = "";
            while (!text.Contains(expected) && received.TryTake(out var part, TimeSpan.FromSeconds(10)))
                text += part;
            return text;
        }

        private static int FreePort(SocketType type, ProtocolType protocol)
        {
            using (var s = new Socket(AddressFamily.InterNetwork, type, protocol))
            {
                s.Bind(new IPEndPoint(IPAddress.Loopback, 0));
                return ((IPEndPoint)s.LocalEndPoint).Port;
            }
        }

        [Fact]
        public void RS232Port_ReceivesLinesFromAPseudoTerminal_AndAMissingPortReportsAnError()
        {
            // RS232Settings upper-cases the port name, so the pseudo-terminal links get upper-case
            // names in the working directory and the port opens them by relative name.
            var id = Process.GetCurrentProcess().Id;
            string a = "PTYA" + id, b = "PTYB" + id;
            var socat = Process.Start(new ProcessStartInfo("socat", $"pty,raw,echo=0,link={a} pty,raw,echo=0,link={b}") { UseShellExecute = false });
            try
            {
                for (var i = 0; i < 50 && !(File.Exists(a) && File.Exists(b)); i++)
                    Thread.Sleep(100);

                using (var port = new RS232Port(new RS232Settings(a, 9600, 8, StopBits.One, Parity.None, Handshake.None)))
                {
                    var received = Received(port);
                    Assert.True(port.Open().IsOK, port.LatestState?.Message);
                    port.Check(); // starts the port's polling thread
                    using (var peer = new FileStream(b, FileMode.Open, FileAccess.ReadWrite))
                    {
                        var line = Encoding.ASCII.GetBytes("ST,GS,    12.50 g\r\n");
                        peer.Write(line, 0, line.Length);
                        peer.Flush();
                        Assert.Equal("ST,GS,    12.50 g\r\n", Take(received, "\r\n"));
                    }
                    Assert.True(port.Close().IsSuccess);
                }

                using (var missing = new RS232Port(new RS232Settings("NOSUCHPORT" + id, 9600, 8, StopBits.One, Parity.None, Handshake.None)))
                    Assert.False(missing.Open().IsOK);
            }
            finally
            {
                if (!socat.HasExited) socat.Kill();
                socat.WaitForExit();
                File.Delete(a);
                File.Delete(b);
            }
        }

        [Fact]
        public void IPPort_TcpClient_ConnectsToALoopbackListener_AndCarriesBytesBothWays()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                var config = new IPPortConfiguration
                {
                    PortType = IPPortTypes.TCPConnecting,
                    DestinationHostOrIPAddress = "127.0.0.1",
                    DestinationPort = ((IPEndPoint)listener.LocalEndpoint).Port,
                };
                using (var port = new IPPort())
                {
                    port.Init(config);
                    Thread.Sleep(500); // the port applies its configuration on a worker task
                    var received = Received(port);
                    Assert.True(port.Open().IsOK, port.LatestState?.Message);
                    port.Check();
                    using (var peer = listener.AcceptTcpClient())
                    {
                        var stream = peer.GetStream();
                        var weight = Encoding.ASCII.GetBytes("    12.50 g\r\n");
                        stream.Write(weight, 0, weight.Length);
                        Assert.Equal("    12.50 g\r\n", Take(received, "\r\n"));

                        Assert.True(port.Send(new RawData("SIR\r\n", Encoding.ASCII)).IsSuccess);
                        var buffer = new byte[16];
                        stream.ReadTimeout = 5000;
                        Assert.Equal("SIR\r\n", Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                    }
                    port.Close();
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        [Fact]
        public void IPPort_Udp_ReceivesDatagramsOnItsLocalPort_AndSendsToTheDestination()
        {
            using (var peer = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                var localPort = FreePort(SocketType.Dgram, ProtocolType.Udp);
                var config = new IPPortConfiguration
                {
                    PortType = IPPortTypes.UDPWaiting,
                    LocalPort = localPort,
                    DestinationHostOrIPAddress = "127.0.0.1",
                    DestinationPort = ((IPEndPoint)peer.Client.LocalEndPoint).Port,
                };
                using (var port = new IPPort())
                {
                    port.Init(config);
                    for (var i = 0; i < 100 && port.UdpClientOrListener == null; i++)
                        Thread.Sleep(50); // the port binds its socket on a worker task
                    Thread.Sleep(200);
                    var received = Received(port);
                    Assert.True(port.Open().IsOK, port.LatestState?.Message);
                    port.Check();

                    var weight = Encoding.ASCII.GetBytes("    12.50 g\r\n");
                    peer.Send(weight, weight.Length, new IPEndPoint(IPAddress.Loopback, localPort));
                    Assert.Equal("    12.50 g\r\n", Take(received, "\r\n"));

                    Assert.True(port.Send(new RawData("SIR\r\n", Encoding.ASCII)).IsSuccess);
                    peer.Client.ReceiveTimeout = 5000;
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    Assert.Equal("SIR\r\n", Encoding.ASCII.GetString(peer.Receive(ref from)));
                    port.Close();
                }
            }
        }

        [Fact]
        public void IPPort_TcpServer_PassesOnTheBytesOfALoopbackClient()
        {
            var localPort = FreePort(SocketType.Stream, ProtocolType.Tcp);
            var config = new IPPortConfiguration { PortType = IPPortTypes.TCPWaiting, LocalIPAddress = IPAddress.Loopback, LocalPort = localPort };
            using (var port = new IPPort())
            {
                port.Init(config);
                for (var i = 0; i < 100 && port.TcpListener == null; i++)
                    Thread.Sleep(50); // the port makes its listener on a worker task
                Thread.Sleep(200);
                var received = Received(port);
                Assert.True(port.Open().IsOK, port.LatestState?.Message);
                port.Check();
                using (var peer = new TcpClient())
                {
                    peer.Connect(IPAddress.Loopback, localPort);
                    var weight = Encoding.ASCII.GetBytes("    12.50 g\r\n");
                    peer.GetStream().Write(weight, 0, weight.Length);
                    Assert.Equal("    12.50 g\r\n", Take(received, "\r\n"));
                }
                port.Close();
            }
        }

        internal class NoWait : IRandomWaiter { public void WaitRandom(int fromMs, int toMs) { } }

        [Fact]
        public void SimulatorPort_PassesTheGeneratedTextOfItsInteractionOn()
        {
            var print = new TextComProtocol.Interaction { Initiator = TextComProtocol.Initiators.DEVICE, Request = new TextComProtocol.Pattern("N {net:weight}\n") };
            using (var port = new SimulatorPort(print, new TextGenerator(PatternCommons.GetProtocolVariablePatternRepository()), Encoding.ASCII) { RandomWaiter = new NoWait() })
            {
                var received = Received(port);
                port.RunSync(1);
                Assert.Matches(@"^N [+-] \d+\.\d{3} g\r\n$", string.Concat(received));
            }
        }

        [Fact]
        public void BLEPort_FindsNoDeviceThroughTheStandIn_AndReportsItsConnectionError()
        {
            using (var port = new BLEPort())
            {
                port.Init(new BLEPortConfiguration { BLEName = "Balance", BLEID = "123456789" });
                Assert.False(port.Open().IsOK);
                Assert.False(port.LatestState.IsOK);
                Assert.Equal("ConnErr", port.LatestState.Message);
            }
        }

        [Fact]
        public void BLEPort_ThroughTheCoordinator_ReadsTheBalanceTheWatcherFinds_AndWritesToItsSource()
        {
            var source = new TcpListener(IPAddress.Loopback, 0);
            source.Start();
            Environment.SetEnvironmentVariable("IXNODEX_BLE_BALANCE_PORT", ((IPEndPoint)source.LocalEndpoint).Port.ToString());
            var file = Path.Combine(Path.GetTempPath(), "bc-ble-" + Guid.NewGuid().ToString("N") + ".txt");
            try
            {
                Assert.Equal(BluetoothAvailability.On, BLEWatcher.CheckForBluetoothStatus().Result);
                var found = new BlockingCollection<BLEPortConfiguration>();
                using (new BLEWatcher(found.Add))
                using (var port = new BLEPort())
                using (var output = new Output.FileOutputPort(new Output.NewOnReceiveFileRollingStrategy(file), new OutputPattern("<<<weight.value>>>;")))
                {
                    Assert.True(found.TryTake(out var balance, TimeSpan.FromSeconds(10)));
                    port.Init(balance);
                    var coordinator = new Coordinator(new UserInstanceConfiguration());
                    var input = coordinator.AddInput(port);
                    output.AddSource(input);
                    input.AddSink(output);
                    Assert.True(port.LatestState.IsOK, port.LatestState.Message);
                    using (var peer = source.AcceptTcpClient())
                    {
                        var lines = Encoding.ASCII.GetBytes("    12.50 g\r\n#?%& no weight\r\n    13.75 g\r\n");
                        peer.GetStream().Write(lines, 0, lines.Length);
                        Assert.Equal("12.50;13.75;", OutputPipelineTests.ReadWhenThere(file, "12.50;13.75;"));

                        Assert.True(port.Send(new RawData("S\r\n", Encoding.ASCII)).IsSuccess);
                        var written = new byte[64];
                        var text = "";
                        int n;
                        peer.ReceiveTimeout = 10000;
                        while (!text.EndsWith("\nS\r\n") && (n = peer.GetStream().Read(written, 0, written.Length)) > 0)
                            text += Encoding.ASCII.GetString(written, 0, n);
                        Assert.Equal("AS\r\nS\r\n", text); // the port's check on connecting, then the command
                    }
                    coordinator.RemoveInput(input);
                }
            }
            finally
            {
                Environment.SetEnvironmentVariable("IXNODEX_BLE_BALANCE_PORT", null);
                source.Stop();
                File.Delete(file);
            }
        }

        [Fact]
        public void DummyInputPort_PassesReceivedTextOn_AndAcceptsSends()
        {
            using (var port = new DummyInputPort())
            {
                port.Init(new ComPortConfiguration());
                var received = Received(port);
                Assert.True(port.Open().IsOK);
                port.ReceiveData("    12.50 g\r\n", Encoding.ASCII);
                Assert.Equal("    12.50 g\r\n", Take(received, "\r\n"));
                Assert.True(port.Send(new RawData("SIR\r\n", Encoding.ASCII)).IsSuccess);
                Assert.True(port.Close().IsSuccess);
            }
        }
    }
}
