/*
 * The file output's own settings inside FormOutputProperties: the file path pattern (with {DATE},
 * {TIME}… and, for batches, {NR}), when a new file is taken (on open, on each package, by batch)
 * and whether a running number is added to a name that is taken.
 */
using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class FileOutputPortSettings : OutputPortControl, IBCSubForm, IValidatableIXNODEXForm
    {
        private const string NewOnOpen = "New file on open";
        private const string NewOnReceive = "File name worked out for each package";
        private const string Batch = "Batch files ({NR})";

        private readonly FileOutputPort _port;
        private readonly TextBox tbFilePath = new TextBox { Name = "tbFilePath", Dock = DockStyle.Fill };
        private readonly ComboBox cbRollingStrategy = new ComboBox { Name = "cbRollingStrategy", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly CheckBox chkIncrementNumber = new CheckBox { Name = "chkIncrementNumber", Text = "Add a running number to a name that is taken", AutoSize = true };

        public FileOutputPortSettings(FileOutputPort port)
        {
            _port = port;
            Size = new Size(500, 100);
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.Controls.Add(new Label { Text = "File", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(tbFilePath, 1, 0);
            layout.Controls.Add(new Label { Text = "New file", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(cbRollingStrategy, 1, 1);
            layout.Controls.Add(chkIncrementNumber, 1, 2);
            Controls.Add(layout);

            cbRollingStrategy.Items.AddRange(new object[] { NewOnOpen, NewOnReceive, Batch });
            var strategy = port.FileRollingStrategy;
            tbFilePath.Text = (strategy as IPatternFileRollingStrategy)?.FilePathPattern ?? "";
            cbRollingStrategy.SelectedItem = strategy is NewOnOpenFileRollingStrategy ? NewOnOpen : strategy is BatchFileRollingStrategy ? Batch : NewOnReceive;
            chkIncrementNumber.Checked = strategy?.IncrementNumber ?? false;
        }

        public override string Title => "File";

        public override bool ValidateForm()
        {
            if (string.IsNullOrWhiteSpace(tbFilePath.Text))
            {
                CustomMessageBox.Show("Please give the file to write to.", "File");
                return false;
            }
            return true;
        }

        public override void Commit()
        {
            FileRollingStrategy strategy;
            switch ((string)cbRollingStrategy.SelectedItem)
            {
                case NewOnOpen: strategy = new NewOnOpenFileRollingStrategy(tbFilePath.Text); break;
                case Batch: strategy = new BatchFileRollingStrategy(tbFilePath.Text); break;
                default: strategy = new NewOnReceiveFileRollingStrategy(tbFilePath.Text); break;
            }
            strategy.IncrementNumber = chkIncrementNumber.Checked;
            _port.FileRollingStrategy = strategy;
        }
    }
}
