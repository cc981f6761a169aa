/*
 * The dialog that the rendered printer settings open from their barcode button: the barcode kind
 * and height of one print element, edited in a BarCodeShapesControl. On OK, when the control
 * accepts the values, BarcodeConfig holds the edited configuration; Cancel leaves it as it was
 * given. Written from its caller's use.
 */
using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Barcode;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class BarcodeDialog : Form
    {
        private BarCodeShapesControl _control;

        /// <summary>
        /// The configuration edited; null (no barcode yet) opens with Code 128, 10 mm high.
        /// </summary>
        public BarcodeConfiguration BarcodeConfig { get; set; }

        public BarcodeDialog()
        {
            Text = "Barcode";
            StartPosition = FormStartPosition.CenterParent;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var btCancel = new Button { Name = "btCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var btOK = new Button { Name = "btOK", Text = "OK" };
            btOK.Click += (s, e) => Accept();
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOK);
            Controls.Add(buttons);
            AcceptButton = btOK;
            CancelButton = btCancel;
        }

        protected override void OnLoad(System.EventArgs e)
        {
            var config = BarcodeConfig == null ? new BarcodeConfiguration(BarcodeTypes.Code128, 10) : new BarcodeConfiguration(BarcodeConfig.BarcodeType, BarcodeConfig.BarcodeHeightMm);
            // The control's height box is shared with shapes and also writes a shape configuration.
            _control = new BarCodeShapesControl(new PrintElementDefinition { BarcodeConfig = config, ShapeConfig = new PrintShapeConfiguration() }) { Dock = DockStyle.Fill };
            ClientSize = new Size(_control.Width, _control.Height + 36);
            Controls.Add(_control);
            _control.BringToFront();
            base.OnLoad(e);
        }

        private void Accept()
        {
            var error = _control.SaveCurrent();
            if (error.Length > 0)
            {
                CustomMessageBox.Show(error, "");
                return;
            }
            BarcodeConfig = _control.BarShapeData.BarcodeConfig;
            DialogResult = DialogResult.OK;
        }
    }
}
