/*
 * Settings panel for a step that runs an operation on a configured device. OnLoad reads the
 * DeviceInstanceID and OperationInternalName arguments and looks both up in InstanceConfiguration.
 * It fills two drop-down lists, instances in configuration order and operations sorted by display
 * text, and preselects the stored values. A later selection writes back to the step: the
 * instance's ID, or the operation's internal name. The arguments editor is kept disabled.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Main;
using log4net;
using IXNODEX.BalanceConnection.Devices;

namespace IXNODEX.BalanceConnection.GUI
{
    public class ExecuteDeviceOperationCommandSettings
        : BaseCommandSettings
    {
        #region ctor

        protected ExecuteDeviceOperationCommandSettings()
            : this(null)
        {
        }


        public ExecuteDeviceOperationCommandSettings(BCCommandSequenceStep step)
            : base(step)
        {
            InitializeComponent();
        }

        #endregion

        #region Event handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Raised while the lists are cleared and preselected. Otherwise the
            // SelectedIndexChanged events fired by Clear and SelectedItem would write back to the
            // step, for example nulling the arguments when a stored instance is not found.
            _autoChanging++;

            Guid devInstGuid = Step.GetArgumentValueAsGuid("DeviceInstanceID");
            IDeviceInstance deviceInstance = 
                InstanceConfiguration.GetDeviceInstanceByID(devInstGuid);
            string operationName = Step.GetArgumentValue("OperationInternalName");
            DeviceOperation deviceOperation =
                InstanceConfiguration.UserConfiguration.GetDeviceOperation(operationName);

            cbDeviceInstance.Items.Clear();
            foreach (DeviceInstance inst in InstanceConfiguration.DeviceInstances)
            {
                cbDeviceInstance.Items.Add(inst);
            }
            // Preselection works only if the lookup returns an object the list recognises as one
            // of its entries. Otherwise nothing is selected and the stored ID stays untouched.
            cbDeviceInstance.SelectedItem = deviceInstance;

            cbDeviceOperations.Items.Clear();
            // Sorted by ToString, so for example an operation shown as "Tare" is listed before
            // "Zero".
            foreach (DeviceOperation op in
                InstanceConfiguration.UserConfiguration.DeviceOperations.OrderBy(op => op.ToString()))
                cbDeviceOperations.Items.Add(op);
            cbDeviceOperations.SelectedItem = deviceOperation;

            deviceOperationArgumentsEditor1.Enabled = false;

            _autoChanging--;
        }

        /// <summary>
        /// Above zero only during OnLoad's fill. The selection handlers then return without
        /// touching the step.
        /// </summary>
        int _autoChanging = 0;

        private void cbDeviceOperations_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_autoChanging > 0) return;
            DeviceOperation deviceOperation =
                cbDeviceOperations.SelectedItem as DeviceOperation;
            // Stores InternalName, the same key OnLoad uses to find the operation again. Clearing
            // the selection stores null.
            Step.SetArgument("OperationInternalName", deviceOperation.IfNotNull(o => o.InternalName));
        }

        private void cbDeviceInstance_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_autoChanging > 0) return;
            IDeviceInstance deviceInstance = 
                cbDeviceInstance.SelectedItem as IDeviceInstance;
            // The null is typed as Guid?, so clearing the selection passes a typed empty value for
            // the ID.
            if (deviceInstance == null)
                Step.SetArgument("DeviceInstanceID", null as Guid?);
            else 
                Step.SetArgument("DeviceInstanceID", deviceInstance.ID);
        }

        #endregion

        #region Designer

        private System.ComponentModel.IContainer components = null;

        private DeviceOperationArgumentsEditor deviceOperationArgumentsEditor1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbDeviceInstance;
        private System.Windows.Forms.ComboBox cbDeviceOperations;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExecuteDeviceOperationCommandSettings));
            this.deviceOperationArgumentsEditor1 = new DeviceOperationArgumentsEditor();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.cbDeviceInstance = new System.Windows.Forms.ComboBox();
            this.cbDeviceOperations = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // deviceOperationArgumentsEditor1
            // 
            resources.ApplyResources(this.deviceOperationArgumentsEditor1, "deviceOperationArgumentsEditor1");
            this.deviceOperationArgumentsEditor1.ArgumentSpecs = null;
            this.deviceOperationArgumentsEditor1.BackColor = System.Drawing.SystemColors.Control;
            this.deviceOperationArgumentsEditor1.ForeColor = System.Drawing.Color.Black;
            this.deviceOperationArgumentsEditor1.InstanceConfiguration = null;
            this.deviceOperationArgumentsEditor1.IsInDialog = false;
            this.deviceOperationArgumentsEditor1.IsUndoable = false;
            this.deviceOperationArgumentsEditor1.Name = "deviceOperationArgumentsEditor1";
            this.deviceOperationArgumentsEditor1.Operation = null;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbDeviceInstance
            // 
            resources.ApplyResources(this.cbDeviceInstance, "cbDeviceInstance");
            this.cbDeviceInstance.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDeviceInstance.FormattingEnabled = true;
            this.cbDeviceInstance.Name = "cbDeviceInstance";
            this.cbDeviceInstance.SelectedIndexChanged += new System.EventHandler(this.cbDeviceInstance_SelectedIndexChanged);
            // 
            // cbDeviceOperations
            // 
            resources.ApplyResources(this.cbDeviceOperations, "cbDeviceOperations");
            this.cbDeviceOperations.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbDeviceOperations.FormattingEnabled = true;
            this.cbDeviceOperations.Name = "cbDeviceOperations";
            this.cbDeviceOperations.SelectedIndexChanged += new System.EventHandler(this.cbDeviceOperations_SelectedIndexChanged);
            // 
            // ExecuteDeviceOperationCommandSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.deviceOperationArgumentsEditor1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbDeviceInstance);
            this.Controls.Add(this.cbDeviceOperations);
            this.Name = "ExecuteDeviceOperationCommandSettings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
