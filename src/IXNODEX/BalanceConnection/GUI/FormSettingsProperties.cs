/*
 * Edits one trigger for taking balance readings, either as a hotkey or as a timer, and keeps one
 * instance of each type so the user can switch modes in the combo box without losing the other
 * mode's values. The public constructor picks the mode from the type of the trigger passed in and
 * fills the other instance from its backup settings or a new object. ShowSettings then copies both
 * instances into the controls. ProcessCmdKey turns keystrokes in the two read-only key boxes into
 * key descriptions. ApplySettings validates the controls and writes them back into the trigger it
 * is given, and GetActiveTrigger afterwards returns the instance for the chosen mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI
{
    public partial class FormSettingsProperties : BCUserControl
    {
        /// <summary>
        /// Runs InitializeComponent before attaching the weekday handlers, because the check boxes
        /// only exist after it. The public constructor chains here, so the handlers are attached
        /// before ShowSettings sets any box.
        /// </summary>
        protected FormSettingsProperties()
        {
            var resourcesManager = Properties.Resources.ResourceManager;

            InitializeComponent();

            // Any change to a weekday box runs the at-least-one-day rule and passes the box that
            // changed.
            foreach (var cb in WeekdayCheckboxes)
                cb.CheckedChanged += (s, e) => EnsureAtLeastOneWeekdayChecked((CheckBox)s);
        }

        private Coordinator _coordinator;
        private int? _selectedWeekDayIndex;
        /// <summary>The trigger as it stands in the coordinator; OK replaces it by the active one.</summary>
        private Triggers.IBCTrigger _trigger;
        private readonly ComboBox cbDeviceInstance = new ComboBox { Name = "cbDeviceInstance", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly ComboBox cbDeviceOperation = new ComboBox { Name = "cbDeviceOperation", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly Button btOK = new Button { Name = "btOK", Text = "OK" };
        private readonly Button btCancel = new Button { Name = "btCancel", Text = "Cancel" };

        /// <summary>
        /// Selected mode; it decides which branch ApplySettings takes and which instance
        /// GetActiveTrigger returns.
        /// </summary>
        private Triggers.TriggerType triggerType { get; set; }
        private Triggers.TimerTrigger _timerTrigger;
        public Triggers.TimerTrigger TimerTrigger
        {
            get { return _timerTrigger; }
            set { _timerTrigger = value; }
        }
        private Triggers.HotkeyTrigger _hotKeyTrigger;
        public Triggers.HotkeyTrigger HotkeyTrigger
        {
            get { return _hotKeyTrigger; }
            set { _hotKeyTrigger = value; }
        }
        public override string Title
        {
            get { return Properties.Resources.TriggerSettings; }
        }


        /// <summary>
        /// Builds a new list on every access, always in Monday-to-Sunday order.
        /// </summary>
        private List<CheckBox> WeekdayCheckboxes =>
            new List<CheckBox>
            {
                chkMonday, chkTuesday, chkWednesday,
                chkThursday, chkFriday, chkSaturday, chkSunday
            };






        /// <summary>
        /// Entry point for editing an existing trigger; the coordinator is required because
        /// ApplySettings and HandleHotkeyKeyInput compare keys against its trigger list.
        /// </summary>
        public FormSettingsProperties(Coordinator coordinator, Triggers.IBCTrigger triggerData)
            : this()
        {
            this._coordinator = coordinator ?? throw new ArgumentNullException(nameof(coordinator));

            //special triggers
            if (triggerData is Triggers.HotkeyTrigger trg)
            {
                triggerType = Triggers.TriggerType.HotKey;
                HotkeyTrigger = trg;
                // A hotkey trigger without stored timer values gets a new TimerTrigger, so both
                // TimerTrigger and HotkeyTrigger are set before ShowSettings reads them.
                TimerTrigger = HotkeyTrigger.BackupTimerSettings ?? new Triggers.TimerTrigger();
            }
            else
            {
                triggerType = Triggers.TriggerType.Timer;
                TimerTrigger = (Triggers.TimerTrigger)triggerData;
                HotkeyTrigger = TimerTrigger.BackupHotKeySettings ?? new Triggers.HotkeyTrigger();
                // The hotkey instance used alongside a timer always starts with
                // MarkKeyDownAsHandled set, even when it comes from the backup settings.
                HotkeyTrigger.MarkKeyDownAsHandled = true;
            }

            // A timer with no weekdays is treated as running on all seven days.
            if (triggerType == Triggers.TriggerType.Timer &&
                    (TimerTrigger.Weekdays == null || TimerTrigger.Weekdays.Count == 0))
            {
                TimerTrigger.Weekdays = Enum
                  .GetValues(typeof(DayOfWeek))
                  .Cast<DayOfWeek>()
                  .ToList();
            }

            // Fills the controls before the combo box is set, so the change handler sees values
            // that are already loaded.
            ShowSettings(null, null);

            // Casts the enum to an index, which relies on TriggerType's numeric values matching
            // the item order of cbTriggerType. Setting the index raises SelectedIndexChanged,
            // which enables the matching group box.
            cbTriggerType.SelectedIndex = (int)triggerType;

            // The device instance and operation the trigger runs (the lists of
            // ExecuteDeviceOperationCommandSettings), and OK/Cancel below the settings.
            _trigger = triggerData;
            cbDeviceInstance.Items.AddRange(coordinator.InstanceConfiguration.DeviceInstances.Cast<object>().ToArray());
            if (triggerData.DeviceInstance != null && !cbDeviceInstance.Items.Contains(triggerData.DeviceInstance))
                cbDeviceInstance.Items.Add(triggerData.DeviceInstance);
            cbDeviceInstance.SelectedItem = triggerData.DeviceInstance;
            cbDeviceOperation.Items.AddRange(coordinator.InstanceConfiguration.UserConfiguration.DeviceOperations.OrderBy(op => op.ToString()).Cast<object>().ToArray());
            var operation = cbDeviceOperation.Items.OfType<DeviceOperation>().FirstOrDefault(op => op.InternalName == triggerData.DeviceOperation?.InternalName);
            if (operation == null && triggerData.DeviceOperation != null)
                cbDeviceOperation.Items.Add(operation = triggerData.DeviceOperation);
            cbDeviceOperation.SelectedItem = operation;

            var layout = new TableLayoutPanel { Dock = DockStyle.Bottom, ColumnCount = 2, RowCount = 2, AutoSize = true, Padding = new Padding(6) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.Controls.Add(new Label { Text = "Device instance", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(cbDeviceInstance, 1, 0);
            layout.Controls.Add(new Label { Text = "Device operation", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(cbDeviceOperation, 1, 1);
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOK);
            Controls.Add(layout);
            Controls.Add(buttons);
            Height += 110;

            btOK.Click += (s, e) => SaveFormAndClose();
            btCancel.Click += (s, e) => OnDialogCanClose(DialogResult.Cancel);
        }

        /// <summary>
        /// Writes the controls into a copy of the trigger (ApplySettings), the one Commit puts in
        /// its place, so a rejected OK and then Cancel leave the trigger as it was; its messages are shown.
        /// </summary>
        public override bool ValidateForm()
        {
            if (ApplySettings(((Triggers.BCTriggerBase)_trigger).Copy(), out string errorMessage)) return true;
            if (errorMessage != null)
                Theme.CustomMessageBox.Show(errorMessage, Properties.Resources.InvalidText, MessageBoxButtons.OK, MessageBoxIcon.None, false);
            return false;
        }

        /// <summary>
        /// Gives the active trigger the chosen device instance and operation and puts it into the
        /// coordinator in place of the old one (also when the kind is the same: a timer restarts
        /// with its new settings).
        /// </summary>
        public override void Commit()
        {
            var trigger = (Triggers.BCTriggerBase)GetActiveTrigger();
            trigger.DeviceInstance = cbDeviceInstance.SelectedItem as Devices.IDeviceInstance;
            trigger.DeviceOperation = cbDeviceOperation.SelectedItem as DeviceOperation;
            _coordinator.RemoveTrigger(_trigger);
            _coordinator.AddTrigger(trigger);
            _trigger = trigger;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Attached in OnLoad, so leaving either auto-stop field moves whole days out of the
            // time field into the days field.
            tbAutoStopTimeLimit.Leave += (s, ev) => NormalizeAutoStopTimeAndDays();
            tbAutoStopDays.Leave += (s, ev) => NormalizeAutoStopTimeAndDays();
        }

        private string _keyDesc;
        private string _lastKeyDesc;
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // While either key box has focus, every key is consumed here and shown as a
            // description. The boxes are read-only, so this is the only way their text changes.
            if (tbHotkey.Focused || tbTimerHotkey.Focused)
            {
                // F1, F11 and F12 are refused with a message and also consumed.
                if (keyData == Keys.F1 || keyData == Keys.F11 || keyData == Keys.F12)
                {
                    Theme.CustomMessageBox.Show(Properties.Resources.RestrictedHotkeyAlert,
                        Properties.Resources.InvalidText, MessageBoxButtons.OK, MessageBoxIcon.None, false);
                    return true;
                }

                // Holds the most recent captured key description.
                _lastKeyDesc = Triggers.HotkeyTrigger.GetKeyEventAsString(keyData);

                if (tbHotkey.Focused)
                    tbHotkey.Text = _lastKeyDesc;
                if (tbTimerHotkey.Focused)
                    tbTimerHotkey.Text = _lastKeyDesc;
                
                return true;
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            base.OnPreviewKeyDown(e);
        }





        private void ShowSettings(object sender, EventArgs args)
        {
            ShowSettings();
        }

        private void cbTriggerTypeChanged(object sender, EventArgs e)
        {
            // Updates the mode from the combo box and enables only the group box that belongs to
            // it.
            triggerType = (Triggers.TriggerType)cbTriggerType.SelectedIndex;

            groupHotKeySettings.Enabled = cbTriggerType.SelectedIndex == (int)Triggers.TriggerType.HotKey;
            groupTimerSettings.Enabled = cbTriggerType.SelectedIndex == (int)Triggers.TriggerType.Timer;

            if (triggerType != (Triggers.TriggerType)cbTriggerType.SelectedIndex)
            {
                ShowSettings();
            }
        }

        private void cbTimerRuntime_CheckedChanged(object sender, EventArgs e)
        {
            // Enabling or disabling auto-stop switches the time and days inputs together with
            // their labels; unchecking keeps their values.
            var autoStopEnabled = cbTimerRuntime.Checked;
            tbAutoStopTimeLimit.Enabled = autoStopEnabled;
            lbTimeLimit.Enabled = autoStopEnabled;
            tbAutoStopDays.Enabled = autoStopEnabled;
            lbAutoStopDays.Enabled = autoStopEnabled;

            if (autoStopEnabled)
            {
                // When auto-stop is turned on with a blank or non-positive limit, a default is
                // filled in and the days are reset to "0", so the total is exactly the 30 minutes.
                if (string.IsNullOrWhiteSpace(tbAutoStopTimeLimit.Text)
                    || Helper.Dates.ParseTimeToMilliseconds(tbAutoStopTimeLimit.Text) <= 0)
                {
                    tbAutoStopTimeLimit.Text = Helper.Dates.MillisecondsToTimeString(1800000); // 30 minutes
                    tbAutoStopDays.Text = "0";
                }
            }
        }

        private void lbTimerRuntime_CheckedChanged(object sender, EventArgs e)
        {
            // Flips cbTimerRuntime only when the enabled state of lbTimeLimit equals its checked
            // state.
            if (lbTimeLimit.Enabled == cbTimerRuntime.Checked)
            {
                cbTimerRuntime.Checked = !cbTimerRuntime.Checked;
            }
        }

        /// <summary>
        /// Returns whichever instance ApplySettings last assigned for the current mode, so call it
        /// after a successful ApplySettings.
        /// </summary>
        public Triggers.IBCTrigger GetActiveTrigger()
        {
            if (triggerType == Triggers.TriggerType.HotKey)
            {
                return HotkeyTrigger;
            }
            else
            {
                return TimerTrigger;
            }
        }



        /// <summary>
        /// Sychronizes the active trigger with the settings input controls.
        /// </summary>
        private void ShowSettings()
        {
            tbTimerInterval.Text = Helper.Dates.MillisecondsToTimeString(TimerTrigger.IntervalMs);
            // Start and end are stored as times of day, so today's date is added only to give the
            // pickers a full DateTime. A missing end defaults to 23:59:59.
            dpTimerStartTime.Value = DateTime.Now.Date + (TimerTrigger.StartTime ?? TimeSpan.Zero);
            dpTimerEndTime.Value = DateTime.Now.Date + (TimerTrigger.EndTime ?? (TimeSpan.FromDays(1) - TimeSpan.FromSeconds(1)));

            // Also defaults the weekdays for a hotkey trigger's timer values, so the weekday boxes
            // never all show unchecked.
            if (TimerTrigger.Weekdays == null || !TimerTrigger.Weekdays.Any())
                TimerTrigger.Weekdays = Enum
                  .GetValues(typeof(DayOfWeek))
                  .Cast<DayOfWeek>()
                  .ToList();

            chkMonday.Checked = TimerTrigger.Weekdays.Contains(DayOfWeek.Monday);
            chkTuesday.Checked = TimerTrigger.Weekdays.Contains(DayOfWeek.Tuesday);
            chkWednesday.Checked = TimerTrigger.Weekdays.Contains(DayOfWeek.Wednesday);
            chkThursday.Checked = TimerTrigger.Weekdays.Contains(DayOfWeek.Thursday);
            chkFriday.Checked = TimerTrigger.Weekdays.Contains(DayOfWeek.Friday);
            chkSaturday.Checked = TimerTrigger.Weekdays.Contains(DayOfWeek.Saturday);
            chkSunday.Checked = TimerTrigger.Weekdays.Contains(DayOfWeek.Sunday);

            tbTimerHotkey.Text = TimerTrigger.KeyDesc;
            if (TimerTrigger.AutoStopTimerEnabled)
            {
                cbTimerRuntime.Checked = true;
                // Splits the stored limit into whole days and a remaining time of day; for example
                // 93,600,000 ms becomes 1 day and 7,200,000 ms (2 hours). The remainder is always
                // below 86,400,000, so the cast to int cannot overflow.
                long totalMs = TimerTrigger.AutoStopTimeLimit;
                int days = (int)(totalMs / (24L * 60L * 60L * 1000L));
                long remainder = totalMs % (24L * 60L * 60L * 1000L);
                tbAutoStopDays.Text = days.ToString();
                tbAutoStopTimeLimit.Text = Helper.Dates.MillisecondsToTimeString((int)remainder);
            }
            else
            {
                tbAutoStopTimeLimit.Enabled = false;
                lbTimeLimit.Enabled = false;
                tbAutoStopDays.Enabled = false;
                lbAutoStopDays.Enabled = false;
            }

            tbHotkey.Text = HotkeyTrigger.KeyDesc;
            _keyDesc = HotkeyTrigger.KeyDesc;

            // Both key-handled flags are shown, whatever the mode.
            chkMarkTimerKeyDownAsHandled.Checked = TimerTrigger.MarkTimerKeyDownAsHandled;
            chkMarkKeyDownAsHandled.Checked = HotkeyTrigger.MarkKeyDownAsHandled;
        }






        /// <summary>
        /// Writes the controls into trg, or into a converted copy when trg is of the other type,
        /// and stores the result as the instance for the current mode. Returns false with
        /// errorMessage set on validation errors. Returns false with errorMessage null when the
        /// auto-stop limit is too large, because that case shows its own message box.
        /// </summary>
        public bool ApplySettings(Triggers.IBCTrigger trg, out string errorMessage)
        {
            
            errorMessage = null;

            if (triggerType == Triggers.TriggerType.Timer)
            {

                var errorMessages = new List<string>();
                if (trg is Triggers.HotkeyTrigger hkTrg)
                {
                    TimerTrigger = hkTrg.CreateTimer();
                }
                else
                {
                    TimerTrigger = (Triggers.TimerTrigger)trg;
                }
               
                // Intervals of 10 ms or less are rejected: 10 fails and 11 passes. IntervalMs,
                // StartTime, EndTime and KeyDesc are written even when errors are collected, while
                // the auto-stop flag, weekdays and the key-handled flag are written only on
                // success.
                int intervalms = Helper.Dates.ParseTimeToMilliseconds(tbTimerInterval.Text);
                if (intervalms <= 10)
                    errorMessages.Add("• " + Properties.Resources.TimerIntervalError);
                TimerTrigger.IntervalMs = intervalms;

                // Only the time-of-day parts are compared, so a window crossing midnight, such as
                // 22:00 to 06:00, is reported as an error.
                if (dpTimerStartTime.Value.TimeOfDay > dpTimerEndTime.Value.TimeOfDay)
                    errorMessages.Add("• " + Properties.Resources.StartEndTimeError);

                TimerTrigger.StartTime = dpTimerStartTime.Value.TimeOfDay;
                TimerTrigger.EndTime = dpTimerEndTime.Value.TimeOfDay;


                if (cbTimerRuntime.Checked)
                {
                    // Normalizes first so the days field already holds any carried-over days
                    // before it is parsed.
                    NormalizeAutoStopTimeAndDays();

                    long stopLimitMs = Helper.Dates.ParseTimeToMilliseconds(tbAutoStopTimeLimit.Text);
                    if (stopLimitMs < 0) stopLimitMs = 0;
                    int days = 0;
                    // A days value that fails to parse counts as 0.
                    int.TryParse(tbAutoStopDays.Text, out days);
                    // The 24L keeps the sum in long arithmetic: 99 days alone is 8,553,600,000 ms,
                    // which is above int.MaxValue.
                    long totalMs = stopLimitMs + (days * 24L * 60L * 60L * 1000L);

                    // The auto-stop total must be at least one interval, and with auto-stop on a
                    // timer key is required.
                    if (totalMs < intervalms)
                        errorMessages.Add("• " + Properties.Resources.AutoStopLimitError);

                    if (ExtensionsString.IsNullOrWhitespace(tbTimerHotkey.Text))
                        errorMessages.Add("• " + Properties.Resources.AutoStopHotKeyNotFound);

                    // upper safety limit
                    if (totalMs > (long)100 * 24 * 60 * 60 * 1000)
                    {
                        tbAutoStopDays.Text = 99.ToString();
                        tbAutoStopTimeLimit.Text = Helper.Dates.MillisecondsToTimeString(24*60*60*1000-1000);
                        Theme.CustomMessageBox.Show(Properties.Resources.AutoStopLimitMaxError, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
                        return false;
                    }

                    TimerTrigger.AutoStopTimeLimit = totalMs;
                }

                if (!ExtensionsString.IsNullOrWhitespace(tbTimerHotkey.Text))
                {
                    // Rejects descriptions that end in "+" or that contain "Win" or "Delete".
                    if (tbTimerHotkey.Text.EndsWith("+") || tbTimerHotkey.Text.Contains("Win") || tbTimerHotkey.Text.Contains("Delete"))
                        errorMessages.Add("• " + Properties.Resources.InvalidHotkeyAlert);

                    // Compares case-insensitively against the key of every hotkey trigger in the
                    // coordinator, skipping the trigger edited, the timer's own backup hotkey and any
                    // trigger without a key.
                    bool isDuplicate = _coordinator.Triggers
                        .OfType<Triggers.HotkeyTrigger>()
                        .Any(h => h != TimerTrigger.BackupHotKeySettings && h != _trigger &&
                                  !string.IsNullOrEmpty(h.KeyDesc) &&
                                  h.KeyDesc.Equals(tbTimerHotkey.Text, StringComparison.OrdinalIgnoreCase));

                    if (isDuplicate) errorMessages.Add("• " + tbTimerHotkey.Text + " - " + Properties.Resources.DuplicateHotkey);
                }

                TimerTrigger.KeyDesc = tbTimerHotkey.Text;


                if (errorMessages.Count > 0)
                {
                    // Each message already starts with a bullet; a blank line separates the
                    // messages.
                    errorMessage = string.Join("\n\n", errorMessages.Select(e => e));
                    return false;
                }
                else
                {
                    TimerTrigger.AutoStopTimerEnabled = cbTimerRuntime.Checked;

                    // Rebuilds the weekday list from the boxes in Monday-to-Sunday order.
                    TimerTrigger.Weekdays.Clear();
                    if (chkMonday.Checked) TimerTrigger.Weekdays.Add(DayOfWeek.Monday);
                    if (chkTuesday.Checked) TimerTrigger.Weekdays.Add(DayOfWeek.Tuesday);
                    if (chkWednesday.Checked) TimerTrigger.Weekdays.Add(DayOfWeek.Wednesday);
                    if (chkThursday.Checked) TimerTrigger.Weekdays.Add(DayOfWeek.Thursday);
                    if (chkFriday.Checked) TimerTrigger.Weekdays.Add(DayOfWeek.Friday);
                    if (chkSaturday.Checked) TimerTrigger.Weekdays.Add(DayOfWeek.Saturday);
                    if (chkSunday.Checked) TimerTrigger.Weekdays.Add(DayOfWeek.Sunday);

                    // groupTimerSettings
                    TimerTrigger.MarkTimerKeyDownAsHandled = chkMarkTimerKeyDownAsHandled.Checked;

                    return true;
                }
            }
            else
            {
                if (trg is Triggers.TimerTrigger tr)
                {
                    HotkeyTrigger = tr.CreateHotKey();
                }
                else
                {
                    HotkeyTrigger = (Triggers.HotkeyTrigger)trg;
                }

                // In hotkey mode an empty key is an error, whereas a timer key is needed only when
                // auto-stop is on.
                if (ExtensionsString.IsNullOrWhitespace(tbHotkey.Text) || tbHotkey.Text.EndsWith("+") || tbHotkey.Text.Contains("Win") || tbHotkey.Text.Contains("Delete"))
                {
                    errorMessage = "• " + Properties.Resources.InvalidHotkeyAlert;
                    return false;
                }
                else
                {
                    // Here the key is compared only with the keys of timer triggers, skipping the
                    // trigger edited and this hotkey's own backup timer values.
                    bool isDuplicate = _coordinator.Triggers
                        .OfType<Triggers.TimerTrigger>()
                        .Any(t => t != HotkeyTrigger.BackupTimerSettings && t != _trigger &&
                                  !string.IsNullOrEmpty(t.KeyDesc) &&
                                  t.KeyDesc.Equals(tbHotkey.Text, StringComparison.OrdinalIgnoreCase));

                    if (isDuplicate)
                    {
                        errorMessage = "• " + tbHotkey.Text + " - " + Properties.Resources.DuplicateTimerHotkey;
                        return false;
                    }
                    else
                    {
                        HotkeyTrigger.KeyDesc = tbHotkey.Text;
                        HotkeyTrigger.MarkKeyDownAsHandled = chkMarkKeyDownAsHandled.Checked;

                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing unless auto-stop is checked. Whole days in the time field move into the
        /// days field: 90,000,000 ms (25 hours) with 1 day becomes 2 days and 3,600,000 ms (1
        /// hour). A negative parsed time counts as 0.
        /// </summary>
        private void NormalizeAutoStopTimeAndDays()
        {
            if (!cbTimerRuntime.Checked)
                return;

            long stopLimitMs = Helper.Dates.ParseTimeToMilliseconds(tbAutoStopTimeLimit.Text);
            if (stopLimitMs < 0) stopLimitMs = 0;
            int days = 0;
            int.TryParse(tbAutoStopDays.Text, out days);

            // carry over
            days += (int)(stopLimitMs / (24L * 60L * 60L * 1000L));
            stopLimitMs = stopLimitMs % (24L * 60L * 60L * 1000L);

            tbAutoStopDays.Text = days.ToString();
            tbAutoStopTimeLimit.Text = Helper.Dates.MillisecondsToTimeString((int)stopLimitMs);
        }



        class DayOfWeekDesc
        {
            public DayOfWeek DayOfWeek { get; set; }
            public string Desc { get; set; }
            /// <summary>
            /// Falls back to the enum name when no description is set.
            /// </summary>
            public override string ToString()
            {
                if(Desc == null) return DayOfWeek.ToString();
                return Desc;
            }
        }

        /// <summary>
        /// Re-checks the box that was just unchecked when no weekday would remain checked. That
        /// second change raises CheckedChanged again, but it then counts one checked box and stops.
        /// </summary>
        private void EnsureAtLeastOneWeekdayChecked(CheckBox changedCheckBox)
        {
            int checkedCount = WeekdayCheckboxes.Count(cb => cb.Checked);

            if (checkedCount == 0)
            {
                changedCheckBox.Checked = true;
            }
        }

        /// <summary>
        /// Checks the captured key against both trigger types. The instances currently being edited
        /// are excluded, so the key they already hold is accepted again.
        /// </summary>
        public bool HandleHotkeyKeyInput(Keys keyData)
        {
            _lastKeyDesc = Triggers.HotkeyTrigger.GetKeyEventAsString(keyData);

            bool hotkeyDuplicate = _coordinator.Triggers
                .OfType<Triggers.HotkeyTrigger>()
                .Any(h => h != HotkeyTrigger && //åccept existing hotkey in active settings i.e. tbHotkey.Text
                          !string.IsNullOrEmpty(h.KeyDesc) &&
                          h.KeyDesc.Equals(_lastKeyDesc, StringComparison.OrdinalIgnoreCase));

            bool timerDuplicate = _coordinator.Triggers
                  .OfType<Triggers.TimerTrigger>()
                  .Any(h => h != TimerTrigger &&//åccept existing hotkey in active settings i.e. tbTimerHotkey.Text
                          !string.IsNullOrEmpty(h.KeyDesc) &&
                          h.KeyDesc.Equals(_lastKeyDesc, StringComparison.OrdinalIgnoreCase));

            if (hotkeyDuplicate || timerDuplicate)
            {
                // Shows the key in quotes followed by the two resource texts; neither key box is
                // changed.
                string errorMessage = $"'{_lastKeyDesc}' {Properties.Resources.DuplicateKeyErr1} {Properties.Resources.DuplicateKeyErr2}";
                Theme.CustomMessageBox.Show(errorMessage,
                    Properties.Resources.InvalidText, MessageBoxButtons.OK, MessageBoxIcon.None, false);
                return true; // mark key as handled so it is not typed into the TextBox
            }
            else
            {
                if (tbHotkey.Focused)
                    tbHotkey.Text = _lastKeyDesc;

                if (tbTimerHotkey.Focused)
                    tbTimerHotkey.Text = _lastKeyDesc;

                // Returns true on both paths, so a caller always treats the key as handled.
                return true;
            }

        }
    }
}
