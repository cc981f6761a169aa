using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.Output;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The on-screen display outputs at the program's start: those of the settings are kept and
    /// their windows come into the OSD container; a chart window closed by the container pauses
    /// its output (which the outputs list enables again) instead of closing the container again.
    /// </summary>
    [Collection("Core")]
    public class OsdKeyPressStartTests
    {

        [Fact]
        public void OSDOutputsOfTheSettings_AreKeptAtTheStart_AndShownInTheContainer()
        {
            var configuration = new UserInstanceConfiguration { Outputs = { new OSDOutputPortConfiguration { ID = Guid.NewGuid(), OutputTypeName = typeof(OSDOutputPort).FullName, Enabled = true, OSDType = OSDTypes.Label } } };
            using (var invoker = new Control())
            {
                invoker.CreateControl();
                // as Program.Main makes them
                var coordinator = new Coordinator(configuration, c => OSDOutputPort.ControlRepository = OSDOutputControlRepository.Instance = new OSDOutputControlRepository(configuration, c) { ControlToInvokeOn = invoker });
                var port = coordinator.Outputs.OfType<OSDOutputPort>().Single();
                using (var main = new MainForm(configuration, coordinator))
                {
                    main.Show();
                    var container = OSDOutputControlRepository.Instance.OSDContainers.Single();
                    Assert.True(PortsGuiTests.PumpUntil(() => ControlExtensions.HasParent((Control)port.Control, container)));
                    OSDOutputControlRepository.Instance.CloseOSDContainer(true);
                }
            }
        }

        [Fact]
        public void AChartWindowClosed_PausesItsOutput()
        {
            OSDOutputControlRepository.Instance = new OSDOutputControlRepository(new UserInstanceConfiguration(), null);
            var port = new OSDOutputPort { Enabled = true };
            using (var form = new Form())
            {
                form.Controls.Add(new OSDChartControl(null, port));
                form.Show();
                Application.DoEvents();
            }
            Assert.False(port.Enabled);
        }
    }
}
