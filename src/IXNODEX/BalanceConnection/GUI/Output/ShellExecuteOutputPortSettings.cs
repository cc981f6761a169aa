/*
 * Provides a settings panel for a shell-execute output port, covering its executable path and
 * command-line output pattern. A port is attached through the ShellExecuteOutputPort property,
 * which moves the change subscription to it. OnLoad copies the port's values into the text boxes,
 * the user edits them by hand or through the file picker and pattern editor dialog, and Commit
 * writes them back to the port. The decimal point toggle has no control of its own, so a field
 * carries it from load through pattern edits to commit.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class ShellExecuteOutputPortSettings : OutputPortControl, IBCSubForm, IValidatableIXNODEXForm
    {
        private IXNODEX.BalanceConnection.Output.ShellExecuteOutputPort _shellExecuteOutputPort;
        public IXNODEX.BalanceConnection.Output.ShellExecuteOutputPort ShellExecuteOutputPort
        {
            get => _shellExecuteOutputPort;
            // Detaches the handler from the previous port before switching, so an old port no
            // longer calls into this panel. It then invokes the handler once to sync with the new
            // port; a null value leaves the panel detached.
            set
            {
                if (_shellExecuteOutputPort != null)
                    _shellExecuteOutputPort.PropertyChanged -= PortConfiguration_SettingsChanged;
                _shellExecuteOutputPort = value;
                if (_shellExecuteOutputPort != null)
                {
                    _shellExecuteOutputPort.PropertyChanged += PortConfiguration_SettingsChanged;
                    PortConfiguration_SettingsChanged(this, null, null, null);
                }
            }
        }

        public override string Title => Properties.Resources.ShellExecuteOutputPortSettings;

        /// <summary>
        /// Holds the pattern's decimal point flag, since no control on the panel shows it.
        /// </summary>
        private bool _outputPatternDecimalPointToggle;

        private bool _autoChanging = false;
        private UserInstanceConfiguration _instanceConfiguration;
        private System.ComponentModel.IContainer components = null;
        private Label label7;
        private Button btEditPattern;
        private TextBox tbOutputPattern;
        private Label label4;
        private Button btEditExecutablePath;
        private TextBox tbExecutablePath;

        public ShellExecuteOutputPortSettings(UserInstanceConfiguration instanceConfiguration):base()
        {
            InitializeComponent();
            _instanceConfiguration = instanceConfiguration;
            // When centralized settings are locked, only the pattern controls are disabled; the
            // executable path stays editable.
            this.EnableControls(!UserConfiguration.CentralizedSettingsLocked, btEditPattern, tbOutputPattern);
        }

        public ShellExecuteOutputPortSettings(UserInstanceConfiguration instanceConfiguration, IXNODEX.BalanceConnection.Output.ShellExecuteOutputPort shellExecuteOutputPort) : this(instanceConfiguration)
        {
            this.ShellExecuteOutputPort = shellExecuteOutputPort;
        }


        /// <summary>
        /// Разрушить используемые ресурсы.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
                // Removes the subscription so the port's event no longer refers to this disposed
                // panel.
                if(this.ShellExecuteOutputPort != null)
                    this.ShellExecuteOutputPort.PropertyChanged -= PortConfiguration_SettingsChanged;
            }
            base.Dispose(disposing);
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The port must be assigned before the panel loads, because it is read here without a
            // null check. A null pattern leaves the pattern box and toggle at their defaults.
            this.tbExecutablePath.Text = this.ShellExecuteOutputPort.ExecutablePath;
            if (this.ShellExecuteOutputPort.CommandLinePattern != null)
            {
                this.tbOutputPattern.Text = this.ShellExecuteOutputPort.CommandLinePattern.PatternString;
                _outputPatternDecimalPointToggle = this.ShellExecuteOutputPort.CommandLinePattern.DecimalPointToggle;
            }
        }

        public override bool ValidateForm()
        {
            return true;
        }

        public override void Commit()
        {
            // The panel writes the text boxes back to the port only here, so edits that are never
            // committed leave the port unchanged.
            this.ShellExecuteOutputPort.ExecutablePath = this.tbExecutablePath.Text;
            this.ShellExecuteOutputPort.CommandLinePattern = GetCurrentPattern();
        }


        private OutputPattern GetCurrentPattern()
        {
            // Builds a new pattern on each call from the current text and the stored toggle, so
            // typed edits are included.
            return new OutputPattern(tbOutputPattern.Text, _outputPatternDecimalPointToggle, false);
        }

        private void btEditPattern_Click(object sender, EventArgs e)
        {
            // Repeats the lock check from the constructor, so the editor stays inactive even if
            // the button is reached while locked.
            if (UserConfiguration.CentralizedSettingsLocked) //если заблокированы локальные настройки редактор ничего не должен вытворять
                return;
            OutputPattern patt = GetCurrentPattern();
            var dlgRes = FormOutputPattern.ShowDialog(_instanceConfiguration, patt, true, null, false);
            if (dlgRes == DialogResult.OK)
            {
                // Reads the results back from the same object passed to the dialog, so the edits
                // are expected to land on it.
                tbOutputPattern.Text = patt.PatternString;
                _outputPatternDecimalPointToggle = patt.DecimalPointToggle;
            }
        }


        private void PortConfiguration_SettingsChanged(object sender, string propertyName, object oldValue, object newValue)
        {
            if (this.ShellExecuteOutputPort != null)
            {
                _autoChanging = true;
                _autoChanging = false;
            }
        }

        private void btEditExecutablePath_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.CheckPathExists = true;
                // With CheckFileExists set, the dialog returns OK only for a file that exists.
                dlg.CheckFileExists = true;
                dlg.AutoUpgradeEnabled = true;
                dlg.SupportMultiDottedExtensions = true;
                // Lists .exe and .bat files first, with every file type as the second choice.
                dlg.Filter = "Executable|*.exe;*.bat|All Files|*.*";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    if(dlg.FileName != null)
                        this.tbExecutablePath.Text = dlg.FileName;
                }
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ShellExecuteOutputPortSettings));
            this.label7 = new System.Windows.Forms.Label();
            this.btEditPattern = new System.Windows.Forms.Button();
            this.tbOutputPattern = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.btEditExecutablePath = new System.Windows.Forms.Button();
            this.tbExecutablePath = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // btEditPattern
            // 
            resources.ApplyResources(this.btEditPattern, "btEditPattern");
            this.btEditPattern.BackgroundImage = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.EditConfig;
            this.btEditPattern.Name = "btEditPattern";
            this.btEditPattern.UseVisualStyleBackColor = true;
            this.btEditPattern.Click += new System.EventHandler(this.btEditPattern_Click);
            // 
            // tbOutputPattern
            // 
            resources.ApplyResources(this.tbOutputPattern, "tbOutputPattern");
            this.tbOutputPattern.Name = "tbOutputPattern";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // btEditExecutablePath
            // 
            resources.ApplyResources(this.btEditExecutablePath, "btEditExecutablePath");
            this.btEditExecutablePath.Name = "btEditExecutablePath";
            this.btEditExecutablePath.UseVisualStyleBackColor = true;
            this.btEditExecutablePath.Click += new System.EventHandler(this.btEditExecutablePath_Click);
            // 
            // tbExecutablePath
            // 
            resources.ApplyResources(this.tbExecutablePath, "tbExecutablePath");
            this.tbExecutablePath.Name = "tbExecutablePath";
            // 
            // ShellExecuteOutputPortSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.btEditExecutablePath);
            this.Controls.Add(this.tbExecutablePath);
            this.Controls.Add(this.btEditPattern);
            this.Controls.Add(this.tbOutputPattern);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label7);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "ShellExecuteOutputPortSettings";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
