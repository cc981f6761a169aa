using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.GUI.Theme;
using IXNODEX.BalanceConnection.Output;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection.GUI.Output
{
	public class OutputsListControl : BCUserControl
	{
		#region constant and static variables

		private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(OutputsListControl));
		private const int WM_SETREDRAW = 0x0B;
		private System.Windows.Forms.Timer _timer;
		private System.Windows.Forms.Timer _activaterTimer;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
		private string _lastTreeViewStatus;
		private Coordinator _coordinator;
		#endregion


		#region properties
		public Coordinator? Coordinator
		{
			get
			{
				return _coordinator;
			}
			set
			{
				if (_coordinator != null)
					_coordinator.OutputsChanged -= _coordinator_OutputsChanged;
				_coordinator = value;
				if (_coordinator != null)
					_coordinator.OutputsChanged += _coordinator_OutputsChanged;

				RefreshTree(null);
			}
		}


		#endregion properties

		#region constructor

		public OutputsListControl() : this(null)
		{

		}
		#endregion

		private bool _isSettingsUnlocked = false;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Constructor for OutputsListControl.
		/// Initializes the control and sets up the context menu.
		/// Also initializes the _timer, _activaterTimer, and _lastTreeViewStatus variables.
		/// </summary>
		/// <param name="coordinator">The coordinator object.</param>
		public OutputsListControl(Coordinator? coordinator)
		{
			InitializeComponent();

			// important to conquer problem with flickering at update of treeview
			EnableDoubleBuffering(this.treeView);

			var imgList = new ImageList();
			imgList.ImageSize = new Size(toolStrip1.ImageScalingSize.Width - 4, toolStrip1.ImageScalingSize.Height - 4);
			imgList.Images.Add("ActiveOK", Properties.Resources.GreenSignal);
			imgList.Images.Add("ActiveUnknown", Properties.Resources.RedSignal);
			imgList.Images.Add("ActiveNOK", Properties.Resources.RedSignal);
			imgList.Images.Add("Active", Properties.Resources.EnablePort24);
			imgList.Images.Add("Inactive", Properties.Resources.DisablePort24);
			imgList.Images.Add("NotConfigured", Properties.Resources.Warning);
			imgList.Images.Add("Filter", Properties.Resources.Filter);
			imgList.ColorDepth = ColorDepth.Depth32Bit;
			treeView.ImageList = imgList;
			treeView.KeyDown += Delete_KeyDown;

			_timer = new System.Windows.Forms.Timer();
			_timer.Interval = 3000;
			_timer.Tick += _timer_Tick;
			_timer.Start();

			#region Check License
			// is app community + pro
			DisableBcOfLicense(btAddOutputAppPlain, BCLicenseModes.Standard);
			DisableBcOfLicense(btAddOutputAppGlobal, BCLicenseModes.Standard);

			// is excel community + pro
			DisableBcOfLicense(btAddOutputExcel, BCLicenseModes.Standard);

			// is file log community + pro
			DisableBcOfLicense(btAddOutputFileLog, BCLicenseModes.Standard);

			// is method community + pro
			DisableBcOfLicense(btAddOutputOnInput, BCLicenseModes.Standard);

			// is method pro
			DisableBcOfLicense(btAddOutputOnPrinterRaw, BCLicenseModes.Pro);

			// is method community + pro
			DisableBcOfLicense(btAddOutputOnPrinterRendered, BCLicenseModes.Standard);

			// is GDT pro
			DisableBcOfLicense(btAddOutputGDT, BCLicenseModes.Pro);

			// is HLpro, HL7 Port is in BETA, im"Developing"-Mode
			DisableBcOfLicense(btAddOutputHL7, BCLicenseModes.Pro);

			// is ODBC NEU sqlpro
			DisableBcOfLicense(btAddOutputSQL, BCLicenseModes.Pro);

			// is HTTPpro
			DisableBcOfLicense(btAddOutputHttp, BCLicenseModes.Pro);

			// is Shellpro
			DisableBcOfLicense(btAddOutputShell, BCLicenseModes.Pro);

			// is OSD community + pro
			DisableBcOfLicense(btAddOutputOSD, BCLicenseModes.Standard);

			// is Chart Community +pro
			DisableBcOfLicense(btAddOutputChart, BCLicenseModes.Standard);

			// is table Community +pro
			DisableBcOfLicense(btAddOutputTable, BCLicenseModes.Standard);

			// is OSD-log community +pro
			DisableBcOfLicense(btAddOutputOSDLog, BCLicenseModes.Standard);

			// is HISTOGRAM pro
			DisableBcOfLicense(btAddOutputHistogramm, BCLicenseModes.Pro);

			// is filter community
			DisableBcOfLicense(btAddFilterAveraging, BCLicenseModes.Standard);
			DisableBcOfLicense(btAddFilterValue, BCLicenseModes.Standard);
			DisableBcOfLicense(btAddFilterStableValues, BCLicenseModes.Standard);
			DisableBcOfLicense(btAddFilterTabular, BCLicenseModes.Standard);
			DisableBcOfLicense(btAddFilterNth, BCLicenseModes.Standard);
			DisableBcOfLicense(btAddFilterEveryTMs, BCLicenseModes.Standard);

			toolStripSeparator8.Visible = false;
			btAddOutputGDT.Visible = false;
			btAddOutputHL7.Visible = false;
			#endregion Check License

		}

		#region TreeView Supporting Methods

		/// <summary>
		/// Suspends drawing of a TreeView control by sending the WM_SETREDRAW message and calling BeginUpdate.
		/// This method is typically used to temporarily stop updating the TreeView display.
		/// </summary>
		/// <param name="tv">The TreeView control to suspend drawing for.</param>
		private void SuspendTreeViewDrawing(TreeView tv)
		{
			if (!tv.IsHandleCreated) return;
			SendMessage(tv.Handle, WM_SETREDRAW, new IntPtr(0), IntPtr.Zero);
			tv.BeginUpdate();
		}

		/// <summary>
		/// Resumes the drawing of a TreeView control by sending a WM_SETREDRAW message to the Windows API.
		/// </summary>
		/// <param name="tv">The TreeView control to resume drawing for.</param>
		private void ResumeTreeViewDrawing(TreeView tv)
		{
			if (!tv.IsHandleCreated) return;
			tv.EndUpdate();
			SendMessage(tv.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
			tv.Refresh();
		}

		/// <summary>
		/// Enables double buffering for the specified TreeView control to avoid flickering.
		/// </summary>
		/// <param name="tv">The TreeView control for which to enable double buffering.</param>
		private void EnableNativeDoubleBuffering(TreeView tv)
		{
			SendMessage(tv.Handle, 0x1100 + 44, IntPtr.Zero, new IntPtr(0x0004)); // TVM_SETEXTENDEDSTYLE
		}

		/// <summary>
		/// Handles the Timer Tick event.
		/// This method is called at a regular interval by the _timer control.
		/// It updates the status of the tree view based on the current outputs in the Coordinator.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">The event arguments.</param>
		private void _timer_Tick(object? sender, EventArgs e)
		{
			try
			{
				if (_coordinator == null || _coordinator.Outputs == null)
					return;

				// Restore previously disabled OSD Chart if it is being used to create other Output Methods
				RestoreOSDMethods();

				IEnumerable<IOutputPipelineElement> enumerable = _coordinator.Outputs;
				var outputs = enumerable
					.Where(o => !((IPipelinePackageSource)o).PackageSinks.SafeAny())
					.OrderBy(o => o.Description)
					.ThenBy(o => o.UserDescription.IsNullOrWhitespace() ? o.Description : o.UserDescription)
					.ToList();
				var newStatus = string.Join("|", outputs.Select(o =>
					$"{o.ID}:{o.Enabled}:{o.Description}:" +
					$"{string.Join(",", o.PackageSources?.Select(s => s.DescriptionWithUserDescription) ?? Enumerable.Empty<string>())}:" +
					$"{o.HasConfigurationError}:" +
					$"{o.LatestState?.IsOK.ToString() ?? "N/A"}"));

				if (newStatus != _lastTreeViewStatus)
				{
					_lastTreeViewStatus = newStatus;
					this.BeginInvokeSafe(() =>
					{
						this.SuspendTreeViewDrawing(this.treeView);
						this.RefreshTree(null);

						this.ResumeTreeViewDrawing(this.treeView);
					});
				}
			}
			catch (Exception exc)
			{
				_logger.Error("Error during refresh tick in Output methods: ", exc);
			}
		}

		#endregion TreeView Supporting Methods

		/// <summary>
		/// Handles the <see cref="E:IXNODEX.BalanceConnection.GUI.Output.OutputsListControl.Load" /> event.
		/// Calls the base class OnLoad method and refreshes the tree view.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

			RefreshTree(null);
		}

		/// <summary>
		/// Handles the Outputs Changed event of the Coordinator control.
		/// This method is triggered when the Coordinator's outputs change. It refreshes the tree view based on the new outputs.
		/// </summary>
		private void _coordinator_OutputsChanged()
		{
			this.BeginInvokeSafe(() => RefreshTree(null));
		}

		/// <summary>
		/// Refreshes the tree view based on the given new selected node tag.
		/// Preserves the selected node even if the node (with the given new selected node tag) is not found on re-building the tree.
		/// </summary>
		/// <param name="newSelectedNodeTag">The new selected node tag.</param>
		private void RefreshTree(object? newSelectedNodeTag)
		{
			if (this.IsDisposed)
				return;

			var oldState = TreeViewOldState.Build(treeView);

			treeView.BeginUpdate();
			try
			{
				IEnumerable<IOutputPipelineElement> enumerable = _coordinator.Outputs;
				var outputs = enumerable
					.Where(o => !((IPipelinePackageSource)o).PackageSinks.SafeAny())
					.ToList();

				oldState.SetNewSelected(newSelectedNodeTag);
				treeView.Nodes.Clear();
				treeView.ShowRootLines = false;

				//Add the parent node 
				var parent = new TreeNode(Properties.Resources.OutputMethods);
				parent.Expand();
				parent.ImageKey = _coordinator.Paused ? "ActiveUnknown" : "ActiveOK";
				parent.Tag = "Parent node";
				parent.SelectedImageKey = parent.ImageKey;
				treeView.Nodes.Add(parent);
				foreach (var output in outputs
					.OrderBy(p => p.Description)
					.ThenBy(p => p.UserDescription.IsNullOrWhitespace() ? p.Description : p.UserDescription))
				{
					TreeNode subtree = AddOutputNode(output, 1);
					parent.Nodes.Add(subtree);
				}

				oldState.Restore(true, true);

				parent.Expand();
			}
			finally
			{
				treeView.EndUpdate();
			}

			UpdateButtonState();
		}

		private void SelectNode(TreeNode? oldSelectedNode)
		{
		}

		/// <summary>
		/// Adds an output node to the tree view.
		/// </summary>
		/// <param name="output">The output pipeline element.</param>
		/// <param name="depth">The depth of the node in the tree.</param>
		/// <returns>The added tree node.</returns>
		private TreeNode AddOutputNode(IOutputPipelineElement output, int depth)
		{
			TreeNode node = new TreeNode(output.UserDescription.IsNullOrWhitespace() ? output.Description : output.UserDescription);
			node.Tag = output;

			if (Coordinator.DemoExpired)
			{
				node.ImageKey = "NotConfigured";
				node.Text += " !Demo expired!";
			}
			else if (output.HasConfigurationError)
			{
				node.ImageKey = "NotConfigured";
				if (output.LatestState != null && !output.LatestState.IsOK && output.Enabled)
					node.Text += " (" + output.LatestState.Message + ")";
			}
			else if (output is IOutputFilter)
			{
				node.ImageKey = "Filter";
			}
			else if (output.Enabled)
			{
				if (output.LatestState.IsOK)
				{
					node.ImageKey = "ActiveOK";
				}
				else
				{
					node.ImageKey = "ActiveNOK";
				}
			}
			else
			{
				node.ImageKey = "Inactive";
			}
			node.SelectedImageKey = node.ImageKey;

			if (depth < 30)
			{
				foreach (var p in output.PackageSources)
				{
					if (p is IOutputPipelineElement)
					{
						TreeNode subtree = AddOutputNode((IOutputPipelineElement)p, depth + 1);
						node.Nodes.Add(subtree);
					}
					else if (p is IInput)
					{
						TreeNode subtree = AddInputNode((IInput)p);
						node.Nodes.Add(subtree);
					}
					else throw new Exception("Unknown node type: " + p.GetType());
				}
			}


			return node;
		}

		/// <summary>
		/// Adds an input node to the tree.
		/// </summary>
		/// <param name="input">The input to be added.</param>
		/// <returns>The added input node.</returns>
		private TreeNode AddInputNode(IInput input)
		{
			TreeNode node = new TreeNode(input.Description);
			node.Tag = input;

			if (input.Enabled)
			{
				node.ImageKey = "Active";
			}
			else
			{
				node.ImageKey = "Inactive";
			}
			node.SelectedImageKey = node.ImageKey;

			return node;
		}

		/// <summary>
		/// Returns the selected thing based on the current selected node in the treeView.
		/// </summary>
		/// <returns>The selected thing, which can be an instance of IOutputPipelineElement or IInput.</returns>
		private Object? GetSelectedThing()
		{
			IOutputPipelineElement? x = treeView.SelectedNode.IfNotNull(x => x.Tag as IOutputPipelineElement);
			if (x != null)
				return x;
			else
			{
				IInput? y = treeView.SelectedNode.IfNotNull(x => x.Tag as IInput);
				if (y != null)
					return y;
				else
					return null;
			}
		}

		/// <summary>
		/// Event handler for the "Add" button click event.
		/// Shows the dropdown menu for adding new output methods.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutput_Click(object sender, EventArgs e)
		{
			btAddOutput.ShowDropDown();
		}

		/// <summary>
		/// Event handler for the "Remove" button click event.
		/// Removes the selected output methods.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btRemoveOutput_Click(object sender, EventArgs e)
		{
			RemoveOutputMethods();
		}


		/// <summary>
		/// Event handler for the "Add AppGlobal" button click event.
		/// Adds an AppGlobalOutputPort to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputAppGlobal_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new AppGlobalOutputPort();
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add AppPlain" button click event.
		/// Adds an AppPlainOutputPort to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputAppPlain_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new AppPlainOutputPort();
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add OSD Output" button click event.
		/// Adds an OSDOutputPort to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputOSD_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new OSDOutputPort(OSDTypes.Label);
			AddOutputAndOpenProperties(port);
		}


		/// <summary>
		/// Event handler for the "Add OSD-Log Output" button click event.
		/// Adds an OSDOutputPort of type OSDLog to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputOSDLog_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new OSDOutputPort(OSDTypes.Log);
			AddOutputAndOpenProperties(port);
		}



		/// <summary>
		/// Event handler for the "Add Chart" button click event.
		/// Adds an OSD Output Port with Chart type to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputChart_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new OSDOutputPort(OSDTypes.Chart);
			AddOutputAndOpenProperties(port);
		}


		/// <summary>
		/// Event handler for the "Histogramm" button click event.
		/// Adds an OSD Output Port with histogram type to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputHistogramm_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Pro, true))
				return;
			var port = new OSDOutputPort(OSDTypes.Histogram);
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Handles the button click event for adding a table output in OSD format.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event data.</param>
		private void btAddOutputTable_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new OSDOutputPort(OSDTypes.Tabular);
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add Output File Log" button click event.
		/// Adds a FileOutputPort to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputFileLog_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new FileOutputPort(FileRollingStrategy.IXNODEXDefault, OutputPattern.IXNODEXDefault);
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the Click event of the "Add Output On Input" button.
		/// Adds a new OutputOnInputPort with the specified format to the list of outputs.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputOnInput_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new OutputOnInputPort(OutputPattern.IXNODEXDefault);
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add Output On Printer Raw" button click event.
		/// Adds a new OutputOnPrinterPortRaw with the specified format to the output list.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputOnPrinter_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Pro, true))
				return;
			var port = new OutputOnPrinterPortRaw(OutputPattern.IXNODEXDefault);
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add Output On Printer Rendered" button click event.
		/// Adds a new OutputOnPrinterPortRendered with the specified format to the output list.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputOnPrinterRendered_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new OutputOnPrinterPortRendered();
			AddOutputAndOpenProperties(port);
		}


		/// <summary>
		/// Event handler for the "Add Output Excel" button click event.
		/// Adds an ExcelOutputPort to the list of output methods.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputExcel_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new ExcelOutputPort();
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the Click event of the "Add Output SQL" button.
		/// Adds an ODBC output port to the list of outputs.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputSQL_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Pro, true))
				return;
			var port = new ODBCOutputPort();
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the Click event of the btAddOutputShell button.
		/// Adds a new ShellExecuteOutputPort to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputShell_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Pro, true))
				return;
			var port = new ShellExecuteOutputPort();
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Http" button click event.
		/// Adds a new HttpClientOutputPort to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputHttp_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Pro, true))
				return;
			var port = new HttpClientOutputPort();
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add Output GDT" button click event.
		/// Adds a GDT output port to the list of outputs.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputGDT_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Pro, true))
				return;
			if (CustomMessageBox.Show(Properties.Resources.GDTHLWarning, Properties.Resources.Bestätigung, MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
				return;
			var port = new GDTOutputPort();
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add Output HL7" button click event.
		/// Adds a HL7 output port to the list of outputs.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputHL7_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Pro, true))
				return;

			if (CustomMessageBox.Show(Properties.Resources.GDTHLWarning, Properties.Resources.Bestätigung, MessageBoxButtons.YesNo) != System.Windows.Forms.DialogResult.Yes)
				return;
			var port = new HL7OutputPort();
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the Click event of the "Add Output OPC" button.
		/// Adds an OPC Server output port to the list of outputs.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddOutputOPC_Click(object sender, EventArgs e)
		{
			var port = new OPCServerOutputPort();
			AddOutputAndOpenProperties(port);
		}

		/// <summary>
		/// Handles the NodeMouseDoubleClick event of the TreeView control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void treeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			btContextProperties_Click(sender, e);
		}

		/// <summary>
		/// Event handler for the "Properties" context menu item click event.
		/// Opens the properties window for the selected output pipeline element.
		/// </summary>
		/// <param name="sender">The object that raised the event.</param>
		/// <param name="e">An EventArgs containing the event data.</param>
		private void btContextProperties_Click(object sender, EventArgs e)
		{
			var output = GetSelectedThing() as IOutputPipelineElement;
			if (output == null)
				return;

			if (this._isSettingsUnlocked)
			{
				if (output is IOutputPort)
					OpenPropertiesForOutput((IOutputPort)output);
				if (output is IOutputFilter && SettingsUnlocked)
					OpenPropertiesForOutputFilter((IOutputFilter)output);
			}
		}

		/// <summary>
		/// Event handler for the AfterSelect event of the treeView control.
		/// Updates the button state based on the selected node.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event data.</param>
		private void treeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			UpdateButtonState();
		}

		/// <summary>
		/// Event handler for the mouse click event on a tree node.
		/// Updates the selected node in the tree view and displays the context menu if the output element is selected.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void treeView_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			((TreeView)sender).SelectedNode = e.Node;
			var output = GetSelectedThing() as IOutputPipelineElement;
			if (output == null) return;

			if (e.Button == MouseButtons.Right)
			{
				contextMenuStrip1.Show(treeView, e.Location);
			}
		}

		/// <summary>
		/// Updates the state of the control buttons based on the current settings and selection.
		/// </summary>
		private void UpdateButtonState()
		{
			_isSettingsUnlocked = !(UserConfiguration.SettingsLockedGlobal);

			EnableControls(this._isSettingsUnlocked,
							chkOutputEnabled,
							btAddOutput,
							btAddFilter,
							btRemoveOutput);

			var selectedItem = GetSelectedThing();

			chkOutputEnabled.Visible = false;

			btRemoveOutput.Visible = (selectedItem != null) && (selectedItem is IOutputPipelineElement) && SettingsUnlocked;

			// seperator visibility must be changed of the position of btRemoveOutput (wegen aktiviertem service lock)
			toolStripSeparator4.Visible = btRemoveOutput.Visible;

			IOutputPort? outputPort = null;
			if (selectedItem is IOutputPort)
			{
				outputPort = (IOutputPort)selectedItem;
				chkOutputEnabled.Visible = true;
				chkOutputEnabled.Image = outputPort.Enabled ? Properties.Resources.DisableIcon : Properties.Resources.EnableIcon;
				chkOutputEnabled.ToolTipText = outputPort.Enabled ? Properties.Resources.DisableOutput : Properties.Resources.EnableOutput;
			}

			// CONTEXts need this, cause the context menu hast his own dynamic update and doesnt wait for the next update tick of button state.
			chkContextEnable.Visible = chkOutputEnabled.Visible;
			chkContextEnable.Enabled = chkOutputEnabled.Enabled;
			chkContextEnable.Image = (outputPort != null && outputPort.Enabled) ? Properties.Resources.DisableIcon : Properties.Resources.EnableIcon;


			bool settingsUnlocked = (this._isSettingsUnlocked && UserConfiguration.CentralizedSettingsLocked == false);
			btRemoveOutput.Enabled = GetSelectedThing() != null & settingsUnlocked;
			btAddOutput.Enabled = settingsUnlocked;
			btAddFilter.Enabled = settingsUnlocked;
		}


		/// <summary>
		/// Event handler for the Click event of the chkOutputEnabled button.
		/// Checks if an OSD chart control needs to be unlocked and changes the status of the selected output.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void chkOutputEnabled_Click(object sender, EventArgs e)
		{
			object? sel = GetSelectedThing();
			// Checks and unlock the OSD dialog only if it is to be enabled
			CheckOSDForChartControlStatus(sel);
			ChangeOutputStatus(sel);
		}

		private void ChangeOutputStatus(object? sel = null)
		{
			if (sel is IOutputPort outputPort)
			{
				outputPort.Enabled = !outputPort.Enabled;
				outputPort.Check();
				// wenn diagramm deaktiviert wird, muss die Liste aktualisiert werden.
				if (_coordinator.IdOfCreatedOSDDiagrams.Contains(outputPort.ID.ToString()) && !outputPort.Enabled)
				{
					_coordinator.IdOfCreatedOSDDiagrams.Remove(outputPort.ID.ToString());
				}
			}
			RefreshTree(null);
			UpdateButtonState();
		}

		/// <summary>
		/// Handles the settings locked event.
		/// </summary>
		internal void OnSettingsLocked()
		{
			UpdateButtonState();
		}

		/// <summary>
		/// Event handler for the "Add Filter" button's "Tabular" click event.
		/// Adds a new TimeSyncOutputFilter to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddFilterTabular_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new TimeSyncOutputFilter(2000);
			AddOutputFilterAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add Filter on Nth weighing" button click event.
		/// Adds an OnlyNthFilter to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddFilterNth_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;

			var port = new OnlyNthFilter(10);
			AddOutputFilterAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add Filter Every T ms" button click event.
		/// Adds an EveryTMsFilter to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddFilterEveryTMs_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new EveryTMsFilter(1000);
			AddOutputFilterAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add Filter Value" button click event.
		/// Adds a new ValueFilter to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddFilterValue_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new ValueFilter(true);
			AddOutputFilterAndOpenProperties(port);
		}

		/// <summary>
		/// Event handler for the "Add Filter" button click event.
		/// Adds a new <see cref="StabilityFilter"/> to the list of outputs and opens its properties.
		/// </summary>
		/// <param name="sender">The sender of the event.</param>
		/// <param name="e">The event arguments.</param>
		private void btAddFilterStableValues_Click(object sender, EventArgs e)
		{
			if (!HasLicense(BCLicenseModes.Standard, true))
				return;
			var port = new StabilityFilter();
			AddOutputFilterAndOpenProperties(port);
		}

		/// <summary>
		/// Adds an output port to the coordinator and opens its properties.
		/// </summary>
		/// <param name="output">The output port to add.</param>
		private void AddOutputAndOpenProperties(IOutputPort output)
		{
			// Because of alternative OSD unlocking, a pre check has to be done, to unlock a locked diagram on the GUI
			CheckOSDForChartControlStatus(output);

			// Method added to settings
			_coordinator.AddOutput(output);

			bool keepClosed = false;
			//If OSD - do not open properties, when a seconds filter is bevore it.
			if (output is OSDOutputPort)
				if (output.PackageSources.Any())
					keepClosed = true;

			#region CreateExcelInstance
			// Creating new Excelinstance for a new ExcelOutputPort
			if (output is ExcelOutputPort excelPort)
			{
				// Creating new Excelinstance to ExcelInstanceManager
				ExcelInstance excelInstance = new ExcelInstance(output, output.ID.ToString());
				ExcelInstanceManager.addInstance(excelInstance);
			}
			#endregion CreateExcelInstance

			if (!keepClosed)
				OpenPropertiesForOutput(output);

			RefreshTree(output);
		}

		private void AddOutputFilterAndOpenProperties(IOutputFilter filter)
		{
			var selectedNode = GetSelectedThing() as IOutputPipelineElement;
			if (_coordinator.Outputs.Count() == 1)
				selectedNode = _coordinator.Outputs.First();

			bool insert = false;
			if (selectedNode != null)
				insert = (CustomMessageBox.Show(Properties.Resources.AddFilterWarning, Properties.Resources.IXNODEXBalanceConnection, MessageBoxButtons.YesNo) == DialogResult.Yes);

			_coordinator.AddOutput(filter);

			if (insert)
				selectedNode.AddSourceBefore(filter);

			OpenPropertiesForOutputFilter(filter);

			RefreshTree(filter);
		}

		/// <summary>
		/// Opens the properties window for the specified output port.
		/// </summary>
		/// <param name="output">The output port to display properties for.</param>
		private void OpenPropertiesForOutput(IOutputPort output)
		{
			WantToOpenWindowEvent e = new WantToOpenWindowEvent();
			e.SourceControl = this;
			e.UserControl = new FormOutputProperties(_coordinator, output);
			// Custom event -> RequestOpenWindow of MainForm must be triggered
			IXNODEX.DomainEvent.Raise(e);
		}

		/// <summary>
		/// Displays the properties dialog for the specified output filter.
		/// </summary>
		/// <param name="outputFilter">The output filter to display properties for.</param>
		private void OpenPropertiesForOutputFilter(IOutputFilter outputFilter)
		{
			WantToOpenWindowEvent e = new WantToOpenWindowEvent();
			e.SourceControl = this;
			e.UserControl = new FormOutputFilterProperties(_coordinator, outputFilter);
			// Custom event -> RequestOpenWindow of MainForm must be triggered
			IXNODEX.DomainEvent.Raise(e);
		}

		private void chkContextEnable_Click(object sender, EventArgs e)
		{
			// ToolStripMenuItem can pass all ToStripButton functions, no changes needed
			chkOutputEnabled_Click(sender, e);
		}

		private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
		}

		private void btLatestPackages_Click(object sender, EventArgs e)
		{
			var output = GetSelectedThing() as IOutputPipelineElement;
			if (output == null)
				return;
			var form = new FormOutputLatestReceived(output);
			form.ShowFloating();
		}

		private void btAddOutput_DropDownOpening(object sender, EventArgs e)
		{
			// Do nothing
		}

		private void DisableBcOfLicense(ToolStripMenuItem item, BCLicenseModes licenseModeRequired)
		{
			if (this.LicenseMode < licenseModeRequired)
			{
				// create highlighted items for demo
				if (BCCoreAssemblyConfiguration.DemoExpired || this.LicenseMode == BCLicenseModes.Standard)
				{
					item.ForeColor = System.Drawing.Color.DarkSlateBlue;
				}
				if (!IsDemo)
				{
					item.Click += (sender, e) =>
					{
						FormLicenseAd.Show(licenseModeRequired);
					};
				}

				if (licenseModeRequired == BCLicenseModes.Pro)
				{
					item.Text += " (pro)";
				}
			}
		}

		private void ActivateControl(object sender, System.EventArgs e)
		{
			this._activaterTimer = Helper.TimerFormActivateEvent(this.ParentForm.ParentForm);
		}

		private void CancelActivateControl(object sender, System.EventArgs e)
		{
			this._activaterTimer.Enabled = false;
		}

		#region Delete Key Down

		/// <summary>
		/// Handles the key down event for a control.
		/// If the Delete key is pressed and the settings are unlocked, it triggers the RemoveOutputMethods method.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The KeyEventArgs containing the event data.</param>
		private void Delete_KeyDown(object? sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete && SettingsUnlocked && !UserConfiguration.CentralizedSettingsLocked)
			{
				RemoveOutputMethods();
			}
		}

		/// <summary>
		/// Removes the selected output method from the tree view and the coordinator.
		/// </summary>
		private void RemoveOutputMethods()
		{
			var output = GetSelectedThing() as IOutputPipelineElement;
			if (output == null)
				return;

			if (CustomMessageBox.Show(Properties.Resources.WirklichLöschen, Properties.Resources.Bestätigung, MessageBoxButtons.YesNo) != DialogResult.Yes)
				return;

			_coordinator.RemoveOutput(output);
			RefreshTree(null);
		}

		#endregion

		#region OSD Chart Handling
		/// <summary>
		/// Checks if a diagram method is not currently active and unlocks it.
		/// </summary>
		/// <param name="sel">
		/// Variable to be checked.
		/// </param>
		/// <example>
		/// <code>
		/// object selection = GetSelectedThing();
		/// CheckOSDForChartControlStatus(selection);
		/// </code>
		/// </example>
		private void CheckOSDForChartControlStatus(object sel)
		{
			// Check if the passed object is an OSDOutputPort with relevant OSDChart type

			if (sel is OSDOutputPort port && (port.Configuration.OSDType == OSDTypes.Chart || port.Configuration.OSDType == OSDTypes.Histogram))
			{
				// Get a list of all outputs and check if any OSDChart output methods are enabled
				bool isAnyMethodEnabled = _coordinator.Outputs
					.ToList()
					.Any(op => op is OSDOutputPort osdPort && op.Enabled &&
							   (osdPort.Configuration.OSDType == OSDTypes.Chart || osdPort.Configuration.OSDType == OSDTypes.Histogram));

				if (!isAnyMethodEnabled)
				{
					// Add the ID of unlocked diagram to the list, where it will be locked again.
					_coordinator.IdOfCreatedOSDDiagrams.Add(port.ID.ToString());
				}
			}
		}

		/// <summary>
		/// Restores the OSD methods in the coordinator and checks if the _coordinator property is not null before proceeding.
		/// </summary>
		private void RestoreOSDMethods()
		{
			if (_coordinator != null && !_coordinator.IdOfCreatedOSDDiagrams.IsNullOrEmpty())
			{
				// iterate through a copy otherwise "System.InvalidOperationException: 'Collection was modified; enumeration operation may not execute.'"
				foreach (var savedDiagramID in _coordinator.IdOfCreatedOSDDiagrams.ToList())
				{
					var output = _coordinator.GetOutputByID(Guid.Parse(savedDiagramID));
					if (output != null && !output.Enabled)
					{
						// Lock the diagram again
						ChangeOutputStatus(output);
						// remove output from the list, so it wont get unlocked
						_coordinator.IdOfCreatedOSDDiagrams.Remove(savedDiagramID);
					}
				}
			}
		}
		#endregion

		private void EnableDoubleBuffering(TreeView treeView)
		{
			typeof(TreeView).InvokeMember("DoubleBuffered",
					System.Reflection.BindingFlags.SetProperty
					| System.Reflection.BindingFlags.Instance
					| System.Reflection.BindingFlags.NonPublic,
					null, treeView, new object[] { true });
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OutputsListControl));
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.btAddOutput = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputAppGlobal = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputAppPlain = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputExcel = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputFileLog = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputOnInput = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputOnPrinterRaw = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputOnPrinterRendered = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
			this.btAddOutputSQL = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputShell = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputHttp = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
			this.btAddOutputGDT = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputHL7 = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputOPC = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputOSD = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputChart = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputHistogramm = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputTable = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddOutputOSDLog = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddFilter = new System.Windows.Forms.ToolStripDropDownButton();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddFilterTabular = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddFilterAveraging = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddFilterEveryTMs = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddFilterNth = new System.Windows.Forms.ToolStripMenuItem();
			this.btAddFilterStableValues = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
			this.btAddFilterValue = new System.Windows.Forms.ToolStripMenuItem();
			this.btRemoveOutput = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.chkOutputEnabled = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
			this.btLatestPackages = new System.Windows.Forms.ToolStripButton();
			this.treeView = new System.Windows.Forms.TreeView();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.chkContextEnable = new System.Windows.Forms.ToolStripMenuItem();
			this.btContextProperties = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStrip1.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// toolStrip1
			// 
			resources.ApplyResources(this.toolStrip1, "toolStrip1");
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btAddOutput,
            this.btAddFilter,
            this.btRemoveOutput,
            this.toolStripSeparator1,
            this.chkOutputEnabled,
            this.toolStripSeparator4,
            this.btLatestPackages});
			this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.MouseEnter += new System.EventHandler(this.ActivateControl);
			this.toolStrip1.MouseLeave += new System.EventHandler(this.CancelActivateControl);
			// 
			// btAddOutput
			// 
			resources.ApplyResources(this.btAddOutput, "btAddOutput");
			this.btAddOutput.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem4,
            this.btAddOutputAppGlobal,
            this.btAddOutputAppPlain,
            this.toolStripSeparator2,
            this.toolStripMenuItem3,
            this.btAddOutputExcel,
            this.btAddOutputFileLog,
            this.toolStripSeparator5,
            this.toolStripMenuItem1,
            this.btAddOutputOnInput,
            this.btAddOutputOnPrinterRaw,
            this.btAddOutputOnPrinterRendered,
            this.toolStripSeparator6,
            this.btAddOutputSQL,
            this.btAddOutputShell,
            this.btAddOutputHttp,
            this.toolStripSeparator8,
            this.btAddOutputGDT,
            this.btAddOutputHL7,
            this.btAddOutputOPC,
            this.toolStripSeparator3,
            this.toolStripMenuItem2,
            this.btAddOutputOSD,
            this.btAddOutputChart,
            this.btAddOutputHistogramm,
            this.btAddOutputTable,
            this.btAddOutputOSDLog});
			this.btAddOutput.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.greenAdd;
			this.btAddOutput.Name = "btAddOutput";
			this.btAddOutput.DropDownOpening += new System.EventHandler(this.btAddOutput_DropDownOpening);
			// 
			// toolStripMenuItem4
			// 
			resources.ApplyResources(this.toolStripMenuItem4, "toolStripMenuItem4");
			this.toolStripMenuItem4.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			// 
			// btAddOutputAppGlobal
			// 
			resources.ApplyResources(this.btAddOutputAppGlobal, "btAddOutputAppGlobal");
			this.btAddOutputAppGlobal.Name = "btAddOutputAppGlobal";
			this.btAddOutputAppGlobal.Click += new System.EventHandler(this.btAddOutputAppGlobal_Click);
			// 
			// btAddOutputAppPlain
			// 
			resources.ApplyResources(this.btAddOutputAppPlain, "btAddOutputAppPlain");
			this.btAddOutputAppPlain.Name = "btAddOutputAppPlain";
			this.btAddOutputAppPlain.Click += new System.EventHandler(this.btAddOutputAppPlain_Click);
			// 
			// toolStripSeparator2
			// 
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			// 
			// toolStripMenuItem3
			// 
			resources.ApplyResources(this.toolStripMenuItem3, "toolStripMenuItem3");
			this.toolStripMenuItem3.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			// 
			// btAddOutputExcel
			// 
			resources.ApplyResources(this.btAddOutputExcel, "btAddOutputExcel");
			this.btAddOutputExcel.Name = "btAddOutputExcel";
			this.btAddOutputExcel.Click += new System.EventHandler(this.btAddOutputExcel_Click);
			// 
			// btAddOutputFileLog
			// 
			resources.ApplyResources(this.btAddOutputFileLog, "btAddOutputFileLog");
			this.btAddOutputFileLog.Name = "btAddOutputFileLog";
			this.btAddOutputFileLog.Click += new System.EventHandler(this.btAddOutputFileLog_Click);
			// 
			// toolStripSeparator5
			// 
			resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			this.toolStripSeparator5.Name = "toolStripSeparator5";
			// 
			// toolStripMenuItem1
			// 
			resources.ApplyResources(this.toolStripMenuItem1, "toolStripMenuItem1");
			this.toolStripMenuItem1.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			// 
			// btAddOutputOnInput
			// 
			resources.ApplyResources(this.btAddOutputOnInput, "btAddOutputOnInput");
			this.btAddOutputOnInput.Name = "btAddOutputOnInput";
			this.btAddOutputOnInput.Click += new System.EventHandler(this.btAddOutputOnInput_Click);
			// 
			// btAddOutputOnPrinterRaw
			// 
			resources.ApplyResources(this.btAddOutputOnPrinterRaw, "btAddOutputOnPrinterRaw");
			this.btAddOutputOnPrinterRaw.Name = "btAddOutputOnPrinterRaw";
			this.btAddOutputOnPrinterRaw.Click += new System.EventHandler(this.btAddOutputOnPrinter_Click);
			// 
			// btAddOutputOnPrinterRendered
			// 
			resources.ApplyResources(this.btAddOutputOnPrinterRendered, "btAddOutputOnPrinterRendered");
			this.btAddOutputOnPrinterRendered.Name = "btAddOutputOnPrinterRendered";
			this.btAddOutputOnPrinterRendered.Click += new System.EventHandler(this.btAddOutputOnPrinterRendered_Click);
			// 
			// toolStripSeparator6
			// 
			resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
			this.toolStripSeparator6.Name = "toolStripSeparator6";
			// 
			// btAddOutputSQL
			// 
			resources.ApplyResources(this.btAddOutputSQL, "btAddOutputSQL");
			this.btAddOutputSQL.Name = "btAddOutputSQL";
			this.btAddOutputSQL.Click += new System.EventHandler(this.btAddOutputSQL_Click);
			// 
			// btAddOutputShell
			// 
			resources.ApplyResources(this.btAddOutputShell, "btAddOutputShell");
			this.btAddOutputShell.Name = "btAddOutputShell";
			this.btAddOutputShell.Click += new System.EventHandler(this.btAddOutputShell_Click);
			// 
			// btAddOutputHttp
			// 
			resources.ApplyResources(this.btAddOutputHttp, "btAddOutputHttp");
			this.btAddOutputHttp.Name = "btAddOutputHttp";
			this.btAddOutputHttp.Click += new System.EventHandler(this.btAddOutputHttp_Click);
			// 
			// toolStripSeparator8
			// 
			resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
			this.toolStripSeparator8.Name = "toolStripSeparator8";
			// 
			// btAddOutputGDT
			// 
			resources.ApplyResources(this.btAddOutputGDT, "btAddOutputGDT");
			this.btAddOutputGDT.Name = "btAddOutputGDT";
			this.btAddOutputGDT.Click += new System.EventHandler(this.btAddOutputGDT_Click);
			// 
			// btAddOutputHL7
			// 
			resources.ApplyResources(this.btAddOutputHL7, "btAddOutputHL7");
			this.btAddOutputHL7.Name = "btAddOutputHL7";
			this.btAddOutputHL7.Click += new System.EventHandler(this.btAddOutputHL7_Click);
			// 
			// btAddOutputOPC
			// 
			resources.ApplyResources(this.btAddOutputOPC, "btAddOutputOPC");
			this.btAddOutputOPC.Name = "btAddOutputOPC";
			this.btAddOutputOPC.Click += new System.EventHandler(this.btAddOutputOPC_Click);
			// 
			// toolStripSeparator3
			// 
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			// 
			// toolStripMenuItem2
			// 
			resources.ApplyResources(this.toolStripMenuItem2, "toolStripMenuItem2");
			this.toolStripMenuItem2.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			// 
			// btAddOutputOSD
			// 
			resources.ApplyResources(this.btAddOutputOSD, "btAddOutputOSD");
			this.btAddOutputOSD.Name = "btAddOutputOSD";
			this.btAddOutputOSD.Click += new System.EventHandler(this.btAddOutputOSD_Click);
			// 
			// btAddOutputChart
			// 
			resources.ApplyResources(this.btAddOutputChart, "btAddOutputChart");
			this.btAddOutputChart.Name = "btAddOutputChart";
			this.btAddOutputChart.Click += new System.EventHandler(this.btAddOutputChart_Click);
			// 
			// btAddOutputHistogramm
			// 
			resources.ApplyResources(this.btAddOutputHistogramm, "btAddOutputHistogramm");
			this.btAddOutputHistogramm.Name = "btAddOutputHistogramm";
			this.btAddOutputHistogramm.Click += new System.EventHandler(this.btAddOutputHistogramm_Click);
			// 
			// btAddOutputTable
			// 
			resources.ApplyResources(this.btAddOutputTable, "btAddOutputTable");
			this.btAddOutputTable.Name = "btAddOutputTable";
			this.btAddOutputTable.Click += new System.EventHandler(this.btAddOutputTable_Click);
			// 
			// btAddOutputOSDLog
			// 
			resources.ApplyResources(this.btAddOutputOSDLog, "btAddOutputOSDLog");
			this.btAddOutputOSDLog.Name = "btAddOutputOSDLog";
			this.btAddOutputOSDLog.Click += new System.EventHandler(this.btAddOutputOSDLog_Click);
			// 
			// btAddFilter
			// 
			resources.ApplyResources(this.btAddFilter, "btAddFilter");
			this.btAddFilter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItem5,
            this.btAddFilterTabular,
            this.toolStripMenuItem7,
            this.btAddFilterAveraging,
            this.toolStripMenuItem6,
            this.btAddFilterEveryTMs,
            this.btAddFilterNth,
            this.btAddFilterStableValues,
            this.toolStripSeparator7,
            this.btAddFilterValue});
			this.btAddFilter.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.AddList;
			this.btAddFilter.Name = "btAddFilter";
			// 
			// toolStripMenuItem5
			// 
			resources.ApplyResources(this.toolStripMenuItem5, "toolStripMenuItem5");
			this.toolStripMenuItem5.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			// 
			// btAddFilterTabular
			// 
			resources.ApplyResources(this.btAddFilterTabular, "btAddFilterTabular");
			this.btAddFilterTabular.Name = "btAddFilterTabular";
			this.btAddFilterTabular.Click += new System.EventHandler(this.btAddFilterTabular_Click);
			// 
			// toolStripMenuItem7
			// 
			resources.ApplyResources(this.toolStripMenuItem7, "toolStripMenuItem7");
			this.toolStripMenuItem7.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			// 
			// btAddFilterAveraging
			// 
			resources.ApplyResources(this.btAddFilterAveraging, "btAddFilterAveraging");
			this.btAddFilterAveraging.Name = "btAddFilterAveraging";
			this.btAddFilterAveraging.Click += new System.EventHandler(this.btAddFilterStableValues_Click);
			// 
			// toolStripMenuItem6
			// 
			resources.ApplyResources(this.toolStripMenuItem6, "toolStripMenuItem6");
			this.toolStripMenuItem6.BackColor = System.Drawing.Color.DeepSkyBlue;
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			// 
			// btAddFilterEveryTMs
			// 
			resources.ApplyResources(this.btAddFilterEveryTMs, "btAddFilterEveryTMs");
			this.btAddFilterEveryTMs.Name = "btAddFilterEveryTMs";
			this.btAddFilterEveryTMs.Click += new System.EventHandler(this.btAddFilterEveryTMs_Click);
			// 
			// btAddFilterNth
			// 
			resources.ApplyResources(this.btAddFilterNth, "btAddFilterNth");
			this.btAddFilterNth.Name = "btAddFilterNth";
			this.btAddFilterNth.Click += new System.EventHandler(this.btAddFilterNth_Click);
			// 
			// btAddFilterStableValues
			// 
			resources.ApplyResources(this.btAddFilterStableValues, "btAddFilterStableValues");
			this.btAddFilterStableValues.Name = "btAddFilterStableValues";
			this.btAddFilterStableValues.Click += new System.EventHandler(this.btAddFilterStableValues_Click);
			// 
			// toolStripSeparator7
			// 
			resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
			this.toolStripSeparator7.Name = "toolStripSeparator7";
			// 
			// btAddFilterValue
			// 
			resources.ApplyResources(this.btAddFilterValue, "btAddFilterValue");
			this.btAddFilterValue.Name = "btAddFilterValue";
			this.btAddFilterValue.Click += new System.EventHandler(this.btAddFilterValue_Click);
			// 
			// btRemoveOutput
			// 
			resources.ApplyResources(this.btRemoveOutput, "btRemoveOutput");
			this.btRemoveOutput.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btRemoveOutput.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.Delete;
			this.btRemoveOutput.Name = "btRemoveOutput";
			this.btRemoveOutput.Click += new System.EventHandler(this.btRemoveOutput_Click);
			// 
			// toolStripSeparator1
			// 
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// chkOutputEnabled
			// 
			resources.ApplyResources(this.chkOutputEnabled, "chkOutputEnabled");
			this.chkOutputEnabled.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.chkOutputEnabled.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.EnableIcon;
			this.chkOutputEnabled.Name = "chkOutputEnabled";
			this.chkOutputEnabled.Click += new System.EventHandler(this.chkOutputEnabled_Click);
			// 
			// toolStripSeparator4
			// 
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			// 
			// btLatestPackages
			// 
			resources.ApplyResources(this.btLatestPackages, "btLatestPackages");
			this.btLatestPackages.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.btLatestPackages.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.LatestPackages;
			this.btLatestPackages.Name = "btLatestPackages";
			this.btLatestPackages.Click += new System.EventHandler(this.btLatestPackages_Click);
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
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
            this.chkContextEnable,
            this.btContextProperties});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// chkContextEnable
			// 
			resources.ApplyResources(this.chkContextEnable, "chkContextEnable");
			this.chkContextEnable.Image = global::IXNODEX.BalanceConnection.GUI.Properties.Resources.DisableIcon;
			this.chkContextEnable.Name = "chkContextEnable";
			this.chkContextEnable.Click += new System.EventHandler(this.chkContextEnable_Click);
			// 
			// btContextProperties
			// 
			resources.ApplyResources(this.btContextProperties, "btContextProperties");
			this.btContextProperties.Name = "btContextProperties";
			this.btContextProperties.Click += new System.EventHandler(this.btContextProperties_Click);
			// 
			// OutputsListControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.toolStrip1);
			this.Name = "OutputsListControl";
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton btRemoveOutput;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripDropDownButton btAddOutput;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputFileLog;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputSQL;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputOSD;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputExcel;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem btContextProperties;
		private System.Windows.Forms.ToolStripButton chkOutputEnabled;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputChart;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputTable;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputAppGlobal;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputAppPlain;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem3;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputOnInput;
		private System.Windows.Forms.ToolStripDropDownButton btAddFilter;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem btAddFilterTabular;
		private System.Windows.Forms.ToolStripMenuItem btAddFilterNth;
		private System.Windows.Forms.ToolStripMenuItem btAddFilterStableValues;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem7;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem6;
		private System.Windows.Forms.ToolStripMenuItem btAddFilterEveryTMs;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputOSDLog;
		private System.Windows.Forms.ToolStripMenuItem chkContextEnable;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripButton btLatestPackages;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputShell;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputHttp;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputOPC;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputHistogramm;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputOnPrinterRaw;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
		private System.Windows.Forms.ToolStripMenuItem btAddFilterValue;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputGDT;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputHL7;
		private System.Windows.Forms.ToolStripMenuItem btAddOutputOnPrinterRendered;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
		private System.Windows.Forms.ToolStripMenuItem btAddFilterAveraging;
	}
}
