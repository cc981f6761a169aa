/*
 * Edits an ODBC output port: a connection string that is picked or typed in a combo box, and a
 * query pattern edited through the shared pattern dialog. OnLoad shows the port's connection
 * string and lists the data source names found on the system. Commit writes the combo text and a
 * new pattern back to the port. The manage button starts the Windows ODBC administrator, and a
 * one-second timer polls that process and reloads the list once it exits. Pattern editing is
 * disabled while centralized settings are locked.
 */
using IXNODEX.BalanceConnection.Output;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class ODBCOutputPortSettings : OutputPortControl, IBCSubForm, IValidatableIXNODEXForm
    {
        private bool _autoChanging = false;
        private ODBCOutputPort _outputPort = null;
        /// <summary>
        /// The only pattern flag kept; GetCurrentPattern always passes false for the key-press
        /// flag.
        /// </summary>
        private bool _outputPatternDecimalPointToggle = false;

        private UserInstanceConfiguration _instanceConfiguration;
        /// <summary>
        /// Windows Forms timer, so ticks run on the UI thread and the handler can refill the combo
        /// box directly.
        /// </summary>
        private Timer _refreshTimer;
        /// <summary>
        /// The running administrator process, or null; while it is non-null the manage button
        /// starts no second one.
        /// </summary>
        private Process _managerProcess;

        private IContainer components = null;
        private Button btEditPattern;
        private TextBox tbOutputPattern;
        private Label label4;
        private Label label1;
        private ComboBox cbDataSources;
        private Button btSelectDataSource;
        private Button btManageDataSources;

        public ODBCOutputPort ODBCOutputPort
        {
            get
            {
                return _outputPort;
            }
            set
            {
                if (_outputPort != null)
                    _outputPort.PropertyChanged -= PortConfiguration_SettingsChanged;

                _outputPort = value;

                if (_outputPort != null)
                {
                    _outputPort.PropertyChanged += PortConfiguration_SettingsChanged;
                    PortConfiguration_SettingsChanged(this, null, null, null);
                }
            }
        }

        public override string Title
        {
            get
            {
                return GUI.Properties.Resources.ODBCOutputPortSettings;
            }
        }

        public ODBCOutputPortSettings(UserInstanceConfiguration instanceConfiguration)
        {
            InitializeComponent();

            _instanceConfiguration = instanceConfiguration;

            // Locked centralized settings disable the pattern button and text box; the click
            // handler checks the lock again.
            EnableControls(
                !UserConfiguration.CentralizedSettingsLocked,
                btEditPattern,
                tbOutputPattern
                );

            _refreshTimer = new Timer();
            // Runs from construction until Dispose, ticking every 1000 ms whether or not a process
            // is running.
            _refreshTimer.Interval = 1000;
            _refreshTimer.Tick += _refreshTimer_Tick;
            _refreshTimer.Start();
        }

        void _refreshTimer_Tick(object sender, EventArgs e)
        {
            // After the administrator exits, the list is reloaded to show its changes, and the
            // field is cleared so the button can start it again.
            if (_managerProcess != null && _managerProcess.HasExited)
            {
                RefreshDataSources();
                _managerProcess.Dispose();
                _managerProcess = null;
            }
        }

        public ODBCOutputPortSettings(UserInstanceConfiguration instanceConfiguration, ODBCOutputPort odbcOutputPort)
            : this(instanceConfiguration)
        {
            ODBCOutputPort = odbcOutputPort;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // Stopped and disposed here so no tick runs against a disposed control.
                if (_refreshTimer != null)
                {
                    _refreshTimer.Stop();
                    _refreshTimer.Dispose();
                }

                if (ODBCOutputPort != null)
                    ODBCOutputPort.PropertyChanged -= PortConfiguration_SettingsChanged;
            }

            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The saved connection string is shown as free text and need not match any listed
            // name.
            cbDataSources.Text = ODBCOutputPort.ConnectionString;
            RefreshDataSources();

            if (ODBCOutputPort.QueryPattern != null)
            {
                tbOutputPattern.Text = ODBCOutputPort.QueryPattern.PatternString;
                _outputPatternDecimalPointToggle = ODBCOutputPort.QueryPattern.DecimalPointToggle;
            }
        }

        private void RefreshDataSources()
        {
            // Cleared first so each refresh replaces the list instead of appending duplicates.
            cbDataSources.Items.Clear();
            try
            {
                // Unix uses the API-based listing, other platforms the other helper; an exception
                // ends the loop silently, keeping only names added before it.
                foreach (string str in Environment.OSVersion.Platform == PlatformID.Unix ? ODBCHelpers.ListODBCSourcesWithAPI() : ODBCHelpers.ListODBCSources())
                {
                    cbDataSources.Items.Add(str);
                }
            }
            catch (Exception)
            {
            }
        }

        public override bool ValidateForm()
        {
            return true;
        }

        public override void Commit()
        {
            ODBCOutputPort.ConnectionString = cbDataSources.Text;
            ODBCOutputPort.QueryPattern = GetCurrentPattern();
        }

        private OutputPattern GetCurrentPattern()
        {
            return new OutputPattern(tbOutputPattern.Text, _outputPatternDecimalPointToggle, false);
        }

        private void PortConfiguration_SettingsChanged(object sender, string propertyName, object oldValue, object newValue)
        {
            if (ODBCOutputPort != null)
            {
                _autoChanging = true;
                _autoChanging = false;
            }
        }

        private void btEditPattern_Click_1(object sender, EventArgs e)
        {
            // Guard repeated here so the dialog never opens while settings are locked.
            if (UserConfiguration.CentralizedSettingsLocked)
                return;

            OutputPattern currentPattern = GetCurrentPattern();
            // The edited values are read back from currentPattern after OK; other results leave
            // the text box and flag unchanged.
            var result = FormOutputPattern.ShowDialog(_instanceConfiguration, currentPattern, true, null, false);
            if (result == DialogResult.OK)
            {
                tbOutputPattern.Text = currentPattern.PatternString;
                _outputPatternDecimalPointToggle = currentPattern.DecimalPointToggle;
            }
        }

        private void btManageDataSources_Click(object sender, EventArgs e)
        {
            // A click while the administrator is still open does nothing; the tick handler resets
            // the field after it exits.
            if (_managerProcess == null)
                _managerProcess = Process.Start("odbcad32.exe");
        }

        private void btSelectDataSource_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog ofd = new OpenFileDialog())
            {
                ofd.CheckPathExists = true;
                ofd.CheckFileExists = true;
                ofd.AutoUpgradeEnabled = true;
                ofd.SupportMultiDottedExtensions = true;
                // Offers .dsn and .bat files, with an all-files fallback.
                ofd.Filter = "DSN data source file|*.dsn;*.bat|All Files|*.*";

                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // The chosen path becomes a file DSN string, e.g. picking a.dsn in C:\ sets
                    // the text to FILEDSN=C:\a.dsn.
                    if (ofd.FileName != null)
                        cbDataSources.Text = "FILEDSN=" + ofd.FileName;
                }
            }
        }

        /// <summary>
        /// Creates the child controls, applies their localized layout from resources and wires the
        /// three buttons to their click handlers.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ODBCOutputPortSettings));
            this.btEditPattern = new Button();
            this.tbOutputPattern = new TextBox();
            this.label4 = new Label();
            this.label1 = new Label();
            this.cbDataSources = new ComboBox();
            this.btSelectDataSource = new Button();
            this.btManageDataSources = new Button();
            this.SuspendLayout();
            // 
            // btEditPattern
            // 
            resources.ApplyResources(this.btEditPattern, "btEditPattern");
            this.btEditPattern.BackgroundImage = GUI.Properties.Resources.EditConfig;
            this.btEditPattern.Name = "btEditPattern";
            this.btEditPattern.UseVisualStyleBackColor = true;
            this.btEditPattern.Click += new EventHandler(this.btEditPattern_Click_1);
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
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // cbDataSources
            // 
            resources.ApplyResources(this.cbDataSources, "cbDataSources");
            this.cbDataSources.FormattingEnabled = true;
            this.cbDataSources.Name = "cbDataSources";
            // 
            // btSelectDataSource
            // 
            resources.ApplyResources(this.btSelectDataSource, "btSelectDataSource");
            this.btSelectDataSource.Name = "btSelectDataSource";
            this.btSelectDataSource.UseVisualStyleBackColor = true;
            this.btSelectDataSource.Click += new EventHandler(this.btSelectDataSource_Click);
            // 
            // btManageDataSources
            // 
            resources.ApplyResources(this.btManageDataSources, "btManageDataSources");
            this.btManageDataSources.Name = "btManageDataSources";
            this.btManageDataSources.UseVisualStyleBackColor = true;
            this.btManageDataSources.Click += new EventHandler(this.btManageDataSources_Click);
            // 
            // ODBCOutputPortSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.btManageDataSources);
            this.Controls.Add(this.btSelectDataSource);
            this.Controls.Add(this.cbDataSources);
            this.Controls.Add(this.btEditPattern);
            this.Controls.Add(this.tbOutputPattern);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label4);
            this.ForeColor = Color.Black;
            this.Name = "ODBCOutputPortSettings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
