using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.GUI.Ports;
using IXNODEX.BalanceConnection.GUI.Theme;

namespace IXNODEX.BalanceConnection.GUI
{
    /// <summary>
    /// The main window of the expert mode: the lists of the program's parts, the theme switch,
    /// the language changer and, in the demo, the days left. Controls that a list wants to show
    /// in a window of their own (WantToOpenWindowEvent) open in a FormUserControlHost.
    /// </summary>
    public class MainForm : BCForm
    {
        public static MainForm Instance { get; private set; }

        private readonly UserInstanceConfiguration _configuration;
        private readonly Coordinator _coordinator;

        public LanguageChanger LanguageChanger { get; } = new LanguageChanger();

        public MainForm(UserInstanceConfiguration configuration, Coordinator coordinator)
        {
            _configuration = configuration;
            _coordinator = coordinator;
            Instance = this;

            Text = "IXNODEX Balance Connection";
            Icon = Properties.Resources.KERNBC2024;
            ClientSize = new Size(900, 600);

            var lists = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1 };
            lists.Controls.Add(new PortsListControl(coordinator) { Dock = DockStyle.Fill });
            lists.ColumnCount = 2;
            lists.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            lists.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
            lists.Controls.Add(new OutputsListControl(coordinator) { Coordinator = coordinator, Dock = DockStyle.Fill }, 1, 0);
            lists.Controls.Add(new Output.TriggersListControl(coordinator) { Dock = DockStyle.Fill });
            Controls.Add(lists);

            ThemeManager.IsDarkMode = configuration.Main.ExpertModeWithDarkTheme;
            var themeSwitch = new ExpertToggleSwitch { Dock = DockStyle.Right };
            themeSwitch.setToggleStatus(!configuration.Main.ExpertModeWithDarkTheme);
            themeSwitch.SetEvent((s, e) =>
            {
                ThemeManager.ToggleTheme(Handle);
                _configuration.Main.ExpertModeWithDarkTheme = ThemeManager.IsDarkMode;
            });
            var top = new Panel { Dock = DockStyle.Top, Height = themeSwitch.Height + 4 };
            top.Controls.Add(themeSwitch);
            var modeSwitch = new Button { Text = IXNODEX.BalanceConnection.Properties.Resources.SimpleMode, Dock = DockStyle.Left, AutoSize = true };
            modeSwitch.Click += (s, e) => Program.SwitchModeAfterAsking(this, _configuration);
            top.Controls.Add(modeSwitch);
            Controls.Add(top);

            if (BCCoreAssemblyConfiguration.IsDemo)
                Controls.Add(new DemoPeriodSimpleBar(ThemeManager.IsDarkMode) { Dock = DockStyle.Bottom });

            LanguageChanger.AddForm(this);

            // An OSD output whose window is not (or no longer) in the OSD container gets it at its next check.
            var osdCheck = new Timer { Interval = 2000, Enabled = true };
            osdCheck.Tick += (s, e) => { foreach (var osd in coordinator.Outputs.OfType<BalanceConnection.Output.OSDOutputPort>().Where(o => o.Enabled)) osd.Check(); };
            Disposed += (s, e) => osdCheck.Dispose();
        }

        protected override void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
            ThemeManager.ApplyTheme(this, Handle);
        }

        /// <summary>
        /// Shows each control of the request in a window of its own.
        /// </summary>
        public void ShowWindowFor(WantToOpenWindowEvent request)
        {
            foreach (var userControl in request.UserControls)
                new FormUserControlHost(null, userControl).Show(this);
        }
    }

    /// <summary>
    /// Hands WantToOpenWindowEvent on to the main window; found by the StructureMap registry.
    /// </summary>
    public class WantToOpenWindowEventHandler : IDomainEventHandler<WantToOpenWindowEvent>
    {
        public DomainEventPriorities Priority => DomainEventPriorities.Normal;
        public DomainEventHandlerFlags Flags => DomainEventHandlerFlags.None;

        public void Handle(WantToOpenWindowEvent e)
        {
            MainForm.Instance?.ShowWindowFor(e);
        }
    }
}
