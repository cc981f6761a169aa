using System;
using System.Drawing;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.GUI;
using BCResources = IXNODEX.BalanceConnection.Properties.Resources;

namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// The main window of the simple (legacy) mode: the LegacyConfiguration to show and edit
    /// (applied with Apply, which reopens the port), the last value, the port state, the command
    /// button, the theme switch and the switch into the expert mode. The command key (CommandButton)
    /// sends the command in the keyboard transmit mode.
    /// </summary>
    public class LegacyForm : BCForm
    {
        private readonly UserInstanceConfiguration _configuration;
        private readonly Label _lastValue = new Label { Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericSansSerif, 20, FontStyle.Bold), TextAlign = ContentAlignment.MiddleCenter, Text = "-" };
        private readonly Label _portState = new Label { Dock = DockStyle.Bottom, Height = 22 };

        public LegacyModeRunner Runner { get; private set; }

        public LegacyForm(UserInstanceConfiguration configuration)
        {
            _configuration = configuration;
            Text = "IXNODEX Balance Connection - " + BCResources.SimpleMode;
            Icon = Properties.Resources.KERNBC2024;
            ClientSize = new Size(460, 560);

            var grid = new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = configuration.Legacy, ToolbarVisible = false };
            var commandMode = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues(typeof(LegacyCommandMode)) };
            var transmitMode = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList, DataSource = Enum.GetValues(typeof(LegacyTransmitMode)) };
            var apply = new Button { Text = "Apply", Dock = DockStyle.Bottom };
            apply.Click += (s, e) =>
            {
                configuration.Legacy.CommandMode = commandMode.SelectedIndex;
                configuration.Legacy.TransmitMode = transmitMode.SelectedIndex;
                grid.Refresh();
                StartRunner();
            };
            var send = new Button { Text = "Send command", Dock = DockStyle.Bottom };
            send.Click += (s, e) => Runner?.SendCommand();

            var valuePanel = new Panel { Dock = DockStyle.Bottom, Height = 110 };
            valuePanel.Controls.Add(_lastValue);
            valuePanel.Controls.Add(_portState);

            var themeSwitch = new ExpertToggleSwitch(false) { Dock = DockStyle.Right };
            themeSwitch.setToggleStatus(configuration.Main.LegacyModeWithLightTheme);
            themeSwitch.SetEvent((s, e) =>
            {
                ThemeManager.ToggleTheme(Handle);
                _configuration.Main.LegacyModeWithLightTheme = !ThemeManager.IsDarkMode;
            });
            var modeSwitch = new Button { Text = BCResources.ExpertMode, Dock = DockStyle.Left, AutoSize = true };
            modeSwitch.Click += (s, e) => Program.SwitchModeAfterAsking(this, _configuration);
            var top = new Panel { Dock = DockStyle.Top, Height = themeSwitch.Height + 4 };
            top.Controls.Add(themeSwitch);
            top.Controls.Add(modeSwitch);

            Controls.Add(grid);
            Controls.Add(transmitMode);
            Controls.Add(commandMode);
            Controls.Add(top);
            Controls.Add(apply);
            Controls.Add(send);
            Controls.Add(valuePanel);
            if (BCCoreAssemblyConfiguration.IsDemo)
                Controls.Add(new DemoPeriodSimpleBar(ThemeManager.IsDarkMode) { Dock = DockStyle.Bottom });

            Load += (s, e) =>
            {
                commandMode.SelectedIndex = configuration.Legacy.CommandMode;
                transmitMode.SelectedIndex = configuration.Legacy.TransmitMode;
            };
            ThemeManager.IsDarkMode = !configuration.Main.LegacyModeWithLightTheme;
            UserActivityHook.EnsureSetup();
            UserActivityHook.KeyDown += OnKeyDown;
        }

        /// <summary>(Re)opens the port with the settings shown.</summary>
        public void StartRunner()
        {
            Runner?.Dispose();
            Runner = new LegacyModeRunner(_configuration.Legacy);
            Runner.WeightReceived += (value, unit) => BeginInvoke((Action)(() => _lastValue.Text = value + " " + unit));
            Runner.Port.StateChanged += (port, old) => BeginInvoke((Action)ShowPortState);
            Runner.Start();
            ShowPortState();
        }

        private void ShowPortState()
        {
            var state = Runner?.Port.LatestState;
            _portState.Text = Runner.Port.DescriptionShort + ": " + (state == null ? "-" : state.IsOK ? BCResources.comPortOpened : BCResources.comPortCannotOpen + " " + state.Message);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if ((LegacyTransmitMode)_configuration.Legacy.TransmitMode == LegacyTransmitMode.TRANSMIT_KEYBOARD
                && Enum.TryParse(_configuration.Legacy.CommandButton, true, out Keys key) && e.KeyData == key)
            {
                Runner?.SendCommand();
                e.Handled = true;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ThemeManager.ApplyTheme(this, Handle);
            StartRunner();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            UserActivityHook.KeyDown -= OnKeyDown;
            Runner?.Dispose();
            base.OnFormClosed(e);
        }
    }
}
