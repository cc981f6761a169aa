/*
 * Shows the statistics of one input (006 InputStatistics): packages and bytes received, erroneous
 * packages, packages and bytes sent. A timer refreshes the numbers every second; Reset sets them
 * to zero.
 */
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.Ports
{
    public class FormInputStatistics : BCUserControl
    {
        private readonly IInput _input;
        private readonly ListView lvStatistics = new ListView { Name = "lvStatistics", Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
        private readonly Button btReset = new Button { Name = "btReset", Text = "Reset" };
        private readonly Button btCancel = new Button { Name = "btCancel", Text = "Close" };
        private readonly Timer _timer = new Timer { Interval = 1000 };

        public FormInputStatistics(IInput input)
        {
            _input = input;
            Size = new Size(360, 220);
            lvStatistics.Columns.Add("", 200);
            lvStatistics.Columns.Add("", 120);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btReset);
            Controls.Add(lvStatistics);
            Controls.Add(buttons);

            btReset.Click += (s, e) => { _input.Statistics.Reset(); RefreshStatistics(); };
            btCancel.Click += (s, e) => OnDialogCanClose(DialogResult.Cancel);
            _timer.Tick += (s, e) => RefreshStatistics();
            _timer.Start();
            RefreshStatistics();
        }

        public override string Title => "Statistics: " + _input.Description;

        /// <summary>
        /// Shows the input's numbers as they are now.
        /// </summary>
        public void RefreshStatistics()
        {
            var statistics = _input.Statistics;
            lvStatistics.BeginUpdate();
            lvStatistics.Items.Clear();
            Add("Packages received", statistics.PackagesReceived);
            Add("Erroneous packages received", statistics.PackagesErroneousReceived);
            Add("Bytes received", statistics.BytesReceived);
            Add("Packages sent", statistics.PackagesSent);
            Add("Bytes sent", statistics.BytesSent);
            lvStatistics.EndUpdate();
        }

        private void Add(string name, long value)
        {
            lvStatistics.Items.Add(new ListViewItem(new[] { name, value.ToString() }) { Name = name });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
