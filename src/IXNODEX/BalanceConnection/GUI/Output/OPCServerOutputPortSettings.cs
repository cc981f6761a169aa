/*
 * Settings page for an OPC server output port. The constructor stores the instance configuration.
 * Assigning OPCServerOutputPort moves the PropertyChanged subscription from any previous port to
 * the new one, then runs the change handler once. The page adds no controls of its own,
 * ValidateForm always returns true, and Commit writes nothing back to the port.
 */
using System;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public partial class OPCServerOutputPortSettings : OutputPortControl, IBCSubForm, IValidatableIXNODEXForm
    {
        private OPCServerOutputPort _outputPort;
        private bool _autoChanging = false;
        private bool _outputPatternDecimalPointToggle;

        private UserInstanceConfiguration _instanceConfiguration;

        /// <summary>
        /// The setter unsubscribes the old port before replacing it, so only the current port
        /// raises PropertyChanged into this control. The immediate handler call with all-null
        /// arguments asks for a full refresh rather than reporting one named property.
        /// </summary>
        public OPCServerOutputPort OPCServerOutputPort
        {
            get { return this._outputPort; }
            set
            {
                if (this._outputPort != null)
                    this._outputPort.PropertyChanged -= this.PortConfiguration_SettingsChanged;
                this._outputPort = value;
                if (this._outputPort != null)
                {
                    this._outputPort.PropertyChanged += this.PortConfiguration_SettingsChanged;
                    this.PortConfiguration_SettingsChanged(this, null, null, null);
                }
            }
        }

        public override string Title
        {
            get { return Properties.Resources.OPCServerOutputPortSettings; }
        }

        public OPCServerOutputPortSettings(UserInstanceConfiguration instanceConfiguration)
        {
            this.InitializeComponent();
            this._instanceConfiguration = instanceConfiguration;
        }

        /// <summary>
        /// Chains to the first constructor, so InitializeComponent has run and the instance
        /// configuration is stored before the port setter subscribes.
        /// </summary>
        public OPCServerOutputPortSettings(UserInstanceConfiguration instanceConfiguration, OPCServerOutputPort opcServerOutputPort)
            : this(instanceConfiguration)
        {
            this.OPCServerOutputPort = opcServerOutputPort;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
                // Detaching the handler stops the port's event from keeping a reference to this
                // disposed control.
                if (this.OPCServerOutputPort != null)
                    this.OPCServerOutputPort.PropertyChanged -= this.PortConfiguration_SettingsChanged;
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
        }

        public override bool ValidateForm()
        {
            return true;
        }

        public override void Commit()
        {
        }

        private void PortConfiguration_SettingsChanged(object sender, string propertyName, object oldValue, object newValue)
        {
            if (this.OPCServerOutputPort != null)
            {
                this._autoChanging = true;
                this._autoChanging = false;
            }
        }
    }
}
