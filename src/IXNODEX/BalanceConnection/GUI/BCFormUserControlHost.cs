/*
 * Wraps a BCUserControl in a dialog window. The constructor first builds the designer layout, then
 * sets the application icon and DPI scaling, and only then passes the title and control to the
 * generic host base through InitBase.
 */
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
	public class BCFormUserControlHost : FormUserControlHostBase<BCUserControl>
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public BCFormUserControlHost(string title, BCUserControl userControl)
		{
			InitializeComponent();
			this.Icon = Properties.Resources.KERNBC2024;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			InitBase(title, userControl);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BCFormUserControlHost));
            this.SuspendLayout();
            // 
            // FormUserControlHost
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(544, 403);
            this.Name = "FormUserControlHost";
            this.Text = "FormUserControlHost";
            this.ResumeLayout(false);

		}
	}
}
