/*
 * User control that shows data either as plain text in a rich text box or as bytes in a
 * HexViewerControl. Two checkboxes work as an either-or pair. Either checkbox's handler goes
 * through IsFormattedData, which sets both boxes, swaps which viewer and icons are visible, and
 * resizes the rows of the two-row layout. Subscribers learn of each switch through
 * DataChangeEvent. Save, copy and clear icons act on the text box, and a separate clear icon
 * empties the hex viewer.
 */
using System;

namespace IXNODEX.BalanceConnection.GUI
{
    public class DataTypeShowerWidget : BCUserControl
    {
        private System.Windows.Forms.CheckBox chkTransferText;
        private System.Windows.Forms.CheckBox chkTransferFormatted;
        private System.Windows.Forms.GroupBox groupBoxText;
        private System.Windows.Forms.GroupBox groupBoxFormatted;
        private System.Windows.Forms.TableLayoutPanel tbDataShow;
        private System.Windows.Forms.PictureBox pictureBoxSave;
        private System.Windows.Forms.PictureBox pictureBoxCopy;
        private System.Windows.Forms.PictureBox pictureBoxDelText;
        private System.Windows.Forms.PictureBox pictureBoxDelHex;
        private System.Windows.Forms.RichTextBox richTextBoxData;
        private HexViewerControl hexViewerData;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolTip toolTipMain;

        public event EventHandler DataChangeEvent;

        /// <summary>
        /// The getter reads only the formatted checkbox. The setter sets the two checkboxes to
        /// opposite states, shows the hex viewer and its clear icon when true and the text tools
        /// when false, then redoes the layout. Any checkbox whose value changes raises
        /// CheckedChanged, which runs its handler again.
        /// </summary>
        public bool IsFormattedData
        {
            get
            {
                return chkTransferFormatted.Checked;
            }

            set
            {
                chkTransferFormatted.Checked = value;
                chkTransferText.Checked = !value;
                pictureBoxDelHex.Visible = value;
                pictureBoxCopy.Visible = !value;
                pictureBoxDelText.Visible = !value;
                pictureBoxSave.Visible = !value;
                richTextBox.Visible = !value;
                hexViewerControl.Visible = value;
                AlignTextBasedOnBoxSizes();
            }
        }

        public HexViewerControl hexViewerControl
        {
            get
            {
                return hexViewerData;
            }
        }

        public System.Windows.Forms.RichTextBox richTextBox
        {
            get
            {
                return richTextBoxData;
            }
        }

        /// <summary>
        /// Write-only. False turns off every tooltip owned by toolTipMain.
        /// </summary>
        public bool ToolTipStatus
        {
            set
            {
                toolTipMain.Active = value;
            }
        }

        public DataTypeShowerWidget()
        {
            InitializeComponent();
            // This must follow InitializeComponent, because toolTipMain is created there.
            toolTipMain.ToolTipTitle = System.Windows.Forms.Application.ProductName;
        }

        private void chkTransferFormatted_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // Going through the setter keeps the other checkbox opposite to this one and updates
            // which controls are visible.
            IsFormattedData = chkTransferFormatted.Checked;
            if (DataChangeEvent != null) {
                DataChangeEvent.Invoke(sender, e);
            }
        }

        private void chkTransferText_CheckedChanged(System.Object sender, System.EventArgs e)
        {
            // The mapping is inverted: unchecking text means formatted, and checking text means
            // plain.
            IsFormattedData = !chkTransferText.Checked;
            if (DataChangeEvent != null) {
                DataChangeEvent.Invoke(sender, e);
            }
        }

        private void pictureBoxDelText_Click(System.Object sender, System.EventArgs e)
        {
            richTextBoxData.Clear();
        }

        private void pictureBoxDelHex_Click(System.Object sender, System.EventArgs e)
        {
            hexViewerData.ClearHexData();
        }

        private void pictureBoxSave_Click(System.Object sender, System.EventArgs e)
        {
            using (var sfdFile = new System.Windows.Forms.SaveFileDialog()) {
                sfdFile.Filter = IXNODEX.BalanceConnection.Properties.Resources.saveTextFile;
                sfdFile.FilterIndex = 1;
                sfdFile.RestoreDirectory = true;

                if (sfdFile.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    richTextBoxData.SaveFile(sfdFile.FileName, System.Windows.Forms.RichTextBoxStreamType.PlainText);
                }
            }
        }

        /// <summary>
        /// Selects all the text so the whole box is copied, not just the user's selection. It then
        /// puts the caret back at its old start with zero length, so any earlier selection is not
        /// restored.
        /// </summary>
        private void pictureBoxCopy_Click(System.Object sender, System.EventArgs e)
        {
            int cursorActPos = richTextBoxData.SelectionStart;
            richTextBoxData.SelectAll();
            richTextBoxData.Copy();
            richTextBoxData.SelectionLength = 0;
            richTextBoxData.SelectionStart = cursorActPos;
        }

        /// <summary>
        /// The inactive row gets a fixed height of 32 scaled units, and the active row is switched
        /// to a percentage so it fills the rest. The active checkbox sits 8 scaled units down. The
        /// collapsed one sits at a quarter of its group's height, for example 10 for a group 40
        /// high.
        /// </summary>
        private void AlignTextBasedOnBoxSizes()
        {
            // The table is stretched over the whole client area before the row styles change.
            tbDataShow.Size = ClientSize;
            if (IsFormattedData)
            {
                // collapse Text Box
                tbDataShow.RowStyles[0].SizeType = System.Windows.Forms.SizeType.Absolute;
                tbDataShow.RowStyles[0].Height = Helper.GetScaledPoint(32, this);
                // expand hex data
                tbDataShow.RowStyles[1].SizeType = System.Windows.Forms.SizeType.Percent;

                // align text
                chkTransferText.Location = new System.Drawing.Point(chkTransferText.Location.X, (groupBoxText.Height / 4));
                chkTransferFormatted.Location = new System.Drawing.Point(chkTransferFormatted.Location.X, Helper.GetScaledPoint(8, this));
            }
            else
            {
                // collapse hex Box
                tbDataShow.RowStyles[1].SizeType = System.Windows.Forms.SizeType.Absolute;
                tbDataShow.RowStyles[1].Height = Helper.GetScaledPoint(32, this);
                // expand text data
                tbDataShow.RowStyles[0].SizeType = System.Windows.Forms.SizeType.Percent;

                // align text
                chkTransferFormatted.Location = new System.Drawing.Point(chkTransferFormatted.Location.X, (groupBoxFormatted.Height / 4));
                chkTransferText.Location = new System.Drawing.Point(chkTransferText.Location.X, Helper.GetScaledPoint(8, this));
            }

            if (richTextBox.Visible)
            {
                // The width is kept and the height shrinks to the group's height minus the
                // checkbox and a 10-unit gap. For example, 200 − (17 + 10) = 173.
                richTextBox.Size = new System.Drawing.Size(richTextBox.Width, (groupBoxText.Height - (chkTransferText.Height + Helper.GetScaledPoint(10, this))));
            }
            chkTransferText.BackColor = groupBoxText.BackColor;
            chkTransferFormatted.BackColor = groupBoxText.BackColor;
        }

        /// <summary>
        /// components owns toolTipMain, so disposing it releases the tooltip.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout is suspended and the picture boxes are in BeginInit so that every property from
        /// the resources is applied before one layout pass. The text checkbox starts checked, with
        /// the text group in row 0 and the formatted group in row 1.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(DataTypeShowerWidget));
            chkTransferText = new System.Windows.Forms.CheckBox();
            chkTransferFormatted = new System.Windows.Forms.CheckBox();
            groupBoxText = new System.Windows.Forms.GroupBox();
            richTextBoxData = new System.Windows.Forms.RichTextBox();
            pictureBoxSave = new System.Windows.Forms.PictureBox();
            pictureBoxCopy = new System.Windows.Forms.PictureBox();
            pictureBoxDelText = new System.Windows.Forms.PictureBox();
            groupBoxFormatted = new System.Windows.Forms.GroupBox();
            hexViewerData = new HexViewerControl();
            pictureBoxDelHex = new System.Windows.Forms.PictureBox();
            tbDataShow = new System.Windows.Forms.TableLayoutPanel();
            toolTipMain = new System.Windows.Forms.ToolTip(components);
            groupBoxText.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSave).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxCopy).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxDelText).BeginInit();
            groupBoxFormatted.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxDelHex).BeginInit();
            tbDataShow.SuspendLayout();
            SuspendLayout();

            // chkTransferText
            resources.ApplyResources(chkTransferText, "chkTransferText");
            chkTransferText.BackColor = System.Drawing.Color.Transparent;
            chkTransferText.Checked = true;
            chkTransferText.CheckState = System.Windows.Forms.CheckState.Checked;
            chkTransferText.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            chkTransferText.Name = "chkTransferText";
            toolTipMain.SetToolTip(chkTransferText, resources.GetString("chkTransferText.ToolTip"));
            chkTransferText.UseVisualStyleBackColor = false;
            chkTransferText.CheckedChanged += chkTransferText_CheckedChanged;

            // chkTransferFormatted
            resources.ApplyResources(chkTransferFormatted, "chkTransferFormatted");
            chkTransferFormatted.BackColor = System.Drawing.Color.Transparent;
            chkTransferFormatted.ForeColor = System.Drawing.SystemColors.ButtonHighlight;
            chkTransferFormatted.Name = "chkTransferFormatted";
            toolTipMain.SetToolTip(chkTransferFormatted, resources.GetString("chkTransferFormatted.ToolTip"));
            chkTransferFormatted.UseVisualStyleBackColor = false;
            chkTransferFormatted.CheckedChanged += chkTransferFormatted_CheckedChanged;

            // groupBoxText
            resources.ApplyResources(groupBoxText, "groupBoxText");
            groupBoxText.BackColor = System.Drawing.Color.Transparent;
            groupBoxText.Controls.Add(richTextBoxData);
            groupBoxText.Controls.Add(pictureBoxSave);
            groupBoxText.Controls.Add(pictureBoxCopy);
            groupBoxText.Controls.Add(chkTransferText);
            groupBoxText.Controls.Add(pictureBoxDelText);
            groupBoxText.Name = "groupBoxText";
            groupBoxText.TabStop = false;

            // richTextBoxData
            resources.ApplyResources(richTextBoxData, "richTextBoxData");
            richTextBoxData.BackColor = System.Drawing.SystemColors.Control;
            richTextBoxData.Name = "richTextBoxData";
            toolTipMain.SetToolTip(richTextBoxData, resources.GetString("richTextBoxData.ToolTip"));

            // pictureBoxSave
            resources.ApplyResources(pictureBoxSave, "pictureBoxSave");
            pictureBoxSave.BackColor = System.Drawing.Color.Transparent;
            pictureBoxSave.Cursor = System.Windows.Forms.Cursors.Hand;
            pictureBoxSave.Image = IXNODEX.BalanceConnection.Properties.Resources.FileSave;
            pictureBoxSave.Name = "pictureBoxSave";
            pictureBoxSave.TabStop = false;
            toolTipMain.SetToolTip(pictureBoxSave, resources.GetString("pictureBoxSave.ToolTip"));
            pictureBoxSave.Click += pictureBoxSave_Click;

            // pictureBoxCopy
            resources.ApplyResources(pictureBoxCopy, "pictureBoxCopy");
            pictureBoxCopy.BackColor = System.Drawing.Color.Transparent;
            pictureBoxCopy.Cursor = System.Windows.Forms.Cursors.Hand;
            pictureBoxCopy.Name = "pictureBoxCopy";
            pictureBoxCopy.TabStop = false;
            toolTipMain.SetToolTip(pictureBoxCopy, resources.GetString("pictureBoxCopy.ToolTip"));
            pictureBoxCopy.Click += pictureBoxCopy_Click;

            // pictureBoxDelText
            resources.ApplyResources(pictureBoxDelText, "pictureBoxDelText");
            pictureBoxDelText.BackColor = System.Drawing.Color.Transparent;
            pictureBoxDelText.Cursor = System.Windows.Forms.Cursors.Hand;
            pictureBoxDelText.Image = IXNODEX.BalanceConnection.Properties.Resources.Clear;
            pictureBoxDelText.Name = "pictureBoxDelText";
            pictureBoxDelText.TabStop = false;
            toolTipMain.SetToolTip(pictureBoxDelText, resources.GetString("pictureBoxDelText.ToolTip"));
            pictureBoxDelText.Click += pictureBoxDelText_Click;

            // groupBoxFormatted
            resources.ApplyResources(groupBoxFormatted, "groupBoxFormatted");
            groupBoxFormatted.BackColor = System.Drawing.Color.Transparent;
            groupBoxFormatted.Controls.Add(hexViewerData);
            groupBoxFormatted.Controls.Add(pictureBoxDelHex);
            groupBoxFormatted.Controls.Add(chkTransferFormatted);
            groupBoxFormatted.Name = "groupBoxFormatted";
            groupBoxFormatted.TabStop = false;

            // hexViewerData
            resources.ApplyResources(hexViewerData, "hexViewerData");
            hexViewerData.Name = "hexViewerData";
            toolTipMain.SetToolTip(hexViewerData, resources.GetString("hexViewerData.ToolTip"));

            // pictureBoxDelHex
            resources.ApplyResources(pictureBoxDelHex, "pictureBoxDelHex");
            pictureBoxDelHex.BackColor = System.Drawing.Color.Transparent;
            pictureBoxDelHex.Cursor = System.Windows.Forms.Cursors.Hand;
            pictureBoxDelHex.Image = IXNODEX.BalanceConnection.Properties.Resources.Clear;
            pictureBoxDelHex.Name = "pictureBoxDelHex";
            pictureBoxDelHex.TabStop = false;
            toolTipMain.SetToolTip(pictureBoxDelHex, resources.GetString("pictureBoxDelHex.ToolTip"));
            pictureBoxDelHex.Click += pictureBoxDelHex_Click;

            // tbDataShow
            resources.ApplyResources(tbDataShow, "tbDataShow");
            tbDataShow.BackColor = System.Drawing.Color.Transparent;
            tbDataShow.Controls.Add(groupBoxFormatted, 0, 1);
            tbDataShow.Controls.Add(groupBoxText, 0, 0);
            tbDataShow.Name = "tbDataShow";

            // toolTipMain
            toolTipMain.AutoPopDelay = 8000;
            toolTipMain.InitialDelay = 500;
            toolTipMain.ReshowDelay = 100;
            toolTipMain.ShowAlways = true;
            toolTipMain.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;

            // DataTypeShowerWidget
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.Color.FromArgb(70, 70, 70);
            Controls.Add(tbDataShow);
            ForeColor = System.Drawing.Color.Black;
            Name = "DataTypeShowerWidget";
            groupBoxText.ResumeLayout(false);
            groupBoxText.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxSave).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxCopy).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBoxDelText).EndInit();
            groupBoxFormatted.ResumeLayout(false);
            groupBoxFormatted.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)pictureBoxDelHex).EndInit();
            tbDataShow.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
