/*
 * Validates the typed text as a revision number when focus leaves, turning it red and cancelling
 * the move when it fails, and maps Value to and from Text, with a null value shown as an empty
 * field.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    /// <summary>
    /// A textbox that can contain 'revision numbers',
    /// but is null-able.
    /// </summary>
    public class RevisionNumberBox : TextBox
    {
        private IContainer components = null;

        /// <summary>
        /// Creates the normal empty state box.
        /// </summary>
        public RevisionNumberBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Cancel keeps the focus here; the base call runs afterwards, so Validating
        /// handlers see the colour and the cancel already set.
        /// </summary>
        protected override void OnValidating(CancelEventArgs e)
        {
            if (!IsValid())
            {
                ForeColor = Color.Red;
                e.Cancel = true;
            }
            else ForeColor = SystemColors.ControlText;
            base.OnValidating(e);
        }

        private bool IsValid()
        {
            // Blank or whitespace-only text counts as valid, so the field may be left empty.
            return (string.IsNullOrEmpty(Text) || Text.Trim() == "") || RevisionNumber.IsValid(Text); 
        }

        public RevisionNumber Value
        {
            get { return RevisionNumber.FromString(Text); }
            set {
                // Casting to object makes this a reference null test, bypassing any overloaded ==
                // on RevisionNumber.
                if ((object)value == null)
                    Text = "";
                else 
                    Text = value.ToString(); 
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);

        }
    }
}
