/*
 * The settings of one input, opened from the ports list: its name and whether it is enabled, the
 * settings of its port (serial settings or network settings in a property grid; for a Bluetooth LE
 * port the Bluetooth LE settings control), the parser (the list of ParserRepository), the device
 * instance it stands for and the parser's buffer times. The port settings are edited on a copy;
 * OK copies everything into the input and its port, Cancel drops the changes.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Parser;

namespace IXNODEX.BalanceConnection.GUI.Ports
{
    public class FormInputProperties : BCUserControl
    {
        private readonly Coordinator _coordinator;
        private readonly IInput _input;

        private readonly TextBox tbUserDescription = new TextBox { Name = "tbUserDescription", Dock = DockStyle.Fill };
        private readonly CheckBox chkEnabled = new CheckBox { Name = "chkEnabled", Text = "Enabled", AutoSize = true };
        private readonly ComboBox cbParser = new ComboBox { Name = "cbParser", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly ComboBox cbDeviceInstance = new ComboBox { Name = "cbDeviceInstance", DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Fill };
        private readonly NumericUpDown nudTimeBeforeParsing = new NumericUpDown { Name = "nudTimeBeforeParsing", Maximum = 600000, Increment = 100, Dock = DockStyle.Fill };
        private readonly NumericUpDown nudTimeBeforeForcedParsing = new NumericUpDown { Name = "nudTimeBeforeForcedParsing", Maximum = 600000, Increment = 100, Dock = DockStyle.Fill };
        private readonly PropertyGrid pgPortSettings = new PropertyGrid { Name = "pgPortSettings", Dock = DockStyle.Fill, HelpVisible = false, ToolbarVisible = false };
        private readonly Button btOK = new Button { Name = "btOK", Text = "OK", Anchor = AnchorStyles.Right };
        private readonly Button btCancel = new Button { Name = "btCancel", Text = "Cancel", Anchor = AnchorStyles.Right };

        /// <summary>The copy of the port's settings that the grid edits.</summary>
        private object _portSettings;
        /// <summary>The Bluetooth LE settings, shown instead of the grid for a Bluetooth LE port.</summary>
        private Control _childSettings;

        private const string NoDeviceInstance = "-";

        public FormInputProperties(Coordinator coordinator, IInput input)
        {
            _coordinator = coordinator;
            _input = input;
            IsUndoable = false;
            Size = new Size(520, 560);

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 8, Padding = new Padding(6) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            AddRow(layout, "Name", tbUserDescription);
            AddRow(layout, "", chkEnabled);
            AddRow(layout, "Port", new Label { Text = input.Port?.Description ?? "", AutoSize = true, Anchor = AnchorStyles.Left });
            AddRow(layout, "Parser", cbParser);
            AddRow(layout, "Device instance", cbDeviceInstance);
            AddRow(layout, "Time before parsing (ms)", nudTimeBeforeParsing);
            AddRow(layout, "Time before forced parsing (ms)", nudTimeBeforeForcedParsing);
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            var portSettingsHost = new Panel { Dock = DockStyle.Fill };
            layout.Controls.Add(portSettingsHost, 0, layout.RowCount - 1);
            layout.SetColumnSpan(portSettingsHost, 2);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(btCancel);
            buttons.Controls.Add(btOK);
            Controls.Add(layout);
            Controls.Add(buttons);

            btOK.Click += (s, e) => SaveFormAndClose();
            btCancel.Click += (s, e) =>
            {
                (_childSettings as IChildControlActions)?.OnCancel();
                OnDialogCanClose(DialogResult.Cancel);
            };

            // values
            tbUserDescription.Text = input.UserDescription;
            chkEnabled.Checked = input.Enabled;

            var parsers = ParserRepository.GetParserDescriptions();
            cbParser.Items.AddRange(parsers.Cast<object>().ToArray());
            cbParser.SelectedIndex = ParserRepository.GetParserDescription(input.Parser);

            cbDeviceInstance.Items.Add(NoDeviceInstance);
            var instances = coordinator?.InstanceConfiguration?.DeviceInstances;
            if (instances != null) cbDeviceInstance.Items.AddRange(instances.Cast<object>().ToArray());
            // the device types: OK makes a new device instance of the type chosen (no other screen makes one)
            var types = coordinator?.InstanceConfiguration?.UserConfiguration?.DeviceTypes;
            if (types != null) cbDeviceInstance.Items.AddRange(types.Cast<IDeviceType>().Select(t => (object)new NewDeviceInstanceItem(t)).ToArray());
            cbDeviceInstance.SelectedItem = input.DeviceInstance != null && cbDeviceInstance.Items.Contains(input.DeviceInstance)
                ? (object)input.DeviceInstance : NoDeviceInstance;

            if (input.Parser != null)
            {
                nudTimeBeforeParsing.Value = Math.Min(nudTimeBeforeParsing.Maximum, Math.Max(0, input.Parser.TimeBeforeParsing));
                nudTimeBeforeForcedParsing.Value = Math.Min(nudTimeBeforeForcedParsing.Maximum, Math.Max(0, input.Parser.TimeBeforeForcedParsing));
            }

            // port settings: a copy of them, so that Cancel leaves the port as it was
            var configuration = input.Port?.GetConfiguration();
            if (input.Port is BLEPort blePort)
            {
                _childSettings = new FormBLESettings(coordinator, blePort.Configuration) { Dock = DockStyle.Fill };
                portSettingsHost.Controls.Add(_childSettings);
            }
            else if (configuration is RS232PortConfiguration rs232 && rs232.RS232Settings != null)
            {
                var s = rs232.RS232Settings;
                _portSettings = new RS232Settings(s.PortName, s.BaudRate, s.DataBits, s.StopBits, s.Parity, s.Handshake);
            }
            else if (configuration is IPPortConfiguration ip)
            {
                var copy = new IPPortConfiguration();
                copy.CopyFrom(ip);
                _portSettings = copy;
            }
            if (_portSettings != null)
            {
                pgPortSettings.SelectedObject = _portSettings;
                portSettingsHost.Controls.Add(pgPortSettings);
            }
        }

        public override string Title => "Input: " + (_input.Port?.Description ?? "");

        public IInput Input => _input;

        private static void AddRow(TableLayoutPanel layout, string label, Control control)
        {
            int row = layout.Controls.Count / 2;
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.Controls.Add(new Label { Text = label, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            layout.Controls.Add(control, 1, row);
        }

        /// <summary>
        /// Copies the settings shown into the input, its parser and its port.
        /// </summary>
        public override void Commit()
        {
            _input.UserDescription = tbUserDescription.Text;
            _input.Enabled = chkEnabled.Checked;
            _input.DeviceInstance = cbDeviceInstance.SelectedItem as IDeviceInstance;
            if (cbDeviceInstance.SelectedItem is NewDeviceInstanceItem newInstance)
            {
                var instance = new DeviceInstance(newInstance.DeviceType);
                _coordinator.InstanceConfiguration.DeviceInstances.Add(instance);
                _input.DeviceInstance = instance;
            }

            if (_input is Coordinator.Input coordinatorInput)
                coordinatorInput.ParserBufferTime = (int)nudTimeBeforeParsing.Value;
            var configuration = _input.Port?.GetConfiguration();
            if (_portSettings is RS232Settings rs232 && configuration is RS232PortConfiguration rs232Configuration)
                rs232Configuration.RS232Settings.CopyFrom(rs232, true);
            else if (_portSettings is IPPortConfiguration ip && configuration is IPPortConfiguration ipConfiguration)
                ipConfiguration.CopyFrom(ip);
            var parserType = (cbParser.SelectedItem as ParserRepository.ParserDescription)?.Type;
            // the Bluetooth LE settings are done (the ports list held the port back while they were
            // open): they reach the port, which connects with them, before the ports list is told
            (_input.Port as BLEPort)?.SetConfigurationChanging(false);
            (_childSettings as IChildControlActions)?.OnAccept();
            if (_coordinator != null) _coordinator.UpdateInput(_input, parserType);
            if (_input.Parser != null)
            {
                _input.Parser.TimeBeforeParsing = (int)nudTimeBeforeParsing.Value;
                _input.Parser.TimeBeforeForcedParsing = (int)nudTimeBeforeForcedParsing.Value;
            }
        }

        /// <summary>
        /// A device type in the device choice.
        /// </summary>
        private class NewDeviceInstanceItem
        {
            public IDeviceType DeviceType { get; }
            public NewDeviceInstanceItem(IDeviceType deviceType) { DeviceType = deviceType; }
            public override string ToString() => "New: " + DeviceType;
        }
    }
}
