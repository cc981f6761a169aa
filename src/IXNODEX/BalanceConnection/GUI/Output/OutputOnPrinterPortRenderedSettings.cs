/*
 * A settings panel lets the user pick a printer and edit the list of print elements of an
 * OutputOnPrinterPortRendered. On load it fills the printer list, builds `_elements` from a
 * TypedClone of each of the output's elements, and starts a one-second timer that rebuilds the
 * list view while keeping the current selection. The edit group always shows `_selectedElement`,
 * the element of the selected row, together with the working `_font` and `_barcodeConfig`.
 * SaveCurrent writes those fields back whenever the selection changes and before ValidateForm
 * checks barcode patterns. Commit hands the printer name and element list back to Output, and
 * `_autoChanging` stops list rebuilds from being treated as user selection changes.
 */
using IXNODEX.BalanceConnection.Barcode;
using IXNODEX.BalanceConnection.Output;
using IXNODEX.BalanceConnection.GUI.Theme;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using IXNODEX.BalanceConnection.GUI.Properties;
using log4net;

namespace IXNODEX.BalanceConnection.GUI.Output
{
    /// <summary>
    /// <para>Configuration of the output on a printer port.</para> 
    /// </summary>
    public partial class OutputOnPrinterPortRenderedSettings : OutputPortControl, IBCSubForm, IValidatableIXNODEXForm
    {
        /// <summary>
        /// Used only for debug traces of list rebuilds, selection changes and saves.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OutputOnPrinterPortRenderedSettings));


        /// <summary>
        /// Passed on to the pattern dialog when the user edits an element's data pattern.
        /// </summary>
        private UserInstanceConfiguration _instanceConfiguration;

        /// <summary>
        /// Instance of rendered Printer Port
        /// </summary>
        public OutputOnPrinterPortRendered Output
        {
            get;
            private set;
        }

        /// <summary>
        /// Settings for all Printer Elements
        /// </summary>
        private List<PrintElementDefinition> _elements;

        /// <summary>
        /// The edited element
        /// </summary>
        private PrintElementDefinition _selectedElement;

        /// <summary>
        /// A Font for an Element
        /// </summary>
        private Font _font;

        /// <summary>
        /// A Barcode
        /// </summary>
        private BarcodeConfiguration _barcodeConfig;

        /// <summary>
        /// Automatic Changing
        /// </summary>
        private int _autoChanging;

        /// <summary>Override Form Title</summary>
        public override string Title
        {
            get
            {
                return Resources.PrinterRendered;
            }
        }

        /// <summary>
        /// <para>Configuration of the output on a printer port.</para> 
        /// </summary>
        public OutputOnPrinterPortRenderedSettings()
            : this(null, null)
        {
        }
        /// <summary>
        /// <para>Configuration of the output on a printer port.</para> 
        /// </summary>
        public OutputOnPrinterPortRenderedSettings(UserInstanceConfiguration instanceConfiguration, OutputOnPrinterPortRendered output)
        {
            // Editing controls are disabled while centralized settings are locked, and every click
            // handler also returns early in that case.
            InitializeComponent();
            _instanceConfiguration = instanceConfiguration;

            Output = output;
            EnableControls(!UserConfiguration.CentralizedSettingsLocked,
                btChangeFont,
                btBarcode,
                btEditPattern,
                cbIsPictureDataPath,
                tbOutputPattern,
                tbScalePercent,
                btAddOutputPattern,
                btRemoveOutputPattern,
                lvOutputElements,
                tbCoordinatesX,
                tbCoordinatesY
            );
        }

        /// <summary>
        /// Ticks every second to rebuild the list view from `_elements`, so edits saved by
        /// SaveCurrent appear in the rows.
        /// </summary>
        private Timer _updateTimer;

        /// <summary>
        /// <para>Initialization of output settings</para>
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            BuildListView();

            // Output is null when the parameterless designer constructor is used, so printer
            // lookup, element loading and the timer run only at run time.
            if (!IXNODEX.GUI.GUIHelper.IsDesignMode(this))
            {
                var names = PrinterHelper.PrinterNames;
                cbPrinterName.Items.Clear();
                foreach (var name in names)
                {
                    cbPrinterName.Items.Add(name);
                }
                cbPrinterName.Text = Output.PrinterName;

                // The panel edits this separate list, and Output only receives it again in Commit.
                _elements = Output.OutputElements.Select(x => x.TypedClone()).ToList();
                UpdateElements();

                _updateTimer = new Timer();
                _updateTimer.Tick += _updateTimer_Tick;
                _updateTimer.Interval = 1000;
                _updateTimer.Start();
            }
        }

        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            UpdateElements();
        }

        /// <summary>
        /// <para>Initialization of Resources in the List of Elements</para>
        /// </summary>
        private void BuildListView()
        {
            // Clear also removes the columns, so the five columns added here are exactly what
            // AddElementToList fills: type, pattern, font, scale and position.
            lvOutputElements.Clear();
            lvOutputElements.MultiSelect = false;
            lvOutputElements.HideSelection = false;
            lvOutputElements.View = View.Details;
            lvOutputElements.FullRowSelect = true;
            var columns = lvOutputElements.Columns;
            columns.Add(Resources.OutputElementCaption_Type, 70);
            columns.Add(Resources.OutputElementCaption_OutputPattern, 200);
            columns.Add(Resources.OutputElementCaption_Font, 130);
            columns.Add(Resources.OutputElementCaption_Scale, 70);
            columns.Add(Resources.OutputElementCaption_Position, 120);
        }

        /// <summary>
        /// <para>Add an Element to the List</para>
        /// </summary>
        private ListViewItem AddElementToList(PrintElementDefinition element)
        {
            ListViewItem item;
            if (element.IsBarcode)
                item = lvOutputElements.Items.Add("Barcode");
            else
                item = lvOutputElements.Items.Add(element.IsPicture
                    ? Resources.OutputElementCaption_Picture
                    : Resources.OutputElementCaption_Text);

            // The Tag links the row to its element, and GetSelectedPrintElementDefinition reads it
            // back from this Tag.
            item.Tag = element;
            // Each branch adds exactly one sub-item, so the column order stays the same for
            // elements with no pattern or no font.
            if (element.OutputPattern == null) item.SubItems.Add("");
            else item.SubItems.Add(element.OutputPattern.PatternString);

            if (element.FontName == null)
            {
                item.SubItems.Add("");
            }
            else
            {
                Font f;
                // A Font cannot have size zero, so a scale of 0 falls back to size 12. Any other
                // value multiplies 12, so a scale of 2 gives a 24-point preview font.
                if (element.ScalePercent == 0)
                {
                    f = new Font(element.FontName, 12);
                }
                else
                {
                    f = new Font(element.FontName, 12 * element.ScalePercent);
                }
                // For a barcode, the font column shows the barcode type instead of the font name,
                // drawn in the element's colour and font.
                if (element.IsBarcode)
                    item.SubItems.Add(element.BarcodeConfig.BarcodeType.ToString(), element.FontColor,
                        Color.White, f);
                else
                    item.SubItems.Add(f.Name, element.FontColor, Color.White, f);
            }
            item.SubItems.Add(element.ScalePercent.ToString());
            item.SubItems.Add("X: " + element.PositionX + " / Y: " + element.PositionY);
            return item;
        }

        /// <summary>
        /// <para>Rebuilds the list of elements and keeps the selection</para>
        /// </summary>
        private void UpdateElements()
        {
            // Clearing the items and setting Selected both raise SelectedIndexChanged, and the
            // raised counter makes that handler ignore them.
            _autoChanging++;

            var oldSelected = GetSelectedPrintElementDefinition();
            _logger.Debug("Updating elements: " + oldSelected);
            lvOutputElements.Items.Clear();
            foreach (var element in _elements)
            {
                var item = AddElementToList(element);
                // Rows are rebuilt in `_elements` order, and the row whose element matches the one
                // selected before the rebuild is selected again. A newly added element is
                // therefore not selected.
                if (oldSelected.SafeEquals(element))
                    item.Selected = true;
            }
            var newSelected = GetSelectedPrintElementDefinition();
            _logger.Debug("New selected: " + newSelected);

            _autoChanging--;
        }

        /// <summary>
        /// <para>Saving the Current Element and checking the barcode patterns</para>
        /// </summary>
        public override bool ValidateForm()
        {
            // Saving first means the field values still in the edit group are checked, not the
            // element's older state.
            SaveCurrent();
            int index = 0;
            foreach (PrintElementDefinition element in _elements)
            {
                if (element.IsBarcode)
                {
                    var pattern = element.OutputPattern.PatternString;
                    BarcodeTypes type = element.BarcodeConfig.BarcodeType;
                    if (!BarcodeChecker(pattern, type))
                    {
                        // `index` counts every element, so it matches the row position because
                        // UpdateElements adds rows in `_elements` order. Selecting the row raises
                        // the selection handler, which makes the failing element current before
                        // ShowCurrent fills its fields.
                        if (lvOutputElements.Items.Count > index)
                        {
                            lvOutputElements.Items[index].Selected = true;
                            lvOutputElements.Items[index].EnsureVisible();
                        }
                        ShowCurrent();
                        CustomMessageBox.Show(GetBarcodeErrorDescription(type), "");
                        tbOutputPattern.Focus();
                        return false;
                    }
                }
                index++;
            }

            return true;
        }

        /// <summary>
        ///  <para>Checking whether the Pattern string matches the barcode</para>
        /// </summary>
        /// <param name="pattern">To be chacked</param>
        /// <param name="barcodeType">The type of pattern</param>
        public static bool BarcodeChecker(string pattern, BarcodeTypes barcodeType)
        {
            // Blank input fails for every type. Otherwise the pattern is trimmed before matching,
            // so " 1234567 " passes EAN8.
            if (string.IsNullOrWhiteSpace(pattern))
                return false;
            pattern = pattern.Trim();
            switch (barcodeType)
            {
                case (BarcodeTypes.CodeEAN8):
                    // Exactly seven digits, one fewer than the eight of an EAN-8 symbol. For
                    // example, "1234567" passes and "12345678" fails.
                    return System.Text.RegularExpressions.Regex.IsMatch(pattern, @"^[0-9]{7}$");
                case (BarcodeTypes.CodeEAN13):
                    // Exactly twelve digits, one fewer than the thirteen of an EAN-13 symbol.
                    return System.Text.RegularExpressions.Regex.IsMatch(pattern, @"^[0-9]{12}$");
                case (BarcodeTypes.Code128):
                    // Any non-empty run of 7-bit ASCII characters, codes 0 to 127, passes.
                    return System.Text.RegularExpressions.Regex.IsMatch(pattern, @"^[\x00-\x7F]+$");
                case (BarcodeTypes.Code39):
                    // Letters, digits, space and the characters - . $ / + % are accepted. Because
                    // of IgnoreCase, lowercase letters also pass.
                    return System.Text.RegularExpressions.Regex.IsMatch(pattern, @"^[A-Z0-9 \-.\$/\+%]+$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                case (BarcodeTypes.CodeQR):
                case (BarcodeTypes.DataMatrix):
                case (BarcodeTypes.PDF417):
                    // Only the length is checked, so up to 300 characters of any kind pass.
                    return pattern.Length <= 300;
            }
            // Any type not listed above is rejected.
            return false;
        }

        /// <summary>
        /// <para>Getting an error for a barcode</para>
        /// </summary>
        private string GetBarcodeErrorDescription(BarcodeTypes type)
        {
            // The message matches the rule BarcodeChecker applied to the same type. A type with no
            // case gets the fixed English text below.
            switch (type)
            {
                case (BarcodeTypes.CodeEAN8):
                    return Resources.BarcodeEAN8Error;
                case (BarcodeTypes.CodeEAN13):
                    return Resources.BarcodeEAN13Error;
                case (BarcodeTypes.Code128):
                    return Resources.Barcode128Error;
                case (BarcodeTypes.Code39):
                    return Resources.Barcode39Error;
                case (BarcodeTypes.CodeQR):
                    return Resources.BarcodeQRError;
            }
            return "Unknown barcode format requirements.";
        }

        /// <summary>
        /// Copies the edit group back into the current element. Blank coordinate or scale boxes
        /// leave the element's stored values unchanged.
        /// </summary>
        private void SaveCurrent()
        {
            if (_selectedElement == null)
                return;
            _logger.Debug("SaveCurrent: " + _selectedElement);
            // The pattern is rebuilt from the text box, so text from the pattern dialog or typed
            // directly is stored the same way.
            _selectedElement.OutputPattern = new OutputPattern(tbOutputPattern.Text);
            _selectedElement.FontName = _font.Name;
            _selectedElement.FontColor = lbFontName.ForeColor;

            int parsed;
            if (int.TryParse(tbCoordinatesX.Text, out parsed))
                _selectedElement.PositionX = parsed;

            if (int.TryParse(tbCoordinatesY.Text, out parsed))
                _selectedElement.PositionY = parsed;

            _selectedElement.IsPicture = cbIsPictureDataPath.Checked;

            // `_barcodeConfig` is null after a font is picked, so saving then stores no barcode
            // configuration on the element.
            _selectedElement.BarcodeConfig = _barcodeConfig;
            if (int.TryParse(tbScalePercent.Text, out parsed))
                _selectedElement.ScalePercent = parsed;
        }

        /// <summary>
        /// <para>Displays current data</para>
        /// </summary>
        private void ShowCurrent()
        {
            // With no current element the whole edit group is disabled, so none of its fields can
            // be edited.
            if (_selectedElement == null)
            {
                gbEdit.Enabled = false;
                return;
            }

            gbEdit.Enabled = true;

            tbOutputPattern.Text = _selectedElement.OutputPattern.PatternString;
            // For a barcode, the font label shows the barcode type, the same value
            // AddElementToList shows in the font column.
            if (_selectedElement.IsBarcode) lbFontName.Text = _selectedElement.BarcodeConfig.BarcodeType.ToString();
            else lbFontName.Text = _selectedElement.FontName;
            lbFontName.ForeColor = _selectedElement.FontColor;
            tbCoordinatesX.Text = _selectedElement.PositionX.ToString();
            tbCoordinatesY.Text = _selectedElement.PositionY.ToString();
            cbIsPictureDataPath.Checked = _selectedElement.IsPicture;
            // `_barcodeConfig` is loaded from the element so that a later SaveCurrent writes the
            // same configuration back unless the user changes it.
            _barcodeConfig = _selectedElement.BarcodeConfig;
            tbScalePercent.Text = _selectedElement.ScalePercent.ToString();
        }

        /// <summary>
        /// <para>Setup Outputs of current configuration</para>
        /// </summary>
        public override void Commit()
        {
            Output.PrinterName = cbPrinterName.Text;
            // ToList gives Output its own list object holding the same element instances edited
            // here.
            Output.OutputElements = _elements.ToList();
        }

        /// <summary>
        /// <para>Click on "Pattern" button</para>
        /// </summary>
        private void btEditPattern_Click(object sender, EventArgs e)
        {
            if (UserConfiguration.CentralizedSettingsLocked)
                return;
            var pattern = GetCurrentPattern();
            // The dialog receives the OutputPattern built from the text box, and on OK the result
            // is read back from that same instance.
            DialogResult dialogResult = FormOutputPattern.ShowDialog(_instanceConfiguration, pattern,onlyRawData:true);
            if (dialogResult == DialogResult.OK)
            {
                tbOutputPattern.Text = pattern.PatternString;
            }
        }

        /// <summary>
        /// <para>Getting Current Pattern</para>
        /// </summary>
        private OutputPattern GetCurrentPattern()
        {
            return new OutputPattern(tbOutputPattern.Text);
        }

        /// <summary>
        /// <para>Click on the "Change Font" button</para>
        /// </summary>
        private void btChangeFont_Click(object sender, EventArgs e)
        {
            if (UserConfiguration.CentralizedSettingsLocked)
                return;
            using (var fd = new FontDialog())
            {
                fd.FontMustExist = true;
                fd.ShowEffects = true;
                fd.ShowColor = true;
                fd.AllowVerticalFonts = true;
                fd.Font = lbFontName.Font;
                fd.Color = lbFontName.ForeColor;
                // Min and max size are both 12, so only the face, style and colour are chosen
                // here. Element size comes from the scale value instead.
                fd.MaxSize = 12;
                fd.MinSize = 12;

                if (fd.ShowDialog() == DialogResult.OK)
                {
                    lbFontName.Text = fd.Font.Name;
                    lbFontName.ForeColor = fd.Color;
                    _font = fd.Font;
                    // Choosing a font clears the barcode setting, so text or picture and barcode
                    // are alternatives in the form.
                    _barcodeConfig = null;
                }
            }
        }

        private void btBarcode_Click(object sender, EventArgs e)
        {
            if (UserConfiguration.CentralizedSettingsLocked)
                return;
            using (var bd = new BarcodeDialog())
            {
                // The dialog opens with the current configuration, which is null when the element
                // has none.
                bd.BarcodeConfig = _barcodeConfig;
                if (bd.ShowDialog() == DialogResult.OK)
                {
                    _barcodeConfig = bd.BarcodeConfig;
                    lbFontName.Text = _barcodeConfig.BarcodeType.ToString();
                    lbFontName.ForeColor = Color.Black;
                    // `_font` is set so SaveCurrent has a font name to store for barcode elements.
                    // The colour is reset to black and the picture option is unchecked.
                    _font = new Font("Arial", lbFontName.Font.Size);
                    cbIsPictureDataPath.Checked = false;
                }
            }
        }

        /// <summary>
        /// <para>Retrieving Elements from the Selected List</para>
        /// </summary>
        private PrintElementDefinition GetSelectedPrintElementDefinition()
        {
            // MultiSelect is off, so at most one row is selected and its Tag is returned. With no
            // selection the result is null.
            var selectedItems = lvOutputElements.SelectedItems.Cast<ListViewItem>().ToList();
            if (selectedItems.Count == 0)
                return null;
            return (PrintElementDefinition)selectedItems.First().Tag;
        }

        /// <summary>
        /// <para>Changing the Printer Output List</para>
        /// </summary>
        private void lvOutputPatterns_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selection changes caused by UpdateElements or by this handler itself are ignored, so
            // the element being switched is not saved over with partly loaded fields.
            if (_autoChanging > 0)
                return;
            _logger.Debug("lvOutputPatterns_SelectedIndexChanged: " + _autoChanging);
            _autoChanging++;
            // The previous element must be saved before `_selectedElement` is replaced, or its
            // unsaved edits would be lost.
            SaveCurrent();
            _selectedElement = GetSelectedPrintElementDefinition();
            if (_selectedElement != null)
                _font = new Font(_selectedElement.FontName, 12);
            ShowCurrent();
            _autoChanging--;
        }

        /// <summary>
        /// <para>Clicking the «Add Print Item» button</para>
        /// </summary>
        private void btAddOutputPattern_Click(object sender, EventArgs e)
        {
            // The new element is added with default values and is not selected, so the user must
            // click its row to edit it.
            var element = new PrintElementDefinition();
            _elements.Add(element);
            UpdateElements();
        }

        /// <summary>
        /// <para>Clicking the «Remove Print Item» button</para>
        /// </summary>
        private void btRemoveOutputPattern_Click(object sender, EventArgs e)
        {
            var selected = GetSelectedPrintElementDefinition();
            if (selected == null)
                return;
            // The current element is cleared before the rebuild, so SaveCurrent and the selection
            // handler never write into the removed element, and ShowCurrent disables the edit
            // group.
            _elements.Remove(selected);
            _selectedElement = null;
            _font = null;
            ShowCurrent();
            UpdateElements();
        }
    }
}
