/*
 * The editor of a target file name pattern that the spreadsheet output screens open: the pattern
 * text (variables of the file rolling strategies such as {NR} allowed) and a button that browses
 * for a file. On OK the caller reads Pattern. Written from its callers' use.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    public class FormFileNamePattern : Form
    {
        private readonly TextBox tbPattern = new TextBox { Name = "tbPattern", Dock = DockStyle.Fill };

        /// <param name="watchedOutputFile">the pattern names a target file the output writes to and keeps (a sheet name for Google Sheets)</param>
        public FormFileNamePattern(UserInstanceConfiguration instanceConfiguration, bool watchedOutputFile = false)
        {
            Text = "Target file name";
            Size = new Size(520, 130);
            StartPosition = FormStartPosition.CenterParent;
            var btBrowse = new Button { Name = "btBrowse", Text = "...", Dock = DockStyle.Right, Width = 32, Visible = !watchedOutputFile };
            btBrowse.Click += (s, e) =>
            {
                using (var dlg = new SaveFileDialog { Filter = DefaultBrowseFilter ?? "", FileName = tbPattern.Text, OverwritePrompt = false })
                    if (dlg.ShowDialog(this) == DialogResult.OK) tbPattern.Text = dlg.FileName;
            };
            var row = new Panel { Dock = DockStyle.Top, Height = 28, Padding = new Padding(6, 4, 6, 0) };
            row.Controls.Add(tbPattern);
            row.Controls.Add(btBrowse);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var btCancel = new Button { Name = "btCancel", Text = "Cancel", DialogResult = DialogResult.Cancel };
            var btOK = new Button { Name = "btOK", Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOK);
            Controls.Add(row);
            Controls.Add(buttons);
            AcceptButton = btOK;
            CancelButton = btCancel;
        }

        public string Pattern
        {
            get => tbPattern.Text;
            set => tbPattern.Text = value;
        }

        /// <summary>The filter of the browse dialog, e.g. "Excel|*.xlsx"; null for all files.</summary>
        public string DefaultBrowseFilter { get; set; }
    }
}
