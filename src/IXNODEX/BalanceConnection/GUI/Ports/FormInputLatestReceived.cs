/*
 * A floating window with the latest packages that the parser of one input made: the time and the
 * text received, newest at the top, at most MaxEntries.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.GUI;

namespace IXNODEX.BalanceConnection.GUI.Ports
{
    public class FormInputLatestReceived : BCUserControl
    {
        public const int MaxEntries = 50;

        private readonly Coordinator.Input _input;
        private readonly IComParser _parser;
        private readonly ListBox lbReceived = new ListBox { Name = "lbReceived", Dock = DockStyle.Fill, IntegralHeight = false };

        public FormInputLatestReceived(Coordinator coordinator, Coordinator.Input input)
        {
            _input = input;
            Size = new Size(480, 300);
            Controls.Add(lbReceived);
            _parser = input.Parser;
            if (_parser != null) _parser.ParsedDataAvailable += Parser_ParsedDataAvailable;
        }

        public override string Title => "Latest received: " + _input.DescriptionWithUserDescription;

        private void Parser_ParsedDataAvailable(IPipelinePackageSource source, IComParser parser, ParsedData data)
        {
            var raw = data.NewRawData ?? data.AllRawData;
            var text = DateTime.Now.ToString("HH:mm:ss.fff") + "  " + (raw == null ? "" : raw.ToEncodedString(_input.Encoding ?? RawData.DefaultEncoding).Trim());
            this.BeginInvokeIfRequired(c =>
            {
                c.lbReceived.Items.Insert(0, text);
                while (c.lbReceived.Items.Count > MaxEntries) c.lbReceived.Items.RemoveAt(c.lbReceived.Items.Count - 1);
            });
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _parser != null) _parser.ParsedDataAvailable -= Parser_ParsedDataAvailable;
            base.Dispose(disposing);
        }
    }
}
