/*
 * A WinForms terminal view for a COM port. It subscribes to the port's sent and received events,
 * stores each chunk as a timestamped record in a bounded list, and renders the records into a rich
 * text box with optional colors, timestamps and hex. Received bytes are first appended to a capped
 * buffer under a shared lock. A 100 ms UI timer later cuts that buffer into lines, or flushes a
 * fragment that has waited more than 500 ms. An input box sends typed text or hex, keeps a history
 * browsable by keys and Ctrl+R search, and the view can be exported to a file whose extension
 * picks the format.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output.Helpers;
using static IXNODEX.Helper;
using IXNODEX.GUI;
using log4net;
using WeifenLuo.WinFormsUI.Docking;

namespace IXNODEX.BalanceConnection.GUI.TC
{
    using IComPort = IXNODEX.BalanceConnection.Com.IComPort;
    /// <summary>
    /// User control made of a read-only terminal pane, a toolbar of toggles and an input row; the
    /// record list and the receive buffer are guarded by _lock.
    /// </summary>
    public class TerminalControl : IXNODEXUserControl
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(TerminalControl));

        /// <summary>
        /// Chosen by UpdateScreen from chkShowColors; timestamps of sent records always use
        /// _colorSent, even for manual ones.
        /// </summary>
        private Color _colorSent;
        private Color _colorReceived;

        private Color _colorSentManual;

        /// <summary>
        /// Records in arrival order; trimmed from the front to NumberOfLinesLimit and replayed in
        /// full whenever the display is rebuilt.
        /// </summary>
        private List<DataThing> _dataThings;

        /// <summary>
        /// Set by SendEnteredText just before a send and reset by the next sent event, so the echo
        /// of an input-box send is stored as manual.
        /// </summary>
        private bool _nextIsManual;

        /// <summary>
        /// Texts entered in the input box; a text is added only if it differs from the last entry,
        /// so repeated sends don't stack, but non-adjacent duplicates stay.
        /// </summary>
        private IList<string> _usedCommands;

        /// <summary>
        /// Position, in whichever history list SelectNextUsedCommand is using, of the command shown
        /// in the input box; null makes the next step start at the newest entry.
        /// </summary>
        private int? _usedCommandIndex;
        /// <summary>
        /// Ctrl+R search text taken from the input box on the first Ctrl+R; any key other than
        /// Enter, the arrows and the page keys clears it.
        /// </summary>
        private string _usedCommandFilter;

        /// <summary>
        /// True while Up and Down browse history instead of moving the caret; it is turned on by
        /// pressing Up in an empty box.
        /// </summary>
        private bool _usedCommandIsInScrollMode = false;

        /// <summary>
        /// Optional pause before each input-box send; it is slept on the thread that sends, which
        /// for button and key sends is the UI thread.
        /// </summary>
        private int? _sendDelayMs;
        /// <summary>
        /// Throttles ScrollToBottomIfDue to at most one scroll per 200 ms.
        /// </summary>
        private DateTime _lastScroll = DateTime.Now;

        /// <summary>
        /// Maximum number of stored records; the constructor sets it to 2000.
        /// </summary>
        public int NumberOfLinesLimit { get; set; }
        /// <summary>
        /// The setter moves both event subscriptions from the old port to the new one, so swapping
        /// ports never leaves this control listening to both.
        /// </summary>
        public IComPort ComPort
        {
            get => _comPort;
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

        /// <summary>
        /// Decodes bytes for display and encodes typed text for sending; the constructor falls back
        /// to RawData.DefaultEncoding when null is passed.
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// Shared by the port event handlers, the timer and the redraw, which all read or change
        /// _dataThings or _receiveBuffer.
        /// </summary>
        private object _lock = new object();

        public TerminalControl() : this(null, null)
        {
        }

        /// <summary>
        /// Fills both combo boxes so index 0 means send and text, and index 1 means simulated
        /// receive and hex; SendFromInterface and TrySendEnteredText read them by index. The 100 ms
        /// timer started last drains received data.
        /// </summary>
        public TerminalControl(IComPort comPort, Encoding encoding)
        {
            InitializeComponent();

            NumberOfLinesLimit = 2000;
            _dataThings = new List<DataThing>();
            _usedCommands = new List<string>();
            cbSendReceive.Items.Add(Properties.Resources.TCSend);
            cbSendReceive.Items.Add(Properties.Resources.TCReceive);
            cbSendReceive.SelectedItem = cbSendReceive.Items[0];

            cbASCIIHex.Items.Add(Properties.Resources.TCText);
            cbASCIIHex.Items.Add(Properties.Resources.TCHex);
            cbASCIIHex.SelectedItem = cbASCIIHex.Items[0];
            Encoding = encoding ?? RawData.DefaultEncoding;
            ComPort = comPort;
            _timer = new System.Windows.Forms.Timer();
            _timer.Tick += _timer_Tick;
            _timer.Interval = 100;
            _timer.Start();
        }

        /// <summary>
        /// Unsubscribing keeps the port from calling into a disposed control; disposing the timer
        /// stops further ticks.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                if (ComPort != null)
                {
                    ComPort.DataReceived -= ComPort_DataReceived;
                    ComPort.DataSent -= ComPort_DataSent;
                }

                if (_timer != null) _timer.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Draws any records stored before the control was shown and puts the caret in the input
        /// box.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateScreen();
            this.ActiveControl = tbDataToSend;
        }

        private void btSendData_Click(object sender, EventArgs e) => SendFromInterface(false);

        /// <summary>
        /// forceClear comes from Alt+Enter and clears the input even when chkClearSentDataAfterSend
        /// is off. Empty input sends nothing, and history stores the text before any CRLF is added.
        /// </summary>
        private void SendFromInterface(bool forceClear)
        {
            bool isHex = cbASCIIHex.SelectedIndex == 1;
            string txt = tbDataToSend.Text;
            if (txt == null || txt == "") return;

            if (_usedCommands.LastOrDefault() != txt) _usedCommands.Add(txt);
            _usedCommandIndex = null;
            // In hex mode the terminator is added as hex tokens so Bytes.StringToBytes parses it;
            // in text mode it is a literal CR LF.
            if (chkAppendCRLF.Checked) txt += isHex ? " 0D 0A" : "\r\n";

            bool ok =TrySendEnteredText(txt, isHex);
            if (ok)
            {
                if (forceClear ||chkClearSentDataAfterSend.Checked)
                {
                    tbDataToSend.Text = "";
                    tbDataToSend.Focus();
                }
            }
        }

        /// <summary>
        /// Stores a record and trims the list inside the lock without touching the display;
        /// AddSentData does the same for the send direction.
        /// </summary>
        private DataThing AddReceivedData(RawData data)
        {
            lock (_lock)
            {
                DataThing dataThing;
                 dataThing = new DataThing(data.AsArray, false, false);
                _dataThings.Add(dataThing);
                LimitNumberOfDataThings();
                return dataThing;
            }
        }

        private DataThing AddSentData(RawData data, bool isManual)
        {
            lock (_lock)
            {
                DataThing dataThing;
                dataThing= new DataThing(data.AsArray, true, isManual);
                _dataThings.Add(dataThing);
                LimitNumberOfDataThings();
                return dataThing;
            }
        }

        /// <summary>
        /// Drops the oldest records first; with the limit at 2000 and 2001 records, only the first
        /// one goes. Callers hold _lock.
        /// </summary>
        private void LimitNumberOfDataThings()
        {
            while (_dataThings.Count > NumberOfLinesLimit)
                _dataThings.RemoveAt(0);
        }

        /// <summary>
        /// Full redraw: picks colors, clears the box and replays every record inside
        /// BeginUpdate/EndUpdate so the box doesn't repaint per append, then restores the user's
        /// selection so a rebuild keeps a highlighted range.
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
                int selStart = rtbTerminal.SelectionStart; //Ugly workaround
                int selLength = rtbTerminal.SelectionLength; //Ugly workaround
                rtbTerminal.BeginUpdate(); //Ugly Workaround
                try
                {
                    rtbTerminal.Clear();
                    // Starting from null keeps the first replayed record from getting a newline
                    // decided by the previous render.
                    lastIsSend = null;
                    foreach (var dataThing in _dataThings)
                    {
                        if (dataThing.IsSendDirection) AppendSentDataToDisplay(dataThing, false);
                        else AppendReceivedDataToDisplay(dataThing, false);
                    }
                    rtbTerminal.SelectionStart = selStart;
                    rtbTerminal.SelectionLength = selLength;
                }
                finally
                {
                    // Because scrolling is throttled, a redraw within 200 ms of the last scroll
                    // leaves the view where the selection restore put it.
                    ScrollToBottomIfDue();
                    rtbTerminal.EndUpdate();   //Ugly Workaround
                }

            }
        }

        /// <summary>
        /// With the last scroll at 0 ms, a call at 150 ms does nothing, while a call at 250 ms
        /// scrolls and restarts the 200 ms window.
        /// </summary>
        private void ScrollToBottomIfDue()
        {
            DateTime now = DateTime.Now;
            if ((now - _lastScroll).TotalMilliseconds > 200)
            {
                _lastScroll = now;
                rtbTerminal.ScrollToBottom();
            }
        }

        private void AppendSentDataToDisplay(DataThing dataThing, bool scrollToEnd)
        {
            if (!chkShowSent.Checked) return;
            Color c = dataThing.IsManual ? _colorSentManual : _colorSent;
            string txt = DataToTerminalText(dataThing.Bytes);
            if (chkShowTimestamp.Checked)
            {
                string ts = GetTimeStampString(dataThing.TimeStamp);
                AppendText(ts, false, _colorSent);
            }
            // A sent record gets a trailing newline when timestamps are on or the previous drawn
            // record was received, unless its text already ends in CR or LF. Without timestamps,
            // after a received line, sent "S" becomes "S\n", and a second sent "T" then adds no
            // newline.
            bool needsNewLine = chkShowTimestamp.Checked || (lastIsSend.HasValue && !lastIsSend.Value);
            if (needsNewLine && (txt.EndsWith("\r") || txt.EndsWith("\n")))
                needsNewLine = false;
            lastIsSend = true;
            AppendText(txt + (needsNewLine ? "\n" :""), color: c);
            if (scrollToEnd)
                ScrollToBottomIfDue();
        }
        private void AppendReceivedDataToDisplay(DataThing dataThing, bool scrollToEnd)
        {
            if (!chkShowReceived.Checked) return;
            string txt = DataToTerminalText(dataThing.Bytes);
            if (chkShowTimestamp.Checked)
            {
                string ts = GetTimeStampString(dataThing.TimeStamp);
                AppendText(ts, false, _colorReceived);
            }
            // Mirrors the sent rule: a trailing newline is added when timestamps are on or the
            // previous drawn record was sent, unless the text already ends in CR or LF.
            bool needsNewLine = chkShowTimestamp.Checked || ((lastIsSend.HasValue && lastIsSend != false));
            if (needsNewLine && (txt.EndsWith("\r") || txt.EndsWith("\n")))
                needsNewLine = false;
            lastIsSend = false;
            AppendText(txt + (needsNewLine ? "\n": ""), color: _colorReceived);
            if (scrollToEnd)
            {
                ScrollToBottomIfDue();
            }
        }

        /// <summary>
        /// Uses the current culture's default date and time format.
        /// </summary>
        private string GetTimeStampString(DateTime dateTime) => dateTime.ToString() + ": ";

        /// <summary>
        /// In hex mode the hex column is padded to 80 characters, then " | " and the decoded text
        /// follow; a longer hex string is not cut, so the text column moves right.
        /// </summary>
        private string DataToTerminalText(byte[] bytes)
        {
            string txt = Encoding.GetString(bytes);
            if (!chkShowHex.Checked)
                return txt;
            string hex = Bytes.ToHexString(bytes);
            return hex.PadRight(80) + " | "+txt;
        }

        /// <summary>
        /// Appends by moving the caret to the end and replacing the empty selection, so the color
        /// and font apply only to the new text and the user's selection is not overwritten.
        /// </summary>
        private void AppendText(string text, bool bold = false, Color? color = null, Font font = null)
        {
            // the values of Environment.NewLine and RichTextBox.Text don't match
            // avoid a bug that appears if you're exactly at the end of the line
            // (The control auto-inserts a linebreak omitting the last character)
            text = text.Replace("\r\n", "\n");
            // The order matters: CRLF pairs are collapsed first, then lone CRs; doing CR first
            // would turn each CRLF into two line breaks.
            text = text.Replace("\r", "\n");
            rtbTerminal.SelectionStart = rtbTerminal.TextLength;
            if (rtbTerminal.TextLength > 0)
            {
                rtbTerminal.SelectionLength = 0;
            }
            if (color.HasValue)
                rtbTerminal.SelectionColor = color.Value;
            if (bold || font != null)
                rtbTerminal.SelectionFont = new Font(font ?? rtbTerminal.Font, bold ? System.Drawing.FontStyle.Bold : System.Drawing.FontStyle.Regular);
            rtbTerminal.SelectedText = text;

        }

        /// <summary>
        /// The Pro license offers Word, PDF, Excel and CSV besides text; other modes offer only
        /// text. Export errors are shown in a message box, and the dialog stays alive until the
        /// awaited export ends.
        /// </summary>
        private async void btSaveToDisk_Click(object sender, EventArgs e)
        {
            using (SaveFileDialog dlg = new SaveFileDialog { })
            {
                if (BCCoreAssemblyConfiguration.LicenseMode == BCLicenseModes.Pro)
                {
                    dlg.Filter = "Text|*.txt|Word Documents|*.docx;*.doc|PDF Files|*.pdf|Excel Files|*.xlsx|CSV Files|*.csv";
                }
                else
                {
                    dlg.Filter = "Text|*.txt";
                }
                dlg.Title = "Speichern";

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        await ExportBasedonType(dlg.FileName);
                    }
                    catch (Exception ex)
                    {
                        CustomMessageBox.Show("Fehlgeschlagen: " + ex.Message);
                    }
                }
            }
        }


        /// <summary>
        /// Text and Lines are read on the UI thread before Task.Run, because WinForms controls must
        /// not be read from the worker. The extension is lowercased, so ".TXT" also matches; CSV,
        /// Excel and PDF get the line array, while text and Word get the whole text.
        /// </summary>
        private async Task ExportBasedonType(string fileName)
        {
            string[] consoleDataLine = rtbTerminal.Lines;
            string consoleData = rtbTerminal.Text;

            await Task.Run(() =>
            {
                string fileExtension = Path.GetExtension(fileName).ToLower();
                switch (fileExtension)
                {
                    case ".csv":
                        ExportHelper.ExportToCsv(consoleDataLine, fileName);
                        CustomMessageBox.Show(Properties.Resources.ExportCompleted);
                        break;
                    case ".xlsx":
                        ExportHelper.ExportTextToExcel(consoleDataLine, fileName);
                        CustomMessageBox.Show(Properties.Resources.ExportCompleted);
                        break;
                    case ".pdf":
                        ExportHelper.ExportTextToPdf(consoleDataLine, fileName);
                        CustomMessageBox.Show(Properties.Resources.ExportCompleted);
                        break;

                    case ".txt":
                        File.WriteAllText(fileName, consoleData);
                        CustomMessageBox.Show(Properties.Resources.ExportCompleted);
                        break;

                    case ".docx":
                    case ".doc":
                        ExportHelper.ExportTextToWord(consoleData, fileName);
                        CustomMessageBox.Show(Properties.Resources.ExportCompleted);
                        break;

                    default:
                        CustomMessageBox.Show("Unsupported file type.");
                        break;
                }
            });
        }


        /// <summary>
        /// Only stored records are dropped; bytes still waiting in _receiveBuffer are not, so a
        /// pending partial line can still appear after clearing.
        /// </summary>
        private void btClear_Click(object sender, EventArgs e)
        {
            lock (_lock)
            {
                _dataThings.Clear();
                UpdateScreen();
            }
        }

        private void TerminalControl_Resize(object sender, EventArgs e)
        {
        }

        private void ComPort_DataSent(IComPort port, RawData data, string dataAsString) => HandleSentData(data);

        /// <summary>
        /// Raw received bytes wait here until the timer cuts them into lines; FirstReceived marks
        /// the start of the 500 ms flush window.
        /// </summary>
        RawData _receiveBuffer = new RawData();
        private System.Windows.Forms.Timer _timer;
        private IComPort _comPort;

        /// <summary>
        /// Direction of the last drawn record: null at the start of a render, true for sent, false
        /// for received; it decides the newlines.
        /// </summary>
        private bool? lastIsSend = null;

        /// <summary>
        /// Only buffers the bytes, leaving line splitting to the timer. The buffer is capped at
        /// 20000 bytes by dropping the oldest: with 20500 bytes buffered, the first 500 are
        /// removed.
        /// </summary>
        private int ComPort_DataReceived(IComPort port, byte[] dataBuffer, RawData data)
        {
            lock (_lock)
            {
                _receiveBuffer.Append(data);
                if (_receiveBuffer.Length > 20000)
                {
                    int overshoot = _receiveBuffer.Length - 20000;
                    _receiveBuffer.RemoveFromStart(overshoot);
                }
                if (!_receiveBuffer.FirstReceived.HasValue) _receiveBuffer.FirstReceived = DateTime.Now;
            }
            return 0;
        }

        /// <summary>
        /// The WinForms timer ticks on the UI thread every 100 ms. The lock is reentrant, so
        /// AddReceivedData taking it again inside TryHandleReceived does not deadlock.
        /// </summary>
        void _timer_Tick(object sender, EventArgs e)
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
        /// Cuts at most 50 lines per tick so a burst can't stall the UI; each cut runs through
        /// index i inclusive, keeping the terminator with its line until AddReceivedDataAndUpdate
        /// strips it.
        /// </summary>
        private void TryHandleReceived()
        {
            DateTime now = DateTime.Now;
            int count = 0;
            while (count < 50)
            {
                int i = _receiveBuffer.IndexOfFirst(true, new byte[] { (byte)'\n', (byte)'\r' });
                if (i < 0)
                {
                    break;
                }
                RawData dataForTerminal = _receiveBuffer.Take(i + 1);
                _receiveBuffer.RemoveFromStart(i+1);
                AddReceivedDataAndUpdate(dataForTerminal);
                // Moving the window start to now after each line means a trailing fragment's 500
                // ms timeout counts from the last completed line, not from when its own bytes
                // arrived.
                _receiveBuffer.FirstReceived = now;
                count++;
            }
            bool timeout = _receiveBuffer.Length > 0 && _receiveBuffer.FirstReceived.HasValue
                && (now-_receiveBuffer.FirstReceived.Value).TotalMilliseconds > 500;

            // A fragment that has waited over 500 ms is flushed so a device that never sends a
            // terminator still shows up.
            if (timeout)
            {
                byte[] bytes = _receiveBuffer.AsArray;
                int lastStop = 0;
                for (int i = 0; i < bytes.Length; i++)
                {
                    if (bytes[i] == '\n' || bytes[i] == '\r')
                    {
                        int length = i - lastStop + 1;
                        RawData dataForTerminal = _receiveBuffer.Take(length);
                        _receiveBuffer.RemoveFromStart(length);
                        AddReceivedDataAndUpdate(dataForTerminal);
                        lastStop = 0;
                        i = -1;
                    }
                }
                // Whatever is left without a terminator becomes one record of its own.
                if (_receiveBuffer.Length > 0)
                {
                    RawData dataForTerminal = _receiveBuffer.TakeAll();
                    AddReceivedDataAndUpdate(dataForTerminal);
                }
            }
        }

        /// <summary>
        /// Stream data is skipped entirely when the filter is on. The record is always stored, but
        /// it is drawn only while chkStop is checked, and it is marshalled to the UI thread for
        /// drawing.
        /// </summary>
        private void HandleSentData(RawData data)
        {
            if (chkFilterStream.Checked && data.IsStreamData) return;
            // Consuming _nextIsManual here marks only the first sent event after an input-box send
            // as manual.
            var dataThing = AddSentData(data, _nextIsManual);
            _nextIsManual = false;
            if (chkStop.Checked)
            {
                this.BeginInvokeIfRequired(c =>
                {
                    AppendSentDataToDisplay(dataThing, true);
                });
            }
        }

        /// <summary>
        /// Chunks starting with "SJR " are dropped when the filter is on; that test decodes with
        /// the default encoding, while the split uses this.Encoding. Terminators and empty pieces
        /// are removed, so "12.5 g\r\n" yields one record "12.5 g". It returns null when the chunk
        /// was filtered or held only terminators.
        /// </summary>
        private DataThing AddReceivedDataAndUpdate(RawData data)
        {
            if (chkFilterStream.Checked && data.ToEncodedString().StartsWith("SJR "))
                return null;
            string txt = data.ToEncodedString(this.Encoding);
            string[] parts = txt.Split(new string[] { "\r\n", "\r", "\n" }, StringSplitOptions.RemoveEmptyEntries);

            DataThing lastThing = null;
            foreach (var p in parts)
            {
                if (string.IsNullOrEmpty(p))
                {
                    lastThing = AddReceivedData(new RawData(new byte[0]));
                }
                else
                {
                    byte[] pBytes = Encoding.GetBytes(p);
                    lastThing = AddReceivedData(new RawData(pBytes));
                    if (chkStop.Checked)
                    {
                        this.BeginInvokeIfRequired(c =>
                        {
                            AppendReceivedDataToDisplay(lastThing, true);
                        });
                    }
                }
            }
            return lastThing;
        }

        /// <summary>
        /// Enter sends and suppresses the key press so the text box does not handle it; Alt+Enter
        /// also forces clearing. Up on an empty box starts history browsing, and Up or Down with
        /// the caret away from the start ends it. PageUp and PageDown always browse, and Ctrl+R
        /// steps back through entries matching the search text.
        /// </summary>
        private void tbDataToSend_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    if (e.Control) // Append
                    {
                    }
                    else
                    {
                        e.SuppressKeyPress = true;
                        SendFromInterface(e.Alt);
                    }
                    break;

                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                    {
                        if (e.KeyCode == Keys.Up)
                        {
                            if (tbDataToSend.Text == "")
                                _usedCommandIsInScrollMode = true;
                            else if (tbDataToSend.SelectionStart != 0)
                                _usedCommandIsInScrollMode = false;
                            if (_usedCommandIsInScrollMode)
                                SelectNextUsedCommand(+1);
                        }
                        else if (e.KeyCode == Keys.Down)
                        {
                            if (tbDataToSend.SelectionStart != 0)
                                _usedCommandIsInScrollMode = false;
                            if (_usedCommandIsInScrollMode)
                                SelectNextUsedCommand(-1);
                        }
                        else if (e.KeyCode == Keys.PageUp)
                            SelectNextUsedCommand(+1);
                        else
                            SelectNextUsedCommand(-1);
                        break;
                    }

                default:
                    if (e.KeyCode == Keys.R && e.Control)
                    {
                        // Search
                        if (_usedCommandFilter == null) _usedCommandFilter = tbDataToSend.Text;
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
        /// A positive offset moves to older entries: the new index is the current index minus
        /// offset. With history [a,b,c] and an empty box, Up shows c (2), Up shows b (1), Down
        /// shows c (2), and another Down tries 3, which is out of range, so nothing changes.
        /// Starting with a negative offset does nothing.
        /// </summary>
        private void SelectNextUsedCommand(int offset)
        {
            IList<string> ac = _usedCommands;
            if (_usedCommandFilter != null)
            {
                // With a search active the index refers to this filtered list, not the full
                // history.
                ac = _usedCommands.Where(u => u.ContainsCaseInsensitive(_usedCommandFilter)).ToList();
            }
            if (ac.IsNullOrEmpty()) return;
            if (tbDataToSend.Text.IsNullOrWhitespace() || !_usedCommandIndex.HasValue)
            {
                if (offset < 0)
                    return;
                tbDataToSend.Text = ac.Last();
                _usedCommandIndex = ac.Count - 1;
            }
            else
            {
                int? i = _usedCommandIndex - offset;
                if (i >= 0 && i < ac.Count)
                {
                    tbDataToSend.Text = ac[i.Value];
                    _usedCommandIndex = i;
                }
            }
        }

        private void chkAppendCRLF_CheckedChanged(object sender, EventArgs e) => UpdateScreen();
        private void chkShowReceived_CheckedChanged(object sender, EventArgs e) => UpdateScreen();
        private void chkShowSent_CheckedChanged(object sender, EventArgs e) => UpdateScreen();
        private void chkShowHex_CheckedChanged(object sender, EventArgs e) => UpdateScreen();
        private void chkShowColors_CheckedChanged(object sender, EventArgs e) => UpdateScreen();
        private void chkShowTimestamp_CheckedChanged(object sender, EventArgs e) => UpdateScreen();
        private void chkClearSentDataAfterSend_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Redraws only when live updating is turned back on, drawing the records stored while
        /// drawing was paused.
        /// </summary>
        private void chkStop_CheckedChanged(object sender, EventArgs e)
        {
            if (!chkStop.Checked)
                return;
            UpdateScreen();
        }

        /// <summary>
        /// Send failures are logged and shown, then reported as false so the input box keeps its
        /// text.
        /// </summary>
        private bool TrySendEnteredText(string txt, bool interpretAsHex)
        {
            if (_sendDelayMs.HasValue) Thread.Sleep(_sendDelayMs.Value);
            try
            {
                bool asSimulated = cbSendReceive.SelectedIndex == 1;
                return SendEnteredText(txt, interpretAsHex, asSimulated);
            }
            catch (Exception ex)
            {
                _logger.Error("Error sending text: " + ex.FlatMessage());
                CustomMessageBox.Show("Error sending text: " + ex.FlatMessage());
                return false;
            }
        }

        /// <summary>
        /// Whitespace-only text and a missing port are rejected with a log entry. Hex text goes
        /// through Bytes.StringToBytes and plain text through Encoding. Index 1 of cbSendReceive
        /// feeds the data to SimulateReceive instead of Send.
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
            if (interpretAsHex) data = Bytes.StringToBytes(txt);
            else data = Encoding.GetBytes(txt);

            RawData rawData = new RawData(data);
            rawData.Encoding = this.Encoding;
            _nextIsManual = true;
            var r =asSimulated ? ComPort.SimulateReceive(rawData) : ComPort.Send(rawData);
            return r.IsSuccess;
        }

        /// <summary>
        /// With CheckOnClick, Checked already holds the new state when Click fires. The prompt
        /// defaults to 5000 ms; input that int.Parse rejects shows a warning and unchecks the
        /// button.
        /// </summary>
        private void chkAddSendDelay_Click(object sender, EventArgs e)
        {
            if (!chkAddSendDelay.Checked)
            {
                _sendDelayMs = null;
                return;
            }
            string response = InputBox.Show(Properties.Resources.DelayMsg,
                                           Properties.Resources.SetDelay,"5000"
                                         );
            try
            {
                int delay = int.Parse(response);
                _sendDelayMs = delay;

            }
            catch (Exception)
            {
                CustomMessageBox.Show(Properties.Resources.DelayMsWarning);
                _sendDelayMs = null;
                chkAddSendDelay.Checked = false;
                return;
            }
        }

        /// <summary>
        /// Checked means live updating, so the button then offers to stop; unchecked offers to
        /// resume.
        /// </summary>
        private void chkStop_Click(object sender, EventArgs e)
        {
            chkStop.Image = chkStop.Checked? Properties.Resources.DisableIcon : Properties.Resources.EnableIcon;
            chkStop.Text = chkStop.Checked ? Properties.Resources.StopUpdating : Properties.Resources.ResumeUpdating;

        }

        private IContainer components = null;
        private IXNODEXToolStrip toolStrip1;
        /// <summary>
        /// Provides the BeginUpdate, EndUpdate and ScrollToBottom that UpdateScreen and
        /// ScrollToBottomIfDue rely on.
        /// </summary>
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
        /// Designer layout. Clear-after-send, append CRLF, show received, show sent, colors,
        /// timestamps and live updating start checked; hex, stream filter and send delay start off.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TerminalControl));
            this.splitContainer1 = new SplitContainer();
            this.rtbTerminal = new RichTextBoxWithBeginUpdate();
            this.cbASCIIHex = new ComboBox();
            this.btSendData = new Button();
            this.cbSendReceive = new ComboBox();
            this.tbDataToSend = new TextBox();
            this.toolStrip1 = new IXNODEXToolStrip();
            this.cbEncoding = new ToolStripDropDownButton();
            this.aSCIIToolStripMenuItem = new ToolStripMenuItem();
            this.chkClearSentDataAfterSend = new ToolStripButton();
            this.chkAppendCRLF = new ToolStripButton();
            this.chkAddSendDelay = new ToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.chkShowReceived = new ToolStripButton();
            this.chkShowSent = new ToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.chkFilterStream = new ToolStripButton();
            this.chkShowHex = new ToolStripButton();
            this.chkShowColors = new ToolStripButton();
            this.chkShowTimestamp = new ToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.btSaveToDisk = new ToolStripButton();
            this.btClear = new ToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.chkStop = new ToolStripButton();
            ((ISupportInitialize)this.splitContainer1).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.rtbTerminal);
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this.cbASCIIHex);
            this.splitContainer1.Panel2.Controls.Add(this.btSendData);
            this.splitContainer1.Panel2.Controls.Add(this.cbSendReceive);
            this.splitContainer1.Panel2.Controls.Add(this.tbDataToSend);
            // 
            // rtbTerminal
            // 
            resources.ApplyResources(this.rtbTerminal, "rtbTerminal");
            this.rtbTerminal.Name = "rtbTerminal";
            this.rtbTerminal.ReadOnly = true;
            // 
            // cbASCIIHex
            // 
            this.cbASCIIHex.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbASCIIHex.FormattingEnabled = true;
            resources.ApplyResources(this.cbASCIIHex, "cbASCIIHex");
            this.cbASCIIHex.Name = "cbASCIIHex";
            // 
            // btSendData
            // 
            resources.ApplyResources(this.btSendData, "btSendData");
            this.btSendData.Image = Properties.Resources.Send;
            this.btSendData.Name = "btSendData";
            this.btSendData.UseVisualStyleBackColor = true;
            this.btSendData.Click += this.btSendData_Click;
            // 
            // cbSendReceive
            // 
            this.cbSendReceive.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbSendReceive.FormattingEnabled = true;
            resources.ApplyResources(this.cbSendReceive, "cbSendReceive");
            this.cbSendReceive.Name = "cbSendReceive";
            // 
            // tbDataToSend
            // 
            resources.ApplyResources(this.tbDataToSend, "tbDataToSend");
            this.tbDataToSend.Name = "tbDataToSend";
            this.tbDataToSend.KeyDown += this.tbDataToSend_KeyDown;
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new ToolStripItem[] {
                this.cbEncoding,
                this.chkClearSentDataAfterSend,
                this.chkAppendCRLF,
                this.chkAddSendDelay,
                this.toolStripSeparator3,
                this.chkShowReceived,
                this.chkShowSent,
                this.toolStripSeparator2,
                this.chkFilterStream,
                this.chkShowHex,
                this.chkShowColors,
                this.chkShowTimestamp,
                this.toolStripSeparator1,
                this.btSaveToDisk,
                this.btClear,
                this.toolStripSeparator4,
                this.chkStop});
            this.toolStrip1.LayoutStyle = ToolStripLayoutStyle.Flow;
            this.toolStrip1.Name = "toolStrip1";
            // 
            // cbEncoding
            // 
            this.cbEncoding.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.cbEncoding.DropDownItems.AddRange(new ToolStripItem[] {
                this.aSCIIToolStripMenuItem});
            this.cbEncoding.Image = Properties.Resources.FontIndent;
            this.cbEncoding.Name = "cbEncoding";
            resources.ApplyResources(this.cbEncoding, "cbEncoding");
            // 
            // aSCIIToolStripMenuItem
            // 
            this.aSCIIToolStripMenuItem.Image = Properties.Resources.FontIndent;
            this.aSCIIToolStripMenuItem.Name = "aSCIIToolStripMenuItem";
            resources.ApplyResources(this.aSCIIToolStripMenuItem, "aSCIIToolStripMenuItem");
            // 
            // chkClearSentDataAfterSend
            // 
            this.chkClearSentDataAfterSend.Checked = true;
            this.chkClearSentDataAfterSend.CheckOnClick = true;
            this.chkClearSentDataAfterSend.CheckState = CheckState.Checked;
            this.chkClearSentDataAfterSend.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkClearSentDataAfterSend.Image = Properties.Resources.ClearAfterSend;
            this.chkClearSentDataAfterSend.Name = "chkClearSentDataAfterSend";
            resources.ApplyResources(this.chkClearSentDataAfterSend, "chkClearSentDataAfterSend");
            this.chkClearSentDataAfterSend.CheckedChanged += this.chkClearSentDataAfterSend_CheckedChanged;
            // 
            // chkAppendCRLF
            // 
            this.chkAppendCRLF.Checked = true;
            this.chkAppendCRLF.CheckOnClick = true;
            this.chkAppendCRLF.CheckState = CheckState.Checked;
            this.chkAppendCRLF.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkAppendCRLF.Image = Properties.Resources.Append;
            this.chkAppendCRLF.Name = "chkAppendCRLF";
            resources.ApplyResources(this.chkAppendCRLF, "chkAppendCRLF");
            this.chkAppendCRLF.CheckedChanged += this.chkAppendCRLF_CheckedChanged;
            // 
            // chkAddSendDelay
            // 
            this.chkAddSendDelay.CheckOnClick = true;
            this.chkAddSendDelay.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkAddSendDelay.Image = Properties.Resources.ShowTimeDelay;
            this.chkAddSendDelay.Name = "chkAddSendDelay";
            resources.ApplyResources(this.chkAddSendDelay, "chkAddSendDelay");
            this.chkAddSendDelay.Click += this.chkAddSendDelay_Click;
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // chkShowReceived
            // 
            this.chkShowReceived.Checked = true;
            this.chkShowReceived.CheckOnClick = true;
            this.chkShowReceived.CheckState = CheckState.Checked;
            this.chkShowReceived.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkShowReceived.Image = Properties.Resources.OutgoingData;
            this.chkShowReceived.Name = "chkShowReceived";
            resources.ApplyResources(this.chkShowReceived, "chkShowReceived");
            this.chkShowReceived.CheckedChanged += this.chkShowReceived_CheckedChanged;
            // 
            // chkShowSent
            // 
            this.chkShowSent.Checked = true;
            this.chkShowSent.CheckOnClick = true;
            this.chkShowSent.CheckState = CheckState.Checked;
            this.chkShowSent.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkShowSent.Image = Properties.Resources.IncomingData;
            this.chkShowSent.Name = "chkShowSent";
            resources.ApplyResources(this.chkShowSent, "chkShowSent");
            this.chkShowSent.CheckedChanged += this.chkShowSent_CheckedChanged;
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // chkFilterStream
            // 
            this.chkFilterStream.CheckOnClick = true;
            this.chkFilterStream.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkFilterStream.Image = Properties.Resources.Filter;
            this.chkFilterStream.Name = "chkFilterStream";
            resources.ApplyResources(this.chkFilterStream, "chkFilterStream");
            // 
            // chkShowHex
            // 
            this.chkShowHex.CheckOnClick = true;
            this.chkShowHex.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkShowHex.Image = Properties.Resources.ShowInHex;
            this.chkShowHex.Name = "chkShowHex";
            resources.ApplyResources(this.chkShowHex, "chkShowHex");
            this.chkShowHex.CheckedChanged += this.chkShowHex_CheckedChanged;
            // 
            // chkShowColors
            // 
            this.chkShowColors.Checked = true;
            this.chkShowColors.CheckOnClick = true;
            this.chkShowColors.CheckState = CheckState.Checked;
            this.chkShowColors.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkShowColors.Image = Properties.Resources.FontColor;
            this.chkShowColors.Name = "chkShowColors";
            resources.ApplyResources(this.chkShowColors, "chkShowColors");
            this.chkShowColors.CheckedChanged += this.chkShowColors_CheckedChanged;
            // 
            // chkShowTimestamp
            // 
            this.chkShowTimestamp.Checked = true;
            this.chkShowTimestamp.CheckOnClick = true;
            this.chkShowTimestamp.CheckState = CheckState.Checked;
            this.chkShowTimestamp.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkShowTimestamp.Image = Properties.Resources.ShowTimestamp;
            this.chkShowTimestamp.Name = "chkShowTimestamp";
            resources.ApplyResources(this.chkShowTimestamp, "chkShowTimestamp");
            this.chkShowTimestamp.CheckedChanged += this.chkShowTimestamp_CheckedChanged;
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // btSaveToDisk
            // 
            this.btSaveToDisk.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.btSaveToDisk.Image = Properties.Resources.SaveDisk;
            this.btSaveToDisk.Name = "btSaveToDisk";
            resources.ApplyResources(this.btSaveToDisk, "btSaveToDisk");
            this.btSaveToDisk.Click += this.btSaveToDisk_Click;
            // 
            // btClear
            // 
            this.btClear.Image = Properties.Resources.ClearData;
            this.btClear.Name = "btClear";
            resources.ApplyResources(this.btClear, "btClear");
            this.btClear.Click += this.btClear_Click;
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // chkStop
            // 
            this.chkStop.Checked = true;
            this.chkStop.CheckOnClick = true;
            this.chkStop.CheckState = CheckState.Checked;
            this.chkStop.DisplayStyle = ToolStripItemDisplayStyle.Image;
            this.chkStop.Image = Properties.Resources.DisableIcon;
            this.chkStop.Name = "chkStop";
            resources.ApplyResources(this.chkStop, "chkStop");
            this.chkStop.CheckedChanged += this.chkStop_CheckedChanged;
            this.chkStop.Click += this.chkStop_Click;
            // 
            // TerminalControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Name = "TerminalControl";
            this.Resize += this.TerminalControl_Resize;
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.Panel2.PerformLayout();
            ((ISupportInitialize)this.splitContainer1).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// One stored chunk; TimeStamp is taken when the record is created, which for received
        /// lines is when the timer cut them, not when the bytes reached the port.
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
    }
}
