namespace IXNODEX.BalanceConnection.GUI.Output
{
    using IXNODEX.BalanceConnection.GUI.CustomControls;

    partial class BarCodeShapesControl
    {
        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.ComboBox cbComboType;
        private System.Windows.Forms.Label lbComboBox;
        private MandatoryLabel lbHeight;
        private System.Windows.Forms.TextBox tbHeight;
        private System.Windows.Forms.TextBox tbWidth;
        private MandatoryLabel lbWidth;
        private System.Windows.Forms.LinkLabel lbColor;
        private MandatoryLabel lbLineWidth;
        private System.Windows.Forms.TextBox tbLineWidth;
        private MandatoryLabel lbHeightmm;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BarCodeShapesControl));
            this.cbComboType = new System.Windows.Forms.ComboBox();
            this.lbComboBox = new System.Windows.Forms.Label();
            this.lbHeight = new MandatoryLabel();
            this.tbHeight = new System.Windows.Forms.TextBox();
            this.tbWidth = new System.Windows.Forms.TextBox();
            this.lbWidth = new MandatoryLabel();
            this.lbColor = new System.Windows.Forms.LinkLabel();
            this.lbLineWidth = new MandatoryLabel();
            this.tbLineWidth = new System.Windows.Forms.TextBox();
            this.lbHeightmm = new MandatoryLabel();
            this.SuspendLayout();
            // 
            // cbComboType
            // 
            resources.ApplyResources(this.cbComboType, "cbComboType");
            this.cbComboType.FormattingEnabled = true;
            this.cbComboType.Items.AddRange(new object[] {
            resources.GetString("cbComboType.Items"),
            resources.GetString("cbComboType.Items1"),
            resources.GetString("cbComboType.Items2"),
            resources.GetString("cbComboType.Items3")});
            this.cbComboType.Name = "cbComboType";
            this.cbComboType.SelectedIndexChanged += new System.EventHandler(this.cbComboType_SelectedIndexChanged);
            // 
            // lbComboBox
            // 
            resources.ApplyResources(this.lbComboBox, "lbComboBox");
            this.lbComboBox.Name = "lbComboBox";
            // 
            // lbHeight
            // 
            resources.ApplyResources(this.lbHeight, "lbHeight");
            this.lbHeight.Name = "lbHeight";
            // 
            // tbHeight
            // 
            resources.ApplyResources(this.tbHeight, "tbHeight");
            this.tbHeight.Name = "tbHeight";
            this.tbHeight.Leave += new System.EventHandler(this.tbHeight_Leave);
            // 
            // tbWidth
            // 
            resources.ApplyResources(this.tbWidth, "tbWidth");
            this.tbWidth.Name = "tbWidth";
            this.tbWidth.Leave += new System.EventHandler(this.tbWidth_Leave);
            // 
            // lbWidth
            // 
            resources.ApplyResources(this.lbWidth, "lbWidth");
            this.lbWidth.Name = "lbWidth";
            // 
            // lbColor
            // 
            resources.ApplyResources(this.lbColor, "lbColor");
            this.lbColor.ActiveLinkColor = System.Drawing.Color.Black;
            this.lbColor.LinkColor = System.Drawing.Color.Black;
            this.lbColor.Name = "lbColor";
            this.lbColor.TabStop = true;
            this.lbColor.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.lbColor_LinkClicked);
            // 
            // lbLineWidth
            // 
            resources.ApplyResources(this.lbLineWidth, "lbLineWidth");
            this.lbLineWidth.Name = "lbLineWidth";
            // 
            // tbLineWidth
            // 
            resources.ApplyResources(this.tbLineWidth, "tbLineWidth");
            this.tbLineWidth.Name = "tbLineWidth";
            this.tbLineWidth.Leave += new System.EventHandler(this.tbLineWidth_Leave);
            // 
            // lbHeightmm
            // 
            resources.ApplyResources(this.lbHeightmm, "lbHeightmm");
            this.lbHeightmm.Name = "lbHeightmm";
            // 
            // BarCodeShapesControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lbHeightmm);
            this.Controls.Add(this.lbLineWidth);
            this.Controls.Add(this.tbLineWidth);
            this.Controls.Add(this.lbColor);
            this.Controls.Add(this.tbWidth);
            this.Controls.Add(this.lbWidth);
            this.Controls.Add(this.tbHeight);
            this.Controls.Add(this.lbHeight);
            this.Controls.Add(this.cbComboType);
            this.Controls.Add(this.lbComboBox);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "BarCodeShapesControl";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
