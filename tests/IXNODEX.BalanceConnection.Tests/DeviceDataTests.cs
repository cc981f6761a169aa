using System;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.GUI.DeviceData;
using IXNODEX.BalanceConnection.Main.Ports;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The device data of a device instance (run under xvfb): the readings of a dummy input whose
    /// device instance is set reach PortDataManager through the Coordinator, and the device data
    /// view's table shows them, also one that arrives while the view is open.
    /// </summary>
    public class DeviceDataTests
    {

        private static int Readings(Guid id) => PortDataManager.LoadData(id).Sum(d => d.WeightDetailsGroup.Count);

        [Fact]
        public void ReadingsOfADeviceInstance_ReachPortDataManager_AndTheViewsTable()
        {
            var configuration = new UserInstanceConfiguration();
            var device = new DeviceInstance(new DeviceType("EW 600"));
            configuration.DeviceInstances.Add(device);
            var coordinator = new Coordinator(configuration);
            using (var dummy = new DummyInputPort())
            using (var form = new Form())
            {
                dummy.Init(new ComPortConfiguration());
                var input = coordinator.AddInput(dummy);
                input.DeviceInstance = device;

                dummy.ReceiveData("    12.50 g\r\n", Encoding.ASCII);
                Assert.True(PortsGuiTests.PumpUntil(() => Readings(device.ID) == 1));
                var data = Assert.Single(PortDataManager.LoadData(device.ID));
                Assert.Equal(((IComPortHaver)input).ID.ToString(), data.PortId);
                var reading = Assert.Single(data.WeightDetailsGroup);
                Assert.Contains(reading, v => v.Name == "weight" && v.Value.Replace(',', '.').StartsWith("12.5"));
                Assert.Contains(reading, v => v.Name == "pcdate");
                Assert.Contains(reading, v => v.Name == "pctime");

                var view = new DeviceDataView { Dock = DockStyle.Fill };
                form.Size = new System.Drawing.Size(900, 600);
                form.Controls.Add(view);
                view.Initialize(configuration.UserConfiguration, device, false);
                form.Show();
                var table = (ListView)view.Controls.Find("listView1", true).Single();
                var row = Assert.Single(table.Items.Cast<ListViewItem>());
                Assert.StartsWith("12.5", row.SubItems[2].Text);
                Assert.Equal("EW 600", row.SubItems[6].Text); // the device instance's variable "model"

                dummy.ReceiveData("    13.75 g\r\n", Encoding.ASCII);
                Assert.True(PortsGuiTests.PumpUntil(() => table.Items.Count == 2));
                Assert.Contains(table.Items.Cast<ListViewItem>(), i => i.SubItems[2].Text.StartsWith("13.75"));

                coordinator.RemoveInput(input);
                PortDataManager.RemoveDataRelatedToDeviceInstanceID(device.ID);
            }
        }
    }
}
