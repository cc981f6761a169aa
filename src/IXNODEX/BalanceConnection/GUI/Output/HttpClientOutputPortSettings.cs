/*
 * Edits the settings of an HTTP client output port in a Windows Forms control: the HTTP method, a
 * user name, a password, a URL pattern and a data pattern. OnLoad copies the port's values into
 * the controls and two pairs of flag fields. The edit buttons open the shared pattern dialog and,
 * on OK, write the edited pattern back into a text box and its flags. Commit builds new patterns
 * from that state and writes every value to the port. The port must be assigned, through the
 * property or the second constructor, before the control loads or commits, since both read it
 * without a null check.
 */
using IXNODEX.BalanceConnection.Output;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class HttpClientOutputPortSettings : OutputPortControl, IBCSubForm, IValidatableIXNODEXForm
    {
        private bool _autoChanging = false;
        private HttpClientOutputPort _outputPort = null;
        /// <summary>
        /// URL pattern flags with no control of their own; they carry the loaded or dialog-edited
        /// values until Commit rebuilds the URL pattern from them.
        /// </summary>
        private bool _urlPatternDecimalPointToggle = false;
        private bool _urlPatternDisableKeyPresses = false;
        /// <summary>
        /// Data pattern flags, kept the same way as the URL flags and used by
        /// GetCurrentDataPattern.
        /// </summary>
        private bool _dataPatternDecimalPointToggle = false;
        private bool _dataPatternDisableKeyPresses = false;

        private UserInstanceConfiguration _instanceConfiguration;

        private IContainer components = null;
        private Button btEditDataPattern;
        private Button btEditUrlPattern;
        private TextBox tbDataPattern;
        private Label label1;
        private TextBox tbUrlPattern;
        private Label label2;
        private Label label4;
        private ComboBox cbHttpMethod;
        private Label label3;
        private TextBox tbUserName;
        private Label label5;
        private TextBox tbPassword;

        public HttpClientOutputPort HttpClientOutputPort
        {
            get
            {
                return _outputPort;
            }
            set
            {
                // Detaching from the previous port stops its later changes from reaching this
                // control once another port is assigned.
                if (_outputPort != null)
                    _outputPort.PropertyChanged -= PortConfiguration_SettingsChanged;

                _outputPort = value;

                if (_outputPort != null)
                {
                    _outputPort.PropertyChanged += PortConfiguration_SettingsChanged;
                    // Runs the handler once right away with null arguments, as if the new port had
                    // just raised a change.
                    PortConfiguration_SettingsChanged(this, null, null, null);
                }
            }
        }

        public override string Title
        {
            get
            {
                return GUI.Properties.Resources.HttpClientOutputPortSettings;
            }
        }

        public HttpClientOutputPortSettings(UserInstanceConfiguration instanceConfiguration)
        {
            InitializeComponent();

            _instanceConfiguration = instanceConfiguration;
        }

        public HttpClientOutputPortSettings(UserInstanceConfiguration instanceConfiguration, HttpClientOutputPort httpClientOutputPort)
            : this(instanceConfiguration)
        {
            HttpClientOutputPort = httpClientOutputPort;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // Unsubscribing removes the port's reference to this control, so later port
                // changes no longer call into a disposed control.
                if (HttpClientOutputPort != null)
                    HttpClientOutputPort.PropertyChanged -= PortConfiguration_SettingsChanged;
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);

            // The combo lists every HttpClientMethods value, so selecting the port's method by
            // value finds a matching item.
            cbHttpMethod.DataSource = Enum.GetValues(typeof(HttpClientMethods));
            cbHttpMethod.SelectedItem = HttpClientOutputPort.HttpMethod;
            tbUserName.Text = HttpClientOutputPort.UserName;
            tbPassword.Text = HttpClientOutputPort.Password;

            // A null pattern leaves the text box and flags as they were; Commit still writes a new
            // pattern built from them.
            if (HttpClientOutputPort.UrlPattern != null)
            {
                tbUrlPattern.Text = HttpClientOutputPort.UrlPattern.PatternString;
                _urlPatternDecimalPointToggle = HttpClientOutputPort.UrlPattern.DecimalPointToggle;
                _urlPatternDisableKeyPresses = HttpClientOutputPort.UrlPattern.DisableKeyPresses;
            }

            if (HttpClientOutputPort.DataPattern != null)
            {
                tbDataPattern.Text = HttpClientOutputPort.DataPattern.PatternString;
                _dataPatternDecimalPointToggle = HttpClientOutputPort.DataPattern.DecimalPointToggle;
                _dataPatternDisableKeyPresses = HttpClientOutputPort.DataPattern.DisableKeyPresses;
            }
        }

        /// <summary>
        /// No checks are made, so any input passes.
        /// </summary>
        public override bool ValidateForm()
        {
            return true;
        }

        public override void Commit()
        {
            // The DropDownList style limits the selection to the enum values bound in OnLoad,
            // which makes this cast hold.
            HttpClientOutputPort.HttpMethod = (HttpClientMethods)cbHttpMethod.SelectedItem;
            HttpClientOutputPort.UserName = tbUserName.Text;
            HttpClientOutputPort.Password = tbPassword.Text;
            HttpClientOutputPort.UrlPattern = GetCurrentUrlPattern();
            HttpClientOutputPort.DataPattern = GetCurrentDataPattern();
        }

        /// <summary>
        /// Builds a fresh pattern from the text box and stored flags each call, so the dialog edits
        /// a copy rather than the port's own pattern.
        /// </summary>
        private OutputPattern GetCurrentUrlPattern()
        {
            return new OutputPattern(tbUrlPattern.Text, _urlPatternDecimalPointToggle, _urlPatternDisableKeyPresses);
        }

        private OutputPattern GetCurrentDataPattern()
        {
            return new OutputPattern(tbDataPattern.Text, _dataPatternDecimalPointToggle, _dataPatternDisableKeyPresses);
        }

        private void PortConfiguration_SettingsChanged(object sender, string propertyName, object oldValue, object newValue)
        {
            if (HttpClientOutputPort != null)
            {
                _autoChanging = true;
                _autoChanging = false;
            }
        }

        private void btEditUrlPattern_Click(object sender, EventArgs e)
        {
            OutputPattern currentPattern = GetCurrentUrlPattern();
            // Results are read back from currentPattern itself after OK; on any other result the
            // text box and flags stay unchanged.
            var result = FormOutputPattern.ShowDialog(_instanceConfiguration, currentPattern, true, null, true);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                tbUrlPattern.Text = currentPattern.PatternString;
                _urlPatternDecimalPointToggle = currentPattern.DecimalPointToggle;
                _urlPatternDisableKeyPresses = currentPattern.DisableKeyPresses;
            }
        }

        private void btEditDataPattern_Click(object sender, EventArgs e)
        {
            OutputPattern currentPattern = GetCurrentDataPattern();
            // Same flow as the URL editor, applied to the data pattern's text box and flags.
            var result = FormOutputPattern.ShowDialog(_instanceConfiguration, currentPattern, true, null, true);
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                tbDataPattern.Text = currentPattern.PatternString;
                _dataPatternDecimalPointToggle = currentPattern.DecimalPointToggle;
                _dataPatternDisableKeyPresses = currentPattern.DisableKeyPresses;
            }
        }

        /// <summary>
        /// Creates the child controls, applies their localized layout from resources and wires the
        /// two edit buttons; the method, user and password fields have no handlers and are read
        /// only in Commit.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(HttpClientOutputPortSettings));
            this.btEditDataPattern = new Button();
            this.btEditUrlPattern = new Button();
            this.tbDataPattern = new TextBox();
            this.label1 = new Label();
            this.tbUrlPattern = new TextBox();
            this.label2 = new Label();
            this.label4 = new Label();
            this.cbHttpMethod = new ComboBox();
            this.label3 = new Label();
            this.tbUserName = new TextBox();
            this.label5 = new Label();
            this.tbPassword = new TextBox();
            this.SuspendLayout();
            // 
            // btEditDataPattern
            // 
            resources.ApplyResources(this.btEditDataPattern, "btEditDataPattern");
            this.btEditDataPattern.BackgroundImage = GUI.Properties.Resources.EditConfig;
            this.btEditDataPattern.Name = "btEditDataPattern";
            this.btEditDataPattern.UseVisualStyleBackColor = true;
            this.btEditDataPattern.Click += new EventHandler(this.btEditDataPattern_Click);
            // 
            // btEditUrlPattern
            // 
            resources.ApplyResources(this.btEditUrlPattern, "btEditUrlPattern");
            this.btEditUrlPattern.BackgroundImage = GUI.Properties.Resources.EditConfig;
            this.btEditUrlPattern.Name = "btEditUrlPattern";
            this.btEditUrlPattern.UseVisualStyleBackColor = true;
            this.btEditUrlPattern.Click += new EventHandler(this.btEditUrlPattern_Click);
            // 
            // tbDataPattern
            // 
            resources.ApplyResources(this.tbDataPattern, "tbDataPattern");
            this.tbDataPattern.Name = "tbDataPattern";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbUrlPattern
            // 
            resources.ApplyResources(this.tbUrlPattern, "tbUrlPattern");
            this.tbUrlPattern.Name = "tbUrlPattern";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // cbHttpMethod
            // 
            resources.ApplyResources(this.cbHttpMethod, "cbHttpMethod");
            this.cbHttpMethod.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbHttpMethod.FormattingEnabled = true;
            this.cbHttpMethod.Name = "cbHttpMethod";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tbUserName
            // 
            resources.ApplyResources(this.tbUserName, "tbUserName");
            this.tbUserName.Name = "tbUserName";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // tbPassword
            // 
            resources.ApplyResources(this.tbPassword, "tbPassword");
            this.tbPassword.Name = "tbPassword";
            // 
            // HttpClientOutputPortSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.tbPassword);
            this.Controls.Add(this.tbUserName);
            this.Controls.Add(this.cbHttpMethod);
            this.Controls.Add(this.btEditDataPattern);
            this.Controls.Add(this.btEditUrlPattern);
            this.Controls.Add(this.tbDataPattern);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.tbUrlPattern);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label4);
            this.ForeColor = Color.Black;
            this.Name = "HttpClientOutputPortSettings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
