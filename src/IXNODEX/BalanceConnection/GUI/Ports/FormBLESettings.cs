/*
 * Lists Bluetooth Low Energy devices reported by a BLEWatcher, lets the user pick one, optionally
 * loads its services and read/write characteristics, and copies the result into the bound
 * PortConfiguration on accept. The constructor checks Bluetooth status synchronously and, when it
 * is on, creates the watcher, whose DeviceFoundHandler callback fills availableBLEDevices and the
 * filtered list box. _localPortConfiguration is the working configuration that every handler reads
 * and writes; it is a copy, so only OnAccept changes the bound PortConfiguration and Cancel leaves
 * it as it was. Opening advanced settings loads services, and choosing a service loads
 * characteristics. A 3-second timer retries Bluetooth, re-selects devices and reloads denied
 * characteristics. OnAccept runs the apply checks before copying.
 */
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI.Theme;
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using static IXNODEX.ExtensionsExceptions;

namespace IXNODEX.BalanceConnection.GUI.Ports
{
    public partial class FormBLESettings : BCUserControl, IChildControlActions
    {
        /// <summary>
        /// Created and started in OnLoad with a 3000 ms interval, so RefreshPortsTimer_Tick runs on
        /// the UI thread every 3 seconds.
        /// </summary>
        Timer _refreshPortsTimer;
        /// <summary>
        /// Mirrors whether the advanced panel (services and characteristics) is open; toggled by
        /// AdvancedOptionsClick and reset when a different device is picked.
        /// </summary>
        bool _isAdvancedOptions = false;
        /// <summary>
        /// Name of the last device shown, seeded from the bound configuration;
        /// AvailableBLEListBox_SelectedValueChanged compares against it to tell a new pick from a
        /// reselection of the same device.
        /// </summary>
        string _tempBLEName = "";
        Coordinator _coordinator;
        List<string> servicesList = new List<string>();
        BLEPortConfiguration _portConfiguration;
        /// <summary>
        /// Every device the watcher has reported, deduplicated by BLEID and not filtered, so
        /// toggling showAllDevices can rebuild the list box from it.
        /// </summary>
        List<BLEPortConfiguration> availableBLEDevices = new List<BLEPortConfiguration>();
        /// <summary>
        /// Working configuration. ShowSettings first sets it to a copy of the bound PortConfiguration,
        /// so edits through it reach that object only through OnAccept; a list pick replaces it with
        /// the picked device object.
        /// </summary>
        BLEPortConfiguration _localPortConfiguration;
        /// <summary>
        /// BLEID the dialog opened with, updated on accept; applyButton_Click lets this ID pass the
        /// duplicate-port check so a port can keep its own device.
        /// </summary>
        string _initialBLEId = "";
        BLEWatcher _deviceWatcher;
        /// <summary>
        /// Set when Bluetooth is present but off; it keeps the on-alert from repeating and makes
        /// the timer retry InitializeBLEDeviceWatcher.
        /// </summary>
        bool _isBluetoothOff = false;
        /// <summary>
        /// Set by applyButton_Click when every apply check has passed.
        /// </summary>
        bool _applyChecksPassed = false;
        /// <summary>
        /// Used by SetBLEText to marshal itself onto the UI thread.
        /// </summary>
        private delegate void deviceAdder(BLEPortConfiguration bLEPort);
        private static readonly ILog _logger = LogManager.GetLogger(typeof(FormBLESettings));

        public BLEPortConfiguration PortConfiguration
        {
            get { return _portConfiguration; }
            // Moves the SettingsChanged subscription from the old object to the new one, so only
            // the current configuration refreshes the controls, then shows the new values at once.
            set
            {
                if (_portConfiguration != null)
                    PortConfiguration.SettingsChanged -= ShowSettings;
                _portConfiguration = value;
                if (_portConfiguration != null)
                    PortConfiguration.SettingsChanged += ShowSettings;
                ShowSettings();
            }
        }
        /// <summary>
        /// Hooked to Disposed in OnLoad. Only when a watcher exists, it clears
        /// IsConfigurationChanging on the bound configuration and disposes the watcher.
        /// </summary>
        private void OnDispose(Object sender, EventArgs e)
        {
            if (_deviceWatcher != null)
            {
                if (PortConfiguration.IsConfigurationChanging)
                {
                    PortConfiguration.IsConfigurationChanging = false;
                }
                _deviceWatcher.Dispose();
                _deviceWatcher = null;
            }
            if (_refreshPortsTimer != null)
            {
                _refreshPortsTimer.Stop();
                _refreshPortsTimer.Dispose();
                _refreshPortsTimer = null;
            }
        }

        /// <summary>
        /// Runs the Bluetooth status check on the thread pool and blocks until it finishes, so
        /// _deviceWatcher and _isBluetoothOff are settled before the control is shown.
        /// </summary>
        public FormBLESettings()
        {
            InitializeComponent();
            Task _watcherTask = Task.Run(() => InitializeBLEDeviceWatcher());
            _watcherTask.Wait();
            DialogCanClose += CloseForm;
        }
        /// <summary>
        /// Chains to the parameterless constructor first. Setting PortConfiguration fills the
        /// controls through ShowSettings, and recording the initial ID and name lets OnLoad and
        /// later picks recognise the saved device.
        /// </summary>
        public FormBLESettings(Coordinator coordinator, BLEPortConfiguration portConfig) : this()
        {
            PortConfiguration = portConfig;
            _coordinator = coordinator;
            _initialBLEId = portConfig.BLEID;
            _tempBLEName = portConfig.BLEName;
        }
        /// <summary>
        /// Passes a null sender to applyButton_Click so its success message is not shown. Updating
        /// _initialBLEId before the copy makes the saved device count as this port's own on later
        /// applies. ReadSettingsToObject does not set BLEID, so it is copied separately. CopyFrom
        /// keeps the existing object, and its SettingsChanged subscribers, instead of replacing it.
        /// </summary>
        public void OnAccept()
        {
            applyButton_Click(null, null);
            if (!_applyChecksPassed)
            {
                return;
            }
            _initialBLEId = _localPortConfiguration.BLEID;
            BLEPortConfiguration tempConfig = ReadSettingsToObject();
            tempConfig.BLEID = _localPortConfiguration.BLEID;
            if (this.PortConfiguration != null)
            {
                this.PortConfiguration.CopyFrom(tempConfig);
            }
            else
            {
                PortConfiguration = tempConfig;
            }
            OnDialogCanClose(DialogResult.None);
        }
        public void OnCancel()
        {
            OnDialogCanClose(DialogResult.None);
        }
        /// <summary>
        /// Has three outcomes. NotAvailable puts the not-found text in alertText and creates no
        /// watcher. On clears the off flag, hides the alert and starts a watcher that reports to
        /// DeviceFoundHandler. Any other status shows the on-alert only on the first pass while
        /// off; the timer keeps calling this until the status becomes On.
        /// </summary>
        private async Task InitializeBLEDeviceWatcher()
        {
            BluetoothAvailability bluetoothAvailabilityStatus = await BLEWatcher.CheckForBluetoothStatus();
            if (bluetoothAvailabilityStatus == BluetoothAvailability.NotFound)
            {
                alertText.Text = Properties.Resources.BluetoothNotFound;
                return;
            }
            else if (bluetoothAvailabilityStatus == BluetoothAvailability.On)
            {
                _isBluetoothOff = false;
                alertText.Visible = false;
                _deviceWatcher = new BLEWatcher(DeviceFoundHandler);
            }
            else
            {
                if (!_isBluetoothOff)
                {
                    CustomMessageBox.Show(Properties.Resources.BluetoothOnAlert, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
                    _isBluetoothOff = true;
                    alertText.Visible = true;
                }
                return;
            }
        }
        /// <summary>
        /// Parameterless overload used as the SettingsChanged handler.
        /// </summary>
        private void ShowSettings()
        {
            ShowSettings(PortConfiguration);
        }

        /// <summary>
        /// A null configuration leaves the controls untouched. The apply button is visible only for
        /// advanced configurations, and the advanced branch also needs a stored ServiceUUID.
        /// </summary>
        private void ShowSettings(BLEPortConfiguration bleConfiguration)
        {
            if (bleConfiguration == null) { return; }
            selectedDeviceText.Text = bleConfiguration.BLEName;
            _localPortConfiguration = new BLEPortConfiguration();
            _localPortConfiguration.CopyFrom(bleConfiguration);
            applyButton.Visible = bleConfiguration.AdvancedSettings;
            if (bleConfiguration.AdvancedSettings && bleConfiguration.ServiceUUID != null)
            {
                _isAdvancedOptions = true;
                advanceSettingsLabel.Text = Properties.Resources.HideAdvancedSettings;
                SetAdvancedSettingsOption();
                SetVisiblityOfServices(true);
                SetVisiblityOfCharacteristics(true);
                readCharComboBox.SelectedItem = bleConfiguration.ReadCharacteristicsUUID;
                writeCharComboBox.SelectedItem = bleConfiguration.WriteCharacteristicsUUID;
                servicesComboBox.SelectedItem = bleConfiguration.ServiceUUID;
                // When no services have been loaded yet, the stored service UUID is added as the
                // only item so it can be shown. Selecting index 0 raises
                // ServicesComboBox_SelectedValueChanged, which starts loading its characteristics.
                if (servicesComboBox.Items.Count == 0 && !servicesComboBox.Items.Contains(bleConfiguration.ServiceUUID))
                {
                    servicesComboBox.Items.Add(bleConfiguration.ServiceUUID);
                    servicesComboBox.SelectedIndex = 0;
                }
            }
            else
            {
                advanceSettingsLabel.Text = Properties.Resources.ShowAdvancedSettings;
                // Re-aligns the label after its text changes; hiding services below also hides and
                // clears the characteristic boxes.
                SetAdvancedSettingsOption();
                _isAdvancedOptions = false;
                SetVisiblityOfServices(false);
            }
        }
        private void SetVisiblityOfCharacteristics(bool visibility)
        {
            readCharComboBox.Visible = visibility;
            writeCharComboBox.Visible = visibility;
            readCharsLabel.Visible = visibility;
            writeCharsLabel.Visible = visibility;
            // Clearing both SelectedItem and Text removes any stale UUID from view. The
            // SelectedValueChanged handlers ignore null, so the UUIDs stored in
            // _localPortConfiguration are kept.
            if (!visibility)
            {
                readCharComboBox.SelectedItem = null;
                readCharComboBox.Text = null;
                writeCharComboBox.SelectedItem = null;
                writeCharComboBox.Text = null;
            }
        }
        private void SetVisiblityOfServices(bool visibility)
        {
            servicesComboBox.Visible = visibility;
            serviceListLabel.Visible = visibility;
            // Hiding services always hides the characteristics as well, since they depend on a
            // chosen service.
            if (!visibility)
            {
                SetVisiblityOfCharacteristics(visibility);
                servicesComboBox.SelectedItem = null;
                servicesComboBox.Text = null;
            }
        }
        /// <summary>
        /// Builds a new configuration from the working state. AdvancedSettings is true only when
        /// the panel is open and all three UUIDs are set; for example, a chosen service and read
        /// characteristic without a write characteristic give false, yet all UUIDs are still
        /// copied. PortConfiguration must be non-null here.
        /// </summary>
        private BLEPortConfiguration ReadSettingsToObject()
        {
            BLEPortConfiguration portConfig = new BLEPortConfiguration();
            portConfig.BLEName = selectedDeviceText.Text.TrimOrNullIfWhitespace();
            portConfig.AdvancedSettings = (_isAdvancedOptions && (_localPortConfiguration.ServiceUUID != null) && _localPortConfiguration.ReadCharacteristicsUUID != null && _localPortConfiguration.WriteCharacteristicsUUID != null);
            portConfig.ServiceUUID = _localPortConfiguration.ServiceUUID;
            portConfig.ReadCharacteristicsUUID = _localPortConfiguration.ReadCharacteristicsUUID;
            portConfig.WriteCharacteristicsUUID = _localPortConfiguration.WriteCharacteristicsUUID;
            portConfig.IsConfigurationChanging = PortConfiguration.IsConfigurationChanging;
            return portConfig;
        }

        /// <summary>
        /// Clears the service box and refills it from the watcher. When initialLevel is true (the
        /// OnLoad call), no loading placeholder is added. The watcher is queried only for an
        /// advanced configuration with a BLEID and a live watcher; with no results, the box keeps
        /// only whatever placeholder was added.
        /// </summary>
        private async Task SetServicesOfSelectedBLEDevice(bool initialLevel = false)
        {
            servicesComboBox.BeginUpdate();
            servicesComboBox.Items.Clear();
            servicesList = new List<string>();
            if (servicesComboBox.Items.Count == 0 && !initialLevel)
            {
                servicesComboBox.Items.Add(Properties.Resources.LoadingServices);
            }
            progressLoader.Visible = true;
            if (_localPortConfiguration.AdvancedSettings && _localPortConfiguration.BLEID != null && _deviceWatcher != null)
            {
                servicesList = (List<string>)await _deviceWatcher.GetAndCheckServiceCharsOfSelectedPorts(_localPortConfiguration, BLEValueTypes.Services, false);
            }
            foreach (string serv in servicesList)
            {
                // The placeholder is removed on the first returned service, and duplicate entries
                // are skipped.
                servicesComboBox.Items.Remove(Properties.Resources.LoadingServices);
                if (!servicesComboBox.Items.Contains(serv))
                {
                    servicesComboBox.Items.Add(serv);
                }
            }
            progressLoader.Visible = false;
            servicesComboBox.EndUpdate();
            // An Unreachable entry or an empty list hides and clears the characteristic boxes.
            if (servicesComboBox.Items.Contains(Properties.Resources.Unreachable) || servicesComboBox.Items.Count == 0)
            {
                SetVisiblityOfCharacteristics(false);
            }
        }
        /// <summary>
        /// Clears and reloads both characteristic boxes for the selected service. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        private async Task SetReadAndWriteCharsOfSelectedService()
        {
            try
            {
                progressLoader.Visible = true;
                readCharComboBox.BeginUpdate();
                writeCharComboBox.BeginUpdate();
                readCharComboBox.Items.Clear();
                writeCharComboBox.Items.Clear();
                readCharComboBox.Text = null;
                writeCharComboBox.Text = null;
                if (servicesComboBox.SelectedItem != null)
                {
                    SetVisiblityOfCharacteristics(true);
                    // Switching to another service clears the stored read and write UUIDs, so
                    // characteristics from the previous service cannot be kept.
                    if (_localPortConfiguration.ServiceUUID != servicesComboBox.SelectedItem.ToString())
                    {
                        readCharComboBox.SelectedValue = null;
                        writeCharComboBox.SelectedValue = null;
                        _localPortConfiguration.ReadCharacteristicsUUID = null;
                        _localPortConfiguration.WriteCharacteristicsUUID = null;
                        readCharComboBox.SelectedItem = null;
                        writeCharComboBox.SelectedItem = null;
                    }
                    _localPortConfiguration.ServiceUUID = servicesComboBox.SelectedItem.ToString();
                    readCharComboBox.Items.Add(Properties.Resources.LoadingChars);
                    writeCharComboBox.Items.Add(Properties.Resources.LoadingChars);
                    // Queries once per value type, skipping None and Indicate. Notify results fill
                    // the read box and Write results fill the write box. An empty result marks the
                    // read box for Notify and the write box for any other type. A later non-empty
                    // result removes the loading and no-characteristics placeholders.
                    foreach (BLEValueTypes bleValueType in Enum.GetValues(typeof(BLEValueTypes)))
                    {
                        if(bleValueType!= BLEValueTypes.Services && bleValueType!= BLEValueTypes.NonAdvancedsettings && _deviceWatcher != null)
                        {
                            List<string> charsList = (List<string>)await _deviceWatcher.GetAndCheckServiceCharsOfSelectedPorts(_localPortConfiguration, bleValueType, false);
                            if(charsList.IsNullOrEmpty())
                            {
                                if(bleValueType == BLEValueTypes.ReadChars)
                                {
                                    readCharComboBox.Items.Remove(Properties.Resources.LoadingChars);
                                    readCharComboBox.Items.Add(Properties.Resources.NoCharsAvailable);
                                }
                                else
                                {
                                    writeCharComboBox.Items.Remove(Properties.Resources.LoadingChars);
                                    writeCharComboBox.Items.Add(Properties.Resources.NoCharsAvailable);
                                }
                            }
                            else
                            {
                                foreach (String charUUId in charsList)
                                {
                                    if (bleValueType == BLEValueTypes.ReadChars && !readCharComboBox.Items.Contains(charUUId))
                                    {
                                        readCharComboBox.Items.Remove(Properties.Resources.LoadingChars);
                                        readCharComboBox.Items.Remove(Properties.Resources.NoCharsAvailable);
                                        readCharComboBox.Items.Add(charUUId);
                                    }
                                    if(bleValueType == BLEValueTypes.WriteChars && !writeCharComboBox.Items.Contains(charUUId))
                                    {
                                        writeCharComboBox.Items.Remove(Properties.Resources.LoadingChars);
                                        writeCharComboBox.Items.Remove(Properties.Resources.NoCharsAvailable);
                                        writeCharComboBox.Items.Add(charUUId);
                                    }
                                }
                            }
                            
                        }
                    }

                        // Restores the stored choices. A UUID not in the reloaded list leaves that
                        // box without a selection, and apply stays disabled until both boxes have
                        // one.
                        readCharComboBox.SelectedItem = _localPortConfiguration.ReadCharacteristicsUUID;
                    writeCharComboBox.SelectedItem = _localPortConfiguration.WriteCharacteristicsUUID;
                    applyButton.Enabled = (readCharComboBox.SelectedItem != null && writeCharComboBox.SelectedItem != null) ? true : false;
                }
                else
                {
                    applyButton.Enabled = false;
                }
                progressLoader.Visible = false;
                readCharComboBox.EndUpdate();
                writeCharComboBox.EndUpdate();
            }
            catch (Exception ex)
            {
                _logger.Error("ServiceValueChanged throws error :" + ex.FlatMessage());
                progressLoader.Visible = false;
                readCharComboBox.EndUpdate();
                writeCharComboBox.EndUpdate();
            }
        }


        /// <summary>
        /// Right-aligns the label with the device-name label: for selectedDeviceText at X 20 with
        /// width 300 and a label width of 120, the label moves to X 200.
        /// </summary>
        private void SetAdvancedSettingsOption()
        {
            Point location = advanceSettingsLabel.Location;
            location.X = selectedDeviceText.Location.X + selectedDeviceText.Width - advanceSettingsLabel.Width;
            advanceSettingsLabel.Location = location;
        }
        /// <summary>
        /// Watcher callbacks may arrive off the UI thread. In that case the method re-invokes
        /// itself through Invoke, which blocks until it runs, so the list box is only touched on
        /// the UI thread.
        /// </summary>
        private void SetBLEText(BLEPortConfiguration bleConfiguration)
        {
            if (availableBLEListBox.InvokeRequired)
            {
                deviceAdder be = new deviceAdder(SetBLEText);
                Invoke(be, new object[] { bleConfiguration });
            }
            else
            {
                availableBLEListBox.Items.Add(bleConfiguration);
            }
        }
        /// <summary>
        /// Called by the watcher for each report. A BLEID already in availableBLEDevices is
        /// ignored. New devices are always stored, but they appear in the list only when
        /// showAllDevices is checked or Helper.IsIxnodexBluetoothDevice accepts the name.
        /// </summary>
        private void DeviceFoundHandler(BLEPortConfiguration device)
        {
            bool isNewDevice;
            lock (availableBLEDevices)
            {
                isNewDevice = availableBLEDevices.All(bleDevice => bleDevice.BLEID != device.BLEID);
                if (isNewDevice)
                {
                    availableBLEDevices.Add(device);
                }
            }
            if (isNewDevice)
            {
                if ((showAllDevices.Checked || Helper.IsIxnodexBluetoothDevice(device.BLEName)) && !availableBLEListBox.Items.Contains(device))
                {
                    SetBLEText(device);
                }
            }
        }
        /// <summary>
        /// Rejects empty values and the placeholder or status texts, so a box showing only the
        /// loading, no-characteristics or access-denied text cannot enable apply.
        /// </summary>
        private bool ValidateSelectedCharValue(string selectedValue)
        {
            return (!selectedValue.IsNullOrWhitespace()
                    && selectedValue != Properties.Resources.AccessDenied
                    && selectedValue != Properties.Resources.LoadingChars
                    && selectedValue != Properties.Resources.NoCharsAvailable);
        }
        
        /// <summary>
        /// Apply stays disabled until a device is picked when the dialog opened without one. The
        /// device list is checked before the timer's first tick.
        /// </summary>
        protected override async void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.Disposed += OnDispose;
            _refreshPortsTimer = new Timer();
            _refreshPortsTimer.Interval = 3000;
            _refreshPortsTimer.Tick += RefreshPortsTimer_Tick;
            _refreshPortsTimer.Start();

            if (_initialBLEId.IsNullOrWhitespace())
            {
                applyButton.Enabled = false;
            }
            lock (availableBLEDevices)
            {
                foreach (BLEPortConfiguration bleDevice in availableBLEDevices)
                {
                    // Swaps the watcher's entry for the saved device with the working copy of the
                    // PortConfiguration and selects it. The selection handler then sees the same name
                    // as _tempBLEName and does not reset the advanced state.
                    if (PortConfiguration != null)
                    {
                        if (bleDevice.BLEID == PortConfiguration.BLEID)
                        {
                            availableBLEListBox.Items.Remove(bleDevice);
                            availableBLEListBox.Items.Add(_localPortConfiguration);
                            availableBLEListBox.SelectedItem = _localPortConfiguration;
                            availableBLEListBox.Text = bleDevice.BLEName;
                        }
                    }
                }
            }
            // Loads services only for a saved advanced configuration, passing true so no loading
            // placeholder appears.
            if(_initialBLEId!="" && _initialBLEId != null && PortConfiguration.AdvancedSettings && PortConfiguration.ServiceUUID != null)
            {
                await SetServicesOfSelectedBLEDevice(true);
            }
            selectedDeviceText.BackColor = Color.White;
            selectedDeviceText.ForeColor = Color.Black;
            selectedDeviceText.TextAlign = ContentAlignment.MiddleLeft;
        }
        /// <summary>
        /// While Bluetooth is off, only the alert is shown and the list is kept. Otherwise the list
        /// box is rebuilt from every stored device using the current filter.
        /// </summary>
        private void ShowAllDevices_CheckedChanged(object sender, EventArgs e)
        {
            if(_isBluetoothOff)
            {
                CustomMessageBox.Show(Properties.Resources.BluetoothOnAlert, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
                alertText.Visible = true;
                return;   
            }
            availableBLEListBox.Items.Clear();
            availableBLEListBox.BeginUpdate();
            lock (availableBLEDevices)
            {
                foreach (BLEPortConfiguration bleDevice in availableBLEDevices)
                {
                    if ((showAllDevices.Checked || Helper.IsIxnodexBluetoothDevice(bleDevice.BLEName)) && !availableBLEListBox.Items.Contains(bleDevice))
                    {
                        SetBLEText(bleDevice);
                    }
                }
            }
            availableBLEListBox.EndUpdate();
        }
        private void SystemSettingsButton_Click(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the Windows Bluetooth settings page through the ms-settings URI scheme.
            Process.Start("ms-settings:bluetooth");
        }
        /// <summary>
        /// Stores the read choice. Apply is then enabled only if the write box's current value
        /// passes ValidateSelectedCharValue; a missing write selection counts as empty.
        /// </summary>
        private void ReadCharComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (readCharComboBox.SelectedItem != null)
            {
                string selectedRead = readCharComboBox.SelectedItem.ToString();
                _localPortConfiguration.ReadCharacteristicsUUID = ValidateSelectedCharValue(selectedRead) ? selectedRead : null;
                applyButton.Enabled = ValidateSelectedCharValue(selectedRead) && ValidateSelectedCharValue((writeCharComboBox.SelectedItem??"").ToString());
            }
        }
        /// <summary>
        /// Mirror of the read handler: stores the write choice and validates the read box's value.
        /// </summary>
        private void WriteCharComboBox_SelectedValueChanged(object sender, EventArgs e)
        {   
            if (writeCharComboBox.SelectedItem != null)
            {
                string selectedWrite = writeCharComboBox.SelectedItem.ToString();
                _localPortConfiguration.WriteCharacteristicsUUID = ValidateSelectedCharValue(selectedWrite) ? selectedWrite : null;
                applyButton.Enabled = ValidateSelectedCharValue(selectedWrite) && ValidateSelectedCharValue((readCharComboBox.SelectedItem ?? "").ToString());
            }
        }
        /// <summary>
        /// Ignores an empty box, a cleared selection and the Unreachable entry; otherwise it loads
        /// characteristics for the chosen service.
        /// </summary>
        private async void ServicesComboBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (servicesComboBox.Items.Count > 0 && servicesComboBox.SelectedItem != null && servicesComboBox.SelectedItem.ToString() != Properties.Resources.Unreachable)
            {
                await SetReadAndWriteCharsOfSelectedService();
            }
        }

        /// <summary>
        /// A pick makes the selected object the working configuration. When its name differs from
        /// the previous pick, the advanced state is switched off on that object and the service and
        /// characteristic boxes are cleared, so UUIDs from one device never carry over to another.
        /// </summary>
        private void AvailableBLEListBox_SelectedValueChanged(object sender, EventArgs e)
        {
            if (availableBLEListBox.SelectedItem != null)
            {
                selectedDeviceText.Text = ((BLEPortConfiguration)availableBLEListBox.SelectedItem).BLEName.ToString();
                _localPortConfiguration = (BLEPortConfiguration)availableBLEListBox.SelectedItem;
                applyButton.Enabled = true;
                if (_tempBLEName != selectedDeviceText.Text)
                {
                    SetVisiblityOfServices(false);
                    SetVisiblityOfCharacteristics(false);
                    _isAdvancedOptions = false;
                    advanceSettingsLabel.Text = Properties.Resources.ShowAdvancedSettings;
                    _localPortConfiguration.AdvancedSettings = false;
                    applyButton.Enabled = true;
                    servicesComboBox.SelectedItem = null;
                    readCharComboBox.SelectedItem = null;
                    writeCharComboBox.SelectedItem = null;
                }
                _tempBLEName = selectedDeviceText.Text;
            }
            selectedDeviceText.TextAlign = ContentAlignment.MiddleLeft;
        }
        /// <summary>
        /// Toggled by clicking the label. The new state is written to the working configuration,
        /// and the characteristic boxes are always hidden first until a service is chosen. Opening
        /// leaves apply disabled until a service is selected and then loads services. Closing
        /// enables apply, since a basic selection needs no UUIDs. Errors are logged.
        /// </summary>
        private async void AdvancedOptionsClick(object sender, EventArgs e)
        {
            try
            {
                _isAdvancedOptions = !_isAdvancedOptions;
                _localPortConfiguration.AdvancedSettings = _isAdvancedOptions;
                SetVisiblityOfServices(_isAdvancedOptions);
                SetVisiblityOfCharacteristics(false);
                applyButton.Visible = _isAdvancedOptions;
                if (_isAdvancedOptions)
                {
                    applyButton.Enabled = (servicesComboBox.SelectedItem != null);
                    advanceSettingsLabel.Text = Properties.Resources.HideAdvancedSettings;
                    SetAdvancedSettingsOption();
                    await SetServicesOfSelectedBLEDevice();
                }
                else
                {
                    advanceSettingsLabel.Text = Properties.Resources.ShowAdvancedSettings;
                    SetAdvancedSettingsOption();
                    applyButton.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("advancedOptionsClick throws error :" + ex.FlatMessage());
            }
        }

        /// <summary>
        /// The advanced settings link appears only once a device name is shown.
        /// </summary>
        private void Label1_TextChanged(object sender, EventArgs e)
        {
            advanceSettingsLabel.Visible = !selectedDeviceText.Text.ToString().IsNullOrWhitespace() ;
        }
        
        /// <summary>
        /// Relies on _localPortConfiguration being set, which the two-argument constructor ensures
        /// through PortConfiguration. While Bluetooth is off, it repeats the blocking status check;
        /// once the status is On, the watcher is created and the flag is cleared.
        /// </summary>
        private async void RefreshPortsTimer_Tick(object sender, EventArgs e)
        {
            
            if (_isBluetoothOff)
            {
                await InitializeBLEDeviceWatcher();
            }
            // An access-denied entry in either box triggers a reload of the stored service's
            // characteristics, with the stored selections put back first.
            if (_localPortConfiguration.AdvancedSettings && !string.IsNullOrWhiteSpace(_localPortConfiguration.ServiceUUID) && (readCharComboBox.Items.Contains(Properties.Resources.AccessDenied) || writeCharComboBox.Items.Contains(Properties.Resources.AccessDenied)))
            {
                readCharComboBox.SelectedItem = _localPortConfiguration.ReadCharacteristicsUUID;
                writeCharComboBox.SelectedItem = _localPortConfiguration.WriteCharacteristicsUUID;
                servicesComboBox.SelectedItem = _localPortConfiguration.ServiceUUID;
                await SetReadAndWriteCharsOfSelectedService();
            }
            lock (availableBLEDevices)
            {
                // A saved advanced device whose services loaded, but which the watcher has not
                // reported, is added to the list so it can still be selected.
                if (_localPortConfiguration.AdvancedSettings && servicesComboBox.Items.Count > 0 && !servicesComboBox.Items.Contains(Properties.Resources.LoadingServices) && !servicesComboBox.Items.Contains(Properties.Resources.Unreachable) && availableBLEDevices.All(bleDevice => bleDevice.BLEID != _localPortConfiguration.BLEID))
                {
                    availableBLEDevices.Add(_localPortConfiguration);
                    SetBLEText(_localPortConfiguration);
                }
                // Re-selects the working device when the list has no selection but the device is
                // known.
                if (availableBLEListBox.SelectedItem == null && availableBLEDevices.Any(bleDevice => bleDevice.BLEID == _localPortConfiguration.BLEID))
                {
                    availableBLEListBox.SelectedItem = _localPortConfiguration;
                    availableBLEListBox.Text = _localPortConfiguration.BLEName;
                }
            }
            selectedDeviceText.TextAlign = ContentAlignment.MiddleLeft;
            selectedDeviceText.BackColor = Color.White;
            selectedDeviceText.ForeColor = Color.Black;
        }
        /// <summary>
        /// Runs its checks in order and stops with a message at the first failure: advanced mode
        /// with no or unreachable services, then a BLEID already used by another known input port,
        /// then a failed characteristic check. Exceptions show the not-parsable message with the
        /// exception text.
        /// </summary>
        private void applyButton_Click(object sender, EventArgs e)
        {
            _applyChecksPassed = false;
            try
            {
                if (_isAdvancedOptions && (servicesComboBox.Items.Count == 0 || servicesComboBox.Items.Contains(Properties.Resources.Unreachable)))
                {
                    CustomMessageBox.Show("Port " + _localPortConfiguration.BLEName + " - " + Properties.Resources.Unreachable, "", MessageBoxButtons.OK,MessageBoxIcon.None,false);
                    return;
                }
                var knownInputPorts = _coordinator.KnownInputPorts;
                bool checkInputportsListForBleIDs = knownInputPorts.ToList<Coordinator.KnownInputPort>().Exists(p => p.ComPort is BLEPort && ((BLEPort)p.ComPort).Configuration.BLEID == _localPortConfiguration.BLEID);
                // Opening with device A and picking B, which another port uses, is blocked.
                // Keeping A passes even though A is in the known ports, because it equals
                // _initialBLEId.
                if (_initialBLEId != _localPortConfiguration.BLEID & checkInputportsListForBleIDs)
                {
                    CustomMessageBox.Show(Properties.Resources.BleAlreadyFoundAlert, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
                    return;
                }
                if (_isAdvancedOptions)
                {
                    progressLoader.Visible = true;
                    // Blocks on the watcher's check with the final argument true and treats the
                    // dynamic result as a boolean, where false means the services cannot be
                    // connected.
                    Task<dynamic> readAndWriteTask = Task.Run(async () => await _deviceWatcher.GetAndCheckServiceCharsOfSelectedPorts(_localPortConfiguration, BLEValueTypes.ReadChars,true));
                    readAndWriteTask.Wait();

                    progressLoader.Visible = false;
                    if (readAndWriteTask.IsCompleted && readAndWriteTask.Result == false)
                    {
                        CustomMessageBox.Show(Properties.Resources.ServicesNotConnectable, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
                        return;
                    }
                }
                _applyChecksPassed = true;
                // Only a real button click (non-null sender) in advanced mode shows the success
                // message; OnAccept passes null.
                if (sender != null)
                {
                    if (_isAdvancedOptions)
                    {
                        CustomMessageBox.Show(Properties.Resources.ServicesOK, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
                    }
                }
            }
            catch (Exception ex)
            {
                CustomMessageBox.Show(Properties.Resources.NotParsable + "\n\n" + ex.Message, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
            }
        }

        /// <summary>
        /// Subscribed to DialogCanClose in the constructor; closes the hosting form if this control
        /// has one.
        /// </summary>
        private void CloseForm(object sender, EventArgs e)
        {
            var form = FindForm();
            if (form != null)
            {
                form.Close();
            }
        }
    }
}
