namespace IXNODEX.BalanceConnection.GUI.Output
{
    partial class StabilityFilterSettings
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StabilityFilterSettings));
            this.label4 = new System.Windows.Forms.Label();
            this.tbTimeWindow = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.cbOutlierDetection = new System.Windows.Forms.CheckBox();
            this.tbOutlierCount = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbSwapThreshold = new System.Windows.Forms.CheckBox();
            this.tbSwapThreshold = new System.Windows.Forms.TextBox();
            this.tbStabilityTolerance = new System.Windows.Forms.TextBox();
            this.cbStabilityTolerance = new System.Windows.Forms.CheckBox();
            this.cbOnlyStableValueOnce = new System.Windows.Forms.CheckBox();
            this.cbOnlyStableValues = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // tbTimeWindow
            // 
            resources.ApplyResources(this.tbTimeWindow, "tbTimeWindow");
            this.tbTimeWindow.Name = "tbTimeWindow";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbOutlierDetection
            // 
            resources.ApplyResources(this.cbOutlierDetection, "cbOutlierDetection");
            this.cbOutlierDetection.Name = "cbOutlierDetection";
            this.cbOutlierDetection.UseVisualStyleBackColor = true;
            this.cbOutlierDetection.CheckedChanged += new System.EventHandler(this.cbOutlierDetection_CheckedChanged);
            // 
            // tbOutlierCount
            // 
            resources.ApplyResources(this.tbOutlierCount, "tbOutlierCount");
            this.tbOutlierCount.Name = "tbOutlierCount";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // cbSwapThreshold
            // 
            resources.ApplyResources(this.cbSwapThreshold, "cbSwapThreshold");
            this.cbSwapThreshold.Name = "cbSwapThreshold";
            this.cbSwapThreshold.UseVisualStyleBackColor = true;
            this.cbSwapThreshold.CheckedChanged += new System.EventHandler(this.cbSwapThreshold_CheckedChanged);
            // 
            // tbSwapThreshold
            // 
            resources.ApplyResources(this.tbSwapThreshold, "tbSwapThreshold");
            this.tbSwapThreshold.Name = "tbSwapThreshold";
            // 
            // tbStabilityTolerance
            // 
            resources.ApplyResources(this.tbStabilityTolerance, "tbStabilityTolerance");
            this.tbStabilityTolerance.Name = "tbStabilityTolerance";
            // 
            // cbStabilityTolerance
            // 
            resources.ApplyResources(this.cbStabilityTolerance, "cbStabilityTolerance");
            this.cbStabilityTolerance.Name = "cbStabilityTolerance";
            this.cbStabilityTolerance.UseVisualStyleBackColor = true;
            this.cbStabilityTolerance.CheckedChanged += new System.EventHandler(this.cbStabilityTolerance_CheckedChanged);
            // 
            // cbOnlyStableValueOnce
            // 
            resources.ApplyResources(this.cbOnlyStableValueOnce, "cbOnlyStableValueOnce");
            this.cbOnlyStableValueOnce.Name = "cbOnlyStableValueOnce";
            this.cbOnlyStableValueOnce.UseVisualStyleBackColor = true;
            // 
            // cbOnlyStableValues
            // 
            resources.ApplyResources(this.cbOnlyStableValues, "cbOnlyStableValues");
            this.cbOnlyStableValues.Name = "cbOnlyStableValues";
            this.cbOnlyStableValues.UseVisualStyleBackColor = true;
            this.cbOnlyStableValues.CheckedChanged += new System.EventHandler(this.cbOnlyStableValues_CheckedChanged);
            // 
            // StabilityFilterSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.cbOnlyStableValues);
            this.Controls.Add(this.cbOnlyStableValueOnce);
            this.Controls.Add(this.cbStabilityTolerance);
            this.Controls.Add(this.tbStabilityTolerance);
            this.Controls.Add(this.tbSwapThreshold);
            this.Controls.Add(this.cbSwapThreshold);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.tbOutlierCount);
            this.Controls.Add(this.cbOutlierDetection);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbTimeWindow);
            this.Controls.Add(this.label4);
            this.Name = "StabilityFilterSettings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox tbTimeWindow;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox cbOutlierDetection;
        private System.Windows.Forms.TextBox tbOutlierCount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.CheckBox cbSwapThreshold;
        private System.Windows.Forms.TextBox tbSwapThreshold;
        private System.Windows.Forms.TextBox tbStabilityTolerance;
        private System.Windows.Forms.CheckBox cbStabilityTolerance;
        private System.Windows.Forms.CheckBox cbOnlyStableValueOnce;
        private System.Windows.Forms.CheckBox cbOnlyStableValues;
    }
}
