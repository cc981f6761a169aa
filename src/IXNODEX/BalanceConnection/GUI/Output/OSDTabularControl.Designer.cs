namespace IXNODEX.BalanceConnection.GUI.Output
{
	partial class OSDTabularControl
	{
		private System.ComponentModel.IContainer components = null;

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OSDTabularControl));
			this.dataGrid = new System.Windows.Forms.DataGridView();
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btSaveCSV = new System.Windows.Forms.ToolStripButton();
			this.btSaveCSVAndOpen = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.btClear = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.btSettings = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.lbTitle = new System.Windows.Forms.ToolStripLabel();
			this.chkPause = new System.Windows.Forms.ToolStripButton();
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).BeginInit();
			this.toolStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// dataGrid
			// 
			this.dataGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			resources.ApplyResources(this.dataGrid, "dataGrid");
			this.dataGrid.Name = "dataGrid";
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.btSaveCSV,
			this.btSaveCSVAndOpen,
			this.toolStripSeparator1,
			this.btClear,
			this.toolStripSeparator2,
			this.btSettings,
			this.toolStripSeparator3,
			this.lbTitle,
			this.chkPause});
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.MouseEnter += new System.EventHandler(this.ActivateControl);
			this.toolStrip1.MouseLeave += new System.EventHandler(this.CancelActivateControl);
			// 
			// btSaveCSV
			// 
			this.btSaveCSV.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btSaveCSV.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.SaveDisk;
			resources.ApplyResources(this.btSaveCSV, "btSaveCSV");
			this.btSaveCSV.Name = "btSaveCSV";
			this.btSaveCSV.Click += new System.EventHandler(this.btSaveCSV_Click);
			// 
			// btSaveCSVAndOpen
			// 
			this.btSaveCSVAndOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btSaveCSVAndOpen.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.TableEdit;
			resources.ApplyResources(this.btSaveCSVAndOpen, "btSaveCSVAndOpen");
			this.btSaveCSVAndOpen.Name = "btSaveCSVAndOpen";
			this.btSaveCSVAndOpen.Click += new System.EventHandler(this.btSaveCSVAndOpen_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// btClear
			// 
			this.btClear.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btClear.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.ClearData;
			resources.ApplyResources(this.btClear, "btClear");
			this.btClear.Name = "btClear";
			this.btClear.Click += new System.EventHandler(this.btClear_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// btSettings
			// 
			this.btSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btSettings.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.Artboard_631;
			resources.ApplyResources(this.btSettings, "btSettings");
			this.btSettings.Name = "btSettings";
			this.btSettings.Click += new System.EventHandler(this.btSettings_Click);
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// lbTitle
			// 
			this.lbTitle.Name = "lbTitle";
			resources.ApplyResources(this.lbTitle, "lbTitle");
			// 
			// chkPause
			// 
			this.chkPause.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
			this.chkPause.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.DisableIcon;
			resources.ApplyResources(this.chkPause, "chkPause");
			this.chkPause.Name = "chkPause";
			this.chkPause.Click += new System.EventHandler(this.chkPause_Click);
			// 
			// OSDTabularControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.dataGrid);
			this.Controls.Add(this.toolStrip1);
			this.ForeColor = System.Drawing.Color.Black;
			this.Name = "OSDTabularControl";
			((System.ComponentModel.ISupportInitialize)(this.dataGrid)).EndInit();
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.DataGridView dataGrid;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton btSaveCSV;
		private System.Windows.Forms.ToolStripButton btSaveCSVAndOpen;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripButton btClear;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripButton btSettings;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripLabel lbTitle;
		private System.Windows.Forms.ToolStripButton chkPause;
	}
}
