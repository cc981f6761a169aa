namespace IXNODEX.BalanceConnection.GUI.Output
{
    partial class OPCServerOutputPortSettings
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OPCServerOutputPortSettings));
            this.SuspendLayout();
            // 
            // OPCServerOutputPortSettings
            // 
            resources.ApplyResources(this, "$this");
            this.Name = "OPCServerOutputPortSettings";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
