namespace IXNODEX.BalanceConnection.GUI
{
    using System.Windows.Forms;
    partial class GoogleSheetOutputPortSettings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GoogleSheetOutputPortSettings));
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.gridTargets = new System.Windows.Forms.DataGridView();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btTakeSelectedRange = new System.Windows.Forms.ToolStripButton();
            this.btEditOutputPattern = new System.Windows.Forms.ToolStripButton();
            this.lbSettingsDesc = new System.Windows.Forms.Label();
            this.cbExcelOutputMode = new System.Windows.Forms.ComboBox();
            this.lbServiceJSONpath = new IXNODEX.BalanceConnection.GUI.MandatoryLabel();
            this.tbServiceJson = new System.Windows.Forms.TextBox();
            this.btServiceJsonBrowse = new System.Windows.Forms.Button();
            this.label2 = new IXNODEX.BalanceConnection.GUI.MandatoryLabel();
            this.lbGoogleAccountId = new IXNODEX.BalanceConnection.GUI.MandatoryLabel();
            this.tbGoogleAccountId = new System.Windows.Forms.TextBox();
            this.lbTemplateSheet = new IXNODEX.BalanceConnection.GUI.MandatoryLabel();
            this.tbTemplateSheetID = new System.Windows.Forms.TextBox();
            this.lbsOutputCells = new IXNODEX.BalanceConnection.GUI.MandatoryLabel();
            this.label5 = new IXNODEX.BalanceConnection.GUI.MandatoryLabel();
            this.tbTargetCellRange = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkOpenSheet = new System.Windows.Forms.CheckBox();
            this.tbSheetName = new System.Windows.Forms.TextBox();
            this.tbTargetFileName = new System.Windows.Forms.TextBox();
            this.lbSheetName = new System.Windows.Forms.Label();
            this.lbTargetFile = new System.Windows.Forms.Label();
            this.btTargetFileDefiner = new System.Windows.Forms.Button();
            this.cbSaveServiceJsonAsCommon = new System.Windows.Forms.CheckBox();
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
            this.gridTargets.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridTargets_CellEndEdit);
            this.gridTargets.DefaultValuesNeeded += new System.Windows.Forms.DataGridViewRowEventHandler(this.gridTargets_DefaultValuesNeeded);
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
            // 
            // btEditOutputPattern
            // 
            resources.ApplyResources(this.btEditOutputPattern, "btEditOutputPattern");
            this.btEditOutputPattern.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.EditConfig;
            this.btEditOutputPattern.Name = "btEditOutputPattern";
            this.btEditOutputPattern.Click += new System.EventHandler(this.btEditOutputPattern_Click);
            // 
            // lbSettingsDesc
            // 
            resources.ApplyResources(this.lbSettingsDesc, "lbSettingsDesc");
            this.lbSettingsDesc.Name = "lbSettingsDesc";
            // 
            // cbExcelOutputMode
            // 
            resources.ApplyResources(this.cbExcelOutputMode, "cbExcelOutputMode");
            this.cbExcelOutputMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbExcelOutputMode.FormattingEnabled = true;
            this.cbExcelOutputMode.Name = "cbExcelOutputMode";
            this.cbExcelOutputMode.SelectedIndexChanged += new System.EventHandler(this.cbGSheetOutputMode_SelectedIndexChanged);
            // 
            // lbServiceJSONpath
            // 
            resources.ApplyResources(this.lbServiceJSONpath, "lbServiceJSONpath");
            this.lbServiceJSONpath.Name = "lbServiceJSONpath";
            // 
            // tbServiceJson
            // 
            resources.ApplyResources(this.tbServiceJson, "tbServiceJson");
            this.tbServiceJson.Name = "tbServiceJson";
            this.tbServiceJson.TextChanged += new System.EventHandler(this.ChangeSaveCommonCBVisibility);
            // 
            // btServiceJsonBrowse
            // 
            resources.ApplyResources(this.btServiceJsonBrowse, "btServiceJsonBrowse");
            this.btServiceJsonBrowse.Name = "btServiceJsonBrowse";
            this.btServiceJsonBrowse.UseVisualStyleBackColor = true;
            this.btServiceJsonBrowse.Click += new System.EventHandler(this.btServiceJsonBrowse_Click);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // lbGoogleAccountId
            // 
            resources.ApplyResources(this.lbGoogleAccountId, "lbGoogleAccountId");
            this.lbGoogleAccountId.Name = "lbGoogleAccountId";
            // 
            // tbGoogleAccountId
            // 
            resources.ApplyResources(this.tbGoogleAccountId, "tbGoogleAccountId");
            this.tbGoogleAccountId.Name = "tbGoogleAccountId";
            this.tbGoogleAccountId.TextChanged += new System.EventHandler(this.ChangeSaveCommonCBVisibility);
            // 
            // lbTemplateSheet
            // 
            resources.ApplyResources(this.lbTemplateSheet, "lbTemplateSheet");
            this.lbTemplateSheet.Name = "lbTemplateSheet";
            // 
            // tbTemplateSheetID
            // 
            resources.ApplyResources(this.tbTemplateSheetID, "tbTemplateSheetID");
            this.tbTemplateSheetID.Name = "tbTemplateSheetID";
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
            // chkOpenSheet
            // 
            resources.ApplyResources(this.chkOpenSheet, "chkOpenSheet");
            this.chkOpenSheet.Name = "chkOpenSheet";
            this.chkOpenSheet.UseVisualStyleBackColor = true;
            // 
            // tbSheetName
            // 
            resources.ApplyResources(this.tbSheetName, "tbSheetName");
            this.tbSheetName.Name = "tbSheetName";
            // 
            // tbTargetFileName
            // 
            resources.ApplyResources(this.tbTargetFileName, "tbTargetFileName");
            this.tbTargetFileName.Name = "tbTargetFileName";
            // 
            // lbSheetName
            // 
            resources.ApplyResources(this.lbSheetName, "lbSheetName");
            this.lbSheetName.Name = "lbSheetName";
            // 
            // lbTargetFile
            // 
            resources.ApplyResources(this.lbTargetFile, "lbTargetFile");
            this.lbTargetFile.Name = "lbTargetFile";
            // 
            // btTargetFileDefiner
            // 
            resources.ApplyResources(this.btTargetFileDefiner, "btTargetFileDefiner");
            this.btTargetFileDefiner.Name = "btTargetFileDefiner";
            this.btTargetFileDefiner.UseVisualStyleBackColor = true;
            this.btTargetFileDefiner.Click += new System.EventHandler(this.btTargetFileDefiner_Click);
            // 
            // cbSaveServiceJsonAsCommon
            // 
            resources.ApplyResources(this.cbSaveServiceJsonAsCommon, "cbSaveServiceJsonAsCommon");
            this.cbSaveServiceJsonAsCommon.Name = "cbSaveServiceJsonAsCommon";
            this.cbSaveServiceJsonAsCommon.UseVisualStyleBackColor = true;
            // 
            // GoogleSheetOutputPortSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cbSaveServiceJsonAsCommon);
            this.Controls.Add(this.btTargetFileDefiner);
            this.Controls.Add(this.tbSheetName);
            this.Controls.Add(this.tbTargetFileName);
            this.Controls.Add(this.lbSheetName);
            this.Controls.Add(this.lbTargetFile);
            this.Controls.Add(this.chkOpenSheet);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.toolStripContainer1);
            this.Controls.Add(this.lbsOutputCells);
            this.Controls.Add(this.btServiceJsonBrowse);
            this.Controls.Add(this.tbTargetCellRange);
            this.Controls.Add(this.tbTemplateSheetID);
            this.Controls.Add(this.tbGoogleAccountId);
            this.Controls.Add(this.tbServiceJson);
            this.Controls.Add(this.cbExcelOutputMode);
            this.Controls.Add(this.lbTemplateSheet);
            this.Controls.Add(this.lbGoogleAccountId);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.lbServiceJSONpath);
            this.Controls.Add(this.lbSettingsDesc);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "GoogleSheetOutputPortSettings";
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
        private Label lbSettingsDesc;
        private ComboBox cbExcelOutputMode;
        private MandatoryLabel lbServiceJSONpath;
        private TextBox tbServiceJson;
        private Button btServiceJsonBrowse;
        private MandatoryLabel label2;
        private MandatoryLabel lbGoogleAccountId;
        private TextBox tbGoogleAccountId;
        private MandatoryLabel lbTemplateSheet;
        private TextBox tbTemplateSheetID;
        private DataGridView gridTargets;
        private MandatoryLabel lbsOutputCells;
        private ToolStripContainer toolStripContainer1;
        private ToolStrip toolStrip1;
        private ToolStripButton btTakeSelectedRange;
        private ToolStripButton btEditOutputPattern;
        private MandatoryLabel label5;
        private TextBox tbTargetCellRange;
        private Label label9;
        private GroupBox groupBox1;
        private CheckBox chkOpenSheet;
        private TextBox tbSheetName;
        private TextBox tbTargetFileName;
        private Label lbSheetName;
        private Label lbTargetFile;
        private Button btTargetFileDefiner;
        private CheckBox cbSaveServiceJsonAsCommon;
    }
}
