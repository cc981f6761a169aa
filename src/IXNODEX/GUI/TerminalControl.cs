/*
 * Displays the traffic of a serial port in a read-only rich text box, and sends text or hex typed
 * by the user through the same port. The port's events feed two paths. Sent data is stored and
 * drawn at once. Received bytes are only buffered, and a 100 ms UI timer splits them into
 * LF-terminated entries, flushing a leftover fragment after a second. Every entry lands in one
 * capped list guarded by `_lock`, and most display toggles rebuild the whole box from that list.
 * The input box keeps a command history that can be browsed with arrow or page keys and searched
 * with Ctrl+R.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;
using System.Drawing.Imaging;
using IXNODEX.GUI.Popups;
using IXNODEX.Core;
using IXNODEX.Helper;
using log4net;
using System.Threading;
using System.ComponentModel;
using WeifenLuo.WinFormsUI.Docking;

namespace IXNODEX.GUI
{
    public class TerminalControl : IXNODEXUserControl
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(TerminalControl));

        /// <summary>
        /// Guards `_dataThings` and `_receiveBuffer`, which are touched both from port event
        /// handlers and from the UI timer.
        /// </summary>
        private object _lock = new object();

        private Color _colorSent;
        private Color _colorReceived;
        /// <summary>
        /// Used for manual sent entries; `UpdateScreen` sets it to the same value as `_colorSent`
        /// in both colour modes.
        /// </summary>
        private Color _colorSentManual;
        private List<DataThing> _dataThings = new List<DataThing>();
        /// <summary>
        /// True while Up/Down browse the history, entered when Up is pressed on an empty box.
        /// Leaving the caret off position 0 or pressing another key ends it.
        /// </summary>
        private bool _usedCommandIsInScrollMode = false;
        /// <summary>
        /// Set just before a send from the input box and consumed by the next `HandleSentData`, so
        /// only that entry is flagged as manual.
        /// </summary>
        private bool _nextIsManual = false;
        private IList<string> _usedCommands = new List<string>();
        /// <summary>
        /// Position of the shown command in the history list, or in the filtered list while a
        /// Ctrl+R filter is active; null means browsing has not started.
        /// </summary>
        private int? _usedCommandIndex = null;
        private string _usedCommandFilter = null;
        private int? _sendDelayMs = null;

        private IComPort _comPort;
        public IComPort ComPort
        {
            get
            {
                return _comPort;
            }
            // The handlers are detached from the old port before attaching to the new one, so
            // swapping ports never doubles events; null simply leaves the control unattached.
            set
            {
                if (_comPort != null)
                {
                    _comPort.DataReceived -= ComPort_DataReceived;
                    _comPort.DataSent -= ComPort_DataSent;
                }
                _comPort = value;
                if (_comPort != null)
                {
                    _comPort.DataReceived += ComPort_DataReceived;
                    _comPort.DataSent += ComPort_DataSent;
                }
            }
        }

        public Encoding Encoding { get; set; }

        private System.Windows.Forms.Timer _timer;
        private DateTime _lastScroll = DateTime.Now;
        /// <summary>
        /// Direction of the last drawn entry, or null right after the box was cleared; the append
        /// methods use it to decide on line breaks when timestamps are off.
        /// </summary>
        private bool? lastIsSend = null;

        /// <summary>
        /// One stored chunk of traffic. `TimeStamp` is taken when the entry is created, which for
        /// received data is the timer tick that split it out, not the moment the bytes arrived.
        /// </summary>
        private class DataThing
        {
            public bool IsSendDirection { get; set; }
            public bool IsManual { get; set; }
            public DateTime TimeStamp { get; set; }
            public byte[] Bytes { get; set; }

            public DataThing(byte[] bytes, bool sent, bool isManual)
            {
                TimeStamp = DateTime.Now;
                Bytes = bytes;
                IsSendDirection = sent;
                IsManual = isManual;
            }
        }

        /// <summary>
        /// The terminal keeps at most the specified number of entries; the oldest are dropped.
        /// </summary>
        public int NumberOfLinesLimit { get; set; }

        public TerminalControl() : this(null, null) { }

        /// <summary>
        /// Creates a new TerminalControl.
        /// </summary>
        /// <param name="comPort">Initial com port to use</param>
        public TerminalControl(IComPort comPort, Encoding encoding)
        {
            // The items added below rely on index order: index 0 is Send/Text and index 1 is
            // Receive/Hex, which `SendFromInterface` and `TrySendEnteredText` test by
            // `SelectedIndex`.
            InitializeComponent();

            NumberOfLinesLimit = 2000;

            cbSendReceive.Items.Add("Send");
            cbSendReceive.Items.Add("Receive");
            cbSendReceive.SelectedItem = cbSendReceive.Items[0];

            cbASCIIHex.Items.Add("Text");
            cbASCIIHex.Items.Add("Hex");
            cbASCIIHex.SelectedItem = cbASCIIHex.Items[0];

            Encoding = encoding ?? RawData.DefaultEncoding;

            ComPort = comPort;

            // A Windows Forms timer ticks on the UI thread, so received data is split and drawn
            // there, every 100 ms.
            _timer = new System.Windows.Forms.Timer();
            _timer.Tick += _timer_Tick;
            _timer.Interval = 100;
            _timer.Start();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // Unhooking the events stops the port from calling into a disposed control.
                if (ComPort != null)
                {
                    ComPort.DataReceived -= ComPort_DataReceived;
                    ComPort.DataSent -= ComPort_DataSent;
                }
                if (_timer != null)
                    _timer.Dispose();
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            UpdateScreen();

            ActiveControl = tbDataToSend;
        }

        private void btSendData_Click(object sender, EventArgs e)
        {
            SendFromInterface(forceClear: false);
        }

        /// <summary>
        /// Stores the raw text in history before any CR LF is added, so recalled commands stay
        /// unterminated. The box is cleared only when the send succeeds, keeping the text for a
        /// retry. `forceClear` comes from Alt+Enter and clears even when the clear-after-send
        /// option is off.
        /// </summary>
        private void SendFromInterface(bool forceClear)
        {
            bool interpretAsHex = cbASCIIHex.SelectedIndex == 1;
            var txt = tbDataToSend.Text;
            if (txt == null || txt == "")
                return;
            // History skips only an immediate repeat: sending a, a, b, a records a, b, a.
            if (_usedCommands.LastOrDefault() != txt)
                _usedCommands.Add(txt);
            _usedCommandIndex = null;
            if (chkAppendCRLF.Checked)
                txt += interpretAsHex ? " 0D 0A" : "\r\n";
            bool sent = TrySendEnteredText(txt, interpretAsHex);
            if (sent)
            {
                if (forceClear || chkClearSentDataAfterSend.Checked)
                {
                    tbDataToSend.Text = "";
                    tbDataToSend.Focus();
                }
            }
        }

        /// <summary>
        /// `DataThing` keeps the byte array returned by `AsArray`; trimming happens in the same
        /// lock so the list never exceeds the limit between calls.
        /// </summary>
        private DataThing AddReceivedData(RawData data)
        {
            lock (_lock)
            {
                var result = new DataThing(data.AsArray, false, false);
                _dataThings.Add(result);
                LimitNumberOfDataThings();
                return result;
            }
        }

        private DataThing AddSentData(RawData data, bool isManual)
        {
            lock (_lock)
            {
                var result = new DataThing(data.AsArray, true, isManual);
                _dataThings.Add(result);
                LimitNumberOfDataThings();
                return result;
            }
        }

        /// <summary>
        /// Drops from the front until the count fits, e.g. limit 2000 with 2001 entries removes
        /// index 0. A limit of zero or less empties the list. Text already drawn is not trimmed
        /// until the next `UpdateScreen` rebuild. Callers must hold `_lock`.
        /// </summary>
        private void LimitNumberOfDataThings()
        {
            while (_dataThings.Count > NumberOfLinesLimit)
                _dataThings.RemoveAt(0);
        }

        /// <summary>
        /// Redraws everything from the stored entries, so changed options also apply to old
        /// traffic. `lastIsSend` is reset so the first entry is laid out as if nothing preceded it.
        /// The user's selection is restored afterwards, and the final scroll is still throttled, so
        /// a rebuild within 200 ms of the last scroll does not scroll.
        /// </summary>
        private void UpdateScreen()
        {
            if (chkShowColors.Checked)
            {
                _colorReceived = Color.Black;
                _colorSent = Color.Red;
                _colorSentManual = Color.Red;
            }
            else
            {
                _colorReceived = Color.Black;
                _colorSent = Color.Black;
                _colorSentManual = Color.Black;
            }

            lock (_lock)
            {
                var oldSelStart = rtbTerminal.SelectionStart;
                var oldLen = rtbTerminal.SelectionLength;
                rtbTerminal.BeginUpdate();
                try
                {
                    rtbTerminal.Clear();
                    lastIsSend = null;
                    foreach (var item in _dataThings)
                    {
                        if (item.IsSendDirection)
                            AppendSentDataToDisplay(item, scrollToEnd: false);
                        else
                            AppendReceivedDataToDisplay(item, scrollToEnd: false);
                    }
                    rtbTerminal.SelectionStart = oldSelStart;
                    rtbTerminal.SelectionLength = oldLen;
                }
                finally
                {
                    ScrollToBottomIfDue();
                    rtbTerminal.EndUpdate();
                }
            }
        }

        private void ScrollToBottomIfDue()
        {
            var now = DateTime.Now;
            //scroll at most 5 times a second: after each change (drawing all the chars increases time, so scrolling afterwards seems smoother than each time we add something),
            //and also to prevents crashes (very rare) that seem to occur due to quickfire scrolling done from another thread
            if ((now - _lastScroll).TotalMilliseconds > 200)
            {
                _lastScroll = now;
                rtbTerminal.ScrollToBottom();
            }
        }

        /// <summary>
        /// Hidden entries are skipped when drawn but stay stored, so showing them again brings them
        /// back on rebuild. With timestamps each entry starts with a stamp and ends with a break.
        /// Without timestamps a break is added after this entry only when the previous entry was
        /// received. Example: "OK" received, then "AT" sent gives "OKAT\n". A trailing CR or LF in
        /// the data counts as the break.
        /// </summary>
        private void AppendSentDataToDisplay(DataThing dataThing, bool scrollToEnd)
        {
            if (!chkShowSent.Checked)
                return;

            Color color = dataThing.IsManual ? _colorSentManual : _colorSent;
            var data = DataToTerminalText(dataThing.Bytes);
            bool newLine;
            if (chkShowTimestamp.Checked)
            {
                var line = GetTimeStampString(dataThing.TimeStamp);
                AppendText(line, color: _colorSent);
                newLine = true;
            }
            else
            {
                newLine = lastIsSend.HasValue && lastIsSend != true;
            }

            if (newLine && (data.EndsWith("\r") || data.EndsWith("\n")))
                newLine = false;

            lastIsSend = true;
            AppendText(data + (newLine ? "\n" : ""), color: color);

            if (scrollToEnd)
                ScrollToBottomIfDue();
        }

        /// <summary>
        /// Mirrors `AppendSentDataToDisplay` with the directions swapped: without timestamps the
        /// break follows this entry only when the previous entry was sent.
        /// </summary>
        private void AppendReceivedDataToDisplay(DataThing dataThing, bool scrollToEnd)
        {
            if (!chkShowReceived.Checked)
                return;
            var data = DataToTerminalText(dataThing.Bytes);

            bool newLine;
            if (chkShowTimestamp.Checked)
            {
                var line = GetTimeStampString(dataThing.TimeStamp);
                AppendText(line, color: _colorReceived);
                newLine = true;
            }
            else
            {
                newLine = lastIsSend.HasValue && lastIsSend != false;
            }

            if (newLine)
            {
                if (data.EndsWith("\r") || data.EndsWith("\n"))
                    newLine = false;
            }

            lastIsSend = false;
            AppendText(data + (newLine ? "\n" : ""), color: _colorReceived);

            if (scrollToEnd)
            {
                ScrollToBottomIfDue();
            }
        }
        private string GetTimeStampString(DateTime dateTime)
        {
            return dateTime.ToString() + ": ";
        }

        /// <summary>
        /// In hex mode the hex dump is padded to 80 characters so the " | " and decoded text form a
        /// column; longer dumps push the text right.
        /// </summary>
        private string DataToTerminalText(byte[] bytes)
        {
            var str = Encoding.GetString(bytes);
            if (chkShowHex.Checked)
            {
                var hex = Bytes.ToHexString(bytes);
                return hex.PadRight(80) + " | " + str;
            }
            else
            {
                return str;
            }
        }

        /// <summary>
        /// CR LF and lone CR are first turned into LF, e.g. "a\r\nb\rc" becomes "a\nb\nc". Moving
        /// the selection to the end and replacing it appends the text with the chosen colour or
        /// font. A new `Font` is created only when bold or a font is requested.
        /// </summary>
        private void AppendText(string text, bool bold = false, Color? color = null, Font font = null)
        {
            text = text.Replace("\r\n", "\n");
            text = text.Replace("\r", "\n");

            rtbTerminal.SelectionStart = rtbTerminal.TextLength;
            if (rtbTerminal.TextLength > 0)
            {
                rtbTerminal.SelectionLength = 0;
            }

            if (color.HasValue)
                rtbTerminal.SelectionColor = color.Value;

            if (bold || font != null)
                rtbTerminal.SelectionFont = new Font(font ?? rtbTerminal.Font, bold ? FontStyle.Bold : FontStyle.Regular);
            rtbTerminal.SelectedText = text;
        }

        private void btSaveToDisk_Click(object sender, EventArgs e)
        {
            // Saves the box's current text, so hidden directions, hex columns and timestamps are
            // saved exactly as displayed.
            using (var dialog = new SaveFileDialog())
            {
                dialog.Filter = "Text|*.txt";
                dialog.Title = "Speichern";
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;

                try
                {
                    File.WriteAllText(dialog.FileName, rtbTerminal.Text);
                }
                catch (Exception ex)
                {
                    MessageBox.Show("Fehlgeschlagen: " + ex.Message);
                }
            }
        }

        private void btClear_Click(object sender, EventArgs e)
        {
            // `UpdateScreen` takes `_lock` again; C# locks are reentrant on the same thread, so
            // this does not deadlock.
            lock (_lock)
            {
                _dataThings.Clear();
                UpdateScreen();
            }
        }

        private void TerminalControl_Resize(object sender, EventArgs e)
        {
        }

        #region Handling data/text

        private void ComPort_DataSent(IComPort port, RawData data, string dataAsString)
        {
            HandleSentData(data);
        }

        private RawData _receiveBuffer = new RawData();
        /// <summary>
        /// Runs on whichever thread raises the port event and only copies bytes into
        /// `_receiveBuffer`; splitting and drawing wait for the timer tick.
        /// </summary>
        private int ComPort_DataReceived(IComPort port, byte[] dataBuffer, RawData data)
        {
            lock (_lock)
            {
                _receiveBuffer.Append(data);
            }

            // We have no right to consume the given dataBuffer as it is used outside within a transmitted event that
            // might fail if the buffer is taken from us (not guaranteed)
            return 0;
        }

        private void _timer_Tick(object sender, EventArgs e)
        {
            lock (_lock)
            {
                if (_receiveBuffer.Length > 0)
                {
                    TryHandleReceived();
                }
            }
        }

        /// <summary>
        /// Called from the tick while holding `_lock`. Each LF-terminated piece, LF included,
        /// becomes its own entry, and `FirstReceived` is set to the tick time after each piece.
        /// Example: buffer "AB\nCD" yields entry "AB\n" and keeps "CD". Once more than 1000 ms have
        /// passed since `FirstReceived`, the remaining bytes are added as one entry and the buffer
        /// is cleared.
        /// </summary>
        void TryHandleReceived()
        {
            var now = DateTime.Now;
            while (true)
            {
                int lineEnd = _receiveBuffer.IndexOfFirst(true, new byte[] { (byte)'\n' });
                if (lineEnd < 0)
                {
                    // No LF found 
                    break;
                }

                var line = _receiveBuffer.Take(lineEnd + 1);
                _receiveBuffer.RemoveFromStart(lineEnd + 1);

                AddReceivedDataAndUpdate(line);
                _receiveBuffer.FirstReceived = now;
            }
            if (_receiveBuffer.FirstReceived.HasValue)
            {
                if ((now - _receiveBuffer.FirstReceived.Value).TotalMilliseconds > 1000)
                {
                    AddReceivedDataAndUpdate(_receiveBuffer);
                    _receiveBuffer.Clear();
                }
            }

        }

        /// <summary>
        /// Stream data is dropped before storing, so the filter button affects only new traffic and
        /// cannot bring back skipped entries. While paused, entries are still stored but not drawn;
        /// unpausing rebuilds the box.
        /// </summary>
        private void HandleSentData(RawData data)
        {
            if (chkFilterStream.Checked && data.IsStreamData)
                return;
            var info = this.AddSentData(data, _nextIsManual);
            _nextIsManual = false;
            if (!chkStop.Checked)
                this.InvokeSafe(() => AppendSentDataToDisplay(info, true));
        }

        /// <summary>
        /// Received entries whose decoded text starts with "SJR " are dropped when the filter is
        /// on, and null is returned.
        /// </summary>
        private DataThing AddReceivedDataAndUpdate(RawData data)
        {
            if (chkFilterStream.Checked && data.ToEncodedString().StartsWith("SJR "))
                return null;
            var info = AddReceivedData(data);
            if (!chkStop.Checked)
                this.InvokeSafe(() => AppendReceivedDataToDisplay(info, true));
            return info;
        }

        #endregion

        /// <summary>
        /// Enter sends and suppresses the key press; Alt+Enter also forces the box to clear, and
        /// Ctrl+Enter does nothing here. Up starts history browsing only from an empty box or while
        /// already browsing with the caret at position 0. PageUp/PageDown always browse. Ctrl+R
        /// captures the current text as a filter on its first press and then steps back through
        /// matching commands. Any other key ends both modes.
        /// </summary>
        private void tbDataToSend_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    if (e.Control)
                    {
                    }
                    else
                    {
                        e.SuppressKeyPress = true;
                        SendFromInterface(forceClear: e.Alt);
                    }
                    break;
                case Keys.Up:
                    if (tbDataToSend.Text == "")
                        _usedCommandIsInScrollMode = true;
                    else if (tbDataToSend.SelectionStart != 0)
                        _usedCommandIsInScrollMode = false;
                    if (_usedCommandIsInScrollMode)
                        SelectNextUsedCommand(1);
                    break;
                case Keys.Down:
                    if (tbDataToSend.SelectionStart != 0)
                        _usedCommandIsInScrollMode = false;
                    if (_usedCommandIsInScrollMode)
                        SelectNextUsedCommand(-1);
                    break;
                case Keys.PageUp:
                    SelectNextUsedCommand(1);
                    break;
                case Keys.PageDown:
                    SelectNextUsedCommand(-1);
                    break;
                default:
                    if (e.KeyCode == Keys.R && e.Control)
                    {
                        if (_usedCommandFilter == null)
                            _usedCommandFilter = tbDataToSend.Text;
                        SelectNextUsedCommand(1);
                    }
                    else
                    {
                        _usedCommandFilter = null;
                        _usedCommandIsInScrollMode = false;
                    }
                    break;
            }
        }

        /// <summary>
        /// A positive offset moves to older commands and a negative one to newer. Starting (blank
        /// box or no index) only works going back and loads the newest command. Example with
        /// history a, b, c: Up shows c (index 2), Up shows b (1), Down shows c (2), and a further
        /// Down stays because index 3 is out of range.
        /// </summary>
        private void SelectNextUsedCommand(int offset)
        {
            var list = _usedCommands;
            if (_usedCommandFilter != null)
                list = _usedCommands.Where(u => u.ContainsCaseInsensitive(_usedCommandFilter)).ToList();
            if (list.IsNullOrEmpty())
                return;
            if (tbDataToSend.Text.IsNullOrWhitespace() || _usedCommandIndex == null)
            {
                if (offset < 0)
                    return;
                tbDataToSend.Text = list.Last();
                _usedCommandIndex = list.Count - 1;
            }
            else
            {
                int? newIndex = _usedCommandIndex - offset;
                if (newIndex >= 0 && newIndex < list.Count)
                {
                    tbDataToSend.Text = list[newIndex.Value];
                    _usedCommandIndex = newIndex;
                }
            }
        }

        private void chkAppendCRLF_CheckedChanged(object sender, EventArgs e)
        {
            UpdateScreen();
        }

        private void chkShowReceived_CheckedChanged(object sender, EventArgs e)
        {
            UpdateScreen();
        }

        private void chkShowSent_CheckedChanged(object sender, EventArgs e)
        {
            UpdateScreen();
        }

        private void chkShowHex_CheckedChanged(object sender, EventArgs e)
        {
            UpdateScreen();
        }

        private void chkShowColors_CheckedChanged(object sender, EventArgs e)
        {
            UpdateScreen();
        }

        private void chkShowTimestamp_CheckedChanged(object sender, EventArgs e)
        {
            UpdateScreen();
        }

        private void chkClearSentDataAfterSend_CheckedChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Pausing needs no redraw; unpausing rebuilds the box so entries stored while paused
        /// appear.
        /// </summary>
        private void chkStop_CheckedChanged(object sender, EventArgs e)
        {
            if (chkStop.Checked)
                return;
            UpdateScreen();
        }

        /// <summary>
        /// The delay sleeps on the calling thread, which for button and key handlers is the UI
        /// thread, so the control is frozen for that time. Exceptions are logged and shown, and
        /// false keeps the entered text in the box.
        /// </summary>
        private bool TrySendEnteredText(string txt, bool interpretAsHex)
        {
            if (_sendDelayMs != null)
                Thread.Sleep(_sendDelayMs.Value);

            try
            {
                bool asSimulated = cbSendReceive.SelectedIndex == 1;
                bool success = SendEnteredText(txt, interpretAsHex, asSimulated);
                return success;
            }
            catch (Exception ex)
            {
                _logger.Error("Error sending text: " + ex.FlatMessage());
                MessageBox.Show("Error sending text: " + ex.FlatMessage());
                return false;
            }
        }

        /// <summary>
        /// Whitespace-only input is rejected even after CR LF was appended, since "\r\n" is
        /// whitespace too. In hex mode the text is parsed by `Bytes.StringToBytes`; otherwise it is
        /// encoded with the control's `Encoding`. Receive mode hands the data to `SimulateReceive`
        /// instead of `Send`.
        /// </summary>
        private bool SendEnteredText(string txt, bool interpretAsHex, bool asSimulated)
        {
            if (txt.IsNullOrWhitespace())
            {
                _logger.Error("No text given.");
                return false;
            }
            if (ComPort == null)
            {
                _logger.Error("No comport set.");
                return false;
            }

            byte[] data;
            if (interpretAsHex)
                data = Bytes.StringToBytes(txt);
            else
                data = Encoding.GetBytes(txt);

            var rd = new RawData(data);
            rd.Encoding = Encoding;

            _nextIsManual = true;
            Result res;
            if (asSimulated)
                res = ComPort.SimulateReceive(rd);
            else
                res = ComPort.Send(rd);
            return res.IsSuccess;
        }

        /// <summary>
        /// With `CheckOnClick`, `Checked` already holds the new state when Click fires. Any parse
        /// failure, including a cancelled input box, turns the option back off.
        /// </summary>
        private void chkAddSendDelay_Click(object sender, EventArgs e)
        {
            if (!chkAddSendDelay.Checked)
            {
                _sendDelayMs = null;
            }
            else
            {
                string txt = InputBox.Show("Delay in ms", "Set Delay", "5000", false);
                try
                {
                    int val = int.Parse(txt);
                    _sendDelayMs = val;
                }
                catch (Exception)
                {
                    MessageBox.Show("Entered value is not a number. Setting send delay failed.");
                    _sendDelayMs = null;
                    chkAddSendDelay.Checked = false;
                }
            }
        }

        #region Component Designer generated code

        private IContainer components = null;
        private IXNODEXToolStrip toolStrip1;
        private RichTextBoxWithBeginUpdate rtbTerminal;
        private ToolStripButton chkShowHex;
        private ToolStripButton chkShowColors;
        private ToolStripButton chkShowTimestamp;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripButton chkShowReceived;
        private ToolStripButton chkShowSent;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripButton chkAppendCRLF;
        private ToolStripDropDownButton cbEncoding;
        private ToolStripMenuItem aSCIIToolStripMenuItem;
        private ToolStripButton btClear;
        private ToolStripButton chkClearSentDataAfterSend;
        private ToolStripButton btSaveToDisk;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton chkStop;
        private ToolStripButton chkFilterStream;
        private Button btSendData;
        private TextBox tbDataToSend;
        private ComboBox cbSendReceive;
        private SplitContainer splitContainer1;
        private ToolStripButton chkAddSendDelay;
        private ComboBox cbASCIIHex;

        /// <summary>
        /// Initial toggles: clear-after-send, append CR LF, show received, show sent, colours and
        /// timestamps start checked. Hex, stream filter, send delay and pause start unchecked. The
        /// stream filter has no change handler, so it takes effect on new traffic only.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(TerminalControl));
            splitContainer1 = new SplitContainer();
            rtbTerminal = new RichTextBoxWithBeginUpdate();
            btSendData = new Button();
            cbSendReceive = new ComboBox();
            tbDataToSend = new TextBox();
            toolStrip1 = new IXNODEXToolStrip();
            cbEncoding = new ToolStripDropDownButton();
            aSCIIToolStripMenuItem = new ToolStripMenuItem();
            chkClearSentDataAfterSend = new ToolStripButton();
            chkAppendCRLF = new ToolStripButton();
            chkAddSendDelay = new ToolStripButton();
            toolStripSeparator3 = new ToolStripSeparator();
            chkShowReceived = new ToolStripButton();
            chkShowSent = new ToolStripButton();
            toolStripSeparator2 = new ToolStripSeparator();
            chkFilterStream = new ToolStripButton();
            chkShowHex = new ToolStripButton();
            chkShowColors = new ToolStripButton();
            chkShowTimestamp = new ToolStripButton();
            toolStripSeparator1 = new ToolStripSeparator();
            btSaveToDisk = new ToolStripButton();
            btClear = new ToolStripButton();
            toolStripSeparator4 = new ToolStripSeparator();
            chkStop = new ToolStripButton();
            cbASCIIHex = new ComboBox();
            ((ISupportInitialize)splitContainer1).BeginInit();
            splitContainer1.Panel1.SuspendLayout();
            splitContainer1.Panel2.SuspendLayout();
            splitContainer1.SuspendLayout();
            toolStrip1.SuspendLayout();
            SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(splitContainer1, "splitContainer1");
            splitContainer1.Name = "splitContainer1";
            splitContainer1.Panel1.Controls.Add(rtbTerminal);
            splitContainer1.Panel2.Controls.Add(cbASCIIHex);
            splitContainer1.Panel2.Controls.Add(btSendData);
            splitContainer1.Panel2.Controls.Add(cbSendReceive);
            splitContainer1.Panel2.Controls.Add(tbDataToSend);
            // 
            // rtbTerminal
            // 
            resources.ApplyResources(rtbTerminal, "rtbTerminal");
            rtbTerminal.Name = "rtbTerminal";
            rtbTerminal.ReadOnly = true;
            // 
            // btSendData
            // 
            resources.ApplyResources(btSendData, "btSendData");
            btSendData.Image = CoreResources.Gnome_Emblem_Default_32;
            btSendData.Name = "btSendData";
            btSendData.UseVisualStyleBackColor = true;
            btSendData.Click += btSendData_Click;
            // 
            // cbSendReceive
            // 
            cbSendReceive.DropDownStyle = ComboBoxStyle.DropDownList;
            cbSendReceive.FormattingEnabled = true;
            resources.ApplyResources(cbSendReceive, "cbSendReceive");
            cbSendReceive.Name = "cbSendReceive";
            // 
            // tbDataToSend
            // 
            resources.ApplyResources(tbDataToSend, "tbDataToSend");
            tbDataToSend.Name = "tbDataToSend";
            tbDataToSend.KeyDown += tbDataToSend_KeyDown;
            // 
            // toolStrip1
            // 
            resources.ApplyResources(toolStrip1, "toolStrip1");
            toolStrip1.Items.AddRange(new ToolStripItem[] {
                cbEncoding,
                chkClearSentDataAfterSend,
                chkAppendCRLF,
                chkAddSendDelay,
                toolStripSeparator3,
                chkShowReceived,
                chkShowSent,
                toolStripSeparator2,
                chkFilterStream,
                chkShowHex,
                chkShowColors,
                chkShowTimestamp,
                toolStripSeparator1,
                btSaveToDisk,
                btClear,
                toolStripSeparator4,
                chkStop});
            toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
            toolStrip1.Name = "toolStrip1";
            // 
            // cbEncoding
            // 
            cbEncoding.DisplayStyle = ToolStripItemDisplayStyle.Image;
            cbEncoding.DropDownItems.AddRange(new ToolStripItem[] {
                aSCIIToolStripMenuItem});
            cbEncoding.Image = CoreResources.Gnome_Preferences_Desktop_Font_32;
            cbEncoding.Name = "cbEncoding";
            resources.ApplyResources(cbEncoding, "cbEncoding");
            // 
            // aSCIIToolStripMenuItem
            // 
            aSCIIToolStripMenuItem.Image = CoreResources.Gnome_Preferences_Desktop_Font_32;
            aSCIIToolStripMenuItem.Name = "aSCIIToolStripMenuItem";
            resources.ApplyResources(aSCIIToolStripMenuItem, "aSCIIToolStripMenuItem");
            // 
            // chkClearSentDataAfterSend
            // 
            chkClearSentDataAfterSend.Checked = true;
            chkClearSentDataAfterSend.CheckOnClick = true;
            chkClearSentDataAfterSend.CheckState = CheckState.Checked;
            chkClearSentDataAfterSend.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkClearSentDataAfterSend.Image = CoreResources.GnomeEditDelete;
            chkClearSentDataAfterSend.Name = "chkClearSentDataAfterSend";
            resources.ApplyResources(chkClearSentDataAfterSend, "chkClearSentDataAfterSend");
            chkClearSentDataAfterSend.CheckedChanged += chkClearSentDataAfterSend_CheckedChanged;
            // 
            // chkAppendCRLF
            // 
            chkAppendCRLF.Checked = true;
            chkAppendCRLF.CheckOnClick = true;
            chkAppendCRLF.CheckState = CheckState.Checked;
            chkAppendCRLF.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkAppendCRLF.Image = CoreResources.Gnome_Object_Rotate_Left_32;
            chkAppendCRLF.Name = "chkAppendCRLF";
            resources.ApplyResources(chkAppendCRLF, "chkAppendCRLF");
            chkAppendCRLF.CheckedChanged += chkAppendCRLF_CheckedChanged;
            // 
            // chkAddSendDelay
            // 
            chkAddSendDelay.CheckOnClick = true;
            chkAddSendDelay.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkAddSendDelay.Image = CoreResources.Gnome_Timezone_48;
            chkAddSendDelay.Name = "chkAddSendDelay";
            resources.ApplyResources(chkAddSendDelay, "chkAddSendDelay");
            chkAddSendDelay.Click += chkAddSendDelay_Click;
            // 
            // toolStripSeparator3
            // 
            toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(toolStripSeparator3, "toolStripSeparator3");
            // 
            // chkShowReceived
            // 
            chkShowReceived.Checked = true;
            chkShowReceived.CheckOnClick = true;
            chkShowReceived.CheckState = CheckState.Checked;
            chkShowReceived.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkShowReceived.Image = CoreResources.Gnome_Go_Previous_32;
            chkShowReceived.Name = "chkShowReceived";
            resources.ApplyResources(chkShowReceived, "chkShowReceived");
            chkShowReceived.CheckedChanged += chkShowReceived_CheckedChanged;
            // 
            // chkShowSent
            // 
            chkShowSent.Checked = true;
            chkShowSent.CheckOnClick = true;
            chkShowSent.CheckState = CheckState.Checked;
            chkShowSent.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkShowSent.Image = CoreResources.Gnome_Go_Next_32;
            chkShowSent.Name = "chkShowSent";
            resources.ApplyResources(chkShowSent, "chkShowSent");
            chkShowSent.CheckedChanged += chkShowSent_CheckedChanged;
            // 
            // toolStripSeparator2
            // 
            toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
            // 
            // chkFilterStream
            // 
            chkFilterStream.CheckOnClick = true;
            chkFilterStream.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkFilterStream.Image = CoreResources.filter;
            chkFilterStream.Name = "chkFilterStream";
            resources.ApplyResources(chkFilterStream, "chkFilterStream");
            // 
            // chkShowHex
            // 
            chkShowHex.CheckOnClick = true;
            chkShowHex.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkShowHex.Image = CoreResources.Gnome_Accessories_Calculator_32;
            chkShowHex.Name = "chkShowHex";
            resources.ApplyResources(chkShowHex, "chkShowHex");
            chkShowHex.CheckedChanged += chkShowHex_CheckedChanged;
            // 
            // chkShowColors
            // 
            chkShowColors.Checked = true;
            chkShowColors.CheckOnClick = true;
            chkShowColors.CheckState = CheckState.Checked;
            chkShowColors.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkShowColors.Image = CoreResources.Colors;
            chkShowColors.Name = "chkShowColors";
            resources.ApplyResources(chkShowColors, "chkShowColors");
            chkShowColors.CheckedChanged += chkShowColors_CheckedChanged;
            // 
            // chkShowTimestamp
            // 
            chkShowTimestamp.Checked = true;
            chkShowTimestamp.CheckOnClick = true;
            chkShowTimestamp.CheckState = CheckState.Checked;
            chkShowTimestamp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkShowTimestamp.Image = CoreResources.Clock;
            chkShowTimestamp.Name = "chkShowTimestamp";
            resources.ApplyResources(chkShowTimestamp, "chkShowTimestamp");
            chkShowTimestamp.CheckedChanged += chkShowTimestamp_CheckedChanged;
            // 
            // toolStripSeparator1
            // 
            toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            // 
            // btSaveToDisk
            // 
            btSaveToDisk.DisplayStyle = ToolStripItemDisplayStyle.Image;
            btSaveToDisk.Image = CoreResources.Gnome_Media_Floppy_32;
            btSaveToDisk.Name = "btSaveToDisk";
            resources.ApplyResources(btSaveToDisk, "btSaveToDisk");
            btSaveToDisk.Click += btSaveToDisk_Click;
            // 
            // btClear
            // 
            btClear.Image = CoreResources.GnomeEditClear;
            btClear.Name = "btClear";
            resources.ApplyResources(btClear, "btClear");
            btClear.Click += btClear_Click;
            // 
            // toolStripSeparator4
            // 
            toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(toolStripSeparator4, "toolStripSeparator4");
            // 
            // chkStop
            // 
            chkStop.CheckOnClick = true;
            chkStop.DisplayStyle = ToolStripItemDisplayStyle.Image;
            chkStop.Image = CoreResources.paused;
            chkStop.Name = "chkStop";
            resources.ApplyResources(chkStop, "chkStop");
            chkStop.CheckedChanged += chkStop_CheckedChanged;
            // 
            // cbASCIIHex
            // 
            cbASCIIHex.DropDownStyle = ComboBoxStyle.DropDownList;
            cbASCIIHex.FormattingEnabled = true;
            resources.ApplyResources(cbASCIIHex, "cbASCIIHex");
            cbASCIIHex.Name = "cbASCIIHex";
            // 
            // TerminalControl
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(splitContainer1);
            Controls.Add(toolStrip1);
            Name = "TerminalControl";
            Resize += TerminalControl_Resize;
            splitContainer1.Panel1.ResumeLayout(false);
            splitContainer1.Panel2.ResumeLayout(false);
            splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)splitContainer1).EndInit();
            splitContainer1.ResumeLayout(false);
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
