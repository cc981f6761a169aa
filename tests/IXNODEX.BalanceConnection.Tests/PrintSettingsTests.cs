using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Barcode;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.Output;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The rendered printer's settings screen: it edits copies of the label's elements and hands
    /// them to the port on commit.
    /// </summary>
    [Collection("Core")]
    public class PrintSettingsTests
    {
        private static T Find<T>(Control parent, string name) where T : Control => (T)parent.Controls.Find(name, true).Single();

        [Fact]
        public void PrinterProperties_OpenTheirSettingsScreens_AndTheRenderedOneCommitsTheEditedElements()
        {
            Assert.IsType<OutputOnPrinterPortRawSettings>(new FormOutputProperties(null, new OutputOnPrinterPortRaw(OutputPattern.IXNODEXDefault)).SettingsControl);
            var port = new OutputOnPrinterPortRendered { PrinterName = "Label" };
            port.OutputElements.Add(new PrintElementDefinition("<<<weight.value>>>", 0, 0, 100, "DejaVu Sans", Color.Black) { BarcodeConfig = new BarcodeConfiguration(BarcodeTypes.CodeEAN13, 10) });
            using (var form = new Form())
            {
                var properties = new FormOutputProperties(null, port) { Dock = DockStyle.Fill };
                var settings = Assert.IsType<OutputOnPrinterPortRenderedSettings>(properties.SettingsControl);
                form.Controls.Add(properties);
                form.Show();
                var list = Find<ListView>(settings, "lvOutputElements");
                Assert.Equal(new[] { "Text", "Text", "Barcode" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

                list.Items[0].Selected = true;
                Find<TextBox>(settings, "tbCoordinatesX").Text = "75";
                list.Items[2].Selected = true;
                Find<TextBox>(settings, "tbOutputPattern").Text = "400638133393";
                Assert.True(settings.ValidateForm());
                Assert.Equal(50, port.OutputElements[0].PositionX);

                settings.Commit();
                Assert.Equal(75, port.OutputElements[0].PositionX);
                Assert.Equal("400638133393", port.OutputElements[2].OutputPattern.PatternString);
                Assert.Equal(BarcodeTypes.CodeEAN13, port.OutputElements[2].BarcodeConfig.BarcodeType);
            }
        }
    }
}
