namespace IXNODEX.BalanceConnection.GUI
{
    partial class ExpertToggleSwitch
    {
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
            this.bgPanel = new System.Windows.Forms.Panel();
            this.lbDark = new System.Windows.Forms.Label();
            this.lbLight = new System.Windows.Forms.Label();
            this.bgPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // bgPanel
            // 
            this.bgPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.bgPanel.BackColor = System.Drawing.Color.Transparent;
            this.bgPanel.BackgroundImage = IXNODEX.BalanceConnection.Properties.Resources.ThemeToggle;
            this.bgPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.bgPanel.Controls.Add(this.lbDark);
            this.bgPanel.Controls.Add(this.lbLight);
            this.bgPanel.Location = new System.Drawing.Point(0, 4);
            this.bgPanel.Name = "bgPanel";
            this.bgPanel.Size = new System.Drawing.Size(180, 27);
            this.bgPanel.TabIndex = 0;
            this.bgPanel.Click += new System.EventHandler(this.bgPanel_Click);
            // 
            // lbDark
            // 
            this.lbDark.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbDark.AutoSize = true;
            this.lbDark.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.28F, System.Drawing.FontStyle.Bold);
            this.lbDark.ForeColor = System.Drawing.Color.White;
            this.lbDark.Location = new System.Drawing.Point(113, 0);
            this.lbDark.Name = "lbDark";
            this.lbDark.Size = new System.Drawing.Size(42, 17);
            this.lbDark.TabIndex = 2;
            this.lbDark.Text = "Dark";
            this.lbDark.Click += new System.EventHandler(this.lbLight_Click);
            // 
            // lbLight
            // 
            this.lbLight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbLight.AutoSize = true;
            this.lbLight.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.28F, System.Drawing.FontStyle.Bold);
            this.lbLight.ForeColor = System.Drawing.Color.Black;
            this.lbLight.Location = new System.Drawing.Point(27, 0);
            this.lbLight.Name = "lbLight";
            this.lbLight.Size = new System.Drawing.Size(44, 17);
            this.lbLight.TabIndex = 1;
            this.lbLight.Text = "Light";
            this.lbLight.Click += new System.EventHandler(this.lbLight_Click);
            // 
            // ExpertToggleSwitch
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.bgPanel);
            this.Name = "ExpertToggleSwitch";
            this.Size = new System.Drawing.Size(180, 27);
            this.bgPanel.ResumeLayout(false);
            this.bgPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel bgPanel;
        private System.Windows.Forms.Label lbLight;
        private System.Windows.Forms.Label lbDark;
    }
}
