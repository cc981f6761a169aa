using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.GUI;
using IXNODEX.BalanceConnection.GUI.Ports;
using IXNODEX.BalanceConnection.GUI.Theme;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The 011 ports screens (run under xvfb): the ports list shows a Coordinator's input, the
    /// statistics show its counts, the terminal shows received data in hex and sends hex.
    /// </summary>
    public class PortsGuiTests
    {
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        /// <summary>Pumps the message loop until the condition holds (at most 10 s).</summary>
        internal static bool PumpUntil(Func<bool> condition)
        {
            var end = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
            return condition();
        }

        [Fact]
        public void PortsList_ShowsTheDummyInputOfTheCoordinator_AndTheThemeRunsOnIt()
        {
            var coordinator = new Coordinator(new UserInstanceConfiguration());
            using (var dummy = new DummyInputPort())
            using (var form = new Form())
            {
                var input = coordinator.AddInput(dummy);
                input.UserDescription = "scale 1";
                var list = new PortsListControl(coordinator) { Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();
                list.RefreshPortsList();

                var tree = Find<TreeView>(list, "treeView");
                var portNode = tree.Nodes.Cast<TreeNode>().First(n => n.Text == "Dummy Port");
                Assert.Same(input, portNode.Nodes.Cast<TreeNode>().Single().Tag);

                // ThemeManager's own code, with its DwmSetWindowAttribute call on the form's handle
                ThemeManager.ApplyTheme(form, form.Handle);
                Assert.Contains(tree.Nodes.Cast<TreeNode>(), n => n.Text == "Dummy Port");
                coordinator.RemoveInput(input);
            }
        }

        [Fact]
        public void InputProperties_ADeviceTypeChosen_OKMakesADeviceInstanceOfIt()
        {
            var configuration = new UserInstanceConfiguration();
            configuration.UserConfiguration.DeviceTypes.Add(new DeviceType("Test balance"));
            var coordinator = new Coordinator(configuration);
            using (var dummy = new DummyInputPort())
            {
                var input = coordinator.AddInput(dummy);
                using (var properties = new FormInputProperties(coordinator, input))
                {
                    var devices = Find<ComboBox>(properties, "cbDeviceInstance");
                    devices.SelectedItem = devices.Items.Cast<object>().Single(i => i.ToString() == "New: Test balance");
                    properties.Commit();
                }
                var instance = Assert.Single(configuration.DeviceInstances);
                Assert.Same(instance, input.DeviceInstance);
                Assert.Equal("Test balance", instance.ToString());
                coordinator.RemoveInput(input);
            }
        }

        [Fact]
        public void InputProperties_BLEAdvancedOptionsToggled_ThenCancel_LeavesThePortConfigurationAsItWas()
        {
            var coordinator = new Coordinator(new UserInstanceConfiguration());
            using (var port = new BLEPort())
            {
                port.Init(new BLEPortConfiguration { BLEName = "Balance", BLEID = "123456789" });
                var input = coordinator.AddInput(port);
                var properties = new FormInputProperties(coordinator, input);
                using (var host = new FormUserControlHost(null, properties))
                {
                    host.Show();
                    var advanced = Find<Label>(properties, "advanceSettingsLabel");
                    typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(advanced, new object[] { EventArgs.Empty });
                    Find<Button>(properties, "btCancel").PerformClick();
                }
                Assert.False(port.Configuration.AdvancedSettings);
                coordinator.RemoveInput(input);
            }
        }

        [Fact]
        public void InputStatistics_ShowTheCountsAfterPackages()
        {
            var coordinator = new Coordinator(new UserInstanceConfiguration());
            using (var dummy = new DummyInputPort())
            {
                var input = coordinator.AddInput(dummy);
                input.Parser.TimeBeforeParsing = 10;
                dummy.ReceiveData("ST,GS,+  123.45 g\r\n", Encoding.ASCII);
                Assert.True(PumpUntil(() => input.Statistics.PackagesReceived == 1));

                using (var statistics = new FormInputStatistics(input))
                {
                    statistics.RefreshStatistics();
                    var items = Find<ListView>(statistics, "lvStatistics").Items.Cast<ListViewItem>()
                        .ToDictionary(i => i.SubItems[0].Text, i => i.SubItems[1].Text);
                    Assert.Equal("1", items["Packages received"]);
                    Assert.Equal("0", items["Erroneous packages received"]);
                }
                coordinator.RemoveInput(input);
            }
        }

        [Fact]
        public void Terminal_ShowsReceivedDataInHex_AndSendsHex()
        {
            var sent = new List<byte[]>();
            using (var dummy = new DummyInputPort())
            using (var form = new Form())
            {
                dummy.DataSent += (p, data, text) => { lock (sent) sent.Add(data.AsArray); };
                var terminal = new BCTerminalControl(dummy, Encoding.ASCII) { Dock = DockStyle.Fill };
                form.Controls.Add(terminal);
                form.Show();

                var toolStrip = Find<ToolStrip>(terminal, "toolStrip1");
                ((ToolStripButton)toolStrip.Items["chkShowHex"]).Checked = true;
                dummy.ReceiveData("AB\r\n", Encoding.ASCII);
                var screen = Find<RichTextBox>(terminal, "rtbTerminal");
                Assert.True(PumpUntil(() => screen.Text.Contains("41 42")), screen.Text);

                Find<ComboBox>(terminal, "cbASCIIHex").SelectedIndex = 1;
                Find<TextBox>(terminal, "tbDataToSend").Text = "53 0D";
                ((ToolStripButton)toolStrip.Items["chkAppendCRLF"]).Checked = false;
                Find<Button>(terminal, "btSendData").PerformClick();
                Assert.True(PumpUntil(() => { lock (sent) return sent.Count > 0; }));
                Assert.Equal(new byte[] { (byte)'S', 0x0D }, sent.Single());
            }
        }
    }
}
