namespace IXNODEX.Com.GUI
{
  partial class SerialComPortControl
  {
    /// <summary>
    /// Erforderliche Designervariable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Verwendete Ressourcen bereinigen.
    /// </summary>
    /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Vom Komponenten-Designer generierter Code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.tbHandshake = new System.Windows.Forms.TextBox();
      this.lbsHandshake = new System.Windows.Forms.Label();
      this.tbParity = new System.Windows.Forms.TextBox();
      this.tbStopBits = new System.Windows.Forms.TextBox();
      this.tbDataBits = new System.Windows.Forms.TextBox();
      this.tbBaud = new System.Windows.Forms.TextBox();
      this.tbPort = new System.Windows.Forms.TextBox();
      this.lbsBaud = new System.Windows.Forms.Label();
      this.lbsDataBits = new System.Windows.Forms.Label();
      this.lbsStopBits = new System.Windows.Forms.Label();
      this.lbsParity = new System.Windows.Forms.Label();
      this.lbsPort = new System.Windows.Forms.Label();
      this.gbComSettings = new System.Windows.Forms.GroupBox();
      this.gbComSettings.SuspendLayout();
      this.SuspendLayout();
      // 
      // tbHandshake
      // 
      this.tbHandshake.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbHandshake.Location = new System.Drawing.Point(77, 150);
      this.tbHandshake.Name = "tbHandshake";
      this.tbHandshake.ReadOnly = true;
      this.tbHandshake.Size = new System.Drawing.Size(134, 20);
      this.tbHandshake.TabIndex = 11;
      // 
      // lbsHandshake
      // 
      this.lbsHandshake.AutoSize = true;
      this.lbsHandshake.Location = new System.Drawing.Point(6, 153);
      this.lbsHandshake.Name = "lbsHandshake";
      this.lbsHandshake.Size = new System.Drawing.Size(65, 13);
      this.lbsHandshake.TabIndex = 1;
      this.lbsHandshake.Text = "Handshake:";
      // 
      // tbParity
      // 
      this.tbParity.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbParity.Location = new System.Drawing.Point(77, 124);
      this.tbParity.Name = "tbParity";
      this.tbParity.ReadOnly = true;
      this.tbParity.Size = new System.Drawing.Size(134, 20);
      this.tbParity.TabIndex = 10;
      // 
      // tbStopBits
      // 
      this.tbStopBits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbStopBits.Location = new System.Drawing.Point(77, 98);
      this.tbStopBits.Name = "tbStopBits";
      this.tbStopBits.ReadOnly = true;
      this.tbStopBits.Size = new System.Drawing.Size(134, 20);
      this.tbStopBits.TabIndex = 9;
      // 
      // tbDataBits
      // 
      this.tbDataBits.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbDataBits.Location = new System.Drawing.Point(77, 72);
      this.tbDataBits.Name = "tbDataBits";
      this.tbDataBits.ReadOnly = true;
      this.tbDataBits.Size = new System.Drawing.Size(134, 20);
      this.tbDataBits.TabIndex = 8;
      // 
      // tbBaud
      // 
      this.tbBaud.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbBaud.Location = new System.Drawing.Point(77, 46);
      this.tbBaud.Name = "tbBaud";
      this.tbBaud.ReadOnly = true;
      this.tbBaud.Size = new System.Drawing.Size(134, 20);
      this.tbBaud.TabIndex = 7;
      // 
      // tbPort
      // 
      this.tbPort.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tbPort.Location = new System.Drawing.Point(77, 20);
      this.tbPort.Name = "tbPort";
      this.tbPort.ReadOnly = true;
      this.tbPort.Size = new System.Drawing.Size(134, 20);
      this.tbPort.TabIndex = 6;
      // 
      // lbsBaud
      // 
      this.lbsBaud.AutoSize = true;
      this.lbsBaud.Location = new System.Drawing.Point(6, 49);
      this.lbsBaud.Name = "lbsBaud";
      this.lbsBaud.Size = new System.Drawing.Size(61, 13);
      this.lbsBaud.TabIndex = 5;
      this.lbsBaud.Text = "Baud-Rate:";
      // 
      // lbsDataBits
      // 
      this.lbsDataBits.AutoSize = true;
      this.lbsDataBits.Location = new System.Drawing.Point(6, 75);
      this.lbsDataBits.Name = "lbsDataBits";
      this.lbsDataBits.Size = new System.Drawing.Size(50, 13);
      this.lbsDataBits.TabIndex = 4;
      this.lbsDataBits.Text = "Data-Bits";
      // 
      // lbsStopBits
      // 
      this.lbsStopBits.AutoSize = true;
      this.lbsStopBits.Location = new System.Drawing.Point(6, 101);
      this.lbsStopBits.Name = "lbsStopBits";
      this.lbsStopBits.Size = new System.Drawing.Size(52, 13);
      this.lbsStopBits.TabIndex = 3;
      this.lbsStopBits.Text = "Stop-Bits:";
      // 
      // lbsParity
      // 
      this.lbsParity.AutoSize = true;
      this.lbsParity.Location = new System.Drawing.Point(6, 127);
      this.lbsParity.Name = "lbsParity";
      this.lbsParity.Size = new System.Drawing.Size(36, 13);
      this.lbsParity.TabIndex = 2;
      this.lbsParity.Text = "Parity:";
      // 
      // lbsPort
      // 
      this.lbsPort.AutoSize = true;
      this.lbsPort.Location = new System.Drawing.Point(6, 23);
      this.lbsPort.Name = "lbsPort";
      this.lbsPort.Size = new System.Drawing.Size(29, 13);
      this.lbsPort.TabIndex = 0;
      this.lbsPort.Text = "Port:";
      // 
      // gbComSettings
      // 
      this.gbComSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gbComSettings.Controls.Add(this.tbHandshake);
      this.gbComSettings.Controls.Add(this.lbsHandshake);
      this.gbComSettings.Controls.Add(this.tbParity);
      this.gbComSettings.Controls.Add(this.tbStopBits);
      this.gbComSettings.Controls.Add(this.tbDataBits);
      this.gbComSettings.Controls.Add(this.tbBaud);
      this.gbComSettings.Controls.Add(this.tbPort);
      this.gbComSettings.Controls.Add(this.lbsBaud);
      this.gbComSettings.Controls.Add(this.lbsDataBits);
      this.gbComSettings.Controls.Add(this.lbsStopBits);
      this.gbComSettings.Controls.Add(this.lbsParity);
      this.gbComSettings.Controls.Add(this.lbsPort);
      this.gbComSettings.Location = new System.Drawing.Point(3, 3);
      this.gbComSettings.Name = "gbComSettings";
      this.gbComSettings.Size = new System.Drawing.Size(217, 179);
      this.gbComSettings.TabIndex = 2;
      this.gbComSettings.TabStop = false;
      this.gbComSettings.Text = "COM-Settings";
      // 
      // SerialComPortControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.gbComSettings);
      this.Name = "SerialComPortControl";
      this.Size = new System.Drawing.Size(223, 185);
      this.gbComSettings.ResumeLayout(false);
      this.gbComSettings.PerformLayout();
      this.ResumeLayout(false);

    }

    #endregion

    private System.Windows.Forms.TextBox tbHandshake;
    private System.Windows.Forms.Label lbsHandshake;
    private System.Windows.Forms.TextBox tbParity;
    private System.Windows.Forms.TextBox tbStopBits;
    private System.Windows.Forms.TextBox tbDataBits;
    private System.Windows.Forms.TextBox tbBaud;
    private System.Windows.Forms.TextBox tbPort;
    private System.Windows.Forms.Label lbsBaud;
    private System.Windows.Forms.Label lbsDataBits;
    private System.Windows.Forms.Label lbsStopBits;
    private System.Windows.Forms.Label lbsParity;
    private System.Windows.Forms.Label lbsPort;
    private System.Windows.Forms.GroupBox gbComSettings;
  }
}
