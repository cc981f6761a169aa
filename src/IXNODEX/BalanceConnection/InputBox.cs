/*
 * Shows a modal dialog with a prompt, a text box and OK and Cancel buttons, and returns the typed
 * text. Show puts the prompt, caption, default text and two optional callbacks into the form, then
 * blocks in ShowDialog. InputBox_Load copies those values into the controls when the form loads,
 * so they must be set before the form is shown. On OK, btnOK_Click checks the text with
 * VerifyPredicate, then asks OkFunction. Only when both pass does it store the text in
 * InputResponse and close with OK. An optional timer pulls the window to the front shortly after
 * construction.
 */
using IXNODEX;
using IXNODEX.BalanceConnection.GUI.Theme;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

namespace IXNODEX.BalanceConnection
{
    public class InputBox : Form
    {
        private System.Windows.Forms.Label lblPrompt;
        private System.Windows.Forms.Button btOK;
        private System.Windows.Forms.Button btCancel;
        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private String formCaption = string.Empty;
        private String formPrompt = string.Empty;

        private String inputResponse = string.Empty;
        private System.Windows.Forms.TextBox tbInput;
        private string defaultValue = string.Empty;

        public InputBox(bool bringToFront)
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            if (bringToFront)
            {
                myTimer = new System.Windows.Forms.Timer();
                myTimer.Tick += new EventHandler(myTimer_Tick);
                myTimer.Interval = 100;
                myTimer.Start();
            }
        }
        System.Windows.Forms.Timer myTimer;
        void myTimer_Tick(object sender, EventArgs e)
        {
            // Minimizes, restores and brings the window forward; the timer is stopped afterwards,
            // so this happens on the first tick only.
            WindowState = System.Windows.Forms.FormWindowState.Minimized;
            WindowState = System.Windows.Forms.FormWindowState.Normal;
            BringToFront();

            myTimer.Stop();
        }

        /// <summary>
        /// Reuses existingInputBox when one is given and otherwise creates a new box; only a box
        /// created here is disposed here. Returns null when the dialog ends with anything but OK,
        /// such as Cancel, Escape through CancelButton or closing the window.
        /// </summary>
        public static String Show(String prompt, String title,
            String defaultValue, bool forceBringToFront = false,
            FormStartPosition position = FormStartPosition.WindowsDefaultLocation,
            Func<String, bool> predicate = null, InputBox existingInputBox = null,
            Func<String, bool> onValidInput = null)
        {
            InputBox ib;
            if (existingInputBox == null)
            {
                ib = new InputBox(forceBringToFront);
            }
            else
            {
                ib = existingInputBox;
            }
            ib.VerifyPredicate = predicate;
            ib.OkFunction = onValidInput;
            ib.StartPosition = position;
            ib.FormPrompt = prompt;
            ib.FormCaption = title;
            ib.DefaultValue = defaultValue;
            DialogResult result = ib.ShowDialog();
            // Read before the form may be disposed below.
            var response = ib.InputResponse;
            if (existingInputBox == null)
                ib.Dispose();

            if (result != DialogResult.OK)
                return null;

            // A reused box is closed here only after an OK result; a box created here has already
            // been disposed.
            if (existingInputBox != null)
            {
                ib.Close();
            }

            return response;
        }

        /// <summary>
        /// Bereinigt alle verwendeten Ressourcen.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();

                // The timer exists only when bringToFront was set, hence the null check.
                if (myTimer != null)
                    myTimer.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(InputBox));
            this.lblPrompt = new System.Windows.Forms.Label();
            this.btOK = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.tbInput = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // lblPrompt
            // 
            resources.ApplyResources(this.lblPrompt, "lblPrompt");
            this.lblPrompt.BackColor = System.Drawing.SystemColors.Control;
            this.lblPrompt.Name = "lblPrompt";
            // 
            // btOK
            // 
            resources.ApplyResources(this.btOK, "btOK");
            this.btOK.Name = "btOK";
            this.btOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.Name = "btCancel";
            this.btCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // tbInput
            // 
            resources.ApplyResources(this.tbInput, "tbInput");
            this.tbInput.Name = "tbInput";
            // 
            // InputBox
            // 
            this.AcceptButton = this.btOK;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.tbInput);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.lblPrompt);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InputBox";
            this.Load += new System.EventHandler(this.InputBox_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        #region Public Properties

        public String FormCaption
        {
            get { return this.formCaption; }
            set { this.formCaption = value; }
        }
        public String FormPrompt
        {
            get { return this.formPrompt; }
            set { this.formPrompt = value; }
        }

        public String InputResponse
        {
            get { return this.inputResponse; }
            set { this.inputResponse = value; }
        }

        public string DefaultValue
        {
            get { return this.defaultValue; }
            set { this.defaultValue = value; }
        }

        #endregion

        public Func<String, bool> VerifyPredicate { get; private set; }
        public Func<String, bool> OkFunction { get; private set; }

        /// <summary>
        /// Sets the Form Caption, Prompt, and default response.
        /// </summary>
        private void InputBox_Load(object sender, System.EventArgs e)
        {
            this.tbInput.Text = this.defaultValue;
            this.lblPrompt.Text = this.formPrompt;
            this.Text = this.formCaption;
            // The whole default text is selected, so typing replaces it; TopMost then keeps the
            // dialog above other windows.
            this.tbInput.SelectionStart = 0;
            this.tbInput.SelectionLength = tbInput.Text.Length;
            tbInput.Focus();
            TopMost = true;
            ThemeManager.ApplyTheme(this, Handle);
            BringToFront();
        }

        private void btnOK_Click(object sender, System.EventArgs e)
        {
            string input = tbInput.Text;
            if (VerifyPredicate != null)
            {
                try
                {
                    // A false result or an exception from the predicate shows a message and
                    // returns, which leaves the dialog open for another try.
                    if (!VerifyPredicate(input))
                    {
                        MessageBox.Show("Eingabe entspricht nicht dem geforderten Format.");
                        return;
                    }
                }
                catch (Exception exc)
                {
                    MessageBox.Show("Eingabe konnte nicht verarbeitet werden: " + exc.Flatten());
                    return;
                }
            }
            // OkFunction runs only after the predicate has passed; when it returns false, the
            // dialog stays open and InputResponse keeps its previous value.
            if (OkFunction == null || OkFunction(input) == true)
            {
                this.InputResponse = input;
                DialogResult = DialogResult.OK;
                Close();
            }
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
