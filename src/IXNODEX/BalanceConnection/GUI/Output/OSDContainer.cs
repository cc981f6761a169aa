/*
 * Hosts on-screen display controls as dockable windows in a DockPanel form, saving the dock layout
 * as XML and the window size, position, border style and top-most flag through the coordinator.
 * Controls added before the saved layout is restored wait in _controlsToBeAdded. A one-shot
 * 2-second timer loads the layout, lets the XML loader claim queued controls by unique ID, docks
 * whatever is left and sets _isDockLoaded, after which additions dock at once. _addedControls
 * tracks docked controls by ID to skip duplicates and is pruned when a dock window closes or a
 * control is removed. A 200 ms timer closes the form when its dock theme no longer matches dark
 * mode or when the coordinator lists the ID of a hosted control, and keeps the trigger button in
 * step with the output ports.
 */
using DockingExtension;
using IXNODEX.BalanceConnection.Configuration;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.GUI.Properties;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;
using log4net;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class OSDContainer : BCForm
    {
        private readonly static ILog _logger = LogManager.GetLogger(typeof(OSDContainer));

        private System.Windows.Forms.Timer _restoreLayoutTimer;
        private System.Windows.Forms.Timer _activaterTimer;
        private System.Windows.Forms.Timer _repairOSDTimer;
        private OSDOutputControlRepository _osdControlRepo;
        private ToolStrip toolStrip;
        private ToolStripButton chkTopMost;
        private ToolStripButton chkHideBorder;
        private DockPanel dockPanel;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripTextBox tbTitle;
        private ToolStripLabel toolStripLabel1;
        private ToolStripLabel lbTitle;
        private ToolStripButton btSetDockingStyle;
        private ToolStripButton btShowTriggerWindow;
        /// <summary>
        /// Filters BCControls lazily, so each enumeration reflects the dock contents at that
        /// moment.
        /// </summary>
        private IEnumerable<IOSDControl> OSDControls => BCControls.Where(c => c is IOSDControl).Cast<IOSDControl>();
        private IEnumerable<BCUserControl> BCControls
        {
            get
            {
                // Iterates a snapshot of the dock contents and yields only direct child controls
                // of each dock window, not controls nested deeper.
                foreach (DockContent form in dockPanel.Contents.ToList())
                {
                    foreach (Control control in form.Controls)
                    {
                        if (control is BCUserControl bcUserControl)
                        {
                            yield return bcUserControl;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Controls that arrived while a layout file existed but had not yet been restored; drained
        /// and cleared by RestoreLayoutFromSavedXML.
        /// </summary>
        private List<BCUserControl> _controlsToBeAdded = new List<BCUserControl>();
        /// <summary>
        /// Controls currently docked; membership is checked by GetUniqueID, not by reference.
        /// </summary>
        private List<BCUserControl> _addedControls = new List<BCUserControl>();
        /// <summary>
        /// Stays false until the first restore tick finishes; while false and a layout file exists,
        /// AddOSDControlInternal queues instead of docking.
        /// </summary>
        private bool _isDockLoaded = false;
        /// <summary>
        /// Guards both lists between AddOSDControlInternal and the layout loader callback
        /// GetDockContentFromPersistString.
        /// </summary>
        private object _dockCreationLock = new object();

        private Coordinator _coordinator = null;
        private System.ComponentModel.IContainer components = null;

        public OSDContainer(Coordinator coordinator, OSDOutputControlRepository osdControlRepo)
        {
            // Only the date and time format of the global culture is copied onto a clone of the
            // thread culture, and the UI culture is then set to that same clone.
            if (Helper.GlobalCulture != null)
            {
                CultureInfo clonedCulture = (CultureInfo)Thread.CurrentThread.CurrentCulture.Clone();
                clonedCulture.DateTimeFormat = Helper.GlobalCulture.DateTimeFormat;
                Thread.CurrentThread.CurrentCulture = clonedCulture;
                Thread.CurrentThread.CurrentUICulture = Thread.CurrentThread.CurrentCulture;
            }

            InitializeComponent();
            this.Icon = Resources.KERNBC2024;
            Text = Resources.IXNODEXBalanceConnection;
            dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
            // set OSD-Dockingpanel theme
            if (ThemeManager.IsDarkMode)
            {
                dockPanel.Theme = new VS2015DarkTheme();
            }
            else
            {
                dockPanel.Theme = new VS2015LightTheme();
            }

            this._coordinator = coordinator;
            this._osdControlRepo = osdControlRepo;

            // Resets the shared repository flags for this new container; the closed flag is set
            // back to true in OSDContainer_FormClosed.
            OSDOutputControlRepository.Instance.IsOSDContainerClosed = false;
            OSDOutputControlRepository.Instance.IsConfirmationBoxEnabled = null;

            // The 2000 ms delay gives callers time to add controls, which get queued; the handler
            // stops the timer on its first tick so the restore runs once.
            _restoreLayoutTimer = new System.Windows.Forms.Timer();
            _restoreLayoutTimer.Interval = 2000;
            _restoreLayoutTimer.Tick += RestoreLayoutFromSavedXML;
            _restoreLayoutTimer.Start();

            // Runs every 200 ms for the whole life of the form and is only stopped when the form
            // closes.
            _repairOSDTimer = new System.Windows.Forms.Timer();
            _repairOSDTimer.Interval = 200;
            _repairOSDTimer.Tick += ClearNonWorkingOSDControls;
            _repairOSDTimer.Start();

            FormClosed += OSDContainer_FormClosed;
        }

        private void OSDContainer_FormClosed(object sender, FormClosedEventArgs e)
        {
            OSDOutputControlRepository.Instance.IsOSDContainerClosed = true;
            _repairOSDTimer.Stop();
            _repairOSDTimer.Dispose();
        }

        private void RestoreLayoutFromSavedXML(object sender, EventArgs e)
        {
            // LoadLayout runs first so the XML loader can claim queued controls; those are put
            // into _addedControls, so the loop below finds their IDs and skips them, and only
            // queued controls absent from the saved XML get new dock windows.
            LoadLayout();
            _restoreLayoutTimer.Stop();
            foreach (BCUserControl pending in _controlsToBeAdded.ToList())
            {
                AddOSDControlInternal((IOSDControl)pending, true);
                ((IOSDControl)pending).SetVisiMode(!chkHideBorder.Checked);
            }
            _controlsToBeAdded.Clear();
            btShowTriggerWindow.Checked = GetTriggerSelectedValue();
            // Set last, so any AddOSDControl call from now on docks immediately instead of
            // queuing.
            _isDockLoaded = true;
        }

        private void OSDContainer_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Window geometry, border style and top-most go to the coordinator, while the pane
            // arrangement is written separately as XML by SaveLayout.
            DockConfiguration dockConfiguration = new DockConfiguration();
            dockConfiguration.DockWindowSize = this.Size;
            dockConfiguration.MainDockPosition = this.Location;
            dockConfiguration.OSDBorderStyle = this.FormBorderStyle;
            dockConfiguration.IsAlwaysOnTop = this.TopMost;
            _coordinator?.SaveDockConfig(dockConfiguration);
            SaveLayout();
        }

        private void DockClosed(object sender, EventArgs e)
        {
            // The sender is the closing DockableContainer; dropping its control's ID from
            // _addedControls means a later add with that ID creates a new dock window instead of
            // being skipped.
            IOSDControl dock = (IOSDControl)((DockableContainer)sender).UserControl;
            _addedControls.RemoveAll((OSDcontrol) => ((IOSDControl)OSDcontrol).GetUniqueID() == dock.GetUniqueID());
        }

        private void btShowTriggerWindow_Click(object sender, EventArgs e)
        {
            // With CheckOnClick set, Checked already holds the new state when Click fires, and
            // that state is pushed to every output port that is not null.
            foreach (IOSDControl control in OSDControls)
            {
                if (control is IOSDOutputControl osdOutputControl)
                {
                    OSDOutputPort port = osdOutputControl.OutputPort;
                    if (port != null)
                    {
                        port.Configuration.ShowTriggerWindow = btShowTriggerWindow.Checked;
                        port.Check();
                    }
                }
            }
        }

        private void tbTitle_TextChanged(object sender, EventArgs e)
        {
            Text = tbTitle.Text;
            lbTitle.Text = Text;
        }

        private void chkHideBorder_CheckedChanged(object sender, EventArgs e)
        {
            // A checked hide-border button means borders are hidden, so the visibility passed on
            // is the inverse.
            ToggleBorder(!chkHideBorder.Checked);
            // WindowBordered is shown while borders are hidden and WindowNoBorder while they are
            // visible.
            chkHideBorder.Image = chkHideBorder.Checked ? Resources.WindowBordered : Resources.WindowNoBorder;
        }

        private void chkTopMost_CheckedChanged(object sender, EventArgs e)
        {
            TopMost = chkTopMost.Checked;
        }

        private void btSetDockingStyle_Click(object sender, EventArgs e)
        {
            // Toggles between the two styles; any style other than DockingSdi, including the
            // DockingWindow set in the constructor, switches to DockingSdi.
            switch (this.dockPanel.DocumentStyle)
            {
                case DocumentStyle.DockingSdi:
                    {
                        dockPanel.DocumentStyle = DocumentStyle.DockingWindow;
                        break;
                    }
                default:
                    {
                        dockPanel.DocumentStyle = DocumentStyle.DockingSdi;
                        break;
                    }
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Mirrors the form caption into both the editable title box and the label shown in
            // borderless mode.
            this.tbTitle.Text = this.lbTitle.Text = Text;
            this.chkTopMost.Checked = this.TopMost;
            // Applies the border mode from the current button state, which is unchecked on a fresh
            // form, giving the bordered layout.
            this.ToggleBorder();
            // Apply consistent theme colors
            ThemeManager.ApplyTheme(this, this.Handle);
            ThemeManager.ApplyThemeToToolStripComponents(tbTitle);
        }

        private void ActivateControl(object sender, EventArgs e)
        {
            // The helper's timer is kept so CancelActivateControl can disable it when the mouse
            // leaves the tool strip.
            _activaterTimer = Helper.TimerFormActivateEvent(this);
        }

        private void CancelActivateControl(object sender, EventArgs e)
        {
            _activaterTimer.Enabled = false;
        }

        private void ToggleBorder()
        {
            ToggleBorder(!chkHideBorder.Checked);
        }

        /// <summary>
        /// True gives a sizable bordered window with the full toolbar and editable title; false
        /// gives a borderless window showing only the title label and the border and docking
        /// buttons, with the strip in Flow layout.
        /// </summary>
        private void ToggleBorder(bool vis)
        {
            chkTopMost.Visible = vis;
            btShowTriggerWindow.Visible = vis;
            tbTitle.Visible = vis;
            lbTitle.Visible = !vis;
            toolStripLabel1.Visible = vis;

            SetDockTitlesVisible(vis);

            if (vis)
            {
                FormBorderStyle = FormBorderStyle.Sizable;
                toolStrip.LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow;

            }
            else
            {
                FormBorderStyle = FormBorderStyle.None;
                toolStrip.LayoutStyle = ToolStripLayoutStyle.Flow;
            }
        }

        private void SetDockTitlesVisible(bool vis)
        {
            foreach(DockContent content in this.dockPanel.Contents)
            {
                // Hides the help button, close button and icon of every dock window when
                // borderless, and tells each hosted control the same mode.
                content.HelpButton = vis;
                content.CloseButtonVisible = vis;
                content.ShowIcon = vis;
            }

            foreach (IOSDControl control in this.OSDControls )
            {
                control.SetVisiMode(vis);
            }
        }

        public void AddOSDControl(IOSDControl control)
        {
            // Marshals the work to the UI thread; any exception is logged and not rethrown to the
            // caller.
            this.InvokeSafe(new Action(() => {
                 try
                 {
                     this.AddOSDControlInternal(control);
                     // Gives the new control the current border mode so it matches controls
                     // already docked.
                     control.SetVisiMode(!chkHideBorder.Checked);
                 }
                 catch (Exception ex)
                 {
                     _logger.Error("Adding OSD Control failed.", ex);
                 }
             }));
        }

        private void AddOSDControlInternal(IOSDControl control, bool addControlDirectly = false)
        {
            lock (_dockCreationLock)
            {
                BCUserControl userControl = (BCUserControl)control;
                IOSDControl oSDOutputControl = (IOSDControl)userControl;

                // A control whose ID is already docked is not docked again; only the trigger
                // button is refreshed.
                int index = _addedControls.FindIndex((OSDcontrol) => ((IOSDControl)OSDcontrol).GetUniqueID() == oSDOutputControl.GetUniqueID());
                if (index == -1)
                {
                    // Example: a layout file exists, the restore tick has not run and
                    // addControlDirectly is false, so the control is queued here and the docking
                    // condition below is false; after the restore, or with no file, or with the
                    // direct flag, it is docked instead.
                    if (File.Exists(Helper.GetLayoutPathBasedOnType(false)) && !addControlDirectly && !_isDockLoaded)
                    {
                        if (!_controlsToBeAdded.Contains(userControl))
                        {
                            _controlsToBeAdded.Add(userControl);
                        }
                    }

                    if (addControlDirectly || _isDockLoaded || !File.Exists(Helper.GetLayoutPathBasedOnType(false)))
                    {
                        DockableContainer dockContent = new DockableContainer();
                        dockContent.UserControl = userControl;
                        dockContent.UUID = oSDOutputControl.GetUniqueID();
                        dockContent.FormClosed += DockClosed;
                        _addedControls.Add(userControl);
                        // When a pane and content exist, the new window splits the first pane and
                        // takes its bottom half; otherwise it becomes the first document.
                        DockPane dockPane = this.dockPanel.Panes.FirstOrDefault();
                        if (dockPane != null && this.dockPanel.Contents.Any())
                            dockContent.Show(dockPane, DockAlignment.Bottom, 0.5);
                        else
                            dockContent.Show(this.dockPanel, DockState.Document);
                    }
                }
                else
                {
                    userControl = _addedControls[index];
                }
                // Recomputed after every add, because the new control's port may be the first one
                // with the trigger window enabled.
                btShowTriggerWindow.Checked = GetTriggerSelectedValue();
                btShowTriggerWindow.Invalidate();
            }
        }

        private void SaveLayout()
        {
            try
            {
                // Writes only when the layout folder exists; failures are logged with the message
                // only, so closing goes on.
                if (Directory.Exists(Helper.GetLayoutFolderPath))
                {
                    this.dockPanel.SaveAsXml(Helper.GetLayoutPathBasedOnType(false));
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error saving OSD layout: " + ex.Message);
            }
        }

        private void LoadLayout()
        {
            try
            {
                if (_coordinator != null && _coordinator.InstanceConfiguration.DockConfiguration != null)
                {
                    this.Size = _coordinator.InstanceConfiguration.DockConfiguration.DockWindowSize;
                    // Example: a saved size of 0x0 or a height below 100 is replaced by 800x600.
                    if (this.Size.Width <= 0 || this.Size.Height < 100)
                    {
                        this.Size = new Size(800, 600);
                    }
                    this.Location = _coordinator.InstanceConfiguration.DockConfiguration.MainDockPosition;
                    // Either coordinator negative resets the whole position to (10, 10).
                    if (this.Location.X < 0 || this.Location.Y < 0)
                    {
                        this.Location = new Point(10, 10);
                    }
                    this.FormBorderStyle = _coordinator.InstanceConfiguration.DockConfiguration.OSDBorderStyle;
                    this.TopMost = _coordinator.InstanceConfiguration.DockConfiguration.IsAlwaysOnTop;
                    this.chkTopMost.Checked = this.TopMost;
                }
                if (File.Exists(Helper.GetLayoutPathBasedOnType(false)))
                {
                    // The loader asks GetDockContentFromPersistString for each saved window; the
                    // file path is resolved again here as at the existence check.
                    this.dockPanel.LoadFromXml(Helper.GetLayoutPathBasedOnType(false), GetDockContentFromPersistString);
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error loading OSD layout: " + ex.Message);
            }
        }

        /// <summary>
        /// The persist string is matched against unique IDs of queued controls; null is returned
        /// when none matches.
        /// </summary>
        private IDockContent GetDockContentFromPersistString(string persistString)
        {
            int index;
            lock (_dockCreationLock)
            {
                index = _controlsToBeAdded.FindIndex((control) => ((IOSDControl)control).GetUniqueID() == persistString);
                if (index != -1)
                {
                    DockableContainer dockContent = new DockableContainer();
                    dockContent.UserControl = _controlsToBeAdded[index];
                    dockContent.UUID = persistString;
                    dockContent.FormClosed += DockClosed;
                    // Recording the control here is what makes the restore loop skip it later.
                    _addedControls.Add(_controlsToBeAdded[index]);
                    return dockContent;
                }
            }
            return null;
        }

        public void RemoveOSDControl(IOSDControl control)
        {
            this.InvokeSafe(new Action(() => {
                 try
                 {
                     // The control is dropped from tracking before its window is torn down.
                     var uniqueIDToRemove = ((IOSDControl)control).GetUniqueID();
                     _addedControls.RemoveAll((OSDcontrol) => ((IOSDControl)OSDcontrol).GetUniqueID() == uniqueIDToRemove);
                     this.RemoveOSDControlInternal(control);
                }
                catch (Exception ex)
                {
                    _logger.Error("Removing OSD Control failed.", ex);
                }
            }));
        }

        private void RemoveOSDControlInternal(IOSDControl control)
        {
            BCUserControl userControl = (BCUserControl)control;
            // The control is disposed only when a pane containing it is found; the dock window is
            // closed regardless when it exists.
            DockPane dockPane = this.dockPanel.Panes.FirstOrDefault(p => userControl.HasParent(p));
            DockableContainer dockContent = this.dockPanel.Contents.OfType<DockableContainer>().FirstOrDefault(c => c.UserControl == userControl);
            if (dockPane != null)
            {
                dockPane.Controls.Remove(userControl);
                userControl.Dispose();
            }
            // Closing raises FormClosed and so DockClosed, which prunes _addedControls by the same
            // ID again.
            dockContent?.Close();
        }

        /// <summary>
        /// Returns true as soon as one output port has ShowTriggerWindow set; with no controls or
        /// no ports it returns false.
        /// </summary>
        private bool GetTriggerSelectedValue()
        {
            bool isSelected = false;
            foreach (IOSDControl control in OSDControls)
            {
                if (control is IOSDOutputControl osdOutputControl)
                {
                    OSDOutputPort port = osdOutputControl.OutputPort;
                    isSelected = port != null && port.Configuration.ShowTriggerWindow;
                    if (isSelected)
                    {
                        break;
                    }
                }
            }
            return isSelected;
        }

        public bool HasControl(IOSDControl control)
        {
            BCUserControl userControl = (BCUserControl)control;
            // Answers by calling HasParent on the control with this form.
            return userControl.HasParent(this);
        }

        /// <summary>
        /// Restart itself if one of OSD control is not working
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClearNonWorkingOSDControls(object sender, EventArgs e)
        {
            // Compares the theme's type name with the current dark-mode setting; on a mismatch the
            // form closes, which also saves its configuration and layout through
            // OSDContainer_FormClosing.
            var hasIncorrectTheme = !ThemeManager.IsDarkMode && dockPanel.Theme.ToString().Contains("VS2015DarkTheme") ||
                (ThemeManager.IsDarkMode && dockPanel.Theme.ToString().Contains("VS2015LightTheme"));

            if (hasIncorrectTheme)
            {
                Close();
            }
            else
            {
                //Added check for tbTitle textcolor to ensure correct theme is applied also on OSD controls
                if (!this.tbTitle.IsDisposed && ThemeManager.IsDarkMode && this.tbTitle.ForeColor != Color.White)
                {
                    ThemeManager.ApplyThemeToToolStripComponents(tbTitle);
                }       
                // Closes the form when any hosted control's unique ID appears in the coordinator's
                // IdOfCreatedOSDDiagrams.
                if (!_coordinator.IdOfCreatedOSDDiagrams.IsNullOrEmpty())
                {
                    var closedControls = OSDControls.Where(c => _coordinator.IdOfCreatedOSDDiagrams.Contains(c.GetUniqueID())).ToList();
                    if (closedControls.Count > 0)
                    {
                        Close();
                    }
                }

                // Keeps the trigger button in step with port settings changed outside this form.
                btShowTriggerWindow.Checked = GetTriggerSelectedValue();
            }
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container when disposing and it exists, then defers to the
            // base form.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the tool strip and dock panel, applies sizes and texts from the form resources,
        /// and wires mouse enter and leave on the strip to the activation timer.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OSDContainer));
            this.toolStrip = new System.Windows.Forms.ToolStrip();
            this.chkTopMost = new System.Windows.Forms.ToolStripButton();
            this.chkHideBorder = new System.Windows.Forms.ToolStripButton();
            this.btSetDockingStyle = new System.Windows.Forms.ToolStripButton();
            this.btShowTriggerWindow = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.tbTitle = new System.Windows.Forms.ToolStripTextBox();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.lbTitle = new System.Windows.Forms.ToolStripLabel();
            this.dockPanel = new WeifenLuo.WinFormsUI.Docking.DockPanel();
            this.toolStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip
            // 
            resources.ApplyResources(this.toolStrip, "toolStrip");
            this.toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.chkTopMost,
            this.chkHideBorder,
            this.btSetDockingStyle,
            this.btShowTriggerWindow,
            this.toolStripSeparator1,
            this.tbTitle,
            this.toolStripLabel1,
            this.lbTitle});
            this.toolStrip.Name = "toolStrip";
            this.toolStrip.MouseEnter += new System.EventHandler(this.ActivateControl);
            this.toolStrip.MouseLeave += new System.EventHandler(this.CancelActivateControl);
            // 
            // chkTopMost
            // 
            resources.ApplyResources(this.chkTopMost, "chkTopMost");
            this.chkTopMost.CheckOnClick = true;
            this.chkTopMost.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.chkTopMost.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.GoTop;
            this.chkTopMost.Name = "chkTopMost";
            this.chkTopMost.CheckedChanged += new System.EventHandler(this.chkTopMost_CheckedChanged);
            // 
            // chkHideBorder
            // 
            resources.ApplyResources(this.chkHideBorder, "chkHideBorder");
            this.chkHideBorder.CheckOnClick = true;
            this.chkHideBorder.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.chkHideBorder.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.WindowNoBorder;
            this.chkHideBorder.Name = "chkHideBorder";
            this.chkHideBorder.CheckedChanged += new System.EventHandler(this.chkHideBorder_CheckedChanged);
            // 
            // btSetDockingStyle
            // 
            resources.ApplyResources(this.btSetDockingStyle, "btSetDockingStyle");
            this.btSetDockingStyle.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btSetDockingStyle.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.DockWindows;
            this.btSetDockingStyle.Name = "btSetDockingStyle";
            this.btSetDockingStyle.Click += new System.EventHandler(this.btSetDockingStyle_Click);
            // 
            // btShowTriggerWindow
            // 
            resources.ApplyResources(this.btShowTriggerWindow, "btShowTriggerWindow");
            this.btShowTriggerWindow.CheckOnClick = true;
            this.btShowTriggerWindow.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btShowTriggerWindow.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.ShowTriggerLight;
            this.btShowTriggerWindow.Name = "btShowTriggerWindow";
            this.btShowTriggerWindow.Click += new System.EventHandler(this.btShowTriggerWindow_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // tbTitle
            // 
            this.tbTitle.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.tbTitle.Name = "tbTitle";
            resources.ApplyResources(this.tbTitle, "tbTitle");
            this.tbTitle.TextChanged += new System.EventHandler(this.tbTitle_TextChanged);
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // lbTitle
            // 
            this.lbTitle.Name = "lbTitle";
            resources.ApplyResources(this.lbTitle, "lbTitle");
            // 
            // dockPanel
            // 
            this.dockPanel.AllowDrop = true;
            resources.ApplyResources(this.dockPanel, "dockPanel");
            this.dockPanel.Name = "dockPanel";
            // 
            // OSDContainer
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.dockPanel);
            this.Controls.Add(this.toolStrip);
            this.Name = "OSDContainer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.OSDContainer_FormClosing);
            this.toolStrip.ResumeLayout(false);
            this.toolStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
