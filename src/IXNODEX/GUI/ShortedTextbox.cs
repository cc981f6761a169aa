/*
 * Keeps a string Value, shows a read-only preview of it through a binding to ShortenedValue, and
 * lets the user edit it in a FormStringSelector dialog opened by the plus button. Each change of
 * Value raises PropertyChanged for both Value and ShortenedValue, which refreshes the bound
 * preview. Setting Rows or Greyed calls PerformLayout, so the layout handler reapplies colour,
 * sizes and the binding.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace IXNODEX.GUI
{
    [DefaultBindingProperty("Value")]
    public partial class ShortedTextbox : UserControl, INotifyPropertyChanged
    {
        private string _value = null;
        private string _title = null;

        private InputStringValidator _inputValidator = null;
        private IStringSelectableCollection _dataSource = null;
        private int _rows = 1;
        private bool _greyed = false;


        public ShortedTextbox()
        {
            // Set before InitializeComponent; the dialog receives this flag each time it opens.
            AskBeforeAdding = true;

            InitializeComponent();

            // Every PerformLayout, including those from Rows and Greyed, reruns the sizing and
            // rebinding below.
            this.Layout += ShortedTextbox_Layout;
        }

        [Category("Data")]
        public bool AskBeforeAdding { get; set; }

        [Category("Data")]
        public string Title { get { return _title; } set { _title = value; } }

        [Category("Data")]
        public IStringSelectableCollection DataSource { get { return _dataSource; } set { _dataSource = value; } }

        [Category("Data")]
        public InputStringValidator Validator { get { return _inputValidator; } set { _inputValidator = value; } }

        [Category("Data")]
        [Bindable(true, BindingDirection.TwoWay)]
        public string Value
        {
            get { return _value; }
            set
            {
                // Compared before trimming, so assigning the stored string again raises no events.
                if (_value != value)
                {
                    _value = value.TrimFull();
                    FirePropertyChanged("Value");
                    FirePropertyChanged("ShortenedValue");
                }
            }
        }

        public string ShortenedValue
        {
            // Recomputed on every read from Value with a limit of 25.
            get { return Value.Shorten(true, 25); }
        }


        [Category("Appearance")]
        public int Rows { get { return _rows; } set { _rows = value; this.PerformLayout(); } }

        [Category("Appearance")]
        public bool Greyed { get { return _greyed; } set { _greyed = value; this.PerformLayout(); } }


        private void ShortedTextbox_Layout(object sender, LayoutEventArgs e)
        {
            if (Greyed) tbText.BackColor = SystemColors.ControlLight;
            else tbText.BackColor = SystemColors.Window;

            // More than one row makes the box multiline and adds one font height per extra row,
            // e.g. a 20-pixel box with a 13-pixel font and Rows 3 becomes 20 + 13 × 2 = 46.
            if (Rows == 1)
            {
                tbText.Multiline = false;
            }
            else
            {
                // Going back to single line first measures one line's height, so repeated layouts
                // don't keep adding rows.
                tbText.Multiline = false;
                int currentHeight = tbText.Height;
                tbText.PerformLayout();
                tbText.Multiline = true;
                tbText.Height = currentHeight + tbText.Font.Height * (Rows - 1);
            }
            tbText.PerformLayout();
            // The button matches the box height and sits to its right, and the control height
            // follows the box.
            btPlus.Height = tbText.Height;
            tbText.Width = this.Width - btPlus.Width - 3;
            btPlus.Left = tbText.Right;
            this.Height = tbText.Location.Y + tbText.Height;

            // Clearing first keeps repeated layouts from stacking Text bindings.
            tbText.DataBindings.Clear();
            tbText.DataBindings.Add(new Binding("Text", this, "ShortenedValue"));
        }

        private void btPlus_Click(object sender, EventArgs e)
        {
            // The value is preloaded only when a data source exists, and Value changes only on OK.
            using (FormStringSelector selector = new FormStringSelector(Title))
            {
                selector.DataSource = DataSource;
                selector.Validator= Validator;
                if(DataSource!=null)selector.Value = DataSource.GetNewFromString(Value);
                selector.AskBeforeAdding = AskBeforeAdding;
                if (selector.ShowDialog() == DialogResult.OK)
                    Value = selector.Value.GetSelectableString();
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;
        private void FirePropertyChanged(String info)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(info));
        }

        #endregion

        

        private void tbText_TextChanged(object sender, EventArgs e)
        {
            
        }



    }
}
