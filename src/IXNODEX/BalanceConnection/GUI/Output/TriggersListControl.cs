/*
 * Shows the coordinator's triggers as a tree: a root node whose icon reflects whether the
 * coordinator is paused, one child per trigger sorted by name then description, and one grandchild
 * per command step. RefreshTriggersList rebuilds the whole tree and runs on load, on the
 * coordinator's TriggersChanged event, after an enable toggle or an add, and from a one-second
 * timer that rebuilds only when a joined status string of the triggers changes. Toolbar buttons,
 * the context menu, double-click and the Delete key act on the trigger held in the selected node's
 * Tag. UpdateButtonState gates those actions on SettingsUnlocked after each rebuild or selection.
 * A dockable wrapper hosts one instance filling its client area and forwards the settings-lock
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using WeifenLuo.WinFormsUI.Docking;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.BalanceConnection.GUI.Output;
using IXNODEX.BalanceConnection.Triggers;
using IXNODEX.BalanceConnection.GUI.Properties;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Linq.Expressions;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    public class TriggersListControl : BCUserControl
    {
        /// <summary>
        /// Window message id sent with wParam 0 to stop the tree repainting and with 1 to resume
        /// it, in SuspendTreeViewDrawing and ResumeTreeViewDrawing.
        /// </summary>
        private const int WM_SETREDRAW = 0x000B;
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
        /// <summary>
        /// Chains with a null coordinator, so no TriggersChanged subscription is made and the
        /// refresh tick returns early on every run.
        /// </summary>
        protected TriggersListControl()
            : this(null)
        {

        }

        private Coordinator _coordinator;

        // Simple-Timer (WinForms) für regelmäßiges Neuladen
        private Timer _refreshTimer;
        /// <summary>
        /// Holds the timer returned by Helper.TimerFormActivateEvent on toolbar mouse enter;
        /// CancelActivateControl disables it on mouse leave.
        /// </summary>
        private Timer _activaterTimer;

        /// <summary>
        /// Starts null, and string.Join returns an empty string even for no triggers, so the first
        /// tick with a non-null list always rebuilds.
        /// </summary>
        private string _lastTreeViewStatus;

        private System.ComponentModel.IContainer components = null;

        public TriggersListControl(Coordinator coordinator)
        {
            // Must run first because it creates treeView and toolStrip1, which the lines below
            // use.
            InitializeComponent();
            // ensure double buffering is enabled
            EnableDoubleBuffering(treeView);
            // also enable native double buffering via TVS_EX_DOUBLEBUFFER after the handle is created
            treeView.HandleCreated += (s, e) => EnableNativeDoubleBuffering(treeView);
            ImageList list = new ImageList();
            // Node icons are 4 pixels smaller than the toolbar scaling size in each dimension,
            // e.g. a 24x24 scaling size gives 20x20 icons.
            list.ImageSize = new Size(toolStrip1.ImageScalingSize.Width - 4, toolStrip1.ImageScalingSize.Height - 4);

            // These keys are the ImageKey values assigned in RefreshTriggersList, so a renamed key
            // must change in both places.
            list.Images.Add("Active", Resources.GreenSignal);
            list.Images.Add("Paused", Resources.RedSignal);
            list.Images.Add("Inactive", Resources.DisablePort24);
            list.Images.Add("Step", Resources.Go_Next_32);
            list.ColorDepth = ColorDepth.Depth32Bit;
            treeView.ImageList = list;
            // Delete_KeyDown removes the selected trigger when the Delete key is pressed in the
            // tree and settings are unlocked.
            treeView.KeyDown += Delete_KeyDown;

            if (coordinator != null)
            {
                _coordinator = coordinator;
                // Event abonnieren
                _coordinator.TriggersChanged += _coordinator_TriggersChanged;
            }

            // Initialisieren des Refresh-Timers
            _refreshTimer = new Timer();
            // Polls every 1000 ms; the tick compares a status string and rebuilds only on change.
            _refreshTimer.Interval = 1000;
            _refreshTimer.Tick += _refreshTimer_Tick;
            _refreshTimer.Start();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Before the first fill, every step whose CommandName is "ExcelSetCell" is removed
            // from each trigger's sequence; the null-conditional skips triggers without a
            // sequence.
            foreach (var trigger in _coordinator.Triggers)
            {
                ((BCCommandSequence)trigger.CommandSequence)?.Steps.RemoveAll(step => step.CommandName == "ExcelSetCell");
            }
            RefreshTriggersList(null);

            // Layout is suspended while every exact ToolStripButton and ToolStripSeparator takes
            // btAddTrigger's height; separators keep their width, and subclasses are skipped by
            // the exact type test.
            toolStrip1.SuspendLayout();

            foreach (var item in toolStrip1.Items)
            {
                if (item.GetType() == typeof(ToolStripButton))
                {
                    ToolStripButton button = item as ToolStripButton;
                    if (button == null)
                    {
                        continue;
                    }
                    button.Height = btAddTrigger.Height;
                }

                if (item.GetType() == typeof(ToolStripSeparator))
                {
                    ToolStripSeparator separator = item as ToolStripSeparator;
                    if (separator == null)
                    {
                        continue;
                    }
                    separator.Size = new Size(separator.Size.Width, btAddTrigger.Height);
                }
            }
            toolStrip1.ResumeLayout();
        }

        private void SuspendTreeViewDrawing(TreeView tv)
        {
            // Returns without effect before the native handle exists, since reading Handle would
            // create it.
            if (!tv.IsHandleCreated) return;
            SendMessage(tv.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
            tv.BeginUpdate();
        }

        private void ResumeTreeViewDrawing(TreeView tv)
        {
            if (!tv.IsHandleCreated) return;
            // Undoes the suspend in reverse order, then Refresh repaints once with the final
            // content.
            tv.EndUpdate();
            SendMessage(tv.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            tv.Refresh();
        }

        private void EnableNativeDoubleBuffering(TreeView tv)
        {
            const int TVM_SETEXTENDEDSTYLE = 0x1100 + 44; // TV_FIRST + 44
            const int TVS_EX_DOUBLEBUFFER = 0x0004;
            // Runs from HandleCreated because the message needs a native handle; a recreated
            // handle raises HandleCreated again, so the style is reapplied.
            SendMessage(tv.Handle, TVM_SETEXTENDEDSTYLE, IntPtr.Zero, new IntPtr(TVS_EX_DOUBLEBUFFER));
        }

        /// <summary>
        /// Wird vom Timer regelmäßig aufgerufen.
        /// Lädt die Trigger neu und aktualisiert die Liste.
        /// </summary>
        private void _refreshTimer_Tick(object sender, EventArgs e)
        {
            // Any exception is logged and swallowed, so the timer keeps ticking.
            try
            {
                if (_coordinator == null || _coordinator.Triggers == null) return;
                // Build a stable identity string for triggers (name, enabled, active, description)
                var status = string.Join("|", _coordinator.Triggers.Select(t => $"{t.Name}:{t.Enabled}:{t.IsActive}:{t.Description}"));
                if (status != _lastTreeViewStatus)
                {
                    // Stored before the rebuild is queued, so a rebuild that fails is not retried
                    // until the status changes again.
                    _lastTreeViewStatus = status;
                    // The rebuild is queued through BeginInvokeSafe and bracketed by
                    // suspend/resume drawing to avoid flicker.
                    this.BeginInvokeSafe(() => {
                        SuspendTreeViewDrawing(treeView);
                        RefreshTriggersList(null);
                        ResumeTreeViewDrawing(treeView);
                    });
                }
            }
            catch (Exception ex)
            {
                _logger.Error("Error during refresh tick in triggers: ", ex);
            }
        }

        /// <summary>
        /// Wird aufgerufen, wenn sich die Trigger geändert haben.
        /// Lädt die Liste neu.
        /// </summary>
        private void _coordinator_TriggersChanged()
        {
            // Rebuilds without the redraw suspension used by the tick.
            this.BeginInvokeSafe(() => RefreshTriggersList(null));
        }

        private void RefreshTriggersList(object newSelectedNodeTag)
        {
            // Queued calls can arrive after disposal, so a disposed control skips the rebuild.
            if (this.IsDisposed) return; // Prüfe, ob das Steuerelement bereits entsorgt wurde

            var triggers = _coordinator.Triggers;

            // Baum-State sichern
            var oldState = TreeViewOldState.Build(treeView);


            // Alle Nodes entfernen
            treeView.BeginUpdate();
            try
            {
                // The state captured by TreeViewOldState.Build before clearing is reapplied by
                // oldState.Restore after every node is re-added.
                treeView.Nodes.Clear();
                treeView.ShowRootLines = false;
                // Root-Node
                TreeNode treeNode = new TreeNode(Resources.Trigger);
                treeNode.Expand();
                // The root icon follows the coordinator's Paused flag, not the state of individual
                // triggers.
                treeNode.ImageKey = (_coordinator.Paused) ? "Paused" : "Active";
                treeNode.SelectedImageKey = treeNode.ImageKey;
                // A string Tag makes GetSelectedThing return null for the root, which disables the
                // trigger actions.
                treeNode.Tag = "Parent node";
                treeView.Nodes.Add(treeNode);

                foreach (IBCTrigger trigger in triggers.OrderBy(t => t.Name).ThenBy(p => p.Description))
                {
                    string triggerDescription = trigger.ToString();
                    // A ToString of exactly "Trigger" counts as no text, so the label is built
                    // only from device, operation or sequence name.
                    if (triggerDescription == "Trigger")
                        triggerDescription = null;

                    if (trigger.DeviceInstance != null)
                    {
                        // With a null description, this still yields the device text followed by
                        // ": ".
                        triggerDescription = $"{trigger.DeviceInstance.ToString()}: {triggerDescription}";
                    }
                    // An operation takes precedence over the sequence name. Example: ToString
                    // "Hotkey F5", no device or operation, and sequence "Seq" gives "Hotkey F5 ->
                    // Seq".
                    if (trigger.DeviceOperation != null)
                    {
                        if (triggerDescription != null) triggerDescription += " -> ";
                        triggerDescription += $"{trigger.DeviceOperation.ToString()}";
                    }
                    else if (trigger.CommandSequence != null && !trigger.CommandSequence.Name.IsNullOrWhitespace())
                    {
                        if (triggerDescription != null) triggerDescription += " -> ";
                        triggerDescription += trigger.CommandSequence.Name;
                    }
                    // Falls back to the not-configured resource text when nothing usable was
                    // collected.
                    if (triggerDescription.IsNullOrWhitespace())
                        triggerDescription = Resources.TriggerDescriptionNotConfigured;

                    TreeNode node = new TreeNode(triggerDescription);
                    node.Tag = trigger;

                    // Icon precedence: a disabled trigger is Inactive, an enabled but inactive one
                    // is Paused, and any other is Active.
                    if (!trigger.Enabled)
                    {
                        node.ImageKey = "Inactive";
                    }
                    else if (!trigger.IsActive)
                        node.ImageKey = "Paused";
                    else
                        node.ImageKey = "Active";
                    node.SelectedImageKey = node.ImageKey;

                    treeNode.Nodes.Add(node);
                    if (trigger.CommandSequence != null)
                    {
                        // Each step becomes a child labelled "Index: text", e.g. "3: …", with the
                        // Step icon; step nodes carry no Tag, so selecting one yields no trigger.
                        BCCommandSequence commands = (BCCommandSequence)trigger.CommandSequence;

                        foreach (var step in commands.Steps)
                        {
                            TreeNode stepNode = new TreeNode(step.Index.ToString() + ": " + step.ToString());
                            stepNode.ImageKey = "Step";
                            node.Nodes.Add(stepNode);
                        }
                    }

                }

                // Baum-State wiederherstellen
                oldState.Restore(true, true);

                // Root-Node expanden
                treeNode.Expand();
            }
            finally
            {
                // In finally so the tree is not left frozen if building throws.
                treeView.EndUpdate();
            }

            // The rebuild may change the selection, so the button states are recomputed.
            UpdateButtonState();
        }

        private void btAddTrigger_Click(object sender, EventArgs e)
        {
            // New triggers start as hotkey triggers that mark their key-down as handled.
            var trigger = new HotkeyTrigger
            {
                MarkKeyDownAsHandled = true
            };
            CreateTriggerAndOpenProperties(trigger);
        }

        /// <summary>
        /// Adds to the coordinator first, then requests the properties window, then rebuilds the
        /// list.
        /// </summary>
        private void CreateTriggerAndOpenProperties(BCTriggerBase trigger)
        {
            _coordinator.AddTrigger(trigger);
            OpenPropertiesForTrigger(trigger);
            RefreshTriggersList(trigger);
        }

        private void OpenPropertiesForTrigger(BCTriggerBase trigger)
        {
            FormSettingsProperties dialog = new FormSettingsProperties(_coordinator, trigger);
            WantToOpenWindowEvent ev = new WantToOpenWindowEvent();
            ev.SourceControl = this;
            ev.UserControl = dialog;
            // The properties editor is handed to whatever handles WantToOpenWindowEvent rather
            // than shown here.
            DomainEvent.Raise(ev, true);
        }

        private void btRemoveTrigger_Click(object sender, EventArgs e)
        {
            RemoveTrigger();
        }

        private void eigenschaftenToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var trigger = GetSelectedThing();
            if (trigger is BCTriggerBase triggerBase) OpenPropertiesForTrigger(triggerBase);
        }

        private void btEditTrigger_Click(object sender, EventArgs e)
        {
            var thing = GetSelectedThing();
            if (thing is BCTriggerBase trigger)
            {
                OpenPropertiesForTrigger(trigger);
            }
        }

        private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            var thing = GetSelectedThing();
            if (thing is BCTriggerBase trigger)
            {
                // Fires a trigger that is enabled and set up correctly; otherwise opens properties
                // only when settings are unlocked, and does nothing else.
                if (trigger.Enabled && trigger.IsSetupCorrectly)
                    SafeTrigger(trigger);
                else if (SettingsUnlocked)
                    OpenPropertiesForTrigger(trigger);
            }
        }

        private void chkEnable_Click(object sender, EventArgs e)
        {
            var thing = GetSelectedThing();
            if (thing is IBCTrigger trigger)
            {
                // Toggles and rebuilds at once; the only lock check is the button's enabled state
                // set by UpdateButtonState.
                trigger.Enabled = !trigger.Enabled;
                RefreshTriggersList(trigger);
            }
        }

        private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            ((TreeView)(sender)).SelectedNode = e.Node;
            if (e.Button == MouseButtons.Right)
            {
                contextMenuStrip1.Show(treeView, e.Location);
            }
        }

        private void UpdateButtonState()
        {
            var thing = GetSelectedThing();
            var trigger = thing as BCTriggerBase;
            // Applies the lock state to all listed items, then narrows remove to a selected
            // trigger and enable to a trigger node.
            EnableControls(SettingsUnlocked, chkEnable, eigenschaftenToolStripMenuItem, btEditTrigger, btAddTrigger, btRemoveTrigger);
            btRemoveTrigger.Enabled = GetSelectedThing() != null && SettingsUnlocked;

            var enabled = false;
            if (trigger != null)
            {
                chkEnable.Enabled = SettingsUnlocked;
                enabled = trigger.Enabled;
                // The icon and text show the action a click would take: Disable while the trigger
                // is enabled.
                chkEnable.Image = trigger.Enabled ? Resources.DisableIcon : Resources.EnableIcon;
                chkEnable.Text = trigger.Enabled ? Resources.Disable : Resources.Enable;
            }
            else
            {
                chkEnable.Enabled = false;
            }
            chkContextEnabled.Enabled = chkEnable.Enabled;
            // Uses the same rule; with no trigger selected, enabled stays false and EnableIcon is
            // shown.
            chkContextEnabled.Image = (enabled) ? Resources.DisableIcon : Resources.EnableIcon;
        }

        private object GetSelectedThing()
        {
            // Yields a trigger only for trigger nodes; root, step nodes or no selection give null.
            IBCTrigger trigger = treeView.SelectedNode.IfNotNull(x => x.Tag as IBCTrigger);
            if (trigger != null)
                return trigger;

            return null;
        }

        private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateButtonState();
        }

        internal void OnSettingsLocked()
        {
            UpdateButtonState();
        }

        private void btContextEnabled_Click(object sender, EventArgs e)
        {
            // The context item reuses the toolbar button, so both paths run chkEnable_Click.
            chkEnable.PerformClick();
        }

        private void btContextTrigger_Click(object sender, EventArgs e)
        {
            btTrigger_Click(sender, e);
        }

        private void btTrigger_Click(object sender, EventArgs e)
        {
            var trigger = GetSelectedThing() as IBCTrigger;
            if (trigger == null)
                return;

            SafeTrigger(trigger);
        }

        private static void SafeTrigger(IBCTrigger sel)
        {
            try
            {
                // Exceptions are shown in a message box prefixed "Trigger failed: " instead of
                // escaping the click handler.
                sel.Trigger(true, true);
            }
            catch (Exception ex)
            {
                Theme.CustomMessageBox.Show("Trigger failed: " + ex.Message);
            }
        }

        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
        }

        private void ActivateControl(object sender, EventArgs e)
        {
            // Passes the form two parent levels up; each mouse enter replaces the stored timer.
            _activaterTimer = Helper.TimerFormActivateEvent(this.ParentForm.ParentForm);
        }

        private void CancelActivateControl(object sender, EventArgs e)
        {
            _activaterTimer.Enabled = false;
        }

        private void Delete_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete && SettingsUnlocked)
            {
                RemoveTrigger();
            }
        }

        private void RemoveTrigger()
        {
            var trigger = treeView.SelectedNode?.Tag as IBCTrigger;
            if (trigger == null) return;

            // Only OK removes the trigger. No rebuild happens here, so the list relies on
            // TriggersChanged or the timer's status change.
            DialogResult userAnswer = Theme.CustomMessageBox.Show(Resources.DeleteTriggerWarning, Resources.DeleteInput, MessageBoxButtons.OKCancel);
            if (userAnswer == DialogResult.OK)
            {
                _coordinator.RemoveTrigger(trigger);
            }
        }

        private void EnableDoubleBuffering(TreeView treeView)
        {
            // DoubleBuffered is a protected Control property, so it is set through reflection.
            typeof(TreeView).InvokeMember(
                "DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty,
                null, treeView, new object[] { true }
            );
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TriggersListControl));
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.btAddTrigger = new System.Windows.Forms.ToolStripButton();
            this.btRemoveTrigger = new System.Windows.Forms.ToolStripButton();
            this.btEditTrigger = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.chkEnable = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btTrigger = new System.Windows.Forms.ToolStripButton();
            this.treeView = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.btContextTrigger = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.chkContextEnabled = new System.Windows.Forms.ToolStripMenuItem();
            this.eigenschaftenToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btAddTrigger,
            this.btEditTrigger,
            this.btRemoveTrigger,
            this.toolStripSeparator3,
            this.chkEnable,
            this.toolStripSeparator2,
            this.btTrigger});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.MouseEnter += new System.EventHandler(this.ActivateControl);
            this.toolStrip1.MouseLeave += new System.EventHandler(this.CancelActivateControl);
            // 
            // btAddTrigger
            // 
            this.btAddTrigger.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.greenAdd;
            resources.ApplyResources(this.btAddTrigger, "btAddTrigger");
            this.btAddTrigger.Name = "btAddTrigger";
            this.btAddTrigger.Click += new System.EventHandler(this.btAddTrigger_Click);
            // 
            // btRemoveTrigger
            // 
            this.btRemoveTrigger.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btRemoveTrigger.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.Delete;
            resources.ApplyResources(this.btRemoveTrigger, "btRemoveTrigger");
            this.btRemoveTrigger.Name = "btRemoveTrigger";
            this.btRemoveTrigger.Click += new System.EventHandler(this.btRemoveTrigger_Click);
            // 
            // btEditTrigger
            // 
            this.btEditTrigger.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btEditTrigger.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.EditConfig;
            resources.ApplyResources(this.btEditTrigger, "btEditTrigger");
            this.btEditTrigger.Name = "btEditTrigger";
            this.btEditTrigger.Click += new System.EventHandler(this.btEditTrigger_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // chkEnable
            // 
            this.chkEnable.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.DisableIcon;
            resources.ApplyResources(this.chkEnable, "chkEnable");
            this.chkEnable.Name = "chkEnable";
            this.chkEnable.Click += new System.EventHandler(this.chkEnable_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // btTrigger
            // 
            this.btTrigger.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.ShowTriggerLight;
            resources.ApplyResources(this.btTrigger, "btTrigger");
            this.btTrigger.Name = "btTrigger";
            this.btTrigger.Click += new System.EventHandler(this.btTrigger_Click);
            // 
            // treeView
            // 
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
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btContextTrigger,
            this.toolStripSeparator4,
            this.chkContextEnabled,
            this.eigenschaftenToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // btContextTrigger
            // 
            this.btContextTrigger.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.ShowTriggerLight;
            this.btContextTrigger.Name = "btContextTrigger";
            resources.ApplyResources(this.btContextTrigger, "btContextTrigger");
            this.btContextTrigger.Click += new System.EventHandler(this.btContextTrigger_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // chkContextEnabled
            // 
            this.chkContextEnabled.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.DisableIcon;
            this.chkContextEnabled.Name = "chkContextEnabled";
            resources.ApplyResources(this.chkContextEnabled, "chkContextEnabled");
            this.chkContextEnabled.Click += new System.EventHandler(this.btContextEnabled_Click);
            // 
            // eigenschaftenToolStripMenuItem
            // 
            this.eigenschaftenToolStripMenuItem.Name = "eigenschaftenToolStripMenuItem";
            resources.ApplyResources(this.eigenschaftenToolStripMenuItem, "eigenschaftenToolStripMenuItem");
            this.eigenschaftenToolStripMenuItem.Click += new System.EventHandler(this.eigenschaftenToolStripMenuItem_Click);
            // 
            // TriggersListControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.toolStrip1);
            this.ForeColor = System.Drawing.Color.Black;
            this.Name = "TriggersListControl";
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Shared by all instances; used by the refresh tick to log swallowed exceptions.
        /// </summary>
        private static readonly log4net.ILog _logger =
                         log4net.LogManager.GetLogger(typeof(TriggersListControl));
        private ToolStrip toolStrip1;
        private ToolStripButton btRemoveTrigger;
        private ToolStripButton chkEnable;
        private TreeView treeView;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem eigenschaftenToolStripMenuItem;
        private ToolStripButton btTrigger;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripMenuItem btContextTrigger;
        private ToolStripButton btEditTrigger;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem chkContextEnabled;
        private ToolStripSeparator toolStripSeparator4;
        private ToolStripButton btAddTrigger;
    }

    /// <summary>
    /// Dock panel wrapper that sets the window icon and hosts one TriggersListControl filling its
    /// client area.
    /// </summary>
    public class TriggersListControlDockable : BCDockContent
    {
        private TriggersListControl triggersListControl;

        protected TriggersListControlDockable()
            : this(null)
        {
        }

        private System.ComponentModel.IContainer components = null;

        public TriggersListControlDockable(Coordinator coordinator)
        {
            InitializeComponent();
            Icon = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.KERNBC2024;
            // The coordinator is passed straight through, so a null from the protected constructor
            // reaches the inner control.
            triggersListControl = new TriggersListControl(coordinator);
            triggersListControl.Dock = DockStyle.Fill;
            Controls.Add(triggersListControl);
        }

        public void OnSettingsLocked()
        {
            // Forwards the lock change so the inner control re-evaluates which buttons are
            // enabled.
            triggersListControl.OnSettingsLocked();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // TriggersListControlDockable
            // 
            this.ClientSize = new System.Drawing.Size(550, 456);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PortsListControlDockable";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
