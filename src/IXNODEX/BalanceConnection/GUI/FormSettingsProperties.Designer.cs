using System;

namespace IXNODEX.BalanceConnection.GUI
{
    partial class FormSettingsProperties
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettingsProperties));
            this.lbTriggerSettingsDesc = new System.Windows.Forms.Label();
            this.cbTriggerType = new System.Windows.Forms.ComboBox();
            this.lbTriggerType = new System.Windows.Forms.Label();
            this.tbTimerInterval = new System.Windows.Forms.MaskedTextBox();
            this.dpTimerEndTime = new System.Windows.Forms.DateTimePicker();
            this.dpTimerStartTime = new System.Windows.Forms.DateTimePicker();
            this.lbTimerDays = new System.Windows.Forms.Label();
            this.lbTimerFromTime = new System.Windows.Forms.Label();
            this.lbTimerInterval = new System.Windows.Forms.Label();
            this.tbTimerHotkey = new System.Windows.Forms.TextBox();
            this.lbTimerHotKey = new System.Windows.Forms.Label();
            this.tbAutoStopTimeLimit = new System.Windows.Forms.MaskedTextBox();
            this.lbTimeLimit = new System.Windows.Forms.Label();
            this.cbTimerRuntime = new System.Windows.Forms.CheckBox();
            this.groupTimerSettings = new System.Windows.Forms.GroupBox();
            this.chkFriday = new System.Windows.Forms.CheckBox();
            this.chkSaturday = new System.Windows.Forms.CheckBox();
            this.chkThursday = new System.Windows.Forms.CheckBox();
            this.chkTuesday = new System.Windows.Forms.CheckBox();
            this.chkWednesday = new System.Windows.Forms.CheckBox();
            this.chkMonday = new System.Windows.Forms.CheckBox();
            this.chkSunday = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkMarkTimerKeyDownAsHandled = new System.Windows.Forms.CheckBox();
            this.tbAutoStopDays = new System.Windows.Forms.TextBox();
            this.lbAutoStopDays = new System.Windows.Forms.Label();
            this.lbTimerToTime = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.groupHotKeySettings = new System.Windows.Forms.GroupBox();
            this.lbHotKey = new System.Windows.Forms.Label();
            this.chkMarkKeyDownAsHandled = new System.Windows.Forms.CheckBox();
            this.tbHotkey = new System.Windows.Forms.TextBox();
            this.groupTimerSettings.SuspendLayout();
            this.groupHotKeySettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbTriggerSettingsDesc
            // 
            resources.ApplyResources(this.lbTriggerSettingsDesc, "lbTriggerSettingsDesc");
            this.lbTriggerSettingsDesc.BackColor = System.Drawing.Color.Transparent;
            this.lbTriggerSettingsDesc.Name = "lbTriggerSettingsDesc";
            // 
            // cbTriggerType
            // 
            this.cbTriggerType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTriggerType.FormattingEnabled = true;
            this.cbTriggerType.Items.AddRange(new object[] {
            resources.GetString("cbTriggerType.Items"),
            resources.GetString("cbTriggerType.Items1")});
            resources.ApplyResources(this.cbTriggerType, "cbTriggerType");
            this.cbTriggerType.Name = "cbTriggerType";
            this.cbTriggerType.SelectedIndexChanged += new System.EventHandler(this.cbTriggerTypeChanged);
            // 
            // lbTriggerType
            // 
            resources.ApplyResources(this.lbTriggerType, "lbTriggerType");
            this.lbTriggerType.Name = "lbTriggerType";
            // 
            // tbTimerInterval
            // 
            this.tbTimerInterval.Culture = new System.Globalization.CultureInfo("en-US");
            resources.ApplyResources(this.tbTimerInterval, "tbTimerInterval");
            this.tbTimerInterval.Name = "tbTimerInterval";
            this.tbTimerInterval.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            // 
            // dpTimerEndTime
            // 
            this.dpTimerEndTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.dpTimerEndTime, "dpTimerEndTime");
            this.dpTimerEndTime.Name = "dpTimerEndTime";
            this.dpTimerEndTime.ShowUpDown = true;
            // 
            // dpTimerStartTime
            // 
            this.dpTimerStartTime.Format = System.Windows.Forms.DateTimePickerFormat.Time;
            resources.ApplyResources(this.dpTimerStartTime, "dpTimerStartTime");
            this.dpTimerStartTime.Name = "dpTimerStartTime";
            this.dpTimerStartTime.ShowUpDown = true;
            // 
            // lbTimerDays
            // 
            resources.ApplyResources(this.lbTimerDays, "lbTimerDays");
            this.lbTimerDays.Name = "lbTimerDays";
            // 
            // lbTimerFromTime
            // 
            resources.ApplyResources(this.lbTimerFromTime, "lbTimerFromTime");
            this.lbTimerFromTime.Name = "lbTimerFromTime";
            // 
            // lbTimerInterval
            // 
            resources.ApplyResources(this.lbTimerInterval, "lbTimerInterval");
            this.lbTimerInterval.Name = "lbTimerInterval";
            // 
            // tbTimerHotkey
            // 
            resources.ApplyResources(this.tbTimerHotkey, "tbTimerHotkey");
            this.tbTimerHotkey.Name = "tbTimerHotkey";
            this.tbTimerHotkey.ReadOnly = true;
            // 
            // lbTimerHotKey
            // 
            resources.ApplyResources(this.lbTimerHotKey, "lbTimerHotKey");
            this.lbTimerHotKey.Name = "lbTimerHotKey";
            // 
            // tbAutoStopTimeLimit
            // 
            this.tbAutoStopTimeLimit.Culture = new System.Globalization.CultureInfo("en-US");
            resources.ApplyResources(this.tbAutoStopTimeLimit, "tbAutoStopTimeLimit");
            this.tbAutoStopTimeLimit.Name = "tbAutoStopTimeLimit";
            this.tbAutoStopTimeLimit.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            // 
            // lbTimeLimit
            // 
            resources.ApplyResources(this.lbTimeLimit, "lbTimeLimit");
            this.lbTimeLimit.Name = "lbTimeLimit";
            // 
            // cbTimerRuntime
            // 
            resources.ApplyResources(this.cbTimerRuntime, "cbTimerRuntime");
            this.cbTimerRuntime.Name = "cbTimerRuntime";
            this.cbTimerRuntime.UseVisualStyleBackColor = true;
            this.cbTimerRuntime.CheckedChanged += new System.EventHandler(this.cbTimerRuntime_CheckedChanged);
            // 
            // groupTimerSettings
            // 
            resources.ApplyResources(this.groupTimerSettings, "groupTimerSettings");
            this.groupTimerSettings.Controls.Add(this.chkFriday);
            this.groupTimerSettings.Controls.Add(this.chkSaturday);
            this.groupTimerSettings.Controls.Add(this.chkThursday);
            this.groupTimerSettings.Controls.Add(this.chkTuesday);
            this.groupTimerSettings.Controls.Add(this.chkWednesday);
            this.groupTimerSettings.Controls.Add(this.chkMonday);
            this.groupTimerSettings.Controls.Add(this.chkSunday);
            this.groupTimerSettings.Controls.Add(this.groupBox2);
            this.groupTimerSettings.Controls.Add(this.groupBox1);
            this.groupTimerSettings.Controls.Add(this.chkMarkTimerKeyDownAsHandled);
            this.groupTimerSettings.Controls.Add(this.tbAutoStopDays);
            this.groupTimerSettings.Controls.Add(this.lbAutoStopDays);
            this.groupTimerSettings.Controls.Add(this.lbTimerToTime);
            this.groupTimerSettings.Controls.Add(this.cbTimerRuntime);
            this.groupTimerSettings.Controls.Add(this.tbTimerHotkey);
            this.groupTimerSettings.Controls.Add(this.lbTimerInterval);
            this.groupTimerSettings.Controls.Add(this.tbAutoStopTimeLimit);
            this.groupTimerSettings.Controls.Add(this.lbTimerFromTime);
            this.groupTimerSettings.Controls.Add(this.lbTimeLimit);
            this.groupTimerSettings.Controls.Add(this.lbTimerDays);
            this.groupTimerSettings.Controls.Add(this.lbTimerHotKey);
            this.groupTimerSettings.Controls.Add(this.dpTimerStartTime);
            this.groupTimerSettings.Controls.Add(this.dpTimerEndTime);
            this.groupTimerSettings.Controls.Add(this.tbTimerInterval);
            this.groupTimerSettings.Name = "groupTimerSettings";
            this.groupTimerSettings.TabStop = false;
            // 
            // chkFriday
            // 
            resources.ApplyResources(this.chkFriday, "chkFriday");
            this.chkFriday.Name = "chkFriday";
            this.chkFriday.UseVisualStyleBackColor = true;
            // 
            // chkSaturday
            // 
            resources.ApplyResources(this.chkSaturday, "chkSaturday");
            this.chkSaturday.Name = "chkSaturday";
            this.chkSaturday.UseVisualStyleBackColor = true;
            // 
            // chkThursday
            // 
            resources.ApplyResources(this.chkThursday, "chkThursday");
            this.chkThursday.Name = "chkThursday";
            this.chkThursday.UseVisualStyleBackColor = true;
            // 
            // chkTuesday
            // 
            resources.ApplyResources(this.chkTuesday, "chkTuesday");
            this.chkTuesday.Name = "chkTuesday";
            this.chkTuesday.UseVisualStyleBackColor = true;
            // 
            // chkWednesday
            // 
            resources.ApplyResources(this.chkWednesday, "chkWednesday");
            this.chkWednesday.Name = "chkWednesday";
            this.chkWednesday.UseVisualStyleBackColor = true;
            // 
            // chkMonday
            // 
            resources.ApplyResources(this.chkMonday, "chkMonday");
            this.chkMonday.Name = "chkMonday";
            this.chkMonday.UseVisualStyleBackColor = true;
            // 
            // chkSunday
            // 
            resources.ApplyResources(this.chkSunday, "chkSunday");
            this.chkSunday.Name = "chkSunday";
            this.chkSunday.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // chkMarkTimerKeyDownAsHandled
            // 
            resources.ApplyResources(this.chkMarkTimerKeyDownAsHandled, "chkMarkTimerKeyDownAsHandled");
            this.chkMarkTimerKeyDownAsHandled.Name = "chkMarkTimerKeyDownAsHandled";
            this.chkMarkTimerKeyDownAsHandled.UseVisualStyleBackColor = true;
            // 
            // tbAutoStopDays
            // 
            resources.ApplyResources(this.tbAutoStopDays, "tbAutoStopDays");
            this.tbAutoStopDays.Name = "tbAutoStopDays";
            // 
            // lbAutoStopDays
            // 
            resources.ApplyResources(this.lbAutoStopDays, "lbAutoStopDays");
            this.lbAutoStopDays.Name = "lbAutoStopDays";
            // 
            // lbTimerToTime
            // 
            resources.ApplyResources(this.lbTimerToTime, "lbTimerToTime");
            this.lbTimerToTime.Name = "lbTimerToTime";
            // 
            // groupHotKeySettings
            // 
            resources.ApplyResources(this.groupHotKeySettings, "groupHotKeySettings");
            this.groupHotKeySettings.Controls.Add(this.lbHotKey);
            this.groupHotKeySettings.Controls.Add(this.chkMarkKeyDownAsHandled);
            this.groupHotKeySettings.Controls.Add(this.tbHotkey);
            this.groupHotKeySettings.Name = "groupHotKeySettings";
            this.groupHotKeySettings.TabStop = false;
            // 
            // lbHotKey
            // 
            resources.ApplyResources(this.lbHotKey, "lbHotKey");
            this.lbHotKey.Name = "lbHotKey";
            // 
            // chkMarkKeyDownAsHandled
            // 
            resources.ApplyResources(this.chkMarkKeyDownAsHandled, "chkMarkKeyDownAsHandled");
            this.chkMarkKeyDownAsHandled.Name = "chkMarkKeyDownAsHandled";
            this.chkMarkKeyDownAsHandled.UseVisualStyleBackColor = true;
            // 
            // tbHotkey
            // 
            resources.ApplyResources(this.tbHotkey, "tbHotkey");
            this.tbHotkey.Name = "tbHotkey";
            this.tbHotkey.ReadOnly = true;
            // 
            // FormSettingsProperties
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.lbTriggerType);
            this.Controls.Add(this.cbTriggerType);
            this.Controls.Add(this.lbTriggerSettingsDesc);
            this.Controls.Add(this.groupTimerSettings);
            this.Controls.Add(this.groupHotKeySettings);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "FormSettingsProperties";
            this.groupTimerSettings.ResumeLayout(false);
            this.groupTimerSettings.PerformLayout();
            this.groupHotKeySettings.ResumeLayout(false);
            this.groupHotKeySettings.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lbTriggerSettingsDesc;
        private System.Windows.Forms.ComboBox cbTriggerType;
        private System.Windows.Forms.Label lbTriggerType;
        private System.Windows.Forms.MaskedTextBox tbTimerInterval;
        private System.Windows.Forms.DateTimePicker dpTimerEndTime;
        private System.Windows.Forms.DateTimePicker dpTimerStartTime;
        private System.Windows.Forms.Label lbTimerDays;
        private System.Windows.Forms.Label lbTimerFromTime;
        private System.Windows.Forms.Label lbTimerInterval;
        private System.Windows.Forms.TextBox tbTimerHotkey;
        private System.Windows.Forms.Label lbTimerHotKey;
        private System.Windows.Forms.MaskedTextBox tbAutoStopTimeLimit;
        private System.Windows.Forms.Label lbTimeLimit;
        private System.Windows.Forms.CheckBox cbTimerRuntime;
        private System.Windows.Forms.GroupBox groupTimerSettings;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;
        private System.Windows.Forms.GroupBox groupHotKeySettings;
        private System.Windows.Forms.Label lbTimerToTime;
        private System.Windows.Forms.Label lbAutoStopDays;
        private System.Windows.Forms.TextBox tbAutoStopDays;
        private System.Windows.Forms.Label lbHotKey;
        private System.Windows.Forms.CheckBox chkMarkKeyDownAsHandled;
        private System.Windows.Forms.TextBox tbHotkey;
        private System.Windows.Forms.CheckBox chkMarkTimerKeyDownAsHandled;
        private System.Windows.Forms.CheckBox chkSunday;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkMonday;
        private System.Windows.Forms.CheckBox chkThursday;
        private System.Windows.Forms.CheckBox chkTuesday;
        private System.Windows.Forms.CheckBox chkWednesday;
        private System.Windows.Forms.CheckBox chkFriday;
        private System.Windows.Forms.CheckBox chkSaturday;
    }
}
