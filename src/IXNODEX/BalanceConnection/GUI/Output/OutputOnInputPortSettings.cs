/*
 * The output-on-input's own setting inside FormOutputProperties: the input on whose port the
 * packages are sent.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class OutputOnInputPortSettings : OutputPortControl, IBCSubForm, IValidatableIXNODEXForm
    {
        private readonly OutputOnInputPort _port;
        private readonly ComboBox cbInput = new ComboBox { Name = "cbInput", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };

        public OutputOnInputPortSettings(Coordinator coordinator, OutputOnInputPort port)
        {
            _port = port;
            Size = new Size(500, 40);
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.Controls.Add(new Label { Text = "Send on the port of", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(cbInput, 1, 0);
            Controls.Add(layout);

            var inputs = coordinator?.Inputs.ToList() ?? new System.Collections.Generic.List<IInput>();
            cbInput.Items.AddRange(inputs.Cast<object>().ToArray());
            cbInput.SelectedItem = inputs.FirstOrDefault(i => ((IComPortHaver)i).ID == port.InputID);
        }

        public override string Title => "Input";

        public override bool ValidateForm()
        {
            if (cbInput.SelectedItem == null)
            {
                CustomMessageBox.Show("Please choose the input to send on.", "Input");
                return false;
            }
            return true;
        }

        public override void Commit()
        {
            _port.Input = (IComPortHaver)cbInput.SelectedItem;
        }
    }
}
