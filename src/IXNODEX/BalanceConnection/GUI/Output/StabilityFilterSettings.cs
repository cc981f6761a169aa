/*
 * Edits a StabilityFilter through text boxes and check boxes. OnLoad copies the filter's time
 * window, outlier count, swap threshold, stability tolerance and flags into the controls. The
 * CheckedChanged handlers keep each text box and dependent check box enabled only while its option
 * is on. ValidateForm checks the entered text, and Commit parses it back into the filter. Commit
 * parses without checks, so it depends on ValidateForm having returned true first. A filter must
 * be assigned before the control loads, because OnLoad reads it without a null check.
 */
using System;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public partial class StabilityFilterSettings : OutputFilterControl, IBCSubForm, IValidatableIXNODEXForm
    {
        private StabilityFilter _filter;

        /// <summary>
        /// Like the other settings pages, the setter swaps the PropertyChanged subscription to the
        /// new filter and runs the handler once with null arguments.
        /// </summary>
        public StabilityFilter Filter
        {
            get { return this._filter; }
            set
            {
                if (this._filter != null)
                    this._filter.PropertyChanged -= this.PortConfiguration_SettingsChanged;
                this._filter = value;
                if (this._filter != null)
                {
                    this._filter.PropertyChanged += this.PortConfiguration_SettingsChanged;
                    this.PortConfiguration_SettingsChanged(this, null, null, null);
                }
            }
        }

        public override string Title
        {
            get { return Properties.Resources.FilterEinstellungen; }
        }

        public StabilityFilterSettings()
        {
            this.InitializeComponent();
            // Both boxes hold whole numbers (milliseconds and a count), so they get the shared
            // integer key-press handler. The weight boxes don't, since their text carries a unit.
            this.tbTimeWindow.KeyPress += new KeyPressEventHandler(CustomControls.TextBoxValidatingEvents.TextBox_KeyPress_For_Integer);
            this.tbOutlierCount.KeyPress += new KeyPressEventHandler(CustomControls.TextBoxValidatingEvents.TextBox_KeyPress_For_Integer);
        }

        public StabilityFilterSettings(StabilityFilter StabilityFilter)
            : this()
        {
            this.Filter = StabilityFilter;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.components != null)
                    this.components.Dispose();
                if (this.Filter != null)
                    this.Filter.PropertyChanged -= this.PortConfiguration_SettingsChanged;
            }
            base.Dispose(disposing);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The window is shown in milliseconds, so a 1.5 s window appears as 1500, the same
            // unit Commit reads back with TimeSpan.FromMilliseconds.
            this.tbTimeWindow.Text = this.Filter.TimeWindow.TotalMilliseconds.ToString();
            this.tbOutlierCount.Text = this.Filter.OutlierCounter.ToString();
            // A weight shows as its value in its own unit followed directly by the unit text, with
            // no space between them. With no value set, the box is left empty.
            this.tbSwapThreshold.Text = this.Filter.SwapThresholdValue != null ? this.Filter.SwapThresholdValue.ValueInUnit().ToString() + this.Filter.SwapThresholdValue.Unit : null;
            this.tbStabilityTolerance.Text = this.Filter.StabilityToleranceValue != null ? this.Filter.StabilityToleranceValue.ValueInUnit().ToString() + this.Filter.StabilityToleranceValue.Unit : null;

            this.cbOutlierDetection.Checked = this.Filter.OutlierDetection;
            this.tbOutlierCount.Enabled = this.Filter.OutlierDetection;

            this.cbSwapThreshold.Checked = this.Filter.SwapThreshold;
            this.tbSwapThreshold.Enabled = this.Filter.SwapThreshold;

            this.cbStabilityTolerance.Checked = this.Filter.StabilityTolerance;
            this.tbStabilityTolerance.Enabled = this.Filter.StabilityTolerance;

            // Setting Checked can fire cbOnlyStableValues_CheckedChanged, which enables the once
            // box on this flag alone. The explicit Enabled assignment below runs afterwards and
            // also takes StabilityTolerance into account.
            this.cbOnlyStableValues.Checked = this.Filter.OnlyStableValues;
            this.cbOnlyStableValues.Enabled = this.Filter.StabilityTolerance;

            this.cbOnlyStableValueOnce.Checked = this.Filter.OnlyStableValueOnce;
            // The once option is usable only when stability tolerance and only-stable-values are
            // both on, the same rule cbStabilityTolerance_CheckedChanged applies while editing.
            if (this.Filter.OnlyStableValues && this.Filter.StabilityTolerance) this.cbOnlyStableValueOnce.Enabled = true;
            else this.cbOnlyStableValueOnce.Enabled = false;
        }

        public override bool ValidateForm()
        {
            // The outlier count is checked only while outlier detection is on, matching Commit,
            // which reads that box only in the same case.
            if(cbOutlierDetection.Checked)
            {
                if (!int.TryParse(this.tbOutlierCount.Text, out var outlier))
                {
                    CustomMessageBox.Show(this.cbOutlierDetection.Text + ": " +
                                  Properties.Resources.IntErrorMessage,
                                  Properties.Resources.InputError,
                                  MessageBoxButtons.OK, MessageBoxIcon.None);
                    return false;
                }
                else
                {
                    // Zero is not reported as an error. The text reverts to the filter's current
                    // count, so Commit stores that instead: entering 0 over a stored 3 commits 3.
                    if(outlier == 0)
                    {
                        this.tbOutlierCount.Text = this.Filter.OutlierCounter.ToString();
                    }
                }
            }

            // The time window is checked whatever the check boxes say, since Commit always writes
            // it.
            if (!int.TryParse(this.tbTimeWindow.Text, out var timeWindow))
            {
                CustomMessageBox.Show(this.label4.Text + " " +
                              Properties.Resources.IntErrorMessage,
                              Properties.Resources.InputError,
                              MessageBoxButtons.OK, MessageBoxIcon.None);
                return false;
            }
            else
            {
                // As with the outlier count, 0 is replaced by the filter's current window in
                // milliseconds rather than reported.
                if(timeWindow == 0)
                {
                    this.tbTimeWindow.Text = this.Filter.TimeWindow.TotalMilliseconds.ToString();
                }

                if (this.cbSwapThreshold.Checked)
                {
                    // A weight that TryFromString can't read (a null result) fails validation
                    // without showing a message box, unlike the integer cases above.
                    var swapResult = WeightValue.TryFromString(this.tbSwapThreshold.Text);
                    if (swapResult == null)
                        return false;
                }

                if (this.cbStabilityTolerance.Checked)
                {
                    var stabilityResult = WeightValue.TryFromString(this.tbStabilityTolerance.Text);
                    if (stabilityResult == null)
                        return false;
                }
            }

            return true;
        }

        public override void Commit()
        {
            // int.Parse here would throw on non-integer text. A successful ValidateForm is what
            // ensures the text parses.
            this.Filter.TimeWindow = TimeSpan.FromMilliseconds(int.Parse(this.tbTimeWindow.Text));
            if(cbOutlierDetection.Checked)
            {
                this.Filter.OutlierCounter = int.Parse(this.tbOutlierCount.Text);
            }
            // The threshold and tolerance values are replaced only while their option is on. When
            // an option is off, the filter keeps its earlier value and only the flag set below
            // changes.
            if(cbSwapThreshold.Checked)
            {
                this.Filter.SwapThresholdValue = WeightValue.FromString(this.tbSwapThreshold.Text);
            }
            if(cbStabilityTolerance.Checked)
            {
                this.Filter.StabilityToleranceValue = WeightValue.FromString(this.tbStabilityTolerance.Text);
            }
            this.Filter.OutlierDetection = cbOutlierDetection.Checked;
            this.Filter.SwapThreshold = cbSwapThreshold.Checked;
            this.Filter.StabilityTolerance = cbStabilityTolerance.Checked;
            this.Filter.OnlyStableValues = cbOnlyStableValues.Checked;
            this.Filter.OnlyStableValueOnce = cbOnlyStableValueOnce.Checked;
        }

        private void PortConfiguration_SettingsChanged(object sender, string propertyName, object oldValue, object newValue)
        {
            if (this.Filter != null)
            {
            }
        }

        private void cbOutlierDetection_CheckedChanged(object sender, EventArgs e)
        {
            this.tbOutlierCount.Enabled = this.cbOutlierDetection.Checked;
        }

        private void cbSwapThreshold_CheckedChanged(object sender, EventArgs e)
        {
            this.tbSwapThreshold.Enabled = this.cbSwapThreshold.Checked;
        }

        /// <summary>
        /// Turning tolerance off disables both stable-value boxes. Turning it on re-enables the
        /// once box only if only-stable-values is checked.
        /// </summary>
        private void cbStabilityTolerance_CheckedChanged(object sender, EventArgs e)
        {
            this.tbStabilityTolerance.Enabled = this.cbStabilityTolerance.Checked;
            this.cbOnlyStableValues.Enabled = this.cbStabilityTolerance.Checked;
            if (this.cbStabilityTolerance.Checked)
            {
                this.cbOnlyStableValueOnce.Enabled = this.cbOnlyStableValues.Checked;
            }
            else this.cbOnlyStableValueOnce.Enabled = false;
        }

        /// <summary>
        /// No tolerance check is needed here, because this box is disabled while tolerance is off,
        /// so the user can only toggle it while tolerance is on.
        /// </summary>
        private void cbOnlyStableValues_CheckedChanged(object sender, EventArgs e)
        {
            this.cbOnlyStableValueOnce.Enabled = this.cbOnlyStableValues.Checked;
        }
    }
}
