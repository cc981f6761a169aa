/*
 * A floating window with the latest packages that one output or filter received (the ones it
 * keeps, then each new one as it comes): the time and the package, newest at the top.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.GUI;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class FormOutputLatestReceived : BCUserControl
    {
        public const int MaxEntries = 100;

        private readonly IOutputPipelineElement _output;
        private readonly ListBox lbReceived = new ListBox { Name = "lbReceived", Dock = DockStyle.Fill, IntegralHeight = false };

        public FormOutputLatestReceived(IOutputPipelineElement output)
        {
            _output = output;
            Size = new Size(520, 300);
            Controls.Add(lbReceived);
            foreach (var package in output.GetLatestPackages().Reverse().Take(MaxEntries))
                lbReceived.Items.Add(Line(package));
            output.DataReceived += Output_DataReceived;
        }

        public override string Title => "Latest packages: " + _output.DescriptionWithUserDescription;

        private static string Line(PipelinePackage package) => package.CreationDate.ToString("HH:mm:ss.fff") + "  " + package;

        private bool Output_DataReceived(PipelinePackage package)
        {
            var text = Line(package);
            this.BeginInvokeIfRequired(c =>
            {
                c.lbReceived.Items.Insert(0, text);
                while (c.lbReceived.Items.Count > MaxEntries) c.lbReceived.Items.RemoveAt(c.lbReceived.Items.Count - 1);
            });
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _output.DataReceived -= Output_DataReceived;
            base.Dispose(disposing);
        }
    }
}
