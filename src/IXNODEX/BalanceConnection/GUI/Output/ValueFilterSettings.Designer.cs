namespace IXNODEX.BalanceConnection.GUI.Output
{
    partial class ValueFilterSettings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ValueFilterSettings));
            this.grid = new System.Windows.Forms.DataGridView();
            this.colLogicOperator = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colValueA = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colOperator = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.colValueB = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.grid)).BeginInit();
            this.SuspendLayout();
            // 
            // grid
            // 
            resources.ApplyResources(this.grid, "grid");
            this.grid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.grid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.grid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colLogicOperator,
            this.colValueA,
            this.colOperator,
            this.colValueB});
            this.grid.Name = "grid";
            // 
            // colLogicOperator
            // 
            this.colLogicOperator.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colLogicOperator.DataPropertyName = "LogicOperator";
            resources.ApplyResources(this.colLogicOperator, "colLogicOperator");
            this.colLogicOperator.Items.AddRange(new object[] {
            "And",
            "Or"});
            this.colLogicOperator.Name = "colLogicOperator";
            // 
            // colValueA
            // 
            this.colValueA.DataPropertyName = "ValueAString";
            this.colValueA.FillWeight = 98.97959F;
            resources.ApplyResources(this.colValueA, "colValueA");
            this.colValueA.Name = "colValueA";
            this.colValueA.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colValueA.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colOperator
            // 
            this.colOperator.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.None;
            this.colOperator.DataPropertyName = "ComparisonOperator";
            this.colOperator.FillWeight = 102.0408F;
            resources.ApplyResources(this.colOperator, "colOperator");
            this.colOperator.Items.AddRange(new object[] {
            "<",
            "<=",
            "=",
            "~",
            ">=",
            ">"});
            this.colOperator.Name = "colOperator";
            // 
            // colValueB
            // 
            this.colValueB.DataPropertyName = "ValueBString";
            this.colValueB.FillWeight = 98.97959F;
            resources.ApplyResources(this.colValueB, "colValueB");
            this.colValueB.Name = "colValueB";
            // 
            // ValueFilterSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.grid);
            this.Name = "ValueFilterSettings";
            ((System.ComponentModel.ISupportInitialize)(this.grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.DataGridView grid;
        private System.Windows.Forms.DataGridViewComboBoxColumn colLogicOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValueA;
        private System.Windows.Forms.DataGridViewComboBoxColumn colOperator;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValueB;
    }
}
