/*
 * Settings panel that chooses the window a sequence step will activate, stored as
 * WindowIdentification XML in the step argument "WindowIdentification". OnLoad parses that XML
 * into three text boxes: process name, window class and window title. When the user leaves a box,
 * all three are combined into a new identification and written back to the step. Dragging from
 * picDrag highlights the top-level window under the pointer. Releasing fills the boxes from that
 * window and stores it. The _autoChanging counter keeps the Validated handlers from rebuilding
 * while the code fills the boxes itself.
 */
using System;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Remote;
using log4net;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.GUI.Theme;
using ManagedWinapi.Windows;
using System.Drawing;
using System.Diagnostics;
using System.IO;

namespace IXNODEX.BalanceConnection.GUI
{
    public class ActivateWindowCommandSettings
        : BaseCommandSettings
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ActivateWindowCommandSettings));

        #region ctor

        protected ActivateWindowCommandSettings()
            : this(null)
        {
        }


        public ActivateWindowCommandSettings(BCCommandSequenceStep step)
            : base(step)
        {
            InitializeComponent();

            // One highlighter is reused for every drag, and only one window is highlighted at a
            // time.
            _highlighter = new WindowHighlighter();

            // The search image shows while idle, and the app image shows while a drag is in
            // progress.
            _imgAppCross = Properties.Resources.Search;
            _imgApp = Properties.Resources.App;
            picDrag.Image = _imgAppCross;
        }

        #endregion

        #region Properties 

        /// <summary>
        /// Holds the last identification that was parsed or built. It stays null when the argument
        /// is missing or fails to parse.
        /// </summary>
        private WindowIdentification _windowIdentification;

        private WindowHighlighter _highlighter;

        private Bitmap _imgAppCross;

        const bool LimitToMainWindows = true;

        /// <summary>
        /// The top-level window highlighted during the current drag. It is null when nothing valid
        /// is under the pointer, so releasing then selects nothing.
        /// </summary>
        SystemWindow _hoveredWindow;

        /// <summary>
        /// True from a left-button press on picDrag until the mouse is released. The picture box
        /// captures the mouse on press, so MouseMove keeps arriving while the pointer is over other
        /// windows.
        /// </summary>
        bool _dragging;

        Bitmap _imgApp;

        /// <summary>
        /// The window last chosen by a drag. It is cleared when a drag ends over no valid window.
        /// </summary>
        SystemWindow _currentWindow;

        /// <summary>
        /// The cursor shown while a drag is in progress. It is loaded once and reused.
        /// </summary>
        Cursor _targetCursor;


        #endregion

        #region Event handlers

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // A parse failure is only logged. The text boxes then stay empty and the panel still
            // opens.
            string windowIdentificationXml = Step.GetArgumentValue("WindowIdentification");
            try
            {
                _windowIdentification = WindowIdentification.ParseXml(windowIdentificationXml);
            }
            catch (Exception ex)
            {
                _logger.Error(
                    "Window identification not correct: " + ex.FlatMessage());
            }
            if (_windowIdentification != null)
            {
                // Every node in the flattened hierarchy is checked. If two nodes use the same way
                // of identification, the later node's text ends up in the box.
                foreach (WindowIdentification subWI in _windowIdentification.HierarchyFlattened)
                {
                    if (subWI.WayOfIdentification == WindowIdentification.WaysOfIdentification.ProcessName)
                    {
                        tbProcessName.Text = subWI.TextIdentifier;
                    }
                    if (subWI.WayOfIdentification == WindowIdentification.WaysOfIdentification.Title)
                    {
                        tbWindowText.Text = subWI.TextIdentifier;
                    }
                    if (subWI.WayOfIdentification == WindowIdentification.WaysOfIdentification.ClassName)
                    {
                        tbWindowClass.Text = subWI.TextIdentifier;
                    }
                }
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// A counter rather than a flag, so nested increments stay balanced. While it is above
        /// zero, the Validated handlers return without rebuilding.
        /// </summary>
        int _autoChanging = 0;

        /// <summary>
        /// Validated fires after focus leaves the box. Each box rebuilds from all three values, not
        /// only its own.
        /// </summary>
        private void tbProcessName_Validated(object sender, EventArgs e)
        {
            if (_autoChanging > 0) return;
            BuildWindowIdentification();
        }

        private void tbWindowClass_Validated(object sender, EventArgs e)
        {
            if (_autoChanging > 0) return;
            BuildWindowIdentification();
        }

        private void tbWindowText_Validated(object sender, EventArgs e)
        {
            if (_autoChanging > 0) return;
            BuildWindowIdentification();
        }

        #endregion

        #region Utils

        private void BuildWindowIdentification()
        {
            try
            {
                // When the builder returns null, the step argument is cleared with null instead of
                // XML.
                this._windowIdentification =
                    AppPlainOutputPort.BuildWindowIdentificationFromRemembered(
                    tbProcessName.Text, tbWindowClass.Text, tbWindowText.Text, null);
                Step.SetArgument("WindowIdentification",
                    _windowIdentification == null ? null : _windowIdentification.ToXml());
            }
            catch (Exception ex)
            {
                // Errors are shown and not rethrown. If the build throws, both the field and the
                // step argument keep their previous values.
                CustomMessageBox.Show("Error building windows identification:\n" + ex.FlatMessage());
            }
        }

        /// <summary>
        /// The boxes are overwritten only when the flag is set and the window is non-null. A null
        /// window clears _currentWindow but leaves the boxes and the stored argument unchanged.
        /// </summary>
        private void SetTargetWindow(SystemWindow hWnd, bool overwriteRememberedStuff)
        {
            _currentWindow = hWnd;
            if (overwriteRememberedStuff && hWnd != null)
            {
                // The programmatic fill is wrapped in the counter, and the identification is built
                // exactly once afterwards from all three new values.
                _autoChanging++;
                tbProcessName.Text = hWnd.Process.ProcessName;
                tbWindowClass.Text = hWnd.ClassName;
                tbWindowText.Text = hWnd.Title;
                this.BuildWindowIdentification();
                _autoChanging--;
            }
        }

        #endregion

        #region Drag - event handlers

        /// <summary>
        /// Only the left button starts a drag. The hover state is reset so the first move
        /// highlights afresh.
        /// </summary>
        private void picDrag_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Left)
            {
                this._dragging = true;
                if (_targetCursor == null)
                {
                    using (MemoryStream cursorStream = new MemoryStream(Properties.Resources.TargetCursor))
                        _targetCursor = new Cursor(cursorStream);
                }
                this.Cursor = _targetCursor;
                this._hoveredWindow = null;
                this.picDrag.Image = this._imgApp;
            }
        }

        /// <summary>
        /// Any release ends the drag. The highlight is removed before the selection is stored, so
        /// the chosen window is not left highlighted.
        /// </summary>
        private void picDrag_MouseUp(object sender, MouseEventArgs e)
        {
            if (this._dragging)
            {
                this._dragging = false;
                this.Cursor = System.Windows.Forms.Cursors.Default;
                if (_hoveredWindow != null)
                    _highlighter.Unhighlight(_hoveredWindow);
                SetTargetWindow(_hoveredWindow, true);
                this._hoveredWindow = null;
                this.picDrag.Image = this._imgAppCross;
            }
        }

        private void picDrag_MouseMove(object sender, MouseEventArgs e)
        {
            if (!_dragging) return;

            // Uses Control.MousePosition in screen coordinates, because the coordinates in e are
            // relative to picDrag.
            SystemWindow window = SystemWindow.FromPoint(
                Control.MousePosition.X, Control.MousePosition.Y);

            if (window == null) return;

            // Compared before moving to the top parent. The early return therefore applies only
            // when the pointer is over the highlighted top-level window itself; over a child
            // window, the rest runs on every move.
            if (window.SafeEquals(_hoveredWindow)) return;

            window = WindowsHelper.ParentTop(window);

            Process thisProc = Process.GetCurrentProcess();

            // Windows of a process with this application's name, and the Progman window, are never
            // offered as targets.
            if (!window.Process.ProcessName.SafeEquals(thisProc.ProcessName)
                && !window.ClassName.In("Progman"))
            {
                // The previous highlight is removed first, so moving between targets leaves only
                // the newest one marked.
                if (_hoveredWindow != null)
                    _highlighter.Unhighlight(_hoveredWindow);

                _highlighter.Highlight(window);
                _hoveredWindow = window;
            }
            else
            {
                // Hover is cleared here, so releasing over this application or the Progman window
                // selects nothing.
                if (_hoveredWindow != null)
                    _highlighter.Unhighlight(_hoveredWindow);
                _hoveredWindow = null;
            }
        }
    
        #endregion

        #region Designer

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox tbWindowClass;
        private System.Windows.Forms.TextBox tbProcessName;
        private System.Windows.Forms.TextBox tbWindowText;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label labelSearch;
        private System.Windows.Forms.PictureBox picDrag;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            if (disposing && _targetCursor != null)
            {
                _targetCursor.Dispose();
                _targetCursor = null;
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ActivateWindowCommandSettings));
            this.label1 = new System.Windows.Forms.Label();
            this.tbWindowClass = new System.Windows.Forms.TextBox();
            this.tbProcessName = new System.Windows.Forms.TextBox();
            this.tbWindowText = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.labelSearch = new System.Windows.Forms.Label();
            this.picDrag = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.picDrag)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // tbWindowClass
            // 
            resources.ApplyResources(this.tbWindowClass, "tbWindowClass");
            this.tbWindowClass.Name = "tbWindowClass";
            this.tbWindowClass.TabStop = false;
            this.tbWindowClass.Validated += new System.EventHandler(this.tbWindowClass_Validated);
            // 
            // tbProcessName
            // 
            resources.ApplyResources(this.tbProcessName, "tbProcessName");
            this.tbProcessName.Name = "tbProcessName";
            this.tbProcessName.TabStop = false;
            this.tbProcessName.Validated += new System.EventHandler(this.tbProcessName_Validated);
            // 
            // tbWindowText
            // 
            resources.ApplyResources(this.tbWindowText, "tbWindowText");
            this.tbWindowText.Name = "tbWindowText";
            this.tbWindowText.TabStop = false;
            this.tbWindowText.Validated += new System.EventHandler(this.tbWindowText_Validated);
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // labelSearch
            // 
            resources.ApplyResources(this.labelSearch, "labelSearch");
            this.labelSearch.Name = "labelSearch";
            // 
            // picDrag
            // 
            resources.ApplyResources(this.picDrag, "picDrag");
            this.picDrag.Name = "picDrag";
            this.picDrag.TabStop = false;
            this.picDrag.MouseDown += new System.Windows.Forms.MouseEventHandler(this.picDrag_MouseDown);
            this.picDrag.MouseMove += new System.Windows.Forms.MouseEventHandler(this.picDrag_MouseMove);
            this.picDrag.MouseUp += new System.Windows.Forms.MouseEventHandler(this.picDrag_MouseUp);
            // 
            // ActivateWindowCommandSettings
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.tbWindowClass);
            this.Controls.Add(this.tbProcessName);
            this.Controls.Add(this.tbWindowText);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.labelSearch);
            this.Controls.Add(this.picDrag);
            this.Name = "ActivateWindowCommandSettings";
            ((System.ComponentModel.ISupportInitialize)(this.picDrag)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
