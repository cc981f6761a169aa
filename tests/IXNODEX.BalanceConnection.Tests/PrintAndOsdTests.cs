using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IXNODEX;
using IXNODEX.BalanceConnection;
using IXNODEX.BalanceConnection.Barcode;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.Output;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The printer outputs (raw bytes handed to the spooler; the rendered label drawn to a bitmap)
    /// and the on-screen display windows after two packages.
    /// </summary>
    [Collection("Core")]
    public class PrintAndOsdTests : IDisposable
    {
        static PrintAndOsdTests()
        {
            BCCoreAssemblyConfiguration.DecimalDot = true;
        }

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bc-print-tests-" + Guid.NewGuid().ToString("N"));

        public PrintAndOsdTests() { Directory.CreateDirectory(_dir); }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch { }
        }

        private static PipelinePackage Weight(string value)
        {
            var data = new ParsedData();
            data.GlobalGroup.AddVariable("weight", new UnitValueVariableData(value, "g"), ParsedData.VariableSources.Device);
            data.InitDefaultGlobals();
            return new PipelinePackage(null, data);
        }

        private static void WaitFor(Func<bool> condition)
        {
            var until = DateTime.Now.AddSeconds(10);
            while (!condition() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void OutputOnPrinterPortRaw_SendsThePatternBytesToThePrinter()
        {
            // A spooler stand-in in place of CUPS's lp: it keeps the job's bytes and its arguments.
            var job = Path.Combine(_dir, "job.bin");
            var script = Path.Combine(_dir, "lp");
            File.WriteAllText(script, "#!/bin/sh\necho \"$@\" > '" + job + ".args'\ncat > '" + job + ".tmp' && mv '" + job + ".tmp' '" + job + "'\n");
            System.Diagnostics.Process.Start("chmod", "+x " + script).WaitForExit();
            var before = PrinterHelper.SpoolCommand;
            PrinterHelper.SpoolCommand = script;
            try
            {
                using (var port = new OutputOnPrinterPortRaw(new OutputPattern("{STX}<<<weight.value>>>{ETX}")) { PrinterName = "LabelPrinter" })
                {
                    port.Process(Weight("12.5"));
                    WaitFor(() => File.Exists(job));
                    Assert.Equal(new byte[] { 2, (byte)'1', (byte)'2', (byte)'.', (byte)'5', 3 }, File.ReadAllBytes(job));
                    Assert.Equal("-d LabelPrinter -o raw", File.ReadAllText(job + ".args").Trim());
                }
            }
            finally { PrinterHelper.SpoolCommand = before; }
        }

        private static bool Inked(Bitmap bitmap, Rectangle area)
        {
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.5f) return true;
            return false;
        }

        [Fact]
        public void OutputOnPrinterPortRendered_DrawsEachElementAtItsPlace()
        {
            var port = new OutputOnPrinterPortRendered();
            port.OutputElements = new List<PrintElementDefinition>
            {
                new PrintElementDefinition("<<<weight.value>>> g", 20, 20, 200, "DejaVu Sans", Color.Black),
                new PrintElementDefinition("<<<weight.value>>>", 20, 200, 100, "DejaVu Sans", Color.Black) { BarcodeConfig = new BarcodeConfiguration(BarcodeTypes.Code128, 10) },
                new PrintElementDefinition("<<<weight.value>>>", 400, 200, 100, "DejaVu Sans", Color.Black) { BarcodeConfig = new BarcodeConfiguration(BarcodeTypes.DataMatrix, 10) },
                new PrintElementDefinition("", 400, 300, 100, "DejaVu Sans", Color.Black) { ShapeConfig = new PrintShapeConfiguration(PrintShapeTypes.Rectangle, 50, 100, 3, Color.Black) },
            };
            using (var bitmap = new Bitmap(600, 400))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    port.DrawElements(g, Weight("12.5"));
                }
                Assert.True(Inked(bitmap, new Rectangle(20, 20, 150, 40)), "text at 20,20");
                Assert.True(Inked(bitmap, new Rectangle(20, 200, 150, 60)), "barcode at 20,200");
                Assert.True(Inked(bitmap, new Rectangle(400, 200, 20, 20)), "data matrix at 400,200");
                Assert.True(Inked(bitmap, new Rectangle(398, 320, 4, 4)) && Inked(bitmap, new Rectangle(498, 320, 4, 4)), "rectangle's sides at x 400 and 500");
                Assert.False(Inked(bitmap, new Rectangle(405, 305, 90, 40)), "rectangle's inside");
                Assert.False(Inked(bitmap, new Rectangle(0, 100, 600, 90)), "nothing between them");
                Assert.False(Inked(bitmap, new Rectangle(400, 0, 200, 100)), "nothing right of the text");
            }
        }

        /// <summary>The OSD windows made as the program's repository makes them, without its container window.</summary>
        private class Repository : IOSDOutputControlRepository
        {
            public IOSDOutputControl GetControlForOutputPort(OSDOutputPort port)
            {
                IOSDOutputControl control;
                switch (port.Configuration.OSDType)
                {
                    case OSDTypes.Label: control = new OSDLabelControl(null, port); break;
                    case OSDTypes.Log: control = new OSDLogControl(null, port); break;
                    case OSDTypes.Tabular: control = new OSDTabularControl(null, port); break;
                    default: control = new OSDChartControl(null, port); break;
                }
                var handle = ((Control)control).Handle;
                control.InitializeOSD();
                return control;
            }
            public IOSDTriggerControl GetTriggerWindowForOutputPort(OSDOutputPort port) => new OSDTriggerControl(null, port);
            public void Close(IOSDControl control) { }
        }

        private static T ShowTwo<T>(OSDTypes type, Action<OSDOutputPortConfiguration> configure = null) where T : class
        {
            OSDOutputPort.ControlRepository = new Repository();
            var port = new OSDOutputPort(type);
            configure?.Invoke(port.Configuration);
            port.Process(Weight("12.5"));
            port.Process(Weight("13.5"));
            return port.Control as T;
        }

        [Fact]
        public void OSD_Container_ShowsTheWindowsOfItsPorts()
        {
            var configuration = new UserInstanceConfiguration();
            var coordinator = new Coordinator(configuration);
            using (var form = new Form())
            {
                form.Show();
                // as the program's start sets it
                OSDOutputPort.ControlRepository = GUI.OSDOutputControlRepository.Instance = new GUI.OSDOutputControlRepository(configuration, coordinator) { ControlToInvokeOn = form };
                var label = new OSDOutputPort(OSDTypes.Label);
                var log = new OSDOutputPort(OSDTypes.Log);
                var container = GUI.OSDOutputControlRepository.Instance.OSDContainers.Single();
                // the container docks new windows once its layout is restored; the ports' next check brings them in
                WaitFor(() => { label.Check(); log.Check(); return GUI.ControlExtensions.HasParent((Control)label.Control, container) && GUI.ControlExtensions.HasParent((Control)log.Control, container); });
                Assert.True(container.Visible);
                Assert.True(GUI.ControlExtensions.HasParent((Control)label.Control, container));
                Assert.True(GUI.ControlExtensions.HasParent((Control)log.Control, container));
                GUI.OSDOutputControlRepository.Instance.CloseOSDContainer(true);
            }
        }

        [Fact]
        public void OSD_Label_ShowsTheLatestPackage()
        {
            var label = ShowTwo<OSDLabelControl>(OSDTypes.Label, c => c.OutputPattern = new OutputPattern("<<<weight.value>>> g"));
            WaitFor(() => label.LabelText == "13.5 g");
            Assert.Equal("13.5 g", label.LabelText);
        }

        [Fact]
        public void OSD_Log_ShowsALinePerPackage()
        {
            var log = ShowTwo<OSDLogControl>(OSDTypes.Log, c => c.OutputPattern = new OutputPattern("<<<weight.value>>> g"));
            WaitFor(() => log.Lines.Count == 2);
            Assert.Equal(new[] { "12.5 g", "13.5 g" }, log.Lines);
        }

        [Fact]
        public void OSD_Table_ShowsARowPerPackage()
        {
            var table = ShowTwo<OSDTabularControl>(OSDTypes.Tabular);
            var grid = table.Controls.Find("dataGrid", true).OfType<DataGridView>().Single();
            Assert.Equal(DockStyle.Fill, grid.Dock);
            Assert.Equal("On-screen display - Table", table.OutputPort.Description);
            var data = (System.Data.DataTable)grid.DataSource;
            WaitFor(() => data.Rows.Count == 2);
            Assert.Equal(4, data.Columns.Count);
            Assert.Equal(new[] { "12.5", "13.5" }, data.Rows.Cast<System.Data.DataRow>().Select(r => r[2].ToString()));
        }

        [Fact]
        public void OSD_Chart_KeepsAPointPerPackage()
        {
            var chart = ShowTwo<OSDChartControl>(OSDTypes.Chart);
            WaitFor(() => chart.SeriesValues.Values.Sum(v => v.Count) == 2);
            Assert.Equal(new[] { 12.5, 13.5 }, chart.SeriesValues.Values.Single());
        }

        [Fact]
        public void OSD_Histogram_CountsEachValueInItsBin()
        {
            var chart = ShowTwo<OSDChartControl>(OSDTypes.Histogram, c => { c.HistogramBinSize = 1; c.ChartUnit = "g"; });
            WaitFor(() => chart.HistogramBins.Values.Sum() == 2);
            Assert.Equal(new Dictionary<double, int> { { 12, 1 }, { 13, 1 } }, chart.HistogramBins);
            var saved = (OSDOutputPortConfiguration)OutputConfiguration.FromXml(chart.OutputPort.GetConfiguration().ToXml());
            Assert.Equal(1, saved.HistogramBinSize);
            Assert.Equal("g", saved.ChartUnit);
        }
    }
}
