/*
 * Binds one raw printer output to a settings panel. The constructor stores the output and locks
 * the pattern-related controls when central settings are locked. OnLoad fills the printer list and
 * copies the stored values into the controls. Commit writes the controls back as a newly built
 * pattern. The decimal-point toggle has no control of its own, so it travels in a field from load,
 * through the edit dialog, to Commit. Output must be set before the panel loads or commits,
 * because both read it directly.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Windows.Forms;

using OR = IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.GUI.Properties;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class OutputOnPrinterPortRawSettings : OutputPortControl, IBCSubForm, IValidatableIXNODEXForm
    {
        #region Fields

        private UserInstanceConfiguration _instanceConfiguration;
        /// <summary>
        /// Holds the pattern's decimal-point toggle, which no control shows. It starts false and
        /// changes only when a stored pattern is loaded or the edit dialog returns OK.
        /// </summary>
        private bool _outputPatternDecimalPointToggle;

        private Label label14;
        private ComboBox cbPrinterName;
        private Button btEditPattern;
        private Label label5;
        private CheckBox chkFormattedOutput;
        private TextBox tbOutputPattern;
        private Label label4;

        private System.ComponentModel.IContainer components = null;

        #endregion Fields

        #region Properties

        public OR.OutputOnPrinterPortRaw Output { get; set; }

        public override string Title
        {
            get { return Resources.PrinterRaw; }
        }

        #endregion Properties

        #region OutputOnPrinterPortRawSettings()
        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="OutputOnPrinterPortRawSettings"/> Klasse.
        /// </summary>
        public OutputOnPrinterPortRawSettings()
            : this(null, null)
        {
        }

        /// <summary>
        /// Initialisiert eine neue Instanz der <see cref="OutputOnPrinterPortRawSettings"/> Klasse.
        /// </summary>
        /// <param name="output">Das output.</param>
        public OutputOnPrinterPortRawSettings(UserInstanceConfiguration instanceConfiguration, 
            OR.OutputOnPrinterPortRaw output)
        {
            InitializeComponent();

            _instanceConfiguration = instanceConfiguration;
            Output = output;

            // Disables the format checkbox, edit button and pattern text box while central
            // settings are locked. The printer combo box stays editable. The lock is read only
            // once, here.
            EnableControls(!UserConfiguration.CentralizedSettingsLocked,
                chkFormattedOutput,
                btEditPattern,
                tbOutputPattern
            );
        }
        #endregion OutputOnPrinterPortRawSettings()


        #region PROTECTED

        #region Dispose()
        /// <summary>
        /// This function cleans up resources used by this form.
        /// </summary>
        /// <param name="disposing">Whether or not to clean up all resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Dispose()

        #region OnLoad()
        /// <summary>
        /// OnLoad.
        /// </summary>
        /// <param name="e">Are evnet args.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The parameterless constructor passes a null output, so the loading below is skipped
            // in design mode.
            if (IXNODEX.GUI.GUIHelper.IsDesignMode(this))
                return;

            // Printer Names
            IList<String> printerNames = OR.PrinterHelper.PrinterNames;
            // Clearing first keeps the list free of duplicates if loading runs again. The box is
            // sorted, so the order of the incoming names does not matter.
            cbPrinterName.Items.Clear();
            foreach (String printerName in printerNames)
            {
                cbPrinterName.Items.Add(printerName);
            }
            // Setting Text rather than selecting an item keeps a stored name visible even when
            // that printer is not in the installed list.
            cbPrinterName.Text = Output.PrinterName;

            chkFormattedOutput.Checked = Output.FormattedOutput;
            // Without a stored pattern, the text box stays empty and the toggle stays false.
            // Commit then still stores a non-null pattern, with empty text.
            if (Output.SimpleOutputPattern != null)
            {
                tbOutputPattern.Text = Output.SimpleOutputPattern.PatternString;
                _outputPatternDecimalPointToggle = Output.SimpleOutputPattern.DecimalPointToggle;
            }
        }
        #endregion OnLoad()

        #endregion PROTECTED

        #region IValidatableIXNODEXForm implementation
        #region ValidateForm()
        /// <summary>
        /// Validates the form.
        /// </summary>
        /// <returns>True if valid.</returns>
        public override bool ValidateForm()
        {
            // Every input is accepted; neither the printer name nor the pattern text is checked.
            return (true);
        }
        #endregion ValidateForm()
        #endregion IValidatableIXNODEXForm implementation

        #region Commit()
        /// <summary>
        /// Commits the changes.
        /// </summary>
        public override void Commit()
        {
            // The lock is not checked here. Disabled controls still hold their loaded values, so
            // those values are written back unchanged.
            Output.PrinterName = cbPrinterName.Text;
            Output.FormattedOutput = chkFormattedOutput.Checked;
            Output.SimpleOutputPattern = GetCurrentPattern();
        }
        #endregion Commit()

        #region GetCurrentPattern()
        /// <summary>
        /// Gets pattern with currently entered data.
        /// </summary>
        /// <returns></returns>
        private OutputPattern GetCurrentPattern()
        {
            // A new object is built on every call, so the edit dialog works on a copy and never on
            // the output's stored pattern.
            return new OutputPattern(
                tbOutputPattern.Text,
                _outputPatternDecimalPointToggle,
                false);
        }
        #endregion GetCurrentPattern()

        #region Events
        private void btEditPattern_Click(object sender, EventArgs e)
        {
            // Reads the lock at click time, which may differ from the state applied in the
            // constructor.
            if (UserConfiguration.CentralizedSettingsLocked)
                return;

            OutputPattern pattern = GetCurrentPattern();
            DialogResult res = FormOutputPattern.ShowDialog(
                _instanceConfiguration, 
                pattern, 
                true, 
                null,   
                false);
            // The dialog changes the pattern object it was given, so on OK the result is read back
            // from that same object. On cancel the text box and toggle keep their previous values.
            if (res == DialogResult.OK)
            {
                tbOutputPattern.Text = pattern.PatternString;
                _outputPatternDecimalPointToggle = pattern.DecimalPointToggle;
            }
        }
        #endregion Events

        #region InitializeComponent()
        /// <summary>
        /// Creates and arranges the controls of this panel.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputOnPrinterPortRawSettings));
            this.label14 = new Label();
            this.cbPrinterName = new ComboBox();
            this.btEditPattern = new Button();
            this.label5 = new Label();
            this.chkFormattedOutput = new CheckBox();
            this.tbOutputPattern = new TextBox();
            this.label4 = new Label();
            this.SuspendLayout();
            // 
            // label14
            // 
            resources.ApplyResources(this.label14, "label14");
            this.label14.Name = "label14";
            // 
            // cbPrinterName
            // 
            resources.ApplyResources(this.cbPrinterName, "cbPrinterName");
            this.cbPrinterName.FormattingEnabled = true;
            this.cbPrinterName.Name = "cbPrinterName";
            this.cbPrinterName.Sorted = true;
            // 
            // btEditPattern
            // 
            resources.ApplyResources(this.btEditPattern, "btEditPattern");
            this.btEditPattern.BackgroundImage = Resources.EditConfig;
            this.btEditPattern.Name = "btEditPattern";
            this.btEditPattern.UseVisualStyleBackColor = true;
            this.btEditPattern.Click += new EventHandler(this.btEditPattern_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // chkFormattedOutput
            // 
            resources.ApplyResources(this.chkFormattedOutput, "chkFormattedOutput");
            this.chkFormattedOutput.Name = "chkFormattedOutput";
            this.chkFormattedOutput.UseVisualStyleBackColor = true;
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
            // OutputOnPrinterPortRawSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.btEditPattern);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.chkFormattedOutput);
            this.Controls.Add(this.tbOutputPattern);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.cbPrinterName);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "OutputOnPrinterPortRawSettings";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion InitializeComponent()
    }
}
