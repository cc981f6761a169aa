/*
 * Shows the coordinator's known input ports as top-level tree nodes, with each port's inputs as
 * child nodes, and provides a toolbar and context menu to add ports of several transports, toggle,
 * edit, remove and inspect them. Each node's Tag holds either a Coordinator.KnownInputPort or an
 * IInput, and GetSelectedThing turns the selected node back into one of these so every handler can
 * branch on it. When the coordinator raises InputPortsChanged, RefreshPortsList rebuilds the whole
 * tree and keeps the expansion and selection. Every selection change and every lock change runs
 * UpdateButtonState, which gates the controls on the global settings lock and the centralized
 * settings lock. Properties, statistics, console and device-data windows are not shown directly;
 * the control builds them and raises a WantToOpenWindowEvent through DomainEvent.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.Remote;
using IXNODEX.GUI;
using log4net;

namespace IXNODEX.BalanceConnection.GUI.Ports
{
    public class PortsListControl : BCUserControl
    {
        static readonly ILog _logger = LogManager.GetLogger(typeof(PortsListControl));

        /// <summary>
        /// Assigned by ActivateControl when the mouse enters the toolbar and disabled by
        /// CancelActivateControl when it leaves, so leaving relies on entering having assigned it
        /// first.
        /// </summary>
        Timer _activaterTimer;

        /// <summary>
        /// Passes a null coordinator, so the constructor skips subscribing to InputPortsChanged.
        /// </summary>
        protected PortsListControl() : this(null) { }
        /// <summary>
        /// Cached copy of !UserConfiguration.SettingsLockedGlobal, refreshed only inside
        /// UpdateButtonState; btEdit_Click and Delete_KeyDown read the value from the most recent
        /// call.
        /// </summary>
        private bool _isSettingsUnlocked = false;
        private Coordinator _coordinator;

        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripDropDownButton btAddPort;
        private System.Windows.Forms.ToolStripButton btRemovePort;
        private System.Windows.Forms.ToolStripMenuItem btAddPortRS232;
        private System.Windows.Forms.ToolStripMenuItem btAddPortTCPClient;
        private System.Windows.Forms.ToolStripMenuItem btAddPortUDPClient;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem btAddPortTCPServer;
        private System.Windows.Forms.ToolStripMenuItem btAddPortUDPServer;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem btAddPortBLE;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem btAddPortUSBHID;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem btAddPortRS485;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton chkPortEnabled;
        private System.Windows.Forms.ToolStripButton chkKeepConnectionAlive;
        private System.Windows.Forms.ToolStripButton btOpenConsole;
        private System.Windows.Forms.TreeView treeView;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem eigenschaftenToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deAktivierenToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem deletePortToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator10;
        private System.Windows.Forms.ToolStripButton btEdit;
        private System.Windows.Forms.ToolStripMenuItem openConsoleToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addInputToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem inputStatisticsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deviceDataToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem btAddPortBluetooth;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton btLastReceived;
        private System.Windows.Forms.ToolStripButton btOpenDeviceManager;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem btAddPortSimulator;
        private System.ComponentModel.IContainer components = null;

        public PortsListControl(Coordinator coordinator)
        {
            InitializeComponent();

            ImageList imageList = new ImageList();
            // Icons are 4 pixels smaller than the toolbar's scaling size in each direction, e.g. a
            // 24x24 scaling size gives 20x20 tree icons.
            imageList.ImageSize = new Size(toolStrip1.ImageScalingSize.Width - 4, toolStrip1.ImageScalingSize.Height - 4);
            // These keys are the ImageKey values RefreshPortsList assigns; "ActiveUnknown" and
            // "ActiveNOK" share the red signal, so unknown and failed states look the same in the
            // tree.
            imageList.Images.Add("ActiveOK", Properties.Resources.GreenSignal);
            imageList.Images.Add("ActiveUnknown", Properties.Resources.RedSignal);
            imageList.Images.Add("ActiveNOK", Properties.Resources.RedSignal);
            imageList.Images.Add("Active", Properties.Resources.EnablePort24);
            imageList.Images.Add("Inactive", Properties.Resources.DisablePort24);
            imageList.Images.Add("NotConfigured", Properties.Resources.Warning);
            imageList.Images.Add("KnownOnlyNotConfigured", Properties.Resources.UnConnectedPort);
            imageList.ColorDepth = ColorDepth.Depth32Bit;
            this.treeView.ImageList = imageList;
            // Lets the Delete key remove the selected entry, subject to the same lock checks as
            // the toolbar button.
            this.treeView.KeyDown += new KeyEventHandler(Delete_KeyDown);

            if (coordinator != null)
            {
                _coordinator = coordinator;
                // The handler re-dispatches through BeginInvokeIfRequired, because the coordinator
                // may raise this event from a thread other than the UI thread.
                _coordinator.InputPortsChanged += _coordinator_InputsChanged;
            }

            // Runs before any node exists, so the controls start in their "nothing selected"
            // state.
            UpdateButtonState();
        }


        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            UpdateButtonState();
            RefreshPortsList();
            // Hides the UDP client and server entries and their separator after load, so only the
            // TCP variants are offered in the add menu.
            toolStripSeparator1.Visible = btAddPortUDPClient.Visible = btAddPortUDPServer.Visible = false;
            // Resizes each plain ToolStripButton to the add drop-down's height; the exact type
            // comparison leaves out the drop-down button and the separators.
            foreach (var item in toolStrip1.Items)
            {
                if (item.GetType() == typeof(ToolStripButton))
                {
                    var tsmitem = (ToolStripButton)item;
                    if (tsmitem is null) return;
                    tsmitem.Height = btAddPort.Height;
                }
            }
        }
        private void _coordinator_InputsChanged()
        {
            // refresh on other thread to prevent deadlocks
            this.BeginInvokeIfRequired(c => c.RefreshPortsList());
        }

        /// <summary>
        /// Rebuilds the tree from scratch from _coordinator.KnownInputPorts, so it requires a
        /// coordinator. It is called after each add, toggle and remove in this control, as well as
        /// from InputPortsChanged.
        /// </summary>
        public void RefreshPortsList()
        {
            // Expansion and selection are captured before Nodes.Clear discards them, and are
            // restored once the new nodes exist.
            var oldState = TreeViewOldState.Build(treeView);

            // Suspends repainting while nodes are rebuilt; the matching EndUpdate sits in the
            // finally block so a failure while building cannot leave the tree frozen.
            treeView.BeginUpdate();

            var knownPorts = _coordinator.KnownInputPorts.ToList();
            knownPorts.Sort(new PortAlphanumericComparer());
            // OrderByDescending is a stable sort, so configured ports that have at least one input
            // move to the top and each group keeps the alphanumeric order from the line above.
            // Example: COM10 (configured, 1 input), COM2 (not configured), COM3 (configured, 1
            // input) sorts to COM2, COM3, COM10 and then becomes COM3, COM10, COM2.
            knownPorts = knownPorts.OrderByDescending(x => x.IsConfigured && x.Inputs.Count != 0).ToList();


            try
            {
                treeView.Nodes.Clear();

                // add all known ports
                foreach (var knownPort in knownPorts)
                {
                    var comPort = knownPort.ComPort;
                    // Labels the node with the port's Description, falling back to ToString when
                    // Description is null; sorting still uses Description.
                    var knownPortNode = new TreeNode(comPort.Description ?? comPort.ToString());
                    knownPortNode.Tag = knownPort;
                    // Checks run in this order: not configured, then no state yet, then a failed
                    // state. A configured port whose latest state is OK gets no ImageKey and shows
                    // the tree's default image.
                    if (!knownPort.IsConfigured)
                    {
                        knownPortNode.ImageKey = "KnownOnlyNotConfigured";
                        knownPortNode.ForeColor = ThemeManager.IsDarkMode ? Color.White : System.Drawing.SystemColors.InactiveCaptionText;
                    }
                    // else use default icon
                    else if (comPort.LatestState == null)
                    {
                        knownPortNode.ImageKey = "ActiveUnknown";
                    }
                    else if (!comPort.LatestState.IsOK)
                    {
                        knownPortNode.ImageKey = "ActiveNOK";
                    }

                    // Uses the same key for the selected image so the icon does not change when
                    // the node is selected.
                    knownPortNode.SelectedImageKey = knownPortNode.ImageKey;
                    treeView.Nodes.Add(knownPortNode);

                    // add associated inputs
                    foreach (var input in knownPort.Inputs)
                    {
                        var inputNode = new TreeNode(input.Description);
                        inputNode.Tag = input;
                        // A disabled input always shows "Inactive"; only enabled inputs reflect
                        // the state of their own Port.
                        if (!input.Enabled) inputNode.ImageKey = "Inactive";
                        else if (input.Port.LatestState == null) { inputNode.ImageKey = "ActiveUnknown"; }
                        else if (!input.Port.LatestState.IsOK) { inputNode.ImageKey = "ActiveNOK"; }
                        else inputNode.ImageKey = "Active";
                        inputNode.SelectedImageKey = inputNode.ImageKey;

                        knownPortNode.Nodes.Add(inputNode);
                    }
                }

                oldState.Restore(expansion: true, selection: true);
            }
            finally
            {
                treeView.EndUpdate();
            }
            // Runs after the selection is restored, so the buttons match the node that is selected
            // again.
            UpdateButtonState();
        }



        /// <summary>
        /// Returns the first run of digits in portName as an int, e.g. "COM12" gives 12; a name
        /// without digits gives 0. int.Parse throws if the digit run exceeds the int range.
        /// </summary>
        public static int ParsePortNumber(string portName)
        {
            string pattern = @"\d+";
            Match match = Regex.Match(portName, pattern);
            int number = 0;

            if (match.Success)
            {
                number = int.Parse(match.Value);
            }
            return number;
        }

        /// <summary>
        /// Orders ports by the first number in their Description when both have one, so "COM2"
        /// comes before "COM10". When the numbers are equal, or either side has no number, it falls
        /// back to an ordinal case-insensitive string comparison, in which a null Description sorts
        /// first.
        /// </summary>
        public class PortAlphanumericComparer : IComparer<Coordinator.KnownInputPort>
        {
            public int Compare(Coordinator.KnownInputPort x, Coordinator.KnownInputPort y)
            {
                // The && short-circuits, so y's number is extracted only when x has one.
                if (TryExtractNumber(x.ComPort.Description, out int xNumber) && TryExtractNumber(y.ComPort.Description, out int yNumber))
                {
                    int numberComparison = xNumber.CompareTo(yNumber);
                    if (numberComparison != 0)
                    {
                        return numberComparison;
                    }
                }

                return string.Compare(x.ComPort.Description, y.ComPort.Description, StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Collects digits until the first non-digit that follows them, so "USB 3 COM7" yields
            /// 3. A string that ends in digits is handled by the check after the loop, e.g. "COM12"
            /// yields 12. Null or digit-free input returns false with number 0.
            /// </summary>
            private bool TryExtractNumber(string input, out int number)
            {
                number = 0;
                string numberString = string.Empty;
                if (input == null) return false;

                for (int i = 0; i < input.Length; i++)
                {
                    if (char.IsDigit(input[i]))
                    {
                        numberString += input[i];
                    }
                    else
                    {
                        if (numberString.Length > 0)
                        {
                            number = int.Parse(numberString);
                            return true;
                        }
                    }
                }

                if (numberString.Length > 0)
                {
                    number = int.Parse(numberString);
                    return true;
                }
                return false;
            }
        }

        private void btRemovePort_Click(object sender, EventArgs e)
        {
            RemovePorts();
        }

        /// <summary>
        /// Registers a new input on the coordinator for the given port, enables it, opens its
        /// properties window, and then refreshes so the new port appears in the tree.
        /// </summary>
        private void CreatePortAndOpenProperties(IBCComPort comPort)
        {
            var input = _coordinator.AddInput(comPort);
            input.Enabled = true;
            OpenPropertiesForKnownPort(input);
            RefreshPortsList();
        }

        private void btAddPortSimulator_Click(object sender, EventArgs e)
        {
            CreatePortAndOpenProperties(new SimulatorPort()); // the input's device instance gives it the protocol to simulate
        }

        private void btAddPortRS232_Click(object sender, EventArgs e)
        {
            // New serial ports start from RS232Settings.IXNODEXDefault and are then completed in
            // the properties window.
            var settings = RS232Settings.IXNODEXDefault;
            var comPort = new RS232Port(settings);
            // create port in settings after args are complete
            CreatePortAndOpenProperties(comPort);
        }
        /// <summary>
        /// Builds the same RS232Port with the same default settings as btAddPortRS232_Click.
        /// </summary>
        private void btAddPortBluetooth_Click(object sender, EventArgs e)
        {
            var settings = RS232Settings.IXNODEXDefault;
            var comPort = new RS232Port(settings);
            // create port in settings after args are complete
            CreatePortAndOpenProperties(comPort);
        }

        /// <summary>
        /// Uses the RS232 default settings, but wraps them in an RS485Port.
        /// </summary>
        private void btAddPortRS485_Click(object sender, EventArgs e)
        {
            var settings = RS232Settings.IXNODEXDefault;
            var comPort = new RS485Port(settings);
            // create port in settings after args are complete
            CreatePortAndOpenProperties(comPort);
        }

        private void btAddPortTCPClient_Click(object sender, EventArgs e)
        {
            var ipPort = new IPPort();
            // A connecting TCP port leaves the local port unset; only the waiting variants below
            // assign IPPort.DefaultListenPort.
            ipPort.Configuration.PortType = IPPortTypes.TCPConnecting;
            CreatePortAndOpenProperties(ipPort);
        }

        private void btAddPortTCPServer_Click(object sender, EventArgs e)
        {
            var ipPort = new IPPort();
            ipPort.Configuration.LocalPort = IPPort.DefaultListenPort;
            ipPort.Configuration.PortType = IPPortTypes.TCPWaiting;
            CreatePortAndOpenProperties(ipPort);
        }

        private void btAddPortUDPClient_Click(object sender, EventArgs e)
        {
            var ipPort = new IPPort();
            ipPort.Configuration.PortType = IPPortTypes.UDPConnecting;
            CreatePortAndOpenProperties(ipPort);
        }

        private void btAddPortUDPServer_Click(object sender, EventArgs e)
        {
            var ipPort = new IPPort();
            ipPort.Configuration.LocalPort = IPPort.DefaultListenPort;
            ipPort.Configuration.PortType = IPPortTypes.UDPWaiting;
            CreatePortAndOpenProperties(ipPort);
        }


        /// <summary>
        /// Right-click and other clicks do not move the selection by themselves; setting
        /// SelectedNode here raises AfterSelect, so UpdateButtonState runs before the menu
        /// visibility below is set, and the values set here win.
        /// </summary>
        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // this is somewhat the wanted WinForms behavior, but we do prefer a seamless experience here.
            ((TreeView)sender).SelectedNode = e.Node;

            var selectedInput = treeView.SelectedNode.Tag as IInput;
            var selectedKnownPort = e.Node.Tag as Coordinator.KnownInputPort;

            if (e.Button == MouseButtons.Right)
            {
                if (selectedInput != null)
                {
                    deAktivierenToolStripMenuItem.Visible = true;
                    // Centralized locking hides delete even when the global settings lock is off.
                    deletePortToolStripMenuItem.Visible = !UserConfiguration.CentralizedSettingsLocked;
                    openConsoleToolStripMenuItem.Visible = false;
                    inputStatisticsToolStripMenuItem.Visible = true;
                    deviceDataToolStripMenuItem.Visible = selectedInput.DeviceInstance != null;
                }
                else if (selectedKnownPort != null)
                {
                    deAktivierenToolStripMenuItem.Visible = true;
                    openConsoleToolStripMenuItem.Visible = true;
                    inputStatisticsToolStripMenuItem.Visible = false;
                    deviceDataToolStripMenuItem.Visible = false;
                    // On a port node, delete is offered only for a configured port with exactly
                    // one input, which is the only port case RemovePorts actually removes.
                    deletePortToolStripMenuItem.Visible = !UserConfiguration.CentralizedSettingsLocked && selectedKnownPort.IsConfigured && selectedKnownPort.Inputs.Count == 1;
                }
                contextMenuStrip1.Show(this.treeView, e.Location);
            }

            // The enable/disable button text and icon follow the clicked node for every mouse
            // button.
            if (selectedInput != null)
            {
                ChangeChkPortEnabledButton(selectedInput);
            }
            else if (selectedKnownPort != null)
            {
                ChangeChkPortEnabledButton(selectedKnownPort);
            }
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateButtonState();
        }

        /// <summary>
        /// Applies two lock levels. The global lock disables or hides editing controls, and the
        /// centralized lock additionally blocks adding and removing ports. Selection-specific rules
        /// are applied afterwards. Example: both locks off and an unconfigured known port selected
        /// gives a disabled remove and edit button, a visible console button and a hidden "add
        /// input" item.
        /// </summary>
        private void UpdateButtonState()
        {
            _isSettingsUnlocked = !UserConfiguration.SettingsLockedGlobal;

            var selectedThing = GetSelectedThing();
            var selectedKnownPort = selectedThing as Coordinator.KnownInputPort;
            var selectedInput = selectedThing as IInput;

            EnableControls(_isSettingsUnlocked, eigenschaftenToolStripMenuItem, chkKeepConnectionAlive, chkPortEnabled, deletePortToolStripMenuItem, deAktivierenToolStripMenuItem, addInputToolStripMenuItem, btAddPort, btRemovePort);

            btRemovePort.Enabled = _isSettingsUnlocked;
            btEdit.Enabled = GetSelectedThing() != null && _isSettingsUnlocked;
            chkPortEnabled.Visible = _isSettingsUnlocked;
            chkKeepConnectionAlive.Visible = _isSettingsUnlocked;
            btOpenConsole.Visible = false;
            addInputToolStripMenuItem.Visible = false;

            // Adding and removing need both locks off, while most other edits need only the global
            // lock off.
            var isUnlocked = _isSettingsUnlocked && !UserConfiguration.CentralizedSettingsLocked;

            btRemovePort.Enabled = (GetSelectedThing() != null) & isUnlocked;
            btAddPort.Enabled = isUnlocked;
            deletePortToolStripMenuItem.Visible = (GetSelectedThing() != null) & isUnlocked;

            if (selectedKnownPort != null)
            {
                if (selectedKnownPort.IsConfigured)
                {
                    addInputToolStripMenuItem.Visible = true;
                }
                else
                {
                    btRemovePort.Enabled = false;
                    btEdit.Enabled = false;
                }
                btOpenConsole.Visible = true;
                // Resyncs the keep-alive toggle with the port on each update, because that button
                // flips its own check state when clicked.
                chkKeepConnectionAlive.Checked = selectedKnownPort.ComPort.KeepAlive;
            }
            else if (selectedInput != null)
            {
                // Keep-alive belongs to the port, so the button is hidden when an input is
                // selected.
                chkKeepConnectionAlive.Visible = false;
            }

            // Available can only be switched off here, never back on, so the visibility decided
            // above survives unless the centralized lock is set.
            addInputToolStripMenuItem.Available &= isUnlocked;

            treeView.Update();
        }

        /// <summary>
        /// Returns the selected node's Tag when it is a KnownInputPort (checked first) or an
        /// IInput; it returns null when no node is selected or the Tag is neither.
        /// </summary>
        private Object GetSelectedThing()
        {
            var known = this.treeView.SelectedNode.IfNotNull(x => x.Tag as Coordinator.KnownInputPort);
            if (known != null) return known;

            var input = this.treeView.SelectedNode.IfNotNull(x => x.Tag as IInput);
            if (input != null) return input;

            return null;
        }


        /// <summary>
        /// Shared by the toolbar toggle and the context menu's activate/deactivate item. For an
        /// input, it flips that input. For an unconfigured known port, it creates an enabled input
        /// and opens its properties. For a configured port, it flips each input on its own, so
        /// mixed states stay mixed: inputs [on, off] become [off, on].
        /// </summary>
        private void chkPortEnabled_Click(object sender, EventArgs e)
        {
            var port = GetSelectedThing() as Coordinator.KnownInputPort;
            if (port == null)
            {
                var selectedPort = GetSelectedThing() as IInput;
                if (selectedPort != null) selectedPort.Enabled = !selectedPort.Enabled;
                // selectedPort may be null here; ChangeChkPortEnabledButton returns early in that
                // case.
                ChangeChkPortEnabledButton(selectedPort);
                RefreshPortsList();
            }
            else
            {
                if (!port.IsConfigured)
                {
                    var newInput = _coordinator.AddInput(port.ComPort);
                    newInput.Enabled = true;
                    ChangeChkPortEnabledButton(port);
                    port.Inputs = newInput.InList();
                    OpenPropertiesForInput(newInput);
                }
                else
                {
                    foreach (var inputs in port.Inputs)
                    {
                        inputs.Enabled = !inputs.Enabled;
                    }

                    ChangeChkPortEnabledButton(port);
                }
                RefreshPortsList();
            }
        }

        private void inputStatisticsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var input = GetSelectedThing() as IInput;
            if (input == null) return;
            OpenStatisticsForInput(input);
        }

        private void deviceDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var input = GetSelectedThing() as IInput;
            // Only a Devices.DeviceInstance is accepted; an input without one, or with another
            // type, does nothing.
            var deviceInstance = input?.DeviceInstance as Devices.DeviceInstance;
            if (deviceInstance == null) return;
            var view = new DeviceData.DeviceDataView();
            view.Initialize(_coordinator.InstanceConfiguration.UserConfiguration, deviceInstance, false);
            DomainEvent.Raise(new WantToOpenWindowEvent { SourceControl = this, TargetObject = input, UserControl = view });
        }

        private void btOpenConsole_Click(object sender, EventArgs e)
        {
            var port = GetSelectedThing() as Coordinator.KnownInputPort;
            // The context menu shows the console entry for any known port, but unconfigured ports
            // return here without opening it.
            if (port == null || !port.IsConfigured) return;
            OpenConsoleForKnownPort(port);
        }

        private void chkKeepConnectionAlive_Click(object sender, EventArgs e)
        {
            var port = GetSelectedThing() as Coordinator.KnownInputPort;
            if (port == null || !port.IsConfigured) return;
            // Flips the port's own KeepAlive flag; the button's check state is resynced from it
            // the next time UpdateButtonState runs.
            port.ComPort.KeepAlive = !port.ComPort.KeepAlive;
        }

        /// <summary>
        /// Also reached by double-click and by the context menu's properties item, which bypass
        /// btEdit.Enabled, so the lock is checked again here. A configured known port edits only
        /// its first input. An unconfigured known port falls into the else branch, where the cast
        /// yields null and nothing opens.
        /// </summary>
        private void btEdit_Click(object sender, EventArgs e)
        {

            if (!_isSettingsUnlocked) return;

            var port = GetSelectedThing() as Coordinator.KnownInputPort;
            if (port != null && port.IsConfigured)
            {
                OpenPropertiesForInput(port.Inputs.First());
            }
            else
            {
                var input = GetSelectedThing() as IInput;
                if (input != null) OpenPropertiesForInput(input);
            }
        }

        /// <summary>
        /// Order matters here: a BLE port is switched into configuration-changing mode and the
        /// coordinator's watcher is disposed before the properties form is created for the input.
        /// </summary>
        private void OpenPropertiesForInput(IInput input)
        {
            WantToOpenWindowEvent request = new WantToOpenWindowEvent();
            request.SourceControl = this;
            request.TargetObject = input;
            input = DisableBluetoothOnSettingsOpen(input);
            _coordinator.DisposeWatcher();
            request.UserControl = new FormInputProperties(_coordinator, input);
            DomainEvent.Raise(request);
        }

        private void OpenStatisticsForInput(IInput input)
        {
            WantToOpenWindowEvent request = new WantToOpenWindowEvent();
            request.SourceControl = this;
            request.TargetObject = input;
            request.UserControl = new FormInputStatistics(input);
            DomainEvent.Raise(request);
        }

        /// <summary>
        /// The terminal decodes with the first input's Encoding; it uses RawData.DefaultEncoding
        /// when the port has no inputs or that encoding is null.
        /// </summary>
        private void OpenConsoleForKnownPort(Coordinator.KnownInputPort knownPort)
        {
            var firstInput = knownPort.Inputs.FirstOrDefault();
            var encoding = firstInput?.Encoding ?? RawData.DefaultEncoding;

            WantToOpenWindowEvent request = new WantToOpenWindowEvent();
            request.SourceControl = this;
            request.TargetObject = knownPort;
            request.UserControls.Add(new BCTerminalControl(knownPort.ComPort, encoding));
            DomainEvent.Raise(request);
        }

        private void btAddPortUSBHID_Click(object sender, EventArgs e)
        {
        }

        private void btAddPortUSBWindows_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Used for freshly created ports; unlike OpenPropertiesForInput it sets no TargetObject,
        /// does not touch BLE ports and does not dispose the coordinator's watcher.
        /// </summary>
        private void OpenPropertiesForKnownPort(IInput input)
        {
            WantToOpenWindowEvent request = new WantToOpenWindowEvent();
            request.SourceControl = this;
            request.UserControl = new FormInputProperties(_coordinator, input);
            DomainEvent.Raise(request);
        }

        /// <summary>
        /// Raises one properties request per input, each targeted at the known port rather than at
        /// the input.
        /// </summary>
        private void OpenPropertiesForKnownPort(Coordinator.KnownInputPort knownPort)
        {
            foreach (var input in knownPort.Inputs)
            {
                WantToOpenWindowEvent request = new WantToOpenWindowEvent();
                request.SourceControl = this;
                request.UserControl = new FormInputProperties(_coordinator, input);
                request.TargetObject = knownPort;
                DomainEvent.Raise(request);
            }
        }

        private void btAddPortBluetoothServer_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Adds another input on the same ComPort without enabling it or opening its properties;
        /// the refresh makes it appear under the port.
        /// </summary>
        private void addInputToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var port = GetSelectedThing() as Coordinator.KnownInputPort;
            if (port != null && port.IsConfigured)
            {
                var newInput = _coordinator.AddInput(port.ComPort);
                RefreshPortsList();
            }
        }

        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            btEdit_Click(sender, e);
        }

        /// <summary>
        /// Lets the owner re-evaluate the lock flags after they change, since they are read only
        /// inside UpdateButtonState.
        /// </summary>
        internal void OnSettingsLocked()
        {
            UpdateButtonState();
        }

        /// <summary>
        /// Works on a selected input, or on a known port that has exactly one input; any other
        /// selection returns. The input must be a Coordinator.Input, because the cast throws for
        /// other IInput types. The form is shown floating rather than through a
        /// WantToOpenWindowEvent.
        /// </summary>
        private void btLastReceived_Click(object sender, EventArgs e)
        {
            IInput input = GetSelectedThing() as IInput;
            if (input == null)
            {
                var known = GetSelectedThing() as Coordinator.KnownInputPort;
                if (known == null) return;
                if (known.Inputs.Count != 1) return;
                input = known.Inputs[0];
            }

            var form = new FormInputLatestReceived(_coordinator, (Coordinator.Input)input);
            form.ShowFloating();
        }

        private void btOpenDeviceManager_Click(object sender, EventArgs e)
        {
            // Starts the Windows Device Manager snap-in through its shell association.
            Process.Start("devmgmt.msc");
        }

        private void addBLEConnectionPort(Object sender, EventArgs e)
        {
            var blePort = new BLEPort();
            // Marks the BLE configuration as changing before the properties window opens, in the
            // same way DisableBluetoothOnSettingsOpen does for existing BLE inputs.
            blePort.Configuration.IsConfigurationChanging = true;
            CreatePortAndOpenProperties(blePort);
        }

        //method disables bluetooth while the form to change the bluetooth settings is open
        private IInput DisableBluetoothOnSettingsOpen(IInput input)
        {
            // Only BLE ports are affected; the same input is returned in every case.
            if (input.Port is BLEPort)
            {
                ((BLEPort)input.Port).SetConfigurationChanging(true);
            }
            return input;
        }

        /// <summary>
        /// Takes dynamic so both IInput and KnownInputPort can be passed. For a port, it counts as
        /// enabled only when it has at least one input and all of them are enabled. For example,
        /// [on, on] shows "Disable", while [on, off], [off] or no inputs show "Enable".
        /// </summary>
        private void ChangeChkPortEnabledButton(dynamic selectedPort)
        {
            if (selectedPort == null) return;

            bool portEnabled = false;
            if (selectedPort is IInput) // on connection of one com to the source instance
            {
                portEnabled = selectedPort.Enabled;
            }
            else if (selectedPort is Coordinator.KnownInputPort) // on instances connected to a com
            {
                var port = (Coordinator.KnownInputPort)selectedPort;
                var anyPortEnabled = port.Inputs.Any(portInput => portInput.Enabled);
                var anyPortDisabled = port.Inputs.Any(portInput => portInput.Enabled == false);
                if (anyPortEnabled != anyPortDisabled) // on equality set portEnabled to false
                {
                    portEnabled = anyPortEnabled;
                }
            }
            if (portEnabled)
            {
                chkPortEnabled.Text = Properties.Resources.DisablePort;
                chkPortEnabled.Image = Properties.Resources.DisableIcon;
            }
            else
            {
                chkPortEnabled.Text = Properties.Resources.EnablePort;
                chkPortEnabled.Image = Properties.Resources.EnableIcon;
            }
            // Keeps the context menu item's icon in step with the toolbar toggle.
            deAktivierenToolStripMenuItem.Image = chkPortEnabled.Image;
        }

        private void ActivateControl(object sender, EventArgs e)
        {
            // Passes the parent form's own ParentForm to Helper.TimerFormActivateEvent and keeps
            // the returned timer so MouseLeave can stop it.
            _activaterTimer = Helper.TimerFormActivateEvent(this.ParentForm.ParentForm);
        }

        private void CancelActivateControl(object sender, EventArgs e)
        {
            _activaterTimer.Enabled = false;
        }

        private void Delete_KeyDown(object sender, KeyEventArgs e)
        {
            // Uses the same two lock conditions that enable the remove button in
            // UpdateButtonState.
            if (e.KeyCode == Keys.Delete && _isSettingsUnlocked && !UserConfiguration.CentralizedSettingsLocked)
            {
                RemovePorts();
            }
        }

        /// <summary>
        /// Asks for confirmation first. A selected input is removed directly. A known port is
        /// removed only when it has exactly one input, which is disabled first and then removed. No
        /// selection, or a port with zero or several inputs, shows the RemoveInputFirst message
        /// instead.
        /// </summary>
        private void RemovePorts()
        {
            var dlgResult = CustomMessageBox.Show(Properties.Resources.DeleteInputPortWarning, Properties.Resources.DeleteInput, MessageBoxButtons.OKCancel, MessageBoxIcon.None, false);
            if (dlgResult == DialogResult.OK)
            {
                var input = treeView.SelectedNode?.Tag as IInput;
                if (input != null) _coordinator.RemoveInput(input);
                else
                {
                    var port = treeView.SelectedNode?.Tag as Coordinator.KnownInputPort;
                    if (port != null && port.Inputs.Count == 1)
                    {
                        foreach (IInput portInput in port.Inputs)
                        {
                            portInput.Enabled = false;
                        }
                    }
                    if (port != null && port.Inputs.Count == 1) _coordinator.RemoveInput(port.Inputs.First());
                    else CustomMessageBox.Show(Properties.Resources.RemoveInputFirst, "", MessageBoxButtons.OK, MessageBoxIcon.None, false);
                }
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components holds contextMenuStrip1, which is created with this.components as its
            // container; the child controls are disposed by the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PortsListControl));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btAddPort = new System.Windows.Forms.ToolStripDropDownButton();
            this.btAddPortRS232 = new System.Windows.Forms.ToolStripMenuItem();
            this.btAddPortRS485 = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.btAddPortTCPClient = new System.Windows.Forms.ToolStripMenuItem();
            this.btAddPortUDPClient = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btAddPortTCPServer = new System.Windows.Forms.ToolStripMenuItem();
            this.btAddPortUDPServer = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btAddPortBluetooth = new System.Windows.Forms.ToolStripMenuItem();
            this.btAddPortBLE = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.btAddPortUSBHID = new System.Windows.Forms.ToolStripMenuItem();
            this.btAddPortSimulator = new System.Windows.Forms.ToolStripMenuItem();
            this.btRemovePort = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.chkPortEnabled = new System.Windows.Forms.ToolStripButton();
            this.chkKeepConnectionAlive = new System.Windows.Forms.ToolStripButton();
            this.btEdit = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btOpenConsole = new System.Windows.Forms.ToolStripButton();
            this.btOpenDeviceManager = new System.Windows.Forms.ToolStripButton();
            this.btLastReceived = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.treeView = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.inputStatisticsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deviceDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.openConsoleToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.deAktivierenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addInputToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.deletePortToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.eigenschaftenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btAddPort,
            this.btRemovePort,
            this.toolStripSeparator7,
            this.chkPortEnabled,
            this.chkKeepConnectionAlive,
            this.btOpenConsole,
            this.btEdit,
            this.toolStripSeparator2,
            this.btOpenDeviceManager,
            this.btLastReceived,
            this.toolStripSeparator6});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.MouseEnter += new System.EventHandler(this.ActivateControl);
            this.toolStrip1.MouseLeave += new System.EventHandler(this.CancelActivateControl);
            // 
            // btAddPort
            // 
            this.btAddPort.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btAddPortRS232,
            this.btAddPortRS485,
            this.toolStripSeparator5,
            this.btAddPortTCPClient,
            this.btAddPortUDPClient,
            this.toolStripSeparator1,
            this.btAddPortTCPServer,
            this.btAddPortUDPServer,
            this.toolStripSeparator3,
            this.btAddPortBluetooth,
            this.btAddPortBLE,
            this.toolStripSeparator4,
            this.btAddPortUSBHID,
            this.btAddPortSimulator});
            this.btAddPort.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.greenAdd;
            resources.ApplyResources(this.btAddPort, "btAddPort");
            this.btAddPort.Name = "btAddPort";
            // 
            // btAddPortRS232
            // 
            this.btAddPortRS232.Name = "btAddPortRS232";
            resources.ApplyResources(this.btAddPortRS232, "btAddPortRS232");
            this.btAddPortRS232.Click += new System.EventHandler(this.btAddPortRS232_Click);
            // 
            // btAddPortRS485
            // 
            this.btAddPortRS485.Name = "btAddPortRS485";
            resources.ApplyResources(this.btAddPortRS485, "btAddPortRS485");
            this.btAddPortRS485.Click += new System.EventHandler(this.btAddPortRS485_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // btAddPortTCPClient
            // 
            this.btAddPortTCPClient.Name = "btAddPortTCPClient";
            resources.ApplyResources(this.btAddPortTCPClient, "btAddPortTCPClient");
            this.btAddPortTCPClient.Click += new System.EventHandler(this.btAddPortTCPClient_Click);
            // 
            // btAddPortUDPClient
            // 
            this.btAddPortUDPClient.Name = "btAddPortUDPClient";
            resources.ApplyResources(this.btAddPortUDPClient, "btAddPortUDPClient");
            this.btAddPortUDPClient.Click += new System.EventHandler(this.btAddPortUDPClient_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // btAddPortTCPServer
            // 
            this.btAddPortTCPServer.Name = "btAddPortTCPServer";
            resources.ApplyResources(this.btAddPortTCPServer, "btAddPortTCPServer");
            this.btAddPortTCPServer.Click += new System.EventHandler(this.btAddPortTCPServer_Click);
            // 
            // btAddPortUDPServer
            // 
            this.btAddPortUDPServer.Name = "btAddPortUDPServer";
            resources.ApplyResources(this.btAddPortUDPServer, "btAddPortUDPServer");
            this.btAddPortUDPServer.Click += new System.EventHandler(this.btAddPortUDPServer_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // btAddPortBluetooth
            // 
            this.btAddPortBluetooth.Name = "btAddPortBluetooth";
            resources.ApplyResources(this.btAddPortBluetooth, "btAddPortBluetooth");
            this.btAddPortBluetooth.Click += new System.EventHandler(this.btAddPortBluetooth_Click);
            // 
            // btAddPortBLE
            // 
            this.btAddPortBLE.Name = "btAddPortBLE";
            resources.ApplyResources(this.btAddPortBLE, "btAddPortBLE");
            this.btAddPortBLE.Click += new System.EventHandler(this.addBLEConnectionPort);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // btAddPortUSBHID
            // 
            resources.ApplyResources(this.btAddPortUSBHID, "btAddPortUSBHID");
            this.btAddPortUSBHID.Name = "btAddPortUSBHID";
            this.btAddPortUSBHID.Click += new System.EventHandler(this.btAddPortUSBHID_Click);
            // 
            // btAddPortSimulator
            // 
            resources.ApplyResources(this.btAddPortSimulator, "btAddPortSimulator");
            this.btAddPortSimulator.Name = "btAddPortSimulator";
            this.btAddPortSimulator.Click += new System.EventHandler(this.btAddPortSimulator_Click);
            // 
            // btRemovePort
            // 
            this.btRemovePort.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btRemovePort.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.Delete;
            resources.ApplyResources(this.btRemovePort, "btRemovePort");
            this.btRemovePort.Name = "btRemovePort";
            this.btRemovePort.Click += new System.EventHandler(this.btRemovePort_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // chkPortEnabled
            // 
            this.chkPortEnabled.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.EnableIcon;
            resources.ApplyResources(this.chkPortEnabled, "chkPortEnabled");
            this.chkPortEnabled.Name = "chkPortEnabled";
            this.chkPortEnabled.Click += new System.EventHandler(this.chkPortEnabled_Click);
            // 
            // chkKeepConnectionAlive
            // 
            this.chkKeepConnectionAlive.CheckOnClick = true;
            this.chkKeepConnectionAlive.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.chkKeepConnectionAlive.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.MaintainConnectionLight;
            resources.ApplyResources(this.chkKeepConnectionAlive, "chkKeepConnectionAlive");
            this.chkKeepConnectionAlive.Name = "chkKeepConnectionAlive";
            this.chkKeepConnectionAlive.Click += new System.EventHandler(this.chkKeepConnectionAlive_Click);
            // 
            // btEdit
            // 
            this.btEdit.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btEdit.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.EditConfig;
            resources.ApplyResources(this.btEdit, "btEdit");
            this.btEdit.Name = "btEdit";
            this.btEdit.Click += new System.EventHandler(this.btEdit_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // btOpenConsole
            // 
            this.btOpenConsole.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btOpenConsole.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.Terminal;
            resources.ApplyResources(this.btOpenConsole, "btOpenConsole");
            this.btOpenConsole.Name = "btOpenConsole";
            this.btOpenConsole.Click += new System.EventHandler(this.btOpenConsole_Click);
            // 
            // btOpenDeviceManager
            // 
            this.btOpenDeviceManager.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btOpenDeviceManager.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.DeviceManager;
            resources.ApplyResources(this.btOpenDeviceManager, "btOpenDeviceManager");
            this.btOpenDeviceManager.Name = "btOpenDeviceManager";
            this.btOpenDeviceManager.Click += new System.EventHandler(this.btOpenDeviceManager_Click);
            // 
            // btLastReceived  
            // 
            this.btLastReceived.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btLastReceived.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.LatestPackages;
            resources.ApplyResources(this.btLastReceived, "btLastReceived");
            this.btLastReceived.Name = "btLastReceived";
            this.btLastReceived.Click += new System.EventHandler(this.btLastReceived_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // treeView
            // 
            this.treeView.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.treeView, "treeView");
            this.treeView.HideSelection = false;
            this.treeView.Name = "treeView";
            this.treeView.ShowNodeToolTips = true;
            this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
            this.treeView.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseClick);
            this.treeView.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView_NodeMouseDoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.inputStatisticsToolStripMenuItem,
            this.deviceDataToolStripMenuItem,
            this.openConsoleToolStripMenuItem,
            this.toolStripSeparator9,
            this.deAktivierenToolStripMenuItem,
            this.addInputToolStripMenuItem,
            this.deletePortToolStripMenuItem,
            this.toolStripSeparator10,
            this.eigenschaftenToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // inputStatisticsToolStripMenuItem
            // 
            this.inputStatisticsToolStripMenuItem.Name = "inputStatisticsToolStripMenuItem";
            resources.ApplyResources(this.inputStatisticsToolStripMenuItem, "inputStatisticsToolStripMenuItem");
            this.inputStatisticsToolStripMenuItem.Click += new System.EventHandler(this.inputStatisticsToolStripMenuItem_Click);
            // 
            // deviceDataToolStripMenuItem
            // 
            this.deviceDataToolStripMenuItem.Name = "deviceDataToolStripMenuItem";
            resources.ApplyResources(this.deviceDataToolStripMenuItem, "deviceDataToolStripMenuItem");
            this.deviceDataToolStripMenuItem.Click += new System.EventHandler(this.deviceDataToolStripMenuItem_Click);
            // 
            // openConsoleToolStripMenuItem
            // 
            this.openConsoleToolStripMenuItem.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.Terminal;
            this.openConsoleToolStripMenuItem.Name = "openConsoleToolStripMenuItem";
            resources.ApplyResources(this.openConsoleToolStripMenuItem, "openConsoleToolStripMenuItem");
            this.openConsoleToolStripMenuItem.Click += new System.EventHandler(this.btOpenConsole_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // deAktivierenToolStripMenuItem
            // 
            this.deAktivierenToolStripMenuItem.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.DisableIcon;
            this.deAktivierenToolStripMenuItem.Name = "deAktivierenToolStripMenuItem";
            resources.ApplyResources(this.deAktivierenToolStripMenuItem, "deAktivierenToolStripMenuItem");
            this.deAktivierenToolStripMenuItem.Click += new System.EventHandler(this.chkPortEnabled_Click);
            // 
            // addInputToolStripMenuItem
            // 
            this.addInputToolStripMenuItem.Name = "addInputToolStripMenuItem";
            resources.ApplyResources(this.addInputToolStripMenuItem, "addInputToolStripMenuItem");
            this.addInputToolStripMenuItem.Click += new System.EventHandler(this.addInputToolStripMenuItem_Click);
            // 
            // deletePortToolStripMenuItem
            // 
            this.deletePortToolStripMenuItem.Name = "deletePortToolStripMenuItem";
            resources.ApplyResources(this.deletePortToolStripMenuItem, "deletePortToolStripMenuItem");
            this.deletePortToolStripMenuItem.Click += new System.EventHandler(this.btRemovePort_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // eigenschaftenToolStripMenuItem
            // 
            this.eigenschaftenToolStripMenuItem.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.Exec;
            this.eigenschaftenToolStripMenuItem.Name = "eigenschaftenToolStripMenuItem";
            resources.ApplyResources(this.eigenschaftenToolStripMenuItem, "eigenschaftenToolStripMenuItem");
            this.eigenschaftenToolStripMenuItem.Click += new System.EventHandler(this.btEdit_Click);
            // 
            // PortsListControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.toolStrip1);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "PortsListControl";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


    }
}
