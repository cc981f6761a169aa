namespace IXNODEX.BalanceConnection.GUI.Output
{
    partial class OutputOnPrinterPortRenderedSettings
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputOnPrinterPortRenderedSettings));
            this.btEditPattern = new System.Windows.Forms.Button();
            this.tbOutputPattern = new System.Windows.Forms.TextBox();
            this.lbsOutputPattern = new System.Windows.Forms.Label();
            this.lbsPrinterName = new System.Windows.Forms.Label();
            this.cbPrinterName = new System.Windows.Forms.ComboBox();
            this.lvOutputElements = new System.Windows.Forms.ListView();
            this.panelOutputPatterns = new System.Windows.Forms.Panel();
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.lbsOutput = new System.Windows.Forms.ToolStripLabel();
            this.btAddOutputPattern = new System.Windows.Forms.ToolStripButton();
            this.btRemoveOutputPattern = new System.Windows.Forms.ToolStripButton();
            this.cbIsPictureDataPath = new System.Windows.Forms.CheckBox();
            this.lbsPosition = new System.Windows.Forms.Label();
            this.tbCoordinatesY = new System.Windows.Forms.TextBox();
            this.tbCoordinatesX = new System.Windows.Forms.TextBox();
            this.lbsY = new System.Windows.Forms.Label();
            this.lbsX = new System.Windows.Forms.Label();
            this.lbsHeight = new System.Windows.Forms.Label();
            this.tbScalePercent = new System.Windows.Forms.TextBox();
            this.lbsPercent = new System.Windows.Forms.Label();
            this.lbsFont = new System.Windows.Forms.Label();
            this.btChangeFont = new System.Windows.Forms.Button();
            this.lbFontName = new System.Windows.Forms.Label();
            this.gbEdit = new System.Windows.Forms.GroupBox();
            this.btBarcode = new System.Windows.Forms.Button();
            this.panelOutputPatterns.SuspendLayout();
            this.toolStrip.SuspendLayout();
            this.gbEdit.SuspendLayout();
            this.SuspendLayout();
            // 
            // btEditPattern
            // 
            resources.ApplyResources(this.btEditPattern, "btEditPattern");
            this.btEditPattern.BackgroundImage = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.EditConfig;
            this.btEditPattern.Name = "btEditPattern";
            this.btEditPattern.UseVisualStyleBackColor = true;
            this.btEditPattern.Click += new System.EventHandler(this.btEditPattern_Click);
            // 
            // tbOutputPattern
            // 
            resources.ApplyResources(this.tbOutputPattern, "tbOutputPattern");
            this.tbOutputPattern.Name = "tbOutputPattern";
            // 
            // lbsOutputPattern
            // 
            resources.ApplyResources(this.lbsOutputPattern, "lbsOutputPattern");
            this.lbsOutputPattern.Name = "lbsOutputPattern";
            // 
            // lbsPrinterName
            // 
            resources.ApplyResources(this.lbsPrinterName, "lbsPrinterName");
            this.lbsPrinterName.Name = "lbsPrinterName";
            // 
            // cbPrinterName
            // 
            resources.ApplyResources(this.cbPrinterName, "cbPrinterName");
            this.cbPrinterName.FormattingEnabled = true;
            this.cbPrinterName.Name = "cbPrinterName";
            this.cbPrinterName.Sorted = true;
            // 
            // lvOutputElements
            // 
            resources.ApplyResources(this.lvOutputElements, "lvOutputElements");
            this.lvOutputElements.HideSelection = false;
            this.lvOutputElements.Name = "lvOutputElements";
            this.lvOutputElements.UseCompatibleStateImageBehavior = false;
            this.lvOutputElements.View = System.Windows.Forms.View.Details;
            this.lvOutputElements.SelectedIndexChanged += new System.EventHandler(this.lvOutputPatterns_SelectedIndexChanged);
            // 
            // panelOutputPatterns
            // 
            resources.ApplyResources(this.panelOutputPatterns, "panelOutputPatterns");
            this.panelOutputPatterns.Controls.Add(this.lvOutputElements);
            this.panelOutputPatterns.Controls.Add(this.toolStrip);
            this.panelOutputPatterns.Name = "panelOutputPatterns";
            // 
            // toolStrip
            // 
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.lbsOutput,
            this.btAddOutputPattern,
            this.btRemoveOutputPattern});
            this.toolStrip.Name = "toolStrip";
            // 
            // lbsOutput
            // 
            resources.ApplyResources(this.lbsOutput, "lbsOutput");
            this.lbsOutput.Name = "lbsOutput";
            // 
            // btAddOutputPattern
            // 
            resources.ApplyResources(this.btAddOutputPattern, "btAddOutputPattern");
            this.btAddOutputPattern.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.greenAdd;
            this.btAddOutputPattern.Name = "btAddOutputPattern";
            this.btAddOutputPattern.Click += new System.EventHandler(this.btAddOutputPattern_Click);
            // 
            // btRemoveOutputPattern
            // 
            resources.ApplyResources(this.btRemoveOutputPattern, "btRemoveOutputPattern");
            this.btRemoveOutputPattern.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.Delete;
            this.btRemoveOutputPattern.Name = "btRemoveOutputPattern";
            this.btRemoveOutputPattern.Click += new System.EventHandler(this.btRemoveOutputPattern_Click);
            // 
            // cbIsPictureDataPath
            // 
            resources.ApplyResources(this.cbIsPictureDataPath, "cbIsPictureDataPath");
            this.cbIsPictureDataPath.Name = "cbIsPictureDataPath";
            this.cbIsPictureDataPath.UseVisualStyleBackColor = true;
            // 
            // lbsPosition
            // 
            resources.ApplyResources(this.lbsPosition, "lbsPosition");
            this.lbsPosition.Name = "lbsPosition";
            // 
            // tbCoordinatesY
            // 
            resources.ApplyResources(this.tbCoordinatesY, "tbCoordinatesY");
            this.tbCoordinatesY.Name = "tbCoordinatesY";
            // 
            // tbCoordinatesX
            // 
            resources.ApplyResources(this.tbCoordinatesX, "tbCoordinatesX");
            this.tbCoordinatesX.Name = "tbCoordinatesX";
            // 
            // lbsY
            // 
            resources.ApplyResources(this.lbsY, "lbsY");
            this.lbsY.Name = "lbsY";
            // 
            // lbsX
            // 
            resources.ApplyResources(this.lbsX, "lbsX");
            this.lbsX.Name = "lbsX";
            // 
            // lbsHeight
            // 
            resources.ApplyResources(this.lbsHeight, "lbsHeight");
            this.lbsHeight.Name = "lbsHeight";
            // 
            // tbScalePercent
            // 
            resources.ApplyResources(this.tbScalePercent, "tbScalePercent");
            this.tbScalePercent.Name = "tbScalePercent";
            // 
            // lbsPercent
            // 
            resources.ApplyResources(this.lbsPercent, "lbsPercent");
            this.lbsPercent.Name = "lbsPercent";
            // 
            // lbsFont
            // 
            resources.ApplyResources(this.lbsFont, "lbsFont");
            this.lbsFont.Name = "lbsFont";
            // 
            // btChangeFont
            // 
            resources.ApplyResources(this.btChangeFont, "btChangeFont");
            this.btChangeFont.Name = "btChangeFont";
            this.btChangeFont.UseVisualStyleBackColor = true;
            this.btChangeFont.Click += new System.EventHandler(this.btChangeFont_Click);
            // 
            // lbFontName
            // 
            resources.ApplyResources(this.lbFontName, "lbFontName");
            this.lbFontName.Name = "lbFontName";
            // 
            // gbEdit
            // 
            resources.ApplyResources(this.gbEdit, "gbEdit");
            this.gbEdit.Controls.Add(this.btBarcode);
            this.gbEdit.Controls.Add(this.btChangeFont);
            this.gbEdit.Controls.Add(this.cbIsPictureDataPath);
            this.gbEdit.Controls.Add(this.tbOutputPattern);
            this.gbEdit.Controls.Add(this.lbFontName);
            this.gbEdit.Controls.Add(this.tbCoordinatesX);
            this.gbEdit.Controls.Add(this.btEditPattern);
            this.gbEdit.Controls.Add(this.lbsOutputPattern);
            this.gbEdit.Controls.Add(this.lbsX);
            this.gbEdit.Controls.Add(this.lbsFont);
            this.gbEdit.Controls.Add(this.lbsPosition);
            this.gbEdit.Controls.Add(this.lbsPercent);
            this.gbEdit.Controls.Add(this.lbsY);
            this.gbEdit.Controls.Add(this.tbScalePercent);
            this.gbEdit.Controls.Add(this.tbCoordinatesY);
            this.gbEdit.Controls.Add(this.lbsHeight);
            this.gbEdit.Name = "gbEdit";
            this.gbEdit.TabStop = false;
            // 
            // btBarcode
            // 
            resources.ApplyResources(this.btBarcode, "btBarcode");
            this.btBarcode.Name = "btBarcode";
            this.btBarcode.UseVisualStyleBackColor = true;
            this.btBarcode.Click += new System.EventHandler(this.btBarcode_Click);
            // 
            // OutputOnPrinterPortRenderedSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.gbEdit);
            this.Controls.Add(this.panelOutputPatterns);
            this.Controls.Add(this.lbsPrinterName);
            this.Controls.Add(this.cbPrinterName);
            this.Name = "OutputOnPrinterPortRenderedSettings";
            this.panelOutputPatterns.ResumeLayout(false);
            this.panelOutputPatterns.PerformLayout();
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.gbEdit.ResumeLayout(false);
            this.gbEdit.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button btEditPattern;
        private System.Windows.Forms.TextBox tbOutputPattern;
        private System.Windows.Forms.Label lbsOutputPattern;
        private System.Windows.Forms.Label lbsPrinterName;
        private System.Windows.Forms.ComboBox cbPrinterName;
        private System.Windows.Forms.ListView lvOutputElements;
        private System.Windows.Forms.Panel panelOutputPatterns;
        private System.Windows.Forms.ToolStrip toolStrip;
        private System.Windows.Forms.ToolStripButton btAddOutputPattern;
        private System.Windows.Forms.ToolStripButton btRemoveOutputPattern;
        private System.Windows.Forms.CheckBox cbIsPictureDataPath;
        private System.Windows.Forms.Label lbsPosition;
        private System.Windows.Forms.TextBox tbCoordinatesY;
        private System.Windows.Forms.TextBox tbCoordinatesX;
        private System.Windows.Forms.Label lbsY;
        private System.Windows.Forms.Label lbsX;
        private System.Windows.Forms.Label lbsHeight;
        private System.Windows.Forms.TextBox tbScalePercent;
        private System.Windows.Forms.Label lbsPercent;
        private System.Windows.Forms.Label lbsFont;
        private System.Windows.Forms.Button btChangeFont;
        private System.Windows.Forms.Label lbFontName;
        private System.Windows.Forms.ToolStripLabel lbsOutput;
        private System.Windows.Forms.GroupBox gbEdit;
        private System.Windows.Forms.Button btBarcode;
    }
}
