namespace IXNODEX.BalanceConnection.GUI
{
    partial class ExcelOutputPortSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelOutputPortSettings));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.gridTargets = new System.Windows.Forms.DataGridView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btTakeSelectedRange = new System.Windows.Forms.ToolStripButton();
            this.btEditOutputPattern = new System.Windows.Forms.ToolStripButton();
            this.label1 = new System.Windows.Forms.Label();
            this.cbExcelOutputMode = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.tbTemplateFilePath = new System.Windows.Forms.TextBox();
            this.btTemplateFilePathBrowse = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.tbFilePath = new System.Windows.Forms.TextBox();
            this.btEditTargetFilePath = new System.Windows.Forms.Button();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.tbSheetName = new System.Windows.Forms.TextBox();
            this.lbsOutputCells = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.tbTargetCellRange = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkAktivateSheet = new System.Windows.Forms.CheckBox();
            this.chkAutoSave = new System.Windows.Forms.CheckBox();
            this.tbSheetProtectionPassword = new System.Windows.Forms.TextBox();
            this.lbSheetProtectionPassword = new System.Windows.Forms.Label();
            this.chkSheetProtection = new System.Windows.Forms.CheckBox();
            this.alertText = new System.Windows.Forms.Label();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.TopToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridTargets)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStripContainer1
            // 
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            // 
            // toolStripContainer1.BottomToolStripPanel
            // 
            resources.ApplyResources(this.toolStripContainer1.BottomToolStripPanel, "toolStripContainer1.BottomToolStripPanel");
            // 
            // toolStripContainer1.ContentPanel
            // 
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            this.toolStripContainer1.ContentPanel.Controls.Add(this.gridTargets);
            // 
            // toolStripContainer1.LeftToolStripPanel
            // 
            resources.ApplyResources(this.toolStripContainer1.LeftToolStripPanel, "toolStripContainer1.LeftToolStripPanel");
            this.toolStripContainer1.Name = "toolStripContainer1";
            // 
            // toolStripContainer1.RightToolStripPanel
            // 
            resources.ApplyResources(this.toolStripContainer1.RightToolStripPanel, "toolStripContainer1.RightToolStripPanel");
            // 
            // toolStripContainer1.TopToolStripPanel
            // 
            resources.ApplyResources(this.toolStripContainer1.TopToolStripPanel, "toolStripContainer1.TopToolStripPanel");
            this.toolStripContainer1.TopToolStripPanel.Controls.Add(this.toolStrip1);
            // 
            // gridTargets
            // 
            resources.ApplyResources(this.gridTargets, "gridTargets");
            this.gridTargets.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridTargets.Name = "gridTargets";
            this.gridTargets.CellValidated += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridTargets_CellValidated);
            this.gridTargets.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.gridTargets_CellValidating);
            this.gridTargets.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.gridTargets_DefaultValuesNeeded);
            this.gridTargets.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.gridTargets_EditingControlShowing);
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btTakeSelectedRange,
            this.btEditOutputPattern});
            this.toolStrip1.Name = "toolStrip1";
            // 
            // btTakeSelectedRange
            // 
            resources.ApplyResources(this.btTakeSelectedRange, "btTakeSelectedRange");
            this.btTakeSelectedRange.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btTakeSelectedRange.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.DeviceManagement;
            this.btTakeSelectedRange.Name = "btTakeSelectedRange";
            this.btTakeSelectedRange.Visible = false;
            this.btTakeSelectedRange.Click += new System.EventHandler(this.btTakeSelectedRange_Click);
            // 
            // btEditOutputPattern
            // 
            resources.ApplyResources(this.btEditOutputPattern, "btEditOutputPattern");
            this.btEditOutputPattern.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.EditConfig;
            this.btEditOutputPattern.Name = "btEditOutputPattern";
            this.btEditOutputPattern.Click += new System.EventHandler(this.btEditOutputPattern_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbExcelOutputMode
            // 
            resources.ApplyResources(this.cbExcelOutputMode, "cbExcelOutputMode");
            this.cbExcelOutputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbExcelOutputMode.FormattingEnabled = true;
            this.cbExcelOutputMode.Name = "cbExcelOutputMode";
            this.cbExcelOutputMode.SelectedIndexChanged += new System.EventHandler(this.cbExcelOutputMode_SelectedIndexChanged);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tbTemplateFilePath
            // 
            resources.ApplyResources(this.tbTemplateFilePath, "tbTemplateFilePath");
            this.tbTemplateFilePath.Name = "tbTemplateFilePath";
            // 
            // btTemplateFilePathBrowse
            // 
            resources.ApplyResources(this.btTemplateFilePathBrowse, "btTemplateFilePathBrowse");
            this.btTemplateFilePathBrowse.Name = "btTemplateFilePathBrowse";
            this.btTemplateFilePathBrowse.UseVisualStyleBackColor = true;
            this.btTemplateFilePathBrowse.Click += new System.EventHandler(this.btTemplateFilePathBrowse_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // tbFilePath
            // 
            resources.ApplyResources(this.tbFilePath, "tbFilePath");
            this.tbFilePath.Name = "tbFilePath";
            // 
            // btEditTargetFilePath
            // 
            resources.ApplyResources(this.btEditTargetFilePath, "btEditTargetFilePath");
            this.btEditTargetFilePath.Name = "btEditTargetFilePath";
            this.btEditTargetFilePath.UseVisualStyleBackColor = true;
            this.btEditTargetFilePath.Click += new System.EventHandler(this.tbFilePathBrowse_Click);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.AutoEllipsis = true;
            this.label7.Name = "label7";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // tbSheetName
            // 
            resources.ApplyResources(this.tbSheetName, "tbSheetName");
            this.tbSheetName.Name = "tbSheetName";
            this.tbSheetName.TextChanged += new System.EventHandler(this.tbSheetName_TextChanged);
            // 
            // lbsOutputCells
            // 
            resources.ApplyResources(this.lbsOutputCells, "lbsOutputCells");
            this.lbsOutputCells.Name = "lbsOutputCells";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tbTargetCellRange
            // 
            resources.ApplyResources(this.tbTargetCellRange, "tbTargetCellRange");
            this.tbTargetCellRange.Name = "tbTargetCellRange";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // chkAktivateSheet
            // 
            resources.ApplyResources(this.chkAktivateSheet, "chkAktivateSheet");
            this.chkAktivateSheet.Name = "chkAktivateSheet";
            this.chkAktivateSheet.UseVisualStyleBackColor = true;
            this.chkAktivateSheet.CheckedChanged += new System.EventHandler(this.chkAktivateSheet_CheckedChanged);
            // 
            // chkAutoSave
            // 
            resources.ApplyResources(this.chkAutoSave, "chkAutoSave");
            this.chkAutoSave.Name = "chkAutoSave";
            this.chkAutoSave.UseVisualStyleBackColor = true;
            this.chkAutoSave.CheckedChanged += new System.EventHandler(this.chkAutoSave_CheckedChanged);
            // 
            // tbSheetProtectionPassword
            // 
            resources.ApplyResources(this.tbSheetProtectionPassword, "tbSheetProtectionPassword");
            this.tbSheetProtectionPassword.Name = "tbSheetProtectionPassword";
            this.tbSheetProtectionPassword.UseSystemPasswordChar = true;
            // 
            // lbSheetProtectionPassword
            // 
            resources.ApplyResources(this.lbSheetProtectionPassword, "lbSheetProtectionPassword");
            this.lbSheetProtectionPassword.Name = "lbSheetProtectionPassword";
            // 
            // chkSheetProtection
            // 
            resources.ApplyResources(this.chkSheetProtection, "chkSheetProtection");
            this.chkSheetProtection.Name = "chkSheetProtection";
            this.chkSheetProtection.UseVisualStyleBackColor = true;
            this.chkSheetProtection.CheckedChanged += new System.EventHandler(this.chkAktivateSheet_CheckedChanged);
            // 
            // alertText
            // 
            resources.ApplyResources(this.alertText, "alertText");
            this.alertText.Name = "alertText";
            this.alertText.UseCompatibleTextRendering = true;
            // 
            // ExcelOutputPortSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.tbSheetProtectionPassword);
            this.Controls.Add(this.lbSheetProtectionPassword);
            this.Controls.Add(this.chkAutoSave);
            this.Controls.Add(this.chkSheetProtection);
            this.Controls.Add(this.chkAktivateSheet);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.lbsOutputCells);
            this.Controls.Add(this.btEditTargetFilePath);
            this.Controls.Add(this.btTemplateFilePathBrowse);
            this.Controls.Add(this.tbTargetCellRange);
            this.Controls.Add(this.tbSheetName);
            this.Controls.Add(this.tbFilePath);
            this.Controls.Add(this.tbTemplateFilePath);
            this.Controls.Add(this.cbExcelOutputMode);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.alertText);
            this.MinimumSize = new System.Drawing.Size(736, 600);
            this.Name = "ExcelOutputPortSettings";
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.TopToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridTargets)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbExcelOutputMode;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox tbTemplateFilePath;
        private System.Windows.Forms.Button btTemplateFilePathBrowse;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox tbFilePath;
        private System.Windows.Forms.Button btEditTargetFilePath;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox tbSheetName;
        private System.Windows.Forms.DataGridView gridTargets;
        private System.Windows.Forms.Label lbsOutputCells;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton btTakeSelectedRange;
        private System.Windows.Forms.ToolStripButton btEditOutputPattern;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox tbTargetCellRange;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkAktivateSheet;
        private System.Windows.Forms.CheckBox chkAutoSave;
        private System.Windows.Forms.TextBox tbSheetProtectionPassword;
        private System.Windows.Forms.Label lbSheetProtectionPassword;
        private System.Windows.Forms.CheckBox chkSheetProtection;
        private System.Windows.Forms.Label alertText;
    }
}
