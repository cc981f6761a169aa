namespace IXNODEX.BalanceConnection.GUI.Ports
{
    partial class FormBLESettings
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBLESettings));
            this.availableBLEListBox = new System.Windows.Forms.ListBox();
            this.settingsHeaderLabel = new System.Windows.Forms.Label();
            this.availableBLEListHeader = new System.Windows.Forms.Label();
            this.selectedDeviceLabel = new System.Windows.Forms.Label();
            this.selectedDeviceText = new System.Windows.Forms.Label();
            this.applyButton = new System.Windows.Forms.Button();
            this.alertText = new System.Windows.Forms.Label();
            this.serviceListLabel = new System.Windows.Forms.Label();
            this.advanceSettingsLabel = new System.Windows.Forms.Label();
            this.servicesComboBox = new System.Windows.Forms.ComboBox();
            this.readCharsLabel = new System.Windows.Forms.Label();
            this.readCharComboBox = new System.Windows.Forms.ComboBox();
            this.writeCharsLabel = new System.Windows.Forms.Label();
            this.writeCharComboBox = new System.Windows.Forms.ComboBox();
            this.showAllDevices = new System.Windows.Forms.CheckBox();
            this.progressLoader = new System.Windows.Forms.ProgressBar();
            this.systemSettingsButton = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // availableBLEListBox
            // 
            resources.ApplyResources(this.availableBLEListBox, "availableBLEListBox");
            this.availableBLEListBox.DisplayMember = "BleName";
            this.availableBLEListBox.FormattingEnabled = true;
            this.availableBLEListBox.Name = "availableBLEListBox";
            this.availableBLEListBox.ValueMember = "Id";
            this.availableBLEListBox.SelectedValueChanged += new System.EventHandler(this.AvailableBLEListBox_SelectedValueChanged);
            // 
            // settingsHeaderLabel
            // 
            resources.ApplyResources(this.settingsHeaderLabel, "settingsHeaderLabel");
            this.settingsHeaderLabel.Name = "settingsHeaderLabel";
            // 
            // availableBLEListHeader
            // 
            resources.ApplyResources(this.availableBLEListHeader, "availableBLEListHeader");
            this.availableBLEListHeader.BackColor = System.Drawing.SystemColors.Control;
            this.availableBLEListHeader.Name = "availableBLEListHeader";
            // 
            // selectedDeviceLabel
            // 
            resources.ApplyResources(this.selectedDeviceLabel, "selectedDeviceLabel");
            this.selectedDeviceLabel.Name = "selectedDeviceLabel";
            // 
            // selectedDeviceText
            // 
            resources.ApplyResources(this.selectedDeviceText, "selectedDeviceText");
            this.selectedDeviceText.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.selectedDeviceText.Name = "selectedDeviceText";
            this.selectedDeviceText.TextChanged += new System.EventHandler(this.Label1_TextChanged);
            // 
            // applyButton
            // 
            resources.ApplyResources(this.applyButton, "applyButton");
            this.applyButton.Name = "applyButton";
            this.applyButton.UseVisualStyleBackColor = true;
            this.applyButton.Click += new System.EventHandler(this.applyButton_Click);
            // 
            // alertText
            // 
            resources.ApplyResources(this.alertText, "alertText");
            this.alertText.Name = "alertText";
            this.alertText.UseCompatibleTextRendering = true;
            // 
            // serviceListLabel
            // 
            resources.ApplyResources(this.serviceListLabel, "serviceListLabel");
            this.serviceListLabel.Name = "serviceListLabel";
            // 
            // advanceSettingsLabel
            // 
            resources.ApplyResources(this.advanceSettingsLabel, "advanceSettingsLabel");
            this.advanceSettingsLabel.Name = "advanceSettingsLabel";
            this.advanceSettingsLabel.Click += new System.EventHandler(this.AdvancedOptionsClick);
            // 
            // servicesComboBox
            // 
            resources.ApplyResources(this.servicesComboBox, "servicesComboBox");
            this.servicesComboBox.FormattingEnabled = true;
            this.servicesComboBox.Name = "servicesComboBox";
            this.servicesComboBox.SelectedValueChanged += new System.EventHandler(this.ServicesComboBox_SelectedValueChanged);
            // 
            // readCharsLabel
            // 
            resources.ApplyResources(this.readCharsLabel, "readCharsLabel");
            this.readCharsLabel.Name = "readCharsLabel";
            // 
            // readCharComboBox
            // 
            resources.ApplyResources(this.readCharComboBox, "readCharComboBox");
            this.readCharComboBox.FormattingEnabled = true;
            this.readCharComboBox.Name = "readCharComboBox";
            this.readCharComboBox.SelectedValueChanged += new System.EventHandler(this.ReadCharComboBox_SelectedValueChanged);
            // 
            // writeCharsLabel
            // 
            resources.ApplyResources(this.writeCharsLabel, "writeCharsLabel");
            this.writeCharsLabel.Name = "writeCharsLabel";
            // 
            // writeCharComboBox
            // 
            resources.ApplyResources(this.writeCharComboBox, "writeCharComboBox");
            this.writeCharComboBox.FormattingEnabled = true;
            this.writeCharComboBox.Name = "writeCharComboBox";
            this.writeCharComboBox.SelectedValueChanged += new System.EventHandler(this.WriteCharComboBox_SelectedValueChanged);
            // 
            // showAllDevices
            // 
            resources.ApplyResources(this.showAllDevices, "showAllDevices");
            this.showAllDevices.Name = "showAllDevices";
            this.showAllDevices.UseVisualStyleBackColor = true;
            this.showAllDevices.CheckedChanged += new System.EventHandler(this.ShowAllDevices_CheckedChanged);
            // 
            // progressLoader
            // 
            resources.ApplyResources(this.progressLoader, "progressLoader");
            this.progressLoader.Name = "progressLoader";
            this.progressLoader.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // systemSettingsButton
            // 
            resources.ApplyResources(this.systemSettingsButton, "systemSettingsButton");
            this.systemSettingsButton.Name = "systemSettingsButton";
            this.systemSettingsButton.TabStop = true;
            this.systemSettingsButton.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.SystemSettingsButton_Click);
            // 
            // FormBLESettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.systemSettingsButton);
            this.Controls.Add(this.progressLoader);
            this.Controls.Add(this.showAllDevices);
            this.Controls.Add(this.writeCharComboBox);
            this.Controls.Add(this.writeCharsLabel);
            this.Controls.Add(this.readCharComboBox);
            this.Controls.Add(this.readCharsLabel);
            this.Controls.Add(this.servicesComboBox);
            this.Controls.Add(this.advanceSettingsLabel);
            this.Controls.Add(this.serviceListLabel);
            this.Controls.Add(this.alertText);
            this.Controls.Add(this.applyButton);
            this.Controls.Add(this.selectedDeviceText);
            this.Controls.Add(this.selectedDeviceLabel);
            this.Controls.Add(this.availableBLEListHeader);
            this.Controls.Add(this.settingsHeaderLabel);
            this.Controls.Add(this.availableBLEListBox);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "FormBLESettings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.ListBox availableBLEListBox;
        private System.Windows.Forms.Label settingsHeaderLabel;
        private System.Windows.Forms.Label availableBLEListHeader;
        private System.Windows.Forms.Label selectedDeviceLabel;
        private System.Windows.Forms.Label selectedDeviceText;
        private System.Windows.Forms.Button applyButton;
        private System.Windows.Forms.Label alertText;
        private System.Windows.Forms.Label serviceListLabel;
        private System.Windows.Forms.Label advanceSettingsLabel;
        private System.Windows.Forms.ComboBox servicesComboBox;
        private System.Windows.Forms.Label readCharsLabel;
        private System.Windows.Forms.ComboBox readCharComboBox;
        private System.Windows.Forms.Label writeCharsLabel;
        private System.Windows.Forms.ComboBox writeCharComboBox;
        private System.Windows.Forms.CheckBox showAllDevices;
        private System.Windows.Forms.ProgressBar progressLoader;
        private System.Windows.Forms.LinkLabel systemSettingsButton;
    }
}
