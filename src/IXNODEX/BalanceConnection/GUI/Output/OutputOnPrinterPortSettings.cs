/*
 * Loads the printer output's printer name, formatted-output flag and simple pattern into the
 * controls when the panel loads, lets the pattern be edited in a modal dialog, and writes the
 * control values back to Output only when Commit is called. The pattern's decimal-point toggle has
 * no control, so a field carries it from loading, through dialog edits, to Commit. Output must be
 * set before the panel loads outside design mode, because OnLoad reads it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class OutputOnPrinterPortSettings : OutputPortControl, IBCSubForm
    {
        public IXNODEX.BalanceConnection.Output.OutputOnPrinterPort Output { get; set; }

        UserInstanceConfiguration _instanceConfiguration = null;
        /// <summary>
        /// Starts false and stays false when the output has no pattern, so Commit then builds a
        /// pattern with the toggle off.
        /// </summary>
        bool _outputPatternDecimalPointToggle = false;

        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.ComboBox cbPrinterName;
        private System.Windows.Forms.Button btEditPattern;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.CheckBox chkFormattedOutput;
        private System.Windows.Forms.TextBox tbOutputPattern;
        private System.Windows.Forms.Label label4;

        public override string Title
        {
            get { return Properties.Resources.Printer; }
        }

        /// <summary>
        /// Designer constructor, which passes a null configuration and output.
        /// </summary>
        public OutputOnPrinterPortSettings()
            : this(null, null)
        {
        }
        // Required designer variable.
        private System.ComponentModel.IContainer components = null;


        public OutputOnPrinterPortSettings(UserInstanceConfiguration instanceConfiguration, OutputOnPrinterPort output)
        {
            InitializeComponent();

            _instanceConfiguration = instanceConfiguration;

            Output = output;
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

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in design mode, so the designer neither queries the installed printers nor
            // reads Output.
            if (!IXNODEX.GUI.GUIHelper.IsDesignMode(this) == true)
            {
                IList<string> printers = PrinterHelper.PrinterNames;
                cbPrinterName.Items.Clear();
                foreach (string s in printers)
                    cbPrinterName.Items.Add(s);

                // Setting Text instead of selecting an item keeps a saved printer name visible
                // even when it is not in the installed list.
                cbPrinterName.Text = Output.PrinterName;
                chkFormattedOutput.Checked = Output.FormattedOutput;
                // With no saved pattern, the text box keeps its designer text.
                if (Output.SimpleOutputPattern != null)
                {
                    tbOutputPattern.Text = Output.SimpleOutputPattern.PatternString;
                    _outputPatternDecimalPointToggle = Output.SimpleOutputPattern.DecimalPointToggle;
                }
            }
        }

        public override bool ValidateForm()
        {
            return true;
        }

        public override void Commit()
        {
            // Uses the combo box text, so a typed name that is not in the list is saved as it is.
            Output.PrinterName = cbPrinterName.Text;
            Output.FormattedOutput = chkFormattedOutput.Checked;
            Output.SimpleOutputPattern = GetCurrentPattern();
        }

        private OutputPattern GetCurrentPattern()
        {
            return new OutputPattern(tbOutputPattern.Text, _outputPatternDecimalPointToggle);
        }

        private void btEditPattern_Click(object sender, EventArgs e)
        {
            // The dialog edits this copy, and only on OK are its values copied back, so Cancel
            // leaves the panel unchanged.
            OutputPattern simpleOutputPattern = GetCurrentPattern();
            DialogResult result = FormOutputPattern.ShowDialog(_instanceConfiguration, simpleOutputPattern, true);
            if (result == DialogResult.OK)
            {
                tbOutputPattern.Text = simpleOutputPattern.PatternString;
                _outputPatternDecimalPointToggle = simpleOutputPattern.DecimalPointToggle;
            }
        }

        #region Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputOnPrinterPortSettings));
            this.label14 = new System.Windows.Forms.Label();
            this.cbPrinterName = new System.Windows.Forms.ComboBox();
            this.btEditPattern = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.chkFormattedOutput = new System.Windows.Forms.CheckBox();
            this.tbOutputPattern = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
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
            this.btEditPattern.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.GnomeAccessoriesTextEditor;
            this.btEditPattern.Name = "btEditPattern";
            this.btEditPattern.UseVisualStyleBackColor = true;
            this.btEditPattern.Click += new System.EventHandler(this.btEditPattern_Click);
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
            // OutputOnPrinterPortSettings
            // 
            this.Controls.Add(this.btEditPattern);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.chkFormattedOutput);
            this.Controls.Add(this.tbOutputPattern);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label14);
            this.Controls.Add(this.cbPrinterName);
            this.Name = "OutputOnPrinterPortSettings";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
