/*
 * Shown when a kind of output or filter is clicked that the licence does not reach: which licence
 * it needs and which one runs. Nothing is bought and no key is made here.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    public class FormLicenseAd : BCUserControl
    {
        private readonly BCLicenseModes _required;
        private readonly Button btOK = new Button { Name = "btOK", Text = "OK", Anchor = AnchorStyles.Right };

        public FormLicenseAd(BCLicenseModes required)
        {
            _required = required;
            Size = new Size(420, 150);
            var text = new Label
            {
                Name = "lbMessage",
                Dock = DockStyle.Fill,
                Padding = new Padding(10),
                Text = "This function needs the " + required + " licence (or a higher one). "
                    + "This program runs as " + BCCoreAssemblyConfiguration.LicenseMode
                    + (BCCoreAssemblyConfiguration.DemoExpired ? " (the demo period is over)" : "") + "."
            };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(btOK);
            Controls.Add(text);
            Controls.Add(buttons);
            btOK.Click += (s, e) => OnDialogCanClose(DialogResult.OK);
        }

        public override string Title => _required + " licence";

        public static void Show(BCLicenseModes licenseModeRequired)
        {
            using (var ad = new FormLicenseAd(licenseModeRequired))
                ad.ShowDialog();
        }
    }
}
