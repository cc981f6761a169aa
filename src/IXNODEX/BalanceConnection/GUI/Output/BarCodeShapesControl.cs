/*
 * Edits one print element definition, either a barcode or a shape, through a single set of
 * controls whose meaning changes with the element type. Assigning BarShapeData refills the type
 * list and text boxes from the definition. The Leave handlers, the colour link and the type combo
 * then write values back into that same object while the user edits. SaveCurrent copies every
 * field back and returns an error text, which is empty when the values are accepted. EnumHelper
 * turns enum values into their Description text for display lists.
 */
namespace IXNODEX.BalanceConnection.GUI.Output
{
    using IXNODEX.BalanceConnection.Barcode;
    using IXNODEX.BalanceConnection.GUI.CustomControls;
    using IXNODEX.BalanceConnection.GUI.Properties;
    using IXNODEX.BalanceConnection.GUI.Theme;
    using IXNODEX.BalanceConnection.Output;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;


    public partial class BarCodeShapesControl : BCUserControl
    {
        /// <summary>
        /// Only stored and returned; nothing in this class reads it to change the layout.
        /// </summary>
        private bool _isShapeControls;

        /// <summary>
        /// Assigning this replaces the edited definition and repopulates every field at once.
        /// Handlers and SaveCurrent then change this same object in place, so the caller sees edits
        /// through its own reference.
        /// </summary>
        public PrintElementDefinition BarShapeData
        {
            get { return _barShapeData; }
            set { _barShapeData = value; UpdateFields(); }
        }

        public bool IsShapeControls
        {
            get { return _isShapeControls; }
            set { _isShapeControls = value; }
        }
        private PrintElementDefinition _barShapeData = null;

        /// <summary>
        /// The definition goes through the property after InitializeComponent, so UpdateFields
        /// finds the controls already created.
        /// </summary>
        public BarCodeShapesControl(PrintElementDefinition elementDefinition)

        {
            InitializeComponent();
            BarShapeData = elementDefinition;
        }
        /// <summary>
        /// Rebuilds the combo items for the current element type and fills the text boxes. Any
        /// exception is swallowed, which can leave the fields partly filled.
        /// </summary>
        private void UpdateFields()
        {
            try
            {
                if (BarShapeData == null)
                    return;
                // Width, line width and colour apply only to shapes, so they are hidden for
                // barcodes; the height box is shared by both types.
                tbWidth.Visible = (BarShapeData.ElementType == PrintElementType.Shape);
                lbWidth.Visible = (BarShapeData.ElementType == PrintElementType.Shape);
                tbLineWidth.Visible = (BarShapeData.ElementType == PrintElementType.Shape);
                lbLineWidth.Visible = (BarShapeData.ElementType == PrintElementType.Shape);
                lbColor.Visible = (BarShapeData.ElementType == PrintElementType.Shape);
                if (BarShapeData.ElementType == PrintElementType.Barcode)
                {
                    cbComboType.Items.Clear();
                    cbComboType.Items.Add(BarcodeTypes.CodeEAN13);
                    cbComboType.Items.Add(BarcodeTypes.Code128);
                    cbComboType.Items.Add(BarcodeTypes.CodeQR);
                    cbComboType.Items.Add(BarcodeTypes.DataMatrix);
                    cbComboType.Items.Add(BarcodeTypes.PDF417);
                    // Selects the item of the stored type; a type not in the list selects nothing.
                    cbComboType.SelectedItem = BarShapeData.BarcodeConfig.BarcodeType;
                    tbHeight.Text = BarShapeData.BarcodeConfig.BarcodeHeightMm.ToString();
                    // For either known type, exactly one of the two height labels ends up visible:
                    // the millimetre label for barcodes, the plain one for shapes.
                    lbHeightmm.Visible = (BarShapeData.ElementType == PrintElementType.Barcode);
                    lbHeight.Visible = false;
                }

                if (BarShapeData.ElementType == PrintElementType.Shape)
                {
                    cbComboType.Items.Clear();
                    cbComboType.Items.Add(PrintShapeTypes.HorizontalLine);
                    cbComboType.Items.Add(PrintShapeTypes.VerticalLine);
                    cbComboType.Items.Add(PrintShapeTypes.Rectangle);
                    cbComboType.Items.Add(PrintShapeTypes.Circle);
                    cbComboType.SelectedIndex = (int)BarShapeData.ShapeConfig.ShapeType;
                    tbHeight.Text = BarShapeData.ShapeConfig.Height.ToString();
                    tbWidth.Text = BarShapeData.ShapeConfig.Width.ToString();
                    tbLineWidth.Text = BarShapeData.ShapeConfig.LineWidth.ToString();
                    // The link label's colour previews the stored shape colour.
                    lbColor.ActiveLinkColor= BarShapeData.ShapeConfig.ShapeColor;
                    lbColor.LinkColor= BarShapeData.ShapeConfig.ShapeColor;
                    lbHeight.Visible = (BarShapeData.ElementType == PrintElementType.Shape);
                    lbHeightmm.Visible = false;
                }
                // Attaches the integer-only key filter. UpdateFields runs on every BarShapeData
                // assignment, and each run adds another subscription of the same handler.
                tbHeight.KeyPress += new KeyPressEventHandler(TextBoxValidatingEvents.TextBox_KeyPress_For_Integer);
                tbWidth.KeyPress += new KeyPressEventHandler(TextBoxValidatingEvents.TextBox_KeyPress_For_Integer);
                tbLineWidth.KeyPress += new KeyPressEventHandler(TextBoxValidatingEvents.TextBox_KeyPress_For_Integer);
            }
            catch
            {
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
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            ThemeManager.ApplyTheme(this, this.Handle);
        }
        /// <summary>
        /// Writes the control values into BarShapeData and returns an error message. The return is
        /// empty when the values are accepted or the type is neither shape nor barcode. Unparsable
        /// text counts as 0, and only 0 is rejected. Example: height "abc", width "5" and line
        /// width "" give the height and line width names joined by ", ", then the more-than-zero
        /// message. A null BarShapeData or no selected item throws, and the exception message is
        /// returned instead.
        /// </summary>
        public string SaveCurrent()
        {
            try
            {
                if (BarShapeData.ElementType == PrintElementType.Shape)
                {
                    // Shape values are stored before they are checked, so a rejected save still
                    // leaves the 0 values in the definition.
                    BarShapeData.ShapeConfig.ShapeType = (PrintShapeTypes)cbComboType.SelectedItem;
                    BarShapeData.ShapeConfig.Height = int.TryParse(tbHeight.Text, out int a) ? a : 0;
                    BarShapeData.ShapeConfig.Width = int.TryParse(tbWidth.Text, out int b) ? b : 0;
                    BarShapeData.ShapeConfig.LineWidth = int.TryParse(tbLineWidth.Text, out int c) ? c : 0;
                    System.Text.StringBuilder error = new System.Text.StringBuilder();
                    if (BarShapeData.ShapeConfig.Height == 0)
                    {
                        error.Append(Resources.Height);
                    }
                    if (BarShapeData.ShapeConfig.Width == 0)
                    {
                        if (error.Length > 0)
                        {
                            error.Append(", ");
                        }
                        error.Append(lbWidth.Text);
                    }
                    if (BarShapeData.ShapeConfig.LineWidth == 0)
                    {
                        if (error.Length > 0)
                        {
                            error.Append(", ");
                        }
                        error.Append(lbLineWidth.Text);
                    }

                    if (error.Length > 0)
                    {
                        error.Append(" " + Resources.MorethanZeroError);
                    }

                    return error.ToString();
                }
                else if (BarShapeData.ElementType == PrintElementType.Barcode)
                {
                    // Barcode height is checked before the type is copied. A zero height returns
                    // early and leaves the stored barcode type unchanged.
                    BarShapeData.BarcodeConfig.BarcodeHeightMm = int.TryParse(tbHeight.Text, out int a) ? a : 0;
                    if (BarShapeData.BarcodeConfig.BarcodeHeightMm == 0)
                    {
                        return Resources.Heightmm + " " + Resources.MorethanZeroError;
                    }
                    // Stores the selected type. The later int.Parse succeeds because TryParse already
                    // accepted the same text.
                    BarShapeData.BarcodeConfig.BarcodeType = (BarcodeTypes)cbComboType.SelectedItem;
                    BarShapeData.BarcodeConfig.BarcodeHeightMm = int.Parse(tbHeight.Text);
                }
                return "";
            }
            catch (Exception ex)
            {
                // Failures come back only as the message text, so a non-empty return is the
                // caller's only signal.
                return ex.Message.ToString();
            }
        }

        /// <summary>
        /// Opens a colour dialog seeded with the current shape colour. Only on OK is the colour
        /// applied to every link state and written straight into the definition, without waiting
        /// for SaveCurrent.
        /// </summary>
        private void lbColor_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (var colorDialog = new LocalizedColorDialog())
            {
                colorDialog.Color = BarShapeData.ShapeConfig.ShapeColor;
                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    Color selectedColor = colorDialog.Color;

                    // Update linklabel display color
                    lbColor.ForeColor = selectedColor;
                    lbColor.LinkColor = selectedColor;
                    lbColor.VisitedLinkColor = selectedColor;
                    lbColor.ActiveLinkColor = selectedColor;
                    lbColor.LinkBehavior = LinkBehavior.AlwaysUnderline;
                    // Forces the new link colour to paint at once.
                    this.Update();

                    BarShapeData.ShapeConfig.ShapeColor = selectedColor;
                }
            }
        }

        /// <summary>
        /// Writes the chosen shape type into the definition and toggles fields: HorizontalLine hides height,
        /// VerticalLine hides width, other shapes show both. It also fires when UpdateFields sets
        /// SelectedIndex, which corrects the width visibility set there. Barcode selections are not
        /// stored here; SaveCurrent reads them.
        /// </summary>
        private void cbComboType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (BarShapeData.ElementType == PrintElementType.Shape)
            {
                BarShapeData.ShapeConfig.ShapeType = (PrintShapeTypes)cbComboType.SelectedItem;
                lbHeight.Visible = (BarShapeData.ShapeConfig.ShapeType != PrintShapeTypes.HorizontalLine);
                {
                    lbWidth.Visible = (BarShapeData.ShapeConfig.ShapeType != PrintShapeTypes.VerticalLine);
                }
                tbHeight.Visible = (BarShapeData.ShapeConfig.ShapeType != PrintShapeTypes.HorizontalLine);
                {
                    tbWidth.Visible = (BarShapeData.ShapeConfig.ShapeType != PrintShapeTypes.VerticalLine);
                }
            }
        }

        /// <summary>
        /// On leaving the box, 0 or unparsable text shows the error and stores 2 in the definition.
        /// The box keeps its own text, so SaveCurrent parses that text again later.
        /// </summary>
        private void tbLineWidth_Leave(object sender, EventArgs e)
        {
            BarShapeData.ShapeConfig.LineWidth = int.TryParse(tbLineWidth.Text, out int a) ? a : 0;
            if (BarShapeData.ShapeConfig.LineWidth == 0)
            {
                CustomMessageBox.Show(lbLineWidth.Text + " " + Resources.MorethanZeroError, "", MessageBoxButtons.OK, MessageBoxIcon.None);
                BarShapeData.ShapeConfig.LineWidth = 2;
            }
        }

        /// <summary>
        /// Same rule for height, with a fallback of 10. The height box is shared, so a barcode
        /// element writes BarcodeConfig and a shape writes ShapeConfig.
        /// </summary>
        private void tbHeight_Leave(object sender, EventArgs e)
        {
            if (BarShapeData.ElementType == PrintElementType.Barcode)
            {
                BarShapeData.BarcodeConfig.BarcodeHeightMm = int.TryParse(tbHeight.Text, out int b) ? b : 0;
                if (BarShapeData.BarcodeConfig.BarcodeHeightMm == 0)
                {
                    CustomMessageBox.Show(Resources.Heightmm + " " + Resources.MorethanZeroError, "", MessageBoxButtons.OK, MessageBoxIcon.None);
                    BarShapeData.BarcodeConfig.BarcodeHeightMm = 10;
                }
                return;
            }
            BarShapeData.ShapeConfig.Height = int.TryParse(tbHeight.Text, out int a) ? a : 0;
            if (BarShapeData.ShapeConfig.Height == 0)
            {
                CustomMessageBox.Show(Resources.Height + " " + Resources.MorethanZeroError, "", MessageBoxButtons.OK, MessageBoxIcon.None);
                BarShapeData.ShapeConfig.Height = 10;
            }
        }


        /// <summary>
        /// Same rule for width, with a fallback of 10.
        /// </summary>
        private void tbWidth_Leave(object sender, EventArgs e)
        {
            BarShapeData.ShapeConfig.Width = int.TryParse(tbWidth.Text, out int a) ? a : 0;
            if (BarShapeData.ShapeConfig.Width == 0)
            {
                CustomMessageBox.Show(lbWidth.Text + " " + Resources.MorethanZeroError, "", MessageBoxButtons.OK, MessageBoxIcon.None);
                BarShapeData.ShapeConfig.Width = 10;
            }
        }
    }

    /// <summary>
    /// Maps enum values to display text taken from their Description attribute.
    /// </summary>
    public static class EnumHelper
    {
        public static string GetDescription(Enum value)
        {
            // Looks up the enum member's field by name. A value with no member of that name, such
            // as an undefined number, gives null here.
            var field = value.GetType().GetField(value.ToString());
            var attribute = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute)) as DescriptionAttribute;
            // A member without the attribute falls back to its enum name.
            return attribute?.Description ?? value.ToString();
        }
        /// <summary>
        /// Pairs each AuthTypes value with its description, in the numeric order Enum.GetValues
        /// returns, for binding to a list.
        /// </summary>
        public static List<KeyValuePair<AuthTypes, string>> GetAuthTypeDescriptions()
        {
            return Enum.GetValues(typeof(AuthTypes))
                       .Cast<AuthTypes>()
                       .Select(e => new KeyValuePair<AuthTypes, string>(e, EnumHelper.GetDescription(e)))
                       .ToList();
        }
    }
}
