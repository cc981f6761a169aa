namespace IXNODEX.BalanceConnection.GUI.DeviceData
{
	partial class DeviceDataView
	{
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceDataView));
			this.listView1 = new System.Windows.Forms.ListView();
			this.label5 = new System.Windows.Forms.Label();
			this.fromTimePickerTable = new System.Windows.Forms.DateTimePicker();
			this.ToTimePickerTable = new System.Windows.Forms.DateTimePicker();
			this.lbFromTable = new System.Windows.Forms.Label();
			this.lbToTable = new System.Windows.Forms.Label();
			this.btFilterTable = new System.Windows.Forms.Button();
			this.btClear = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.ToTimePickerDiagram = new System.Windows.Forms.DateTimePicker();
			this.btApplyFilterDiagram = new System.Windows.Forms.Button();
			this.fromTimePickerDiagram = new System.Windows.Forms.DateTimePicker();
			this.lbToDiagram = new System.Windows.Forms.Label();
			this.lbFromDiagram = new System.Windows.Forms.Label();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tabPage2.SuspendLayout();
			this.SuspendLayout();
			// 
			// listView1
			// 
			resources.ApplyResources(this.listView1, "listView1");
			this.listView1.FullRowSelect = true;
			this.listView1.HideSelection = false;
			this.listView1.Name = "listView1";
			this.listView1.UseCompatibleStateImageBehavior = false;
			this.listView1.View = System.Windows.Forms.View.Details;
			// 
			// label5
			// 
			resources.ApplyResources(this.label5, "label5");
			this.label5.Name = "label5";
			// 
			// fromTimePickerTable
			// 
			resources.ApplyResources(this.fromTimePickerTable, "fromTimePickerTable");
			this.fromTimePickerTable.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.fromTimePickerTable.Name = "fromTimePickerTable";
			// 
			// ToTimePickerTable
			// 
			resources.ApplyResources(this.ToTimePickerTable, "ToTimePickerTable");
			this.ToTimePickerTable.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.ToTimePickerTable.Name = "ToTimePickerTable";
			// 
			// lbFromTable
			// 
			resources.ApplyResources(this.lbFromTable, "lbFromTable");
			this.lbFromTable.Name = "lbFromTable";
			// 
			// lbToTable
			// 
			resources.ApplyResources(this.lbToTable, "lbToTable");
			this.lbToTable.Name = "lbToTable";
			// 
			// btFilterTable
			// 
			resources.ApplyResources(this.btFilterTable, "btFilterTable");
			this.btFilterTable.Name = "btFilterTable";
			this.btFilterTable.UseVisualStyleBackColor = true;
			this.btFilterTable.Click += new System.EventHandler(this.btFilterTable_Click);
			// 
			// btClear
			// 
			resources.ApplyResources(this.btClear, "btClear");
			this.btClear.Name = "btClear";
			this.btClear.UseVisualStyleBackColor = true;
			this.btClear.Click += new System.EventHandler(this.clearButton_Click);
			// 
			// tabControl1
			// 
			resources.ApplyResources(this.tabControl1, "tabControl1");
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			// 
			// tabPage1
			// 
			resources.ApplyResources(this.tabPage1, "tabPage1");
			this.tabPage1.Controls.Add(this.listView1);
			this.tabPage1.Controls.Add(this.ToTimePickerTable);
			this.tabPage1.Controls.Add(this.btFilterTable);
			this.tabPage1.Controls.Add(this.fromTimePickerTable);
			this.tabPage1.Controls.Add(this.lbToTable);
			this.tabPage1.Controls.Add(this.lbFromTable);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tabPage2
			// 
			resources.ApplyResources(this.tabPage2, "tabPage2");
			this.tabPage2.Controls.Add(this.ToTimePickerDiagram);
			this.tabPage2.Controls.Add(this.btApplyFilterDiagram);
			this.tabPage2.Controls.Add(this.fromTimePickerDiagram);
			this.tabPage2.Controls.Add(this.lbToDiagram);
			this.tabPage2.Controls.Add(this.lbFromDiagram);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// ToTimePickerDiagram
			// 
			resources.ApplyResources(this.ToTimePickerDiagram, "ToTimePickerDiagram");
			this.ToTimePickerDiagram.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.ToTimePickerDiagram.Name = "ToTimePickerDiagram";
			// 
			// btApplyFilterDiagram
			// 
			resources.ApplyResources(this.btApplyFilterDiagram, "btApplyFilterDiagram");
			this.btApplyFilterDiagram.Name = "btApplyFilterDiagram";
			this.btApplyFilterDiagram.UseVisualStyleBackColor = true;
			this.btApplyFilterDiagram.Click += new System.EventHandler(this.btApplyFilterDiagram_Click);
			// 
			// fromTimePickerDiagram
			// 
			resources.ApplyResources(this.fromTimePickerDiagram, "fromTimePickerDiagram");
			this.fromTimePickerDiagram.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this.fromTimePickerDiagram.Name = "fromTimePickerDiagram";
			// 
			// lbToDiagram
			// 
			resources.ApplyResources(this.lbToDiagram, "lbToDiagram");
			this.lbToDiagram.Name = "lbToDiagram";
			// 
			// lbFromDiagram
			// 
			resources.ApplyResources(this.lbFromDiagram, "lbFromDiagram");
			this.lbFromDiagram.Name = "lbFromDiagram";
			// 
			// DeviceDataView
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.btClear);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.label5);
			this.ForeColor = System.Drawing.Color.Black;
			this.Name = "DeviceDataView";
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tabPage1.PerformLayout();
			this.tabPage2.ResumeLayout(false);
			this.tabPage2.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.ListView listView1;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.DateTimePicker fromTimePickerTable;
		private System.Windows.Forms.DateTimePicker ToTimePickerTable;
		private System.Windows.Forms.Label lbFromTable;
		private System.Windows.Forms.Label lbToTable;
		private System.Windows.Forms.Button btFilterTable;
		private System.Windows.Forms.Button btClear;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage tabPage1;
		private System.Windows.Forms.TabPage tabPage2;
		private System.Windows.Forms.DateTimePicker ToTimePickerDiagram;
		private System.Windows.Forms.Button btApplyFilterDiagram;
		private System.Windows.Forms.DateTimePicker fromTimePickerDiagram;
		private System.Windows.Forms.Label lbToDiagram;
		private System.Windows.Forms.Label lbFromDiagram;
	}
}
