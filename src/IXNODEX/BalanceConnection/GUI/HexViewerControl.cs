/*
 * Shows text as a hex dump inside a read-only, docked RichTextBox: AppendHexData encodes each
 * string as ASCII and formats it in ConvertToHex, eight bytes per line followed by their printable
 * characters. ClearHexData and CopyHexData act on the same box's whole text. A wheel handler
 * replaces default scrolling with one-line Win32 scroll messages, sideways while Shift is held.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace IXNODEX.BalanceConnection.GUI
{
    public class HexViewerControl : UserControl
    {
        private RichTextBox hexTextBox;

        // Win32 API für vertikales und horizontales Scrollen
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, int wMsg, IntPtr wParam, IntPtr lParam);

        /// <summary>
        /// SB_LINEUP and SB_LINELEFT share 0, as do the DOWN and RIGHT codes; the message type
        /// decides the direction.
        /// </summary>
        private const int WM_VSCROLL = 0x115; // Vertikales Scrollen
        private const int WM_HSCROLL = 0x114; // Horizontales Scrollen
        private const int SB_LINEUP = 0;    // Vertikaler Scroll nach oben
        private const int SB_LINEDOWN = 1;  // Vertikaler Scroll nach unten
        private const int SB_LINELEFT = 0;  // Horizontaler Scroll nach links
        private const int SB_LINERIGHT = 1; // Horizontaler Scroll nach rechts

        public HexViewerControl()
        {
            // Must run first, because it creates hexTextBox, which the handler is attached to
            // next.
            InitializeComponent();
            this.hexTextBox.MouseWheel += new MouseEventHandler(this.richTextBox1_MouseWheel);
        }

        public void AppendHexData(string input)
        {
            // Each call starts its own eight-byte grouping, so bytes never carry over from the
            // previous call.
            string hexString = ConvertToHex(input);
            hexTextBox.AppendText(hexString + Environment.NewLine);
        }

        public void ClearHexData()
        {
            hexTextBox.Clear();
        }

        public void CopyHexData()
        {
            // Clipboard.SetText throws on an empty string, so copying nothing is skipped.
            if (!string.IsNullOrEmpty(hexTextBox.Text))
            {
                Clipboard.SetText(hexTextBox.Text);
            }
        }

        private string ConvertToHex(string input)
        {
            StringBuilder hexStringBuilder = new StringBuilder();
            // Encoding.ASCII turns characters above 127 into '?', so they show as 3F.
            byte[] bytes = Encoding.ASCII.GetBytes(input);

            int byteCount = 0;
            int bytesPerLine = 8;

            foreach (byte b in bytes)
            {
                hexStringBuilder.AppendFormat("{0:X2} ", b);
                byteCount++;

                // A full line is eight "XX " cells (24 characters), two spaces, then eight
                // printable characters.
                if (byteCount % bytesPerLine == 0)
                {
                    hexStringBuilder.Append("  ");
                    for (int i = byteCount - bytesPerLine; i < byteCount; i++)
                    {
                        hexStringBuilder.Append(ConvertToPrintableChar(bytes[i]));
                    }
                    hexStringBuilder.AppendLine();
                }
            }

            // Pads the missing cells with three spaces each so the text column still lines up: 5
            // leftover bytes give 3 × 3 = 9 spaces.
            if (byteCount % bytesPerLine != 0)
            {
                int remainingBytes = bytesPerLine - (byteCount % bytesPerLine);
                hexStringBuilder.Append(new string(' ', remainingBytes * 3));
                hexStringBuilder.Append("  ");
                for (int i = byteCount - (byteCount % bytesPerLine); i < byteCount; i++)
                {
                    hexStringBuilder.Append(ConvertToPrintableChar(bytes[i]));
                }
            }

            return hexStringBuilder.ToString();
        }

        private string ConvertToPrintableChar(byte b)
        {
            // Only printable ASCII (space to tilde) is shown as itself; control bytes and '?'
            // replacements stay as they are or become '.'.
            if (b >= 32 && b <= 126)
            {
                return ((char)b).ToString();
            }
            return ".";
        }

        private void richTextBox1_MouseWheel(object sender, MouseEventArgs e)
        {
            HandledMouseEventArgs handledArgs = e as HandledMouseEventArgs;
            if (handledArgs != null) handledArgs.Handled = true;
            // ModifierKeys is read when the event fires. Each wheel event scrolls one line
            // whatever the size of Delta, and a Delta of 0 does nothing.
            if (ModifierKeys.HasFlag(Keys.Shift))
            {
                if (e.Delta > 0)
                {
                    // Horizontales Scrollen nach links
                    SendMessage(hexTextBox.Handle, WM_HSCROLL, (IntPtr)SB_LINELEFT, IntPtr.Zero);
                }
                else if (e.Delta < 0)
                {
                    // Horizontales Scrollen nach rechts
                    SendMessage(hexTextBox.Handle, WM_HSCROLL, (IntPtr)SB_LINERIGHT, IntPtr.Zero);
                }
            }
            else
            {
                if (e.Delta > 0)
                {
                    // Vertikales Scrollen nach oben
                    SendMessage(hexTextBox.Handle, WM_VSCROLL, (IntPtr)SB_LINEUP, IntPtr.Zero);
                }
                else if (e.Delta < 0)
                {
                    // Vertikales Scrollen nach unten
                    SendMessage(hexTextBox.Handle, WM_VSCROLL, (IntPtr)SB_LINEDOWN, IntPtr.Zero);
                }
            }
        }

        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.hexTextBox = new RichTextBox();
            this.SuspendLayout();
            // 
            // hexTextBox
            // 
            this.hexTextBox.Dock = DockStyle.Fill;
            this.hexTextBox.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.hexTextBox.Location = new System.Drawing.Point(0, 0);
            this.hexTextBox.Margin = new Padding(4);
            this.hexTextBox.Name = "hexTextBox";
            this.hexTextBox.ReadOnly = true;
            this.hexTextBox.Size = new System.Drawing.Size(533, 246);
            this.hexTextBox.TabIndex = 0;
            this.hexTextBox.Text = "";
            this.hexTextBox.WordWrap = false;  // WordWrap deaktiviert
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.hexTextBox);
            this.Margin = new Padding(4);
            this.Name = "HexViewerControl";
            this.Size = new System.Drawing.Size(533, 246);
            this.ResumeLayout(false);
        }
    }
}
