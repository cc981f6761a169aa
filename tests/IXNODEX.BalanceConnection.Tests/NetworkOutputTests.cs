using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.Output;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The output ports to files and networks, each run on a package against a real target on this
    /// machine (a local HTTP server, an SQLite database through unixODBC, an MLLP listener on
    /// 127.0.0.1, a temp folder, /bin/sh), with one error path each.
    /// </summary>
    [Collection("Core")]
    public class NetworkOutputTests : IDisposable
    {
        static NetworkOutputTests()
        {
            BCCoreAssemblyConfiguration.DecimalDot = true;

            // unixODBC reads its system DSNs from $ODBCSYSINI and keeps the path from its first
            // call on: a DSN for an SQLite file in a temp folder, through Debian's SQLite3 ODBC
            // driver (libsqliteodbc), set before any ODBC call of this process.
            Directory.CreateDirectory(OdbcDir);
            File.WriteAllText(Path.Combine(OdbcDir, "odbcinst.ini"), "[SQLite3]\nDriver=libsqlite3odbc.so\n");
            File.WriteAllText(Path.Combine(OdbcDir, "odbc.ini"), $"[{OdbcDsn}]\nDriver=SQLite3\nDatabase={Path.Combine(OdbcDir, "scale.db")}\n");
            Environment.SetEnvironmentVariable("ODBCSYSINI", OdbcDir);
        }

        private static readonly string OdbcDir = Path.Combine(Path.GetTempPath(), "bc-odbc-tests-" + Guid.NewGuid().ToString("N"));
        private const string OdbcDsn = "BCScaleTest";
        internal static string OdbcConnectionString => "DSN=" + OdbcDsn;

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bc-netout-tests-" + Guid.NewGuid().ToString("N"));

        public NetworkOutputTests() { Directory.CreateDirectory(_dir); }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch { }
        }

        internal static PipelinePackage Weight(string kg)
        {
            var data = new ParsedData();
            data.GlobalGroup.AddVariable("weight", new UnitValueVariableData(kg, "kg"), ParsedData.VariableSources.Device);
            data.InitDefaultGlobals();
            return new PipelinePackage(null, data);
        }

        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        internal static void WaitFor(Func<bool> condition, int seconds = 10)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < until)
                Thread.Sleep(20);
        }

        // The ports' package step, called directly for the result of an error path.
        private class Http : HttpClientOutputPort { public Result Run(PipelinePackage p) => ProcessPackageInternalDefaultScenario(p); }
        private class Odbc : ODBCOutputPort { public Result Run(PipelinePackage p) => ProcessPackageInternalDefaultScenario(p); }
        private class HL7 : HL7OutputPort { public Result Run(PipelinePackage p) => ProcessPackageInternalDefaultScenario(p); }
        private class GDT : GDTOutputPort { public Result Run(PipelinePackage p) => ProcessPackageInternalDefaultScenario(p); }
        private class Shell : ShellExecuteOutputPort { public Result Run(PipelinePackage p) => ProcessPackageInternalDefaultScenario(p); }
        private class OPC : OPCServerOutputPort { public Result Run(PipelinePackage p) => ProcessPackageInternal(p); }

        internal class Received { public string Method, Url, Body, ContentType, User, Password; }

        /// <summary>
        /// A local HTTP server on 127.0.0.1 that asks for Basic credentials, keeps each request and
        /// answers with a length, closing the connection as a plain server does.
        /// </summary>
        internal static HttpListener Serve(int port, List<Received> received)
        {
            var listener = new HttpListener { AuthenticationSchemes = AuthenticationSchemes.Basic };
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    var id = ctx.User?.Identity as HttpListenerBasicIdentity;
                    string body;
                    using (var r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
                    lock (received) received.Add(new Received { Method = ctx.Request.HttpMethod, Url = ctx.Request.Url.PathAndQuery, Body = body, ContentType = ctx.Request.ContentType, User = id?.Name, Password = id?.Password });
                    var answer = Encoding.UTF8.GetBytes("stored");
                    ctx.Response.ContentLength64 = answer.Length;
                    ctx.Response.KeepAlive = false;
                    ctx.Response.OutputStream.Write(answer, 0, answer.Length);
                    ctx.Response.Close();
                }
            });
            return listener;
        }

        [Fact]
        public void HttpClient_GetAndPost_ReachTheLocalServerWithCredentials()
        {
            var port = FreePort();
            var received = new List<Received>();
            var listener = Serve(port, received);
            try
            {
                using (var get = new HttpClientOutputPort(new OutputPattern($"http://127.0.0.1:{port}/scale")))
                {
                    get.DataPattern = new OutputPattern("kg=<<<weight.value>>>&id=7");
                    get.UserName = "lab";
                    get.Password = "secret";
                    get.Process(Weight("72.5"));
                    WaitFor(() => { lock (received) return received.Count > 0; });
                }
                using (var post = new Http { HttpMethod = HttpClientMethods.Post, UrlPattern = new OutputPattern($"http://127.0.0.1:{port}/post"), DataPattern = new OutputPattern("kg=<<<weight.value>>>&id=8"), UserName = "lab", Password = "secret" })
                {
                    var r = post.Run(Weight("80.25"));
                    Assert.True(r.IsSuccess, string.Join("; ", r.Errors));
                    Assert.Contains("stored", r.DebugInfos);
                }

                lock (received)
                {
                    Assert.Equal(2, received.Count);
                    Assert.Equal("GET", received[0].Method);
                    Assert.StartsWith("/scale?kg=72.5", received[0].Url);
                    Assert.EndsWith("&id=7", received[0].Url);
                    Assert.Equal("lab", received[0].User);
                    Assert.Equal("secret", received[0].Password);
                    Assert.Equal("POST", received[1].Method);
                    Assert.Equal("/post", received[1].Url);
                    Assert.StartsWith("kg=80.25", received[1].Body);
                    Assert.Equal("application/x-www-form-urlencoded", received[1].ContentType);
                    Assert.Equal("lab", received[1].User);
                }

                using (var url = new Http { UrlPattern = new OutputPattern($"http://127.0.0.1:{port}/url-only"), UserName = "lab", Password = "secret" })
                    Assert.True(url.Run(Weight("1.5")).IsSuccess);
                lock (received)
                    Assert.Equal("/url-only", received[2].Url);
            }
            finally { listener.Close(); }
        }

        [Fact]
        public void HttpClient_BehindAnInput_SendsARequestForEveryWeight()
        {
            var port = FreePort();
            var received = new List<Received>();
            var listener = Serve(port, received);
            var coordinator = OutputPipelineTests.FromTheSettings(input => new HttpClientOutputPort(new OutputPattern($"http://127.0.0.1:{port}/scale"))
            {
                DataPattern = new OutputPattern("v=<<<weight.value>>>"), UserName = "lab", Password = "secret",
            });
            try
            {
                var dummy = (DummyInputPort)coordinator.Inputs.Single().Port;
                foreach (var line in new[] { "    12.50 g\r\n", "    13.00 g\r\n", "    14.25 g\r\n" })
                {
                    dummy.ReceiveData(line, Encoding.ASCII);
                    Thread.Sleep(300);
                }
                WaitFor(() => { lock (received) return received.Count == 3; });
                lock (received) Assert.Equal(new[] { "/scale?v=12.50", "/scale?v=13.00", "/scale?v=14.25" }, received.Select(r => r.Url));
            }
            finally
            {
                coordinator.RemoveInput(coordinator.Inputs.Single());
                listener.Close();
            }
        }

        [Fact]
        public void HttpClient_ServerDown_GivesAnError()
        {
            using (var port = new Http { UrlPattern = new OutputPattern($"http://127.0.0.1:{FreePort()}/scale"), DataPattern = new OutputPattern("kg=<<<weight.value>>>") })
                Assert.False(port.Run(Weight("1")).IsSuccess);
        }

        [Fact]
        public void ODBC_InsertsTheRowByItsQueryPattern_IntoADsnFromTheList()
        {
            var connectionString = "DSN=" + OdbcDsn;
            Assert.Contains(connectionString, ODBCHelpers.ListODBCSourcesWithAPI());

            using (var port = new ODBCOutputPort(connectionString, new OutputPattern("INSERT INTO weights (kg, unit) VALUES ('<<<weight.value>>>', 'kg')")))
            {
                Assert.True(port.Check().IsOK);
                Assert.True(port.ExecuteQuery("CREATE TABLE weights (kg TEXT, unit TEXT)").IsSuccess);
                port.Process(Weight("72.5"));

                using (var con = new OdbcConnection(connectionString))
                {
                    con.Open();
                    var rows = new List<string>();
                    WaitFor(() =>
                    {
                        rows.Clear();
                        using (var cmd = new OdbcCommand("SELECT kg, unit FROM weights", con))
                        using (var reader = cmd.ExecuteReader())
                            while (reader.Read()) rows.Add(reader.GetString(0) + " " + reader.GetString(1));
                        return rows.Count > 0;
                    });
                    Assert.Single(rows);
                    Assert.StartsWith("72.5", rows[0]);
                    Assert.EndsWith(" kg", rows[0]);
                }
            }
        }

        [Fact]
        public void ODBC_FromTheSettings_OpensItsConnectionAndInsertsEachWeight()
        {
            using (var con = new OdbcConnection(OdbcConnectionString))
            {
                con.Open();
                using (var cmd = new OdbcCommand("CREATE TABLE loaded (kg TEXT)", con)) cmd.ExecuteNonQuery();
                var coordinator = OutputPipelineTests.FromTheSettings(input => new ODBCOutputPort(OdbcConnectionString, new OutputPattern("INSERT INTO loaded (kg) VALUES ('<<<weight.value>>>')")));
                ((DummyInputPort)coordinator.Inputs.Single().Port).ReceiveData("    12.50 g\r\n", Encoding.ASCII);
                object kg = null;
                WaitFor(() => { using (var cmd = new OdbcCommand("SELECT kg FROM loaded", con)) return (kg = cmd.ExecuteScalar()) != null; });
                Assert.Equal("12.50", kg);
                coordinator.RemoveInput(coordinator.Inputs.Single());
            }
        }

        [Fact]
        public void ODBC_BadDsn_GivesAnErrorState()
        {
            using (var port = new Odbc { ConnectionString = "DSN=NoSuchDsnHere", QueryPattern = new OutputPattern("SELECT 1") })
            {
                Assert.False(port.Check().IsOK);
                Assert.False(port.Run(Weight("1")).IsSuccess);
            }
        }

        [Fact]
        public void HL7_SendsTheMllpMessage_ToTheLoopbackListener()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var received = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var bytes = new List<byte>();
                    var buffer = new byte[4096];
                    while (!(bytes.Count > 2 && bytes[bytes.Count - 2] == 0x1c && bytes[bytes.Count - 1] == 0x0d))
                    {
                        var n = stream.Read(buffer, 0, buffer.Length);
                        if (n <= 0) break;
                        bytes.AddRange(buffer.Take(n));
                    }
                    var ack = Encoding.ASCII.GetBytes("\x0bMSH|^~\\&|||||||ACK|1|P|2.6\rMSA|AA|1\r\x1c\r");
                    stream.Write(ack, 0, ack.Length);
                    return bytes.ToArray();
                }
            });
            try
            {
                using (var port = new HL7 { DestinationHostOrIPAddress = "127.0.0.1", OutputPort = ((IPEndPoint)listener.LocalEndpoint).Port, InputPort = FreePort() })
                {
                    var r = port.Run(Weight("72.5"));
                    Assert.True(r.IsSuccess, string.Join("; ", r.Errors));
                }
                Assert.True(received.Wait(10000));
                var message = received.Result;
                Assert.Equal(0x0b, message[0]);
                var text = Encoding.UTF8.GetString(message, 1, message.Length - 3);
                var segments = text.Split('\r');
                Assert.StartsWith("MSH|^~\\&|IXNODEX_BALANCECONNECTION", segments[0]);
                Assert.Contains("|ORU^R01|", segments[0]);
                Assert.StartsWith("PID|", segments[1]);
                Assert.StartsWith("OBR|", segments[2]);
                Assert.Equal("OBX|1|NM|188736^MDC_MASS_BODY_ACTUAL^MDC||72.5|263875^MDC_DIM_KILO_G^MDC|||||F||||||Manual entry", segments[3]);
            }
            finally { listener.Stop(); }
        }

        [Fact]
        public void HL7_ServerDown_GivesAnError()
        {
            using (var port = new HL7 { DestinationHostOrIPAddress = "127.0.0.1", OutputPort = FreePort(), InputPort = FreePort() })
                Assert.False(port.Run(Weight("1")).IsSuccess);
        }

        [Fact]
        public void GDT_WritesTheRecordFile_InLatin9()
        {
            using (var port = new GDTOutputPort { Directory = new DirectoryInfo(_dir), ServerName = "Waage€" })
            {
                port.Process(Weight("72.5"));
                var path = Path.Combine(_dir, "TAPCIXNODEX.001");
                WaitFor(() => File.Exists(path) && new FileInfo(path).Length > 0);
                Thread.Sleep(100);

                var bytes = File.ReadAllBytes(path);
                Assert.Contains((byte)0xA4, bytes); // € in ISO-8859-15
                var lines = Encoding.GetEncoding(28605).GetString(bytes).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal("01380006310", lines[0]);
                Assert.StartsWith("0168100", lines[1]);
                Assert.Contains("0158315Waage€", lines);
                Assert.Contains("0338316IXNODEXBalanceConnection", lines);
                Assert.Contains("01092063", lines);
                Assert.Contains("014921803.00", lines);
                Assert.Contains("013362372.5", lines);
                Assert.Contains("0158402ALLG00", lines);
                Assert.Equal(bytes.Length, int.Parse(lines[1].Substring(7)));
                foreach (var line in lines)
                    Assert.Equal(line.Length + 2, int.Parse(line.Substring(0, 3)));
            }
        }

        [Fact]
        public void GDT_MissingFolder_GivesAnError()
        {
            using (var port = new GDT { Directory = new DirectoryInfo(Path.Combine(_dir, "missing")) })
                Assert.False(port.Run(Weight("1")).IsSuccess);
        }

        [Fact]
        public void ShellExecute_RunsTheCommand_WithTheWeightAsArgument()
        {
            var path = Path.Combine(_dir, "shell.txt");
            using (var port = new ShellExecuteOutputPort(new OutputPattern($"-c \"echo <<<weight.value>>> > {path}\"")) { ExecutablePath = "/bin/sh" })
            {
                port.Process(Weight("72.5"));
                WaitFor(() => File.Exists(path) && File.ReadAllText(path).EndsWith("\n"));
                Assert.StartsWith("72.5", File.ReadAllText(path));
            }
        }

        [Fact]
        public void ShellExecute_MissingExecutable_GivesAnError()
        {
            using (var port = new Shell { ExecutablePath = Path.Combine(_dir, "no-such-program"), CommandLinePattern = new OutputPattern("<<<weight.value>>>") })
                Assert.False(port.Run(Weight("1")).IsSuccess);
        }

        [Fact]
        public void OPCServer_TakesEachPackage_AndKeepsItsPatternInTheConfiguration()
        {
            using (var port = new OPC { Pattern = new OutputPattern("<<<weight.value>>>"), FormattedOutput = true })
            {
                Assert.True(port.Check().IsOK);
                Assert.True(port.Run(Weight("72.5")).IsSuccess);
                var back = Assert.IsType<OPCServerOutputPortConfiguration>(OutputConfiguration.FromXml(port.GetConfiguration().ToXml()));
                Assert.True(back.FormattedOutput);
                Assert.Equal("<<<weight.value>>>", back.SimpleOutputPattern.PatternString);
            }
        }

        [Fact]
        public void Configurations_AreWrittenToXmlAndReadBack()
        {
            var ports = new IOutputPort[]
            {
                new HttpClientOutputPort(new OutputPattern("http://127.0.0.1/x")) { HttpMethod = HttpClientMethods.Post, UserName = "lab" },
                new ODBCOutputPort("DSN=x", new OutputPattern("SELECT 1")),
                new HL7OutputPort { DestinationHostOrIPAddress = "127.0.0.1", OutputPort = 6000 },
                new GDTOutputPort { Directory = new DirectoryInfo(_dir) },
                new ShellExecuteOutputPort(new OutputPattern("x")) { ExecutablePath = "/bin/true" },
            };
            foreach (var port in ports)
            {
                var back = OutputConfiguration.FromXml(port.GetConfiguration().ToXml());
                Assert.Equal(port.GetConfiguration().GetType(), back.GetType());
                Assert.Equal(port.GetType().FullName, back.OutputTypeName);
                port.Dispose();
            }
        }
    }
    /// <summary>
    /// From the outputs list (run under xvfb): the HTTP, ODBC, shell execute and OPC outputs are
    /// added by their buttons, set in their settings screens, and a dummy input's weight line
    /// reaches the local HTTP server, the SQLite table and the shell command. In the "Core"
    /// collection, as it sets the licence state and the domain event dispatcher.
    /// </summary>
    [Collection("Core")]
    public class NetworkOutputsGuiTests : IDisposable
    {
        private readonly IEventDispatcher _dispatcherBefore = DomainEvent.Dispatcher;
        private readonly BCLicenseModes _licenseBefore = BCCoreAssemblyConfiguration.LicenseMode;
        private readonly bool _demoExpiredBefore = BCCoreAssemblyConfiguration.DemoExpired;
        private readonly Capture _windows = new Capture();
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bc-netout-gui-" + Guid.NewGuid().ToString("N"));

        public NetworkOutputsGuiTests()
        {
            Directory.CreateDirectory(_dir);
            DomainEvent.Dispatcher = _windows;
            BCCoreAssemblyConfiguration.LicenseMode = BCLicenseModes.Demo;
            BCCoreAssemblyConfiguration.DemoExpired = false;
            BCCoreAssemblyConfiguration.DecimalDot = true;
        }

        public void Dispose()
        {
            DomainEvent.Dispatcher = _dispatcherBefore;
            BCCoreAssemblyConfiguration.LicenseMode = _licenseBefore;
            BCCoreAssemblyConfiguration.DemoExpired = _demoExpiredBefore;
            try { Directory.Delete(_dir, true); } catch { }
        }

        private class Capture : IEventDispatcher
        {
            public readonly List<IXNODEXUserControlDockable> Opened = new List<IXNODEXUserControlDockable>();
            public bool AllowDispatchWithoutContainerSpecified => true;
            public void DispatchDeferred() { }
            public void Dispatch<EventType>(StructureMap.IContainer containerMaybe, EventType eventToDispatch, bool allowDeferral) where EventType : IDomainEvent
            {
                if (eventToDispatch is WantToOpenWindowEvent e) Opened.AddRange(e.UserControls);
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();


        /// <summary>Clicks the add button, checks the settings screen, fills it in and clicks OK.</summary>
        private T Add<T, TSettings>(OutputsListControl list, Coordinator coordinator, string button, IPipelinePackageSource input, Action<FormOutputProperties> fillIn) where T : IOutputPort
        {
            var toolStrip = Find<ToolStrip>(list, "toolStrip1");
            ((ToolStripDropDownItem)toolStrip.Items["btAddOutput"]).DropDownItems[button].PerformClick();
            var port = coordinator.Outputs.OfType<T>().Single();
            var properties = Assert.IsType<FormOutputProperties>(_windows.Opened.Last());
            Assert.IsType<TSettings>(properties.SettingsControl);

            var host = new FormUserControlHost(null, properties);
            host.Show();
            Application.DoEvents();
            var sources = Find<CheckedListBox>(properties, "clbSources");
            sources.SetItemChecked(sources.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == input.DescriptionWithUserDescription), true);
            fillIn(properties);
            Find<Button>(properties, "btOK").PerformClick();
            Assert.True(PortsGuiTests.PumpUntil(() => !host.Visible || host.IsDisposed));
            return port;
        }

        [Fact]
        public void OutputsList_AddsTheNetworkOutputs_SetInTheirSettingsScreens_AndTheWeightReachesTheirTargets()
        {
            var httpPort = NetworkOutputTests.FreePort();
            var received = new List<NetworkOutputTests.Received>();
            var listener = NetworkOutputTests.Serve(httpPort, received);
            var shellFile = Path.Combine(_dir, "shell.txt");
            var connectionString = NetworkOutputTests.OdbcConnectionString;
            using (var con = new OdbcConnection(connectionString))
            {
                con.Open();
                using (var cmd = new OdbcCommand("CREATE TABLE gui_weights (kg TEXT)", con)) cmd.ExecuteNonQuery();
            }

            var coordinator = new Coordinator(new UserInstanceConfiguration());
            try
            {
                using (var dummy = new DummyInputPort())
                using (var form = new Form())
                {
                    var input = coordinator.AddInput(dummy);
                    input.UserDescription = "scale 1";
                    input.Parser.TimeBeforeParsing = 10;
                    var list = new OutputsListControl(coordinator) { Coordinator = coordinator, Dock = DockStyle.Fill };
                    form.Controls.Add(list);
                    form.Show();

                    var http = Add<HttpClientOutputPort, HttpClientOutputPortSettings>(list, coordinator, "btAddOutputHttp", input, p =>
                    {
                        Find<ComboBox>(p, "cbHttpMethod").SelectedItem = HttpClientMethods.Post;
                        Find<TextBox>(p, "tbUrlPattern").Text = $"http://127.0.0.1:{httpPort}/scale";
                        Find<TextBox>(p, "tbDataPattern").Text = "kg=<<<weight.value>>>&id=1";
                        Find<TextBox>(p, "tbUserName").Text = "lab";
                        Find<TextBox>(p, "tbPassword").Text = "secret";
                    });
                    Assert.Equal(HttpClientMethods.Post, http.HttpMethod);
                    Assert.Equal("lab", http.UserName);

                    var odbc = Add<ODBCOutputPort, ODBCOutputPortSettings>(list, coordinator, "btAddOutputSQL", input, p =>
                    {
                        var dataSources = Find<ComboBox>(p, "cbDataSources");
                        Assert.Contains(connectionString, dataSources.Items.Cast<string>()); // the DSN list through SQLDataSources
                        dataSources.Text = connectionString;
                        Find<TextBox>(p, "tbOutputPattern").Text = "INSERT INTO gui_weights (kg) VALUES ('<<<weight.value>>>')";
                    });
                    Assert.Equal(connectionString, odbc.ConnectionString);

                    var shell = Add<ShellExecuteOutputPort, ShellExecuteOutputPortSettings>(list, coordinator, "btAddOutputShell", input, p =>
                    {
                        Find<TextBox>(p, "tbExecutablePath").Text = "/bin/sh";
                        Find<TextBox>(p, "tbOutputPattern").Text = $"-c \"echo <<<weight.value>>> > {shellFile}\"";
                    });
                    Assert.Equal("/bin/sh", shell.ExecutablePath);

                    var opc = Add<OPCServerOutputPort, OPCServerOutputPortSettings>(list, coordinator, "btAddOutputOPC", input, p => { });
                    Assert.Same(input, Assert.Single(opc.PackageSources));

                    dummy.ReceiveData("    72.50 kg\r\n", Encoding.ASCII);
                    Assert.True(PortsGuiTests.PumpUntil(() => { lock (received) return received.Count > 0; }));
                    lock (received)
                    {
                        Assert.Equal("POST", received[0].Method);
                        Assert.Equal("kg=72.50&id=1", received[0].Body);
                        Assert.Equal("lab", received[0].User);
                    }
                    Assert.True(PortsGuiTests.PumpUntil(() => File.Exists(shellFile) && File.ReadAllText(shellFile).EndsWith("\n")));
                    Assert.Equal("72.50\n", File.ReadAllText(shellFile));
                    using (var con = new OdbcConnection(connectionString))
                    {
                        con.Open();
                        string row = null;
                        Assert.True(PortsGuiTests.PumpUntil(() =>
                        {
                            using (var cmd = new OdbcCommand("SELECT kg FROM gui_weights", con))
                                row = cmd.ExecuteScalar() as string;
                            return row != null;
                        }));
                        Assert.Equal("72.50", row);
                    }

                    foreach (var output in coordinator.Outputs.ToList()) coordinator.RemoveOutput(output);
                    coordinator.RemoveInput(input);
                }
            }
            finally { listener.Close(); }
        }

        [Fact]
        public void SavedConfiguration_WithHL7AndGDTOutputs_IsLoadedAtTheStart_AndTheWeightReachesBoth()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var hl7Received = Task.Run(() =>
            {
                using (var client = listener.AcceptTcpClient())
                {
                    var stream = client.GetStream();
                    var bytes = new List<byte>();
                    var buffer = new byte[4096];
                    while (!(bytes.Count > 2 && bytes[bytes.Count - 2] == 0x1c && bytes[bytes.Count - 1] == 0x0d))
                    {
                        var n = stream.Read(buffer, 0, buffer.Length);
                        if (n <= 0) break;
                        bytes.AddRange(buffer.Take(n));
                    }
                    var ack = Encoding.ASCII.GetBytes("\x0bMSH|^~\\&|||||||ACK|1|P|2.6\rMSA|AA|1\r\x1c\r");
                    stream.Write(ack, 0, ack.Length);
                    return Encoding.UTF8.GetString(bytes.ToArray());
                }
            });
            try
            {
                var path = Path.Combine(_dir, "settings.xml");
                var configuration = Program.LoadConfiguration(path);
                var coordinator = new Coordinator(configuration);
                var input = coordinator.AddInput(new DummyInputPort());
                var gdt = new GDTOutputPort { Directory = new DirectoryInfo(_dir) };
                var hl7 = new HL7OutputPort { DestinationHostOrIPAddress = "127.0.0.1", OutputPort = ((IPEndPoint)listener.LocalEndpoint).Port, InputPort = NetworkOutputTests.FreePort() };
                foreach (var output in new IOutputPort[] { gdt, hl7 })
                {
                    output.AddSource(input);
                    input.AddSink(output);
                    coordinator.AddOutput(output);
                }
                configuration.Save(path);
                coordinator.RemoveOutput(gdt);
                coordinator.RemoveOutput(hl7);
                coordinator.RemoveInput(input);

                var again = new Coordinator(Program.LoadConfiguration(path));
                var loadedInput = Assert.Single(again.Inputs);
                var loadedGdt = Assert.Single(again.Outputs.OfType<GDTOutputPort>());
                var loadedHl7 = Assert.Single(again.Outputs.OfType<HL7OutputPort>());
                Assert.Equal(new DirectoryInfo(_dir).FullName, loadedGdt.Directory.FullName);
                Assert.Equal("127.0.0.1", loadedHl7.DestinationHostOrIPAddress);
                Assert.Same(loadedInput, Assert.Single(loadedHl7.PackageSources));

                loadedInput.Parser.TimeBeforeParsing = 10;
                ((DummyInputPort)loadedInput.Port).ReceiveData("    72.50 kg\r\n", Encoding.ASCII);
                Assert.True(hl7Received.Wait(15000));
                Assert.Contains("OBX|1|NM|188736^MDC_MASS_BODY_ACTUAL^MDC||72.5|", hl7Received.Result);
                var gdtFile = Path.Combine(_dir, "TAPCIXNODEX.001");
                Assert.True(PortsGuiTests.PumpUntil(() => File.Exists(gdtFile) && new FileInfo(gdtFile).Length > 0));
                Thread.Sleep(100);
                Assert.Contains("013362372.5\r\n", File.ReadAllText(gdtFile, Encoding.GetEncoding(28605)));

                foreach (var output in again.Outputs.ToList()) again.RemoveOutput(output);
                again.RemoveInput(loadedInput);
            }
            finally { listener.Stop(); }
        }
    }
}
