using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.Parser;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The start as Main does it: the core, the licence state, the settings, the Coordinator.
    /// </summary>
    [Collection("Core")]
    public class StartTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bc-start-" + Guid.NewGuid().ToString("N"));

        public StartTests()
        {
            Directory.CreateDirectory(_dir);
            BCCoreConfiguration.Instance.InitializeCore();
        }

        public void Dispose() => Directory.Delete(_dir, true);

        [Fact]
        public void Core_StartsAsDemo_AndSettingsComeBackAfterSave()
        {
            Program.SetLicenseState(BCCoreConfiguration.Instance);
            Assert.Equal(BCLicenseModes.Demo, BCCoreAssemblyConfiguration.LicenseMode);

            var path = Path.Combine(_dir, "settings.xml");
            var configuration = Program.LoadConfiguration(path);
            Assert.False(configuration.Main.IsFirstStartup);
            configuration.Main.MinimizeToTray = true;
            var coordinator = new Coordinator(configuration);
            var input = coordinator.AddInput(NewDummyPort());
            input.UserDescription = "scale 1";
            var output = new FileOutputPort(new NewOnReceiveFileRollingStrategy(Path.Combine(_dir, "out.txt")), new OutputPattern("<<<weight.value>>>"));
            output.AddSource(input);
            input.AddSink(output);
            coordinator.AddOutput(output);
            configuration.Save(path);
            coordinator.RemoveInput(input);

            var loaded = Program.LoadConfiguration(path);
            Assert.True(loaded.Main.MinimizeToTray);
            var again = new Coordinator(loaded);
            var loadedInput = Assert.Single(again.Inputs);
            Assert.Equal("scale 1", loadedInput.UserDescription);
            Assert.IsType<DummyInputPort>(loadedInput.Port);
            var loadedOutput = Assert.IsType<FileOutputPort>(Assert.Single(again.Outputs));
            Assert.Same(loadedInput, Assert.Single(loadedOutput.PackageSources));
            again.RemoveInput(loadedInput);
        }

        [Fact]
        public void Coordinator_HandsAPackageFromAnInputToItsOutput()
        {
            var coordinator = new Coordinator(Program.LoadConfiguration(Path.Combine(_dir, "settings.xml")));
            var port = NewDummyPort();
            var input = coordinator.AddInput(port);
            var file = Path.Combine(_dir, "weights.txt");
            var output = new FileOutputPort(new NewOnReceiveFileRollingStrategy(file), new OutputPattern("<<<weight.value>>>;"));
            output.AddSource(input);
            input.AddSink(output);
            coordinator.AddOutput(output);

            ((DummyInputPort)input.Port).ReceiveData("    12.50 g\r\n", Encoding.ASCII);

            Assert.Equal("12.50;", WaitForText(file));
            Assert.Equal(1, input.Statistics.PackagesReceived);
            Assert.Equal(13, input.Statistics.BytesReceived);
            coordinator.RemoveInput(input);
            output.Dispose();
        }

        [Fact]
        public void Coordinator_ASimulatorInputComesBackAfterARestart_AndGeneratesTheProtocolOfItsDevice()
        {
            var path = Path.Combine(_dir, "settings.xml");
            var protocol = ParserTests.WeighingProtocol();
            ComProtocol.ClearEveryRegister();
            ComProtocol.Register(protocol.Name, protocol);
            var configuration = Program.LoadConfiguration(path);
            var device = new DeviceInstance(new DeviceType("Counting balance") { Protocol = protocol });
            configuration.DeviceInstances.Add(device);
            var coordinator = new Coordinator(configuration);
            var input = coordinator.AddInput(new SimulatorPort());
            input.DeviceInstance = device;
            input.Enabled = false; // not opened after the restart: the test runs the port without its random pauses
            coordinator.UpdateInput(input, typeof(TextComParser));
            configuration.Save(path);
            coordinator.RemoveInput(input);

            var loaded = Assert.Single(new Coordinator(Program.LoadConfiguration(path)).Inputs);
            var simulator = Assert.IsType<SimulatorPort>(loaded.Port);
            var nets = new List<string>();
            loaded.Parser.ParsedDataAvailable += (source, parser, data) => { lock (nets) nets.Add(data.GlobalGroup.Variables["net"].ValueAsString); };
            loaded.Enabled = true;
            simulator.RandomWaiter = new PortTests.NoWait();
            simulator.RunSync(2);
            Assert.True(PortsGuiTests.PumpUntil(() => { lock (nets) return nets.Count == 2; }));
            Assert.NotEqual(nets[0], nets[1]);
        }

        [Fact]
        public void MainWindow_ShowsTheControlThatAListWantsToOpen()
        {
            var coordinator = new Coordinator(Program.LoadConfiguration(Path.Combine(_dir, "settings.xml")));
            var input = coordinator.AddInput(NewDummyPort());
            using (var mainForm = new GUI.MainForm(coordinator.InstanceConfiguration, coordinator))
            {
                mainForm.Show();
                DomainEvent.Raise(new GUI.WantToOpenWindowEvent { UserControl = new GUI.Ports.FormInputStatistics(input) });
                var host = System.Windows.Forms.Application.OpenForms.OfType<GUI.FormUserControlHost>().Single();
                Assert.IsType<GUI.Ports.FormInputStatistics>(host.UserControl);
                host.Close();
            }
            coordinator.RemoveInput(input);
        }

        [Fact]
        public void DemoDays_CountDownOnANewDay_AndAClockSetBackEndsTheDemo()
        {
            var core = BCCoreConfiguration.Instance;
            var key = BCCoreConfiguration.RegistryCommonKey ?? BCCoreConfiguration.RegistryUserKey;
            key.SetValue("DemoDaysLeft", 20);
            key.SetValue("DemoPeriodUpdation", 1);
            key.SetValue("DemoLastTick", Helper.Dates.ToStringBinary(DateTime.UtcNow.AddDays(-1)));
            var lastStart = core.LastStartDateUTCUser;
            try
            {
                core.LastStartDateUTCUser = DateTime.UtcNow.AddMinutes(-1);
                Assert.Equal(19, BCCoreConfiguration.CheckDemoDays());
                using (var bar = new GUI.DemoPeriodSimpleBar(false))
                    Assert.EndsWith(" 19", bar.Controls["DemoDaysStatus"].Text);

                core.LastStartDateUTCUser = DateTime.UtcNow.AddDays(1);
                Assert.Equal(0, BCCoreConfiguration.CheckDemoDays());
                Program.SetLicenseState(core);
                Assert.True(Coordinator.DemoExpired);
            }
            finally
            {
                core.LastStartDateUTCUser = lastStart;
                key.SetValue("DemoDaysLeft", 30);
                BCCoreAssemblyConfiguration.DemoExpired = false;
            }
        }

        [Fact]
        public void CommandLine_KnowsItsFlags_AndRejectsAnUnknownOne()
        {
            var options = CommandLineOptions.ParseCommandLine(new[] { "-m", "-a" });
            Assert.True(options.MultiInstance);
            Assert.True(options.Auto);
            Assert.False(CommandLineOptions.ParseCommandLine(new string[0]).MultiInstance);
            Assert.Null(CommandLineOptions.ParseCommandLine(new[] { "--no-such-flag" }));
            Assert.Null(CommandLineOptions.ParseCommandLine(new[] { "-h" }));
        }

        [Fact]
        public void Presets_ExportedThenImported_KeepTheUsersChanges()
        {
            var package = new PresetPackage
            {
                DeviceTypes = new DeviceTypeCollection { new DeviceType("EW 600") { SerieName = "EW" }, new DeviceType("PCB 250") { SerieName = "PCB" } },
                DeviceOperations = new List<DeviceOperation> { new DeviceOperation("Tare") { Name = "Tare" } },
            };
            var file = Path.Combine(_dir, "presets.xml");
            new PresetExportManager().SavePackage(package, file);

            var user = new UserConfiguration();
            user.DeletedDeviceTypes.Add("PCB 250");
            new PresetImportManager().TryLoadAndImport(user, file);

            var imported = Assert.Single(user.DeviceTypes.Cast<IDeviceType>());
            Assert.Equal("EW 600", imported.ModelName);
            Assert.Equal("IXNODEX", imported.Manufacturer);
            Assert.Equal("Tare", user.GetDeviceOperation("Tare").Name);
        }

        private static DummyInputPort NewDummyPort()
        {
            var port = new DummyInputPort();
            port.Init(new ComPortConfiguration());
            return port;
        }

        private static string WaitForText(string file)
        {
            for (int i = 0; i < 100; i++)
            {
                if (File.Exists(file))
                {
                    try
                    {
                        var text = OutputPipelineTests.ReadShared(file);
                        if (text.Length > 0) return text;
                    }
                    catch (IOException) { }
                }
                Thread.Sleep(50);
            }
            return null;
        }
    }
}
