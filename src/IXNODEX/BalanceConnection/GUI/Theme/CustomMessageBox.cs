/*
 * Shows a modal, always-on-top dialog that replaces the standard message box, with a message, an
 * optional system icon and localized buttons. Show moves the call onto the UI thread of the first
 * open form when needed. ShowUI then picks an owner, builds the dialog and returns the
 * DialogResult of the button that was clicked. The constructor fills in the text, buttons and
 * icon. The Load handler sizes the window to the measured text, focuses the default button and
 * applies the theme.
 */
using IXNODEX.BalanceConnection.GUI.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.Theme
{
    public class CustomMessageBox : Form
    {
        private RichTextBox richTextBoxMessage;
        private FlowLayoutPanel flowLayoutPanelButtons;
        private PictureBox pictureBoxIcon;
        private IContainer components = null;
        public CustomMessageBox(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            InitializeComponent();
            // A blank title falls back to the resource string, so the caption is never empty.
            Text = title.IsNullOrWhitespace() ? Resources.IXNODEXBalanceConnection : title;
            // This overrides the designer's CenterParent, so the dialog centers on the screen even
            // when it has an owner.
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            // The leading newline puts a blank line above the text, and that extra line is
            // included when the text is measured on Load.
            message = "\n" + message;
            SetMessage(message);
            if (icon == MessageBoxIcon.None)
            {
                // With no icon, the text moves left into the icon's column, and the hidden icon
                // earns a wider wrap width in AdjustSizeBasedOnMessage.
                richTextBoxMessage.Location = new Point(pictureBoxIcon.Location.X, richTextBoxMessage.Location.Y);
                pictureBoxIcon.Visible = false;
            }
            richTextBoxMessage.TabStop = false;

            SetButtons(buttons);
            SetIcon(icon);
        }
        private void SetMessage(string message)
        {
            richTextBoxMessage.Text = message;
            richTextBoxMessage.HideSelection = true;
            // Selecting all and then deselecting applies left alignment to the whole text, and
            // matching the selection color keeps any highlight invisible.
            richTextBoxMessage.SelectionBackColor = richTextBoxMessage.BackColor;
            richTextBoxMessage.SelectAll();
            richTextBoxMessage.SelectionAlignment = HorizontalAlignment.Left;
            richTextBoxMessage.DeselectAll();
        }
        private void AdjustSizeBasedOnMessage(string message)
        {
            // Text wraps at 400 pixels beside an icon or 440 without one, so the window width
            // follows the measured text.
            Size size = TextRenderer.MeasureText(message, richTextBoxMessage.Font, new Size(pictureBoxIcon.Visible ? 400 : 440, int.MaxValue), TextFormatFlags.WordBreak);
            richTextBoxMessage.Size = size;
            // With an icon, text measured at 350x45 gives a client size of max(450, 300) = 450 by
            // 45 + 31 + 60 = 136, using the 31-pixel panel height from the designer.
            ClientSize = new Size(Math.Max(size.Width + (pictureBoxIcon.Visible ? 100 : 30), 300), size.Height + flowLayoutPanelButtons.Height + 60);
            flowLayoutPanelButtons.Location = new Point(ClientSize.Width - flowLayoutPanelButtons.Width - 20, ClientSize.Height - flowLayoutPanelButtons.Height - 12);

            if (flowLayoutPanelButtons.Controls.Count > 0)
            {
                flowLayoutPanelButtons.Height = flowLayoutPanelButtons.Controls[0].Height + 4;
            }
            // The icon is centered vertically in the area above the button panel.
            pictureBoxIcon.Location = new Point(20, (ClientSize.Height - pictureBoxIcon.Height)/2 - flowLayoutPanelButtons.Height/2);
        }


        private void SetButtons(MessageBoxButtons buttons)
        {
            // The panel flows right to left, so the first button added is the rightmost one.
            // OKCancel therefore reads OK, Cancel and YesNoCancel reads Yes, No, Cancel.
            switch (buttons)
            {
                case MessageBoxButtons.OK:
                    AddButton("OK", DialogResult.OK);
                    break;
                case MessageBoxButtons.OKCancel:
                    AddButton(Resources.ButtonCancel, DialogResult.Cancel);
                    AddButton("OK", DialogResult.OK);
                    break;
                case MessageBoxButtons.YesNo:
                    AddButton(Resources.No, DialogResult.No);
                    AddButton(Resources.Yes, DialogResult.Yes);
                    break;
                case MessageBoxButtons.YesNoCancel:
                    AddButton(Resources.ButtonCancel, DialogResult.Cancel);
                    AddButton(Resources.No, DialogResult.No);
                    AddButton(Resources.Yes, DialogResult.Yes);
                    break;
            }
        }
        private void AddButton(string text, DialogResult result)
        {
            var button = new Button
            {
                Text = text,
                DialogResult = result,
                AutoSize = true,
                Padding = new Padding(3)
            };
            // The button's DialogResult becomes the form's result, and ShowDialog returns that
            // result once the form closes.
            button.Click += (s, e) => Close();
            flowLayoutPanelButtons.Controls.Add(button);
        }
        private void SetIcon(MessageBoxIcon icon)
        {
            switch (icon)
            {
                // The members in each OR share one enum value, so every case label is a single
                // value. MessageBoxIcon.None matches no case and leaves the image empty.
                case MessageBoxIcon.Error | MessageBoxIcon.Hand | MessageBoxIcon.Stop:
                    pictureBoxIcon.Image = SystemIcons.Error.ToBitmap();
                    break;
                case MessageBoxIcon.Information | MessageBoxIcon.Asterisk:
                    pictureBoxIcon.Image = SystemIcons.Information.ToBitmap();
                    break;
                case MessageBoxIcon.Warning | MessageBoxIcon.Exclamation:
                    pictureBoxIcon.Image = SystemIcons.Warning.ToBitmap();
                    break;
                case MessageBoxIcon.Question:
                    pictureBoxIcon.Image = SystemIcons.Question.ToBitmap();
                    break;
            }
        }
        public static DialogResult Show(string message, string title = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, bool darkMode = false)
        {
            if(Application.OpenForms.Count > 0)
            {
                Form mainForm = Application.OpenForms[0];
                if (mainForm.InvokeRequired)
                {
                    // Invoke blocks the background caller until the user dismisses the dialog,
                    // then passes back its result.
                    return (DialogResult)mainForm.Invoke(new Func<DialogResult>(() =>
                    {
                        return ShowUI(message, title, buttons, icon, darkMode);
                    }));
                }else return ShowUI(message, title, buttons, icon, darkMode);
            }else return ShowUI(message, title, buttons, icon, darkMode);
            
        }
        private static DialogResult ShowUI(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon, bool darkMode)
        {
            // The owner is the focused form, otherwise the last open form. With no open forms, the
            // dialog is shown without an owner.
            var activeForm = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Focused) ??
                             Application.OpenForms.Cast<Form>().LastOrDefault();
            // The using block disposes the dialog once ShowDialog returns.
            using (var msgBox = new CustomMessageBox(message, title, buttons, icon))
            {
                return activeForm != null ? msgBox.ShowDialog(activeForm) : msgBox.ShowDialog();
            }
        }
        private void CustomMessageBox_Load(object sender, EventArgs e)
        {
            AdjustSizeBasedOnMessage(richTextBoxMessage.Text);
            // The default button is the first Yes or OK button in Controls. For YesNoCancel that
            // is Yes, even though Cancel was added first.
            foreach (Button button in flowLayoutPanelButtons.Controls.OfType<Button>())
            {
                if (button.Text == Resources.Yes || button.Text == "OK")
                {
                    button.Focus();
                    button.Select();
                    break;
                }
            }
            // The message box colors are set after ApplyTheme so they follow
            // ThemeManager.IsDarkMode.
            ThemeManager.ApplyTheme(this, this.Handle);
            if (ThemeManager.IsDarkMode)
            {
                richTextBoxMessage.BackColor = Color.FromArgb(70, 70, 70);
                richTextBoxMessage.ForeColor = Color.White;
            }
            else
            {
                richTextBoxMessage.BackColor = SystemColors.Control;
            }
            TopMost = true;
        }
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // TopMost is set again after showing, and the window is activated so it appears in
            // front of other windows and takes keyboard input.
            TopMost = true;
            this.BringToFront();
            this.Activate();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the designer layout at 96 DPI scaling and wires the Load handler that does the
        /// sizing and theming.
        /// </summary>
        private void InitializeComponent()
        {
            richTextBoxMessage = new System.Windows.Forms.RichTextBox();
            flowLayoutPanelButtons = new System.Windows.Forms.FlowLayoutPanel();
            pictureBoxIcon = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)pictureBoxIcon).BeginInit();
            SuspendLayout();
            // 
            // richTextBoxMessage
            // 
            richTextBoxMessage.BorderStyle = System.Windows.Forms.BorderStyle.None;
            richTextBoxMessage.Location = new System.Drawing.Point(64, 16);
            richTextBoxMessage.Margin = new System.Windows.Forms.Padding(2);
            richTextBoxMessage.Name = "richTextBoxMessage";
            richTextBoxMessage.ReadOnly = true;
            richTextBoxMessage.ScrollBars = System.Windows.Forms.RichTextBoxScrollBars.None;
            richTextBoxMessage.Size = new System.Drawing.Size(240, 48);
            richTextBoxMessage.TabIndex = 0;
            richTextBoxMessage.Text = "";
            // 
            // flowLayoutPanelButtons
            // 
            flowLayoutPanelButtons.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            flowLayoutPanelButtons.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            flowLayoutPanelButtons.Location = new System.Drawing.Point(14, 56);
            flowLayoutPanelButtons.Margin = new System.Windows.Forms.Padding(2);
            flowLayoutPanelButtons.Name = "flowLayoutPanelButtons";
            flowLayoutPanelButtons.Size = new System.Drawing.Size(296, 31);
            flowLayoutPanelButtons.TabIndex = 1;
            // 
            // pictureBoxIcon
            // 
            pictureBoxIcon.Location = new System.Drawing.Point(14, 13);
            pictureBoxIcon.Margin = new System.Windows.Forms.Padding(2);
            pictureBoxIcon.Name = "pictureBoxIcon";
            pictureBoxIcon.Size = new System.Drawing.Size(35, 32);
            pictureBoxIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBoxIcon.TabIndex = 2;
            pictureBoxIcon.TabStop = false;
            // 
            // CustomMessageBox
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(320, 96);
            Controls.Add(pictureBoxIcon);
            Controls.Add(flowLayoutPanelButtons);
            Controls.Add(richTextBoxMessage);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            Margin = new System.Windows.Forms.Padding(2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CustomMessageBox";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "Title";
            Load += new EventHandler(CustomMessageBox_Load);
            ((System.ComponentModel.ISupportInitialize)pictureBoxIcon).EndInit();
            ResumeLayout(false);
        }
    }
}
