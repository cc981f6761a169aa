/*
 * Lets the user pick an entry from a list shown over an IStringSelectableCollection, or type a new
 * text. On load, the text box is filled from Value and FillList builds the rows for the current
 * filter. Typing in the filter box rebuilds the list, and selecting a row copies its text into
 * tbValue. OK validates the trimmed text, looks it up in the source or creates it there, stores
 * the result in Value and closes. The _lastAction field decides which row Enter in the filter box
 * confirms. Without a source, the list shows only Value and OK wraps the text in a
 * SimpleStringSelectableString.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;


namespace IXNODEX.GUI
{
    public class FormStringSelector : Form
    {
        /// <summary>
        /// May be null. The list, adding and deleting all go through this source.
        /// </summary>
        private IStringSelectableCollection _dataSource;

        private Button btCancel;
        private Button btOK;
        private ListView lvItems;
        private TextBox tbValue;
        private Button btDelete;
        private Label lbTitleTextBox;
        private Label label1;
        private Label label2;
        private TextBox tbFilter;
        private ColumnHeader colText;
        private BindingSource formStringSelectorBindingSource;

        public IStringSelectableCollection DataSource
        {
            get => _dataSource;

            // Copies the source's Multiline onto the text box. Assigning null leaves the current
            // line mode unchanged.
            set
            {
                _dataSource = value;

                if (_dataSource != null)
                    Multiline = _dataSource.Multiline;
            }
        }

        /// <summary>
        /// Serves as both input and output. On load it fills the text box and preselects the row
        /// with the same string. After OK it holds the chosen or created entry. Cancel leaves it
        /// untouched.
        /// </summary>
        public IStringSelectable Value { get; set; } = null;
        /// <summary>
        /// Optional. When set, OK does nothing unless it accepts the cleaned input.
        /// </summary>
        public InputStringValidator Validator { get; set; }
        /// <summary>
        /// Consulted only when the typed text is not found in the source and the source allows
        /// adding.
        /// </summary>
        public bool AskBeforeAdding { get; set; } = false;

        /// <summary>
        /// Both flags are set together so that Enter inserts a line break. tbValue_KeyPress then
        /// stops treating Enter as OK.
        /// </summary>
        public bool Multiline
        {
            get => tbValue.AcceptsReturn;
            set
            {
                tbValue.AcceptsReturn = value;
                tbValue.Multiline = value;
            }
        }

        /// <summary>
        /// Enter in the filter box forces the first row only while this is "filtered".
        /// ChangeSelection switches it to "navigated", so Enter keeps the row chosen with the arrow
        /// keys.
        /// </summary>
        private string _lastAction = "filtered";

        private IContainer components = null;

        public FormStringSelector(string title)
        {
            InitializeComponent();
            this.Text = title;
        }

        private void FormStringSelector_Load(object sender, EventArgs e)
        {
            lbTitleTextBox.Text = this.Text + ":";
            tbFilter.Text = "";

            if (Value != null)
                tbValue.Text = Value.GetSelectableString().EnsureCarriageReturn();
            else
                tbValue.Text = "";

            // Without a source, the box is always editable and delete is hidden. btDelete_Click
            // relies on this because it does not check the source for null.
            if (DataSource == null)
            {
                tbValue.Enabled = true;
                btDelete.Visible = false;
            }
            else
            {
                tbValue.Enabled = DataSource.CanAdd;
                btDelete.Visible = DataSource.CanDelete;
            }

            FillList();
        }

        /// <summary>
        /// Runs every time the form gets focus. It prefers the filter box when the source filters
        /// itself; otherwise it focuses the value box only when the list is empty.
        /// </summary>
        private void FormStringSelector_Activated(object sender, EventArgs e)
        {
            if (DataSource != null && DataSource.HasInternalFilter)
                tbFilter.Focus();
            else if (lvItems.Items.Count == 0)
                tbValue.Focus();
        }

        /// <summary>
        /// Rebuilds every row for the current filter text. Tag keeps the IStringSelectable so the
        /// selection handlers can read the full string back.
        /// </summary>
        private void FillList()
        {
            var filter = tbFilter.Text;

            lvItems.Items.Clear();

            if (DataSource != null)
            {
                IEnumerable<IStringSelectable> ie = DataSource.GetData(filter);
                foreach (IStringSelectable item in ie)
                {
                    var checkStr = item.GetSelectableString();

                    //wenn Filter bereits intern angewendet wurde, neuerlich filtern unnötig
                    //Bei externer Filterung: wird nicht Teil des angezeigt, überspringen
                    if (!DataSource.HasInternalFilter && !Helper.Filters.FilterMatch(checkStr, filter))
                        continue;

                    ListViewItem lvi = new ListViewItem();
                    lvi.Tag = item;
                    // Rows show a one-line form of the text; the full text stays reachable through
                    // Tag.
                    lvi.Text = checkStr.FlattenMultilines();

                    // The match uses exact string equality. Preselecting a row also copies it into
                    // tbValue through SelectedIndexChanged.
                    if (Value != null && checkStr == Value.GetSelectableString())
                        lvi.Selected = true;

                    lvItems.Items.Add(lvi);
                }

            }
            else
            { //List kommt aus der Value-Property
                if (Value != null)
                {
                    ListViewItem lvi = new ListViewItem();
                    lvi.Tag = Value;
                    lvi.Text = Value.GetSelectableString().FlattenMultilines();
                    lvi.Selected = true;
                    lvItems.Items.Add(lvi);
                }
            }
        }

        private void btDelete_Click(object sender, EventArgs e)
        {
            if (!(lvItems.SelectedItems.Count > 0))
                return;

            if (!DataSource.CanDelete)
                return;

            if (MessageBox.Show("Sicher, dass sie den Eintrag löschen wollen?", "Löschen?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // The entry is removed from the source by its string, then the row is removed from
                // the list.
                DataSource.Delete((lvItems.SelectedItems[0].Tag as IStringSelectable).GetSelectableString());
                lvItems.SelectedItems[0].Remove();
            }
        }

        private void btOK_Click(object sender, EventArgs e)
        {
            // Carriage returns are removed and the text trimmed before validation and lookup, so
            // Get and the stored value see the same normalized string.
            var inputValue = tbValue.Text.RemoveCarriageReturn().TrimFull();

            if (Validator != null)
            {
                if (!Validator.Validate(inputValue))
                    return;
            }

            if (DataSource != null)
            {
                // Get returning null means the entry is not in the source. A found entry is used
                // as is, even when CanAdd is false. If the text is not found and CanAdd is false,
                // Value becomes null and the dialog still closes with OK.
                var inputStringSelectable = DataSource.Get(inputValue);

                if (DataSource.CanAdd)
                {
                    if (inputStringSelectable == null)
                    {
                        inputStringSelectable = DataSource.GetNewFromString(inputValue);

                        // Yes adds the new entry and No keeps it as Value without adding. Cancel
                        // returns and keeps the dialog open.
                        if (AskBeforeAdding)
                        {
                            var askResult = MessageBox.Show("Der angegebene Text ist noch nicht vorhanden, soll er zur Liste hinzugefügt werden?", "Hinzufügen?", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                            if (askResult == DialogResult.Cancel)
                                return;

                            if (askResult == DialogResult.Yes)
                                DataSource.Add(inputStringSelectable);
                        }
                        else
                            DataSource.Add(inputStringSelectable);
                    }
                }

                Value = inputStringSelectable;

            }
            else
            {
                Value = new SimpleStringSelectableString(inputValue, null);
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void lvItems_SelectedIndexChanged(object sender, EventArgs e)
        {
            // An empty selection is ignored, so the text box keeps the last chosen text.
            if (lvItems.SelectedItems.Count < 1)
                return;

            tbValue.Text = (lvItems.SelectedItems[0].Tag as IStringSelectable).GetSelectableString().EnsureCarriageReturn();
            btDelete.Enabled = true;
        }

        private void tbFilter_TextChanged(object sender, EventArgs e)
        {
            _lastAction = "filtered";
            FillList();
        }

        private void tbFilter_KeyPress(object sender, KeyPressEventArgs e)
        {
            // With rows present, Enter confirms the first row after filtering or the navigated row
            // after arrow keys. Selecting the row updates tbValue before OK reads it. With no
            // rows, the filter text becomes the value, which lets OK add it.
            if (e.KeyChar == '\r')
            {

                if (lvItems.Items.Count > 0)
                {
                    if (_lastAction == "filtered")
                        lvItems.Items[0].Selected = true;
                    btOK_Click(sender, e);
                }
                else
                {
                    tbValue.Text = tbFilter.Text;
                    btOK_Click(sender, e);
                }
            }
        }

        private void lvItems_DoubleClick(object sender, EventArgs e)
        {
            if (!(lvItems.SelectedItems.Count > 0))
                return;

            btOK_Click(sender, e);
        }

        private void lvItems_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (e.KeyChar == '\r')
            {
                if (lvItems.SelectedItems.Count > 0)
                    btOK_Click(sender, e);
            }
        }

        private void tbValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only in single-line mode does Enter confirm; in multiline mode it inserts a line
            // break.
            if (!this.Multiline && e.KeyChar == '\r')
                btOK_Click(sender, e);
        }

        /// <summary>
        /// Keys released in the filter box move the list selection, so the user can navigate
        /// without leaving the filter. Page keys jump 100 rows.
        /// </summary>
        private void tbFilter_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Down)
            {
                ChangeSelection(1);
                e.Handled = true;
            }

            if (e.KeyCode == Keys.Up)
            {
                ChangeSelection(-1);
                e.Handled = true;
            }

            if (e.KeyCode == Keys.PageDown || e.KeyCode == Keys.Next)
            {
                ChangeSelection(100);
                e.Handled = true;
            }

            if (e.KeyCode == Keys.PageUp || e.KeyCode == Keys.Prior)
            {
                ChangeSelection(-100);
                e.Handled = true;
            }
        }

        /// <summary>
        /// With no selection, the first row is selected regardless of offset. Example: with 5 rows,
        /// row 3 selected and offset 100, index 103 is passed to LimitToRange with bounds 0 and 4.
        /// </summary>
        private void ChangeSelection(int offset)
        {
            if (lvItems.Items.Count == 0)
                return;

            if (lvItems.SelectedIndices.Count == 0)
            {
                lvItems.Items[0].Selected = true;
            }
            else if (lvItems.SelectedIndices.Count == 1)
            {
                var newIdx = Helper.Numbers.LimitToRange(0, lvItems.Items.Count - 1, (lvItems.SelectedIndices[0] + offset));
                lvItems.SelectedItems[0].Selected = false;
                lvItems.Items[newIdx].Selected = true;
            }

            _lastAction = "navigated";
        }

        /// <summary>
        /// The components container owns the binding source created in InitializeComponent.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The list is single-select and full-row in Details view. HideSelection is false so the
        /// selected row stays visible while the filter box has focus. CancelButton makes Escape run
        /// btCancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FormStringSelector));
            this.btCancel = new Button();
            this.btOK = new Button();
            this.lvItems = new ListView();
            this.colText = new ColumnHeader();
            this.tbValue = new TextBox();
            this.formStringSelectorBindingSource = new BindingSource(this.components);
            this.btDelete = new Button();
            this.lbTitleTextBox = new Label();
            this.label1 = new Label();
            this.label2 = new Label();
            this.tbFilter = new TextBox();
            ((ISupportInitialize)(this.formStringSelectorBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // btCancel
            // 
            resources.ApplyResources(this.btCancel, "btCancel");
            this.btCancel.DialogResult = DialogResult.Cancel;
            this.btCancel.Name = "btCancel";
            this.btCancel.TabStop = false;
            this.btCancel.UseVisualStyleBackColor = true;
            this.btCancel.Click += new EventHandler(this.btCancel_Click);
            // 
            // btOK
            // 
            resources.ApplyResources(this.btOK, "btOK");
            this.btOK.Name = "btOK";
            this.btOK.UseVisualStyleBackColor = true;
            this.btOK.Click += new EventHandler(this.btOK_Click);
            // 
            // lvItems
            // 
            resources.ApplyResources(this.lvItems, "lvItems");
            this.lvItems.Columns.AddRange(new ColumnHeader[] { this.colText });
            this.lvItems.FullRowSelect = true;
            this.lvItems.HideSelection = false;
            this.lvItems.MultiSelect = false;
            this.lvItems.Name = "lvItems";
            this.lvItems.UseCompatibleStateImageBehavior = false;
            this.lvItems.View = View.Details;
            this.lvItems.SelectedIndexChanged += new EventHandler(this.lvItems_SelectedIndexChanged);
            this.lvItems.DoubleClick += new EventHandler(this.lvItems_DoubleClick);
            this.lvItems.KeyPress += new KeyPressEventHandler(this.lvItems_KeyPress);
            // 
            // colText
            // 
            resources.ApplyResources(this.colText, "colText");
            // 
            // tbValue
            // 
            this.tbValue.AccessibleRole = AccessibleRole.PageTabList;
            resources.ApplyResources(this.tbValue, "tbValue");
            this.tbValue.DataBindings.Add(new Binding("Text", this.formStringSelectorBindingSource, "Value", true));
            this.tbValue.Name = "tbValue";
            this.tbValue.KeyPress += new KeyPressEventHandler(this.tbValue_KeyPress);
            // 
            // formStringSelectorBindingSource
            // 
            this.formStringSelectorBindingSource.DataSource = typeof(FormStringSelector);
            // 
            // btDelete
            // 
            resources.ApplyResources(this.btDelete, "btDelete");
            this.btDelete.Name = "btDelete";
            this.btDelete.TabStop = false;
            this.btDelete.UseVisualStyleBackColor = true;
            this.btDelete.Click += new EventHandler(this.btDelete_Click);
            // 
            // lbTitleTextBox
            // 
            resources.ApplyResources(this.lbTitleTextBox, "lbTitleTextBox");
            this.lbTitleTextBox.Name = "lbTitleTextBox";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tbFilter
            // 
            resources.ApplyResources(this.tbFilter, "tbFilter");
            this.tbFilter.Name = "tbFilter";
            this.tbFilter.TextChanged += new EventHandler(this.tbFilter_TextChanged);
            this.tbFilter.KeyPress += new KeyPressEventHandler(this.tbFilter_KeyPress);
            this.tbFilter.KeyUp += new KeyEventHandler(this.tbFilter_KeyUp);
            // 
            // FormStringSelector
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.btCancel;
            this.Controls.Add(this.tbFilter);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.lbTitleTextBox);
            this.Controls.Add(this.btDelete);
            this.Controls.Add(this.tbValue);
            this.Controls.Add(this.lvItems);
            this.Controls.Add(this.btOK);
            this.Controls.Add(this.btCancel);
            this.Name = "FormStringSelector";
            this.Activated += new EventHandler(this.FormStringSelector_Activated);
            this.Load += new EventHandler(this.FormStringSelector_Load);
            ((ISupportInitialize)(this.formStringSelectorBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }
}
