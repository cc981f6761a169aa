using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.Output;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The 011 outputs list (run under xvfb): it adds a file output behind a stability filter and
    /// their properties join them to a dummy input, whose weight line then reaches the file; with
    /// the demo expired it adds nothing. In the "Core" collection, as it sets the licence state and
    /// the domain event dispatcher that the start tests set too.
    /// </summary>
    [Collection("Core")]
    public class OutputsGuiTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bc-outputs-gui-" + Guid.NewGuid().ToString("N"));
        private readonly IEventDispatcher _dispatcherBefore = DomainEvent.Dispatcher;
        private readonly BCLicenseModes _licenseBefore = BCCoreAssemblyConfiguration.LicenseMode;
        private readonly bool _demoExpiredBefore = BCCoreAssemblyConfiguration.DemoExpired;
        private readonly bool _decimalDotBefore = BCCoreAssemblyConfiguration.DecimalDot;
        private readonly Capture _windows = new Capture();

        public OutputsGuiTests()
        {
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
            BCCoreAssemblyConfiguration.DecimalDot = _decimalDotBefore;
            try { Directory.Delete(_dir, true); } catch { }
        }

        /// <summary>Keeps the windows that the list asks the main window to open.</summary>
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

        private static ToolStripItem Item(OutputsListControl list, string dropDown, string name)
        {
            var toolStrip = Find<ToolStrip>(list, "toolStrip1");
            return ((ToolStripDropDownItem)toolStrip.Items[dropDown]).DropDownItems[name];
        }


        /// <summary>Shows the properties as the main window does, lets the action fill them in, clicks OK.</summary>
        private static void FillInAndAccept(IXNODEXUserControlDockable properties, Action<IXNODEXUserControlDockable> fillIn)
        {
            var host = new FormUserControlHost(null, properties);
            host.Show();
            Application.DoEvents();
            fillIn(properties);
            Find<Button>(properties, "btOK").PerformClick();
            Assert.True(PortsGuiTests.PumpUntil(() => !host.Visible || host.IsDisposed));
        }

        private static void CheckSource(IXNODEXUserControlDockable properties, IPipelinePackageSourceOrSink source)
        {
            var sources = Find<CheckedListBox>(properties, "clbSources");
            var index = sources.Items.Cast<object>().ToList().FindIndex(i => i.ToString() == source.DescriptionWithUserDescription);
            Assert.True(index >= 0, "source not offered: " + source.DescriptionWithUserDescription);
            sources.SetItemChecked(index, true);
        }

        [Fact]
        public void OutputsList_AddsAFileOutputBehindAStabilityFilter_AndTheWeightReachesTheFile()
        {
            var file = Path.Combine(_dir, "weights.txt");
            var coordinator = new Coordinator(new UserInstanceConfiguration());
            using (var dummy = new DummyInputPort())
            using (var form = new Form())
            {
                var input = coordinator.AddInput(dummy);
                input.UserDescription = "scale 1";
                input.Parser.TimeBeforeParsing = 10;
                var list = new OutputsListControl(coordinator) { Coordinator = coordinator, Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();

                // the filter first: nothing is selected, so it stands alone; its properties open
                Item(list, "btAddFilter", "btAddFilterStableValues").PerformClick();
                var filter = Assert.IsType<StabilityFilter>(Assert.Single(coordinator.Outputs));
                var filterProperties = Assert.IsType<FormOutputFilterProperties>(_windows.Opened.Last());
                Assert.IsType<StabilityFilterSettings>(((FormOutputFilterProperties)filterProperties).SettingsControl);
                FillInAndAccept(filterProperties, p =>
                {
                    CheckSource(p, input);
                    Find<TextBox>(p, "tbTimeWindow").Text = "500";
                });
                Assert.Same(input, Assert.Single(filter.PackageSources));
                Assert.Equal(TimeSpan.FromMilliseconds(500), filter.TimeWindow);

                // then the file output, fed by the filter, writing by its pattern to the file
                Item(list, "btAddOutput", "btAddOutputFileLog").PerformClick();
                var port = Assert.IsType<FileOutputPort>(coordinator.Outputs.Single(o => o != filter));
                var portProperties = Assert.IsType<FormOutputProperties>(_windows.Opened.Last());
                Assert.IsType<FileOutputPortSettings>(((FormOutputProperties)portProperties).SettingsControl);
                FillInAndAccept(portProperties, p =>
                {
                    CheckSource(p, filter);
                    Find<TextBox>(p, "tbOutputPattern").Text = "<<<weight.value>>>;";
                    Find<TextBox>(p, "tbFilePath").Text = file;
                });
                Assert.Same(filter, Assert.Single(port.PackageSources));
                Assert.Equal(file, ((NewOnReceiveFileRollingStrategy)port.FileRollingStrategy).FilePathPattern);

                // the list shows the file output with the filter and the input below it
                list.GetType().GetMethod("RefreshTree", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(list, new object[] { null });
                var root = Find<TreeView>(list, "treeView").Nodes.Cast<TreeNode>().Single();
                var portNode = root.Nodes.Cast<TreeNode>().Single();
                Assert.Same(port, portNode.Tag);
                Assert.Same(filter, portNode.Nodes[0].Tag);
                Assert.Same(input, portNode.Nodes[0].Nodes[0].Tag);

                dummy.ReceiveData("    12.50 g\r\n", Encoding.ASCII);
                Assert.True(PortsGuiTests.PumpUntil(() => File.Exists(file) && ReadShared(file).Length > 0));
                Assert.Equal("12.50;", ReadShared(file));
                Assert.NotEmpty(port.GetLatestPackages());

                coordinator.RemoveOutput(port);
                coordinator.RemoveOutput(filter);
                coordinator.RemoveInput(input);
            }
        }

        [Fact]
        public void OutputsList_WithTheDemoExpired_AddsNoOutputAndNoFilter()
        {
            var coordinator = new Coordinator(new UserInstanceConfiguration());
            using (var form = new Form())
            {
                var list = new OutputsListControl(coordinator) { Coordinator = coordinator, Dock = DockStyle.Fill };
                form.Controls.Add(list);
                form.Show();
                BCCoreAssemblyConfiguration.DemoExpired = true;
                try
                {
                    Item(list, "btAddOutput", "btAddOutputFileLog").PerformClick();
                    Item(list, "btAddOutput", "btAddOutputOnInput").PerformClick();
                    Item(list, "btAddFilter", "btAddFilterStableValues").PerformClick();
                    Item(list, "btAddFilter", "btAddFilterValue").PerformClick();
                    Assert.Empty(coordinator.Outputs);
                    Assert.Empty(_windows.Opened);
                }
                finally
                {
                    BCCoreAssemblyConfiguration.DemoExpired = false;
                }
                // the same click adds the output while the demo runs
                Item(list, "btAddOutput", "btAddOutputFileLog").PerformClick();
                var port = Assert.IsType<FileOutputPort>(Assert.Single(coordinator.Outputs));
                coordinator.RemoveOutput(port);
            }
        }

        private static string ReadShared(string file)
        {
            using (var stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return reader.ReadToEnd();
        }
    }
}
