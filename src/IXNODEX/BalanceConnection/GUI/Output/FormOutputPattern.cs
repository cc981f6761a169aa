/*
 * The pattern editor that the output settings screens open from their "edit pattern" buttons: the
 * pattern text, its decimal point toggle and, where the caller offers it, whether key presses in
 * braces stay literal. On OK it writes them into the pattern it was given (the callers read the
 * pattern back); Cancel leaves it as it was. Written from its callers' use.
 */
using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class FormOutputPattern : Form
    {
        private readonly TextBox tbPattern = new TextBox { Name = "tbPattern", Multiline = true, ScrollBars = ScrollBars.Vertical, Dock = DockStyle.Fill };
        private readonly CheckBox chkDecimalPointToggle = new CheckBox { Name = "chkDecimalPointToggle", Text = "Toggle the decimal point", AutoSize = true };
        private readonly CheckBox chkDisableKeyPresses = new CheckBox { Name = "chkDisableKeyPresses", Text = "Text in braces stays literal (no key presses)", AutoSize = true };

        public FormOutputPattern(OutputPattern pattern, bool offerDisableKeyPresses)
        {
            Text = "Output pattern";
            Size = new Size(520, 300);
            StartPosition = FormStartPosition.CenterParent;
            tbPattern.Text = pattern.PatternString;
            chkDecimalPointToggle.Checked = pattern.DecimalPointToggle;
            chkDisableKeyPresses.Checked = pattern.DisableKeyPresses;
            chkDisableKeyPresses.Visible = offerDisableKeyPresses;

            var options = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 64, FlowDirection = FlowDirection.TopDown };
            options.Controls.Add(chkDecimalPointToggle);
            options.Controls.Add(chkDisableKeyPresses);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var btCancel = new Button { Name = "btCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var btOK = new Button { Name = "btOK", Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOK);
            Controls.Add(tbPattern);
            Controls.Add(options);
            Controls.Add(buttons);
            AcceptButton = btOK;
            CancelButton = btCancel;
        }

        /// <summary>
        /// Shows the editor for the pattern; on OK the pattern holds what was set.
        /// </summary>
        public static DialogResult ShowDialog(UserInstanceConfiguration instanceConfiguration, OutputPattern pattern,
            bool supportPackageNumber = false, ParsedData exampleData = null, bool offerDisableKeyPresses = false, bool onlyRawData = false)
        {
            using (var form = new FormOutputPattern(pattern, offerDisableKeyPresses))
            {
                var result = form.ShowDialog();
                if (result == DialogResult.OK)
                {
                    pattern.PatternString = form.tbPattern.Text;
                    pattern.DecimalPointToggle = form.chkDecimalPointToggle.Checked;
                    if (offerDisableKeyPresses)
                        pattern.DisableKeyPresses = form.chkDisableKeyPresses.Checked;
                }
                return result;
            }
        }
    }
}
