/*
 * Renders a scaled label or report page in a Windows Forms control and lets the user select, drag,
 * nudge and delete elements on it. LoadElements hands over the element list and SetLayoutSize sets
 * the page size in millimetres. OnPaint converts that size to layout units, fits and centres the
 * page, draws each element and writes its measured Size back onto the element. The mouse and key
 * handlers read that Size, and the scale and offsets stored by the last paint, so hit testing and
 * dragging only line up after at least one paint. Selection is held both in each element's
 * Selected flag and in selectedElement, which the mouse handlers set and clear.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using IXNODEX.BalanceConnection.Barcode;
using IXNODEX.BalanceConnection.Output;

using log4net;

using ZXing;
using ZXing.Common;
// ReSharper disable RedundantEmptyObjectInitializer

namespace IXNODEX.BalanceConnection.GUI.Output.Commons
{
    public class LivePreviewPanel : UserControl
    {
        /// <summary>
        /// Shared logger for barcode failures during painting.
        /// </summary>
        private static readonly ILog _logger = LogManager.GetLogger(typeof(LivePreviewPanel));

        public float ScaleFactor { get; set; } = 0.25f;

        /// <summary>
        /// Element hit by the last mouse-down, until mouse-up; dragging and
        /// UpdateSelectedElementPosition act on it, while the keyboard handler uses the Selected
        /// flags instead.
        /// </summary>
        public PrintElementDefinition selectedElement = null;

        #region outputConfigVariables
        /// <summary>
        /// Page size in layout units, recomputed on every paint from widthMm and heightMm, so these
        /// A4 start values are overwritten once a size is set.
        /// </summary>
        private int A4MaxX = 799;
        private int A4MaxY = 1146;
        private List<PrintElementDefinition> elements;
        /// <summary>
        /// Cursor position relative to the element's top-left corner in panel pixels, captured on
        /// mouse-down so the element does not jump to the cursor while dragged.
        /// </summary>
        private Point dragOffset;
        /// <summary>
        /// Pixels per layout unit and page origin in panel pixels, written by OnPaint and read by
        /// the mouse handlers to convert between panel and layout coordinates.
        /// </summary>
        private float scale = 0f;
        private float offsetX = 0;
        private float offsetY = 0;
        /// <summary>
        /// Changed by Ctrl plus mouse wheel in steps of ZoomStep, within MinZoom and MaxZoom.
        /// </summary>
        private float zoomFactor = 1f;
        private const float ZoomStep = 0.1f;
        private const float MinZoom = 0.2f;
        private const float MaxZoom = 5.0f;
        /// <summary>
        /// Set by keyboard moves and deletes so the host can detect edits; nothing in this class
        /// resets it.
        /// </summary>
        public bool IsLayoutChanged = false;
        /// <summary>
        /// Page size in millimetres; while either value is 0, OnPaint clears the panel and draws
        /// nothing.
        /// </summary>
        public int widthMm;
        public int heightMm = 0;
        public PrintOrientation orientation;
        #endregion

        private IContainer components = null;

        /// <summary>
        /// Double buffering avoids flicker while dragging, and ResizeRedraw repaints on resize so
        /// the page stays fitted; the control is made selectable and a tab stop so it can take
        /// focus and receive key events.
        /// </summary>
        public LivePreviewPanel()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
            BackColor = Color.White;
            Dock = DockStyle.Fill;
            MouseDown += Preview_MouseDown;
            MouseMove += Preview_MouseMove;
            MouseUp += Preview_MouseUp;
            LostFocus += LivePreviewPanel_LostFocus;
            PreviewKeyDown += LivePreviewPanel_PreviewKeyDown;
            //format mouse pointer over panel to be active for key events
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;
            KeyDown += Preview_KeyDown;

            // Event für Zoom hinzufügen
            MouseWheel += Preview_MouseWheel;
            Focus();
        }

        /// <summary>
        /// Clears every Selected flag when focus leaves, so arrow keys and Delete cannot act on an
        /// element after the user returns; selectedElement itself is left as it is.
        /// </summary>
        private void LivePreviewPanel_LostFocus(object? sender, EventArgs e)
        {
            if (elements == null || elements.IsNullOrEmpty()) return;
            foreach (var element in elements) element.Selected = false;
        }

        /// <summary>
        /// Takes focus on any click, including clicks on empty page area, so later key presses
        /// reach Preview_KeyDown.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
        }

        /// <summary>
        /// Keeps the caller's list reference rather than a copy, so deletions made with the Delete
        /// key show up in the caller's list.
        /// </summary>
        public void LoadElements(List<PrintElementDefinition> rawElements)
        {
            elements = rawElements;
            Invalidate();
        }

        /// <summary>
        /// Only non-null arguments replace the stored width or height, so a caller can change the
        /// orientation alone; Refresh repaints at once instead of waiting for the next paint
        /// message.
        /// </summary>
        public void SetLayoutSize(int? layoutWidth = null, int? layoutHeight = null, PrintOrientation orient = PrintOrientation.PORTRAIT)
        {
            if (layoutWidth != null)
            {
                widthMm = layoutWidth.GetValueOrDefault(20);
            }
            if (layoutHeight != null)
            {
                heightMm = layoutHeight.GetValueOrDefault(20);
            }

            orientation = orient;

            this.Refresh();
        }

        /// <summary>
        /// Example: 100 mm gives 380.48, truncated by the cast to 380 units.
        /// </summary>
        public int MmToCustomUnitsX(float mm)
        {
            //based on A4 Format width 799 (custom) / 210mm
             return (int)(mm * 3.804762f);
        }

        /// <summary>
        /// Example: 100 mm gives 385.86, truncated to 385 units.
        /// </summary>
        public int MmToCustomUnitsY(float mm)
        {
            //based on A4 Format heigth 1146 (custom) / 297mm
            return (int)(mm * 3.8585858f);
        }

        /// <summary>
        /// Each paint recalculates page size, scale and offsets before drawing, then draws the
        /// elements in list order, so later elements appear on top.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;

            g.Clear(Color.White);

            var _width = widthMm;
            var _height = heightMm;
            if (_width == 0 || _height == 0) return;
            // Landscape swaps the millimetre sizes before conversion, so the horizontal size is
            // still converted with the X factor.
            if (orientation == PrintOrientation.LANDSCAPE)
            {
                var switchX = _height;
                _height = _width;
                _width = switchX;
            }

            A4MaxX = MmToCustomUnitsX(_width);
            A4MaxY = MmToCustomUnitsY(_height);
            // Skalieren, um in das Panel zu passen
            float scaleX = this.ClientSize.Width - (orientation == PrintOrientation.LANDSCAPE ? 10 : 0);
            float scaleY = this.ClientSize.Height - (orientation == PrintOrientation.LANDSCAPE ? 0 : 10);
            // Example: a 400 by 600 panel in portrait with a 210 by 297 mm page gives 799 by 1146
            // units, so scale = min(400/799, 590/1146) = about 0.5006, and offsetY = (590 - 573.7)
            // / 2 + 5 = about 13.2.
            scale = Math.Min(scaleX / A4MaxX, scaleY / A4MaxY);

            // Mittig positionieren
            offsetX = (scaleX - A4MaxX * scale) / 2+(orientation == PrintOrientation.LANDSCAPE ? 5 : 0);
            offsetY = (scaleY - A4MaxY * scale) / 2 + (orientation == PrintOrientation.LANDSCAPE ? 0 : 5);

            // Randrahmen
            g.DrawRectangle(Pens.Gray, offsetX, offsetY, A4MaxX * scale, A4MaxY * scale);
            if (elements == null) return;
            foreach (var el in elements)
            {
                // Text, barcodes and error messages all use the pattern string; images replace it
                // with the file path.
                var valueText = el.OutputPattern.PatternString;
                // Element positions are in layout units; multiplying by scale and adding the page
                // origin gives panel pixels.
                var px = offsetX + el.PositionX * scale;
                var py = offsetY + el.PositionY * scale;
                if (el.ElementType == PrintElementType.Image)
                {
                    // Image.FromFile throws OutOfMemoryException for files GDI+ cannot decode;
                    // such images are skipped and keep their previous Size.
                    try
                    {
                        valueText = el.ImagePath;
                        if (File.Exists(valueText))
                        {
                            // The image is loaded from disk on every paint and disposed right
                            // after drawing. Its stored Size is in layout units, two units larger
                            // than the scaled image in each direction.
                            using var img = Image.FromFile(valueText);
                            el.Size = new SizeF(img.Width * el.ScaleFactor + 2, img.Height * el.ScaleFactor + 2);
                            g.DrawImage(img, px, py, img.Width * el.ScaleFactor * scale, img.Height * el.ScaleFactor * scale);
                        }
                    }
                    catch (OutOfMemoryException)
                    {
                    }
                }
                else if (el.ElementType == PrintElementType.Barcode)
                {
                    if (el.BarcodeConfig.BarcodeHeightMm < 0 || valueText.IsNullOrWhitespace()) continue;
                    // The data is validated against the chosen symbology first; invalid data shows
                    // a red message in place of the barcode.
                    var passed = OutputOnPrinterPortRenderedSettings.BarcodeChecker(valueText, (BarcodeTypes)el.BarcodeConfig.BarcodeType);
                    if (passed)
                    {
                        var format = GetBarcodeGenerator(el.BarcodeConfig.BarcodeType);
                        if (format != null)
                        {
                            try
                            {
                                float targetBarcodeDPI = 600;
                                // 1mm ist 3.78px -> in 100% scale druckt sich das auch so
                                var mmInPx = targetBarcodeDPI / 100;
                                // Example: BarcodeHeightMm 10 gives mmInPx 6 and barcodeSize 60,
                                // so the bitmap is rendered 240 pixels high.
                                var barcodeSize = el.BarcodeConfig.BarcodeHeightMm * mmInPx;

                                var writer = new BarcodeWriter
                                {
                                    Format = format.Value,
                                    Options = new EncodingOptions
                                    {
                                        Height = (int)(barcodeSize * 4),
                                        Margin = 0,
                                    }
                                };

                                // QR codes get a square bitmap; linear codes pass width 0 so the
                                // writer chooses the width, and PureBarcode leaves out the
                                // human-readable text under the bars.
                                if (format.Value == BarcodeFormat.QR_CODE)
                                    writer.Options.Width = writer.Options.Height;
                                else
                                {
                                    writer.Options.Width = 0;
                                    writer.Options.PureBarcode = true;
                                }

                                using var qrCodeImage = writer.Write(valueText);

                                // calculate barcode-size for preview (mm in px -> mm in cu -> cu*scale -> *barcodeAspectRatio -> / scale to compenstate start rendered scale)
                                var barecodeAspectRatio = (float)qrCodeImage.Width / qrCodeImage.Height;
                                var sizeInCU = MmToCustomUnitsY(barcodeSize);
                                var newHeight = sizeInCU * scale * el.ScaleFactor;
                                var newWidth = newHeight * barecodeAspectRatio;

                                // Dividing by scale stores the size in layout units like every
                                // other element size, which hit testing and the selection frame
                                // rely on.
                                el.Size = new SizeF(newWidth/scale, newHeight/scale);
                                //preview rendering
                                g.DrawImage(qrCodeImage, px, py, newWidth, newHeight);
                            }
                            catch (Exception)
                            {
                                // Any exception from encoding or drawing is caught and shown as a
                                // red message at the element position; the element keeps its
                                // previous Size.
                                using Brush errorBrush = new SolidBrush(Color.Red);
                                using Font errorFont = new Font(el.TextFont.Name, el.TextFont.Size * scale);
                                g.DrawString($"Gen Error", errorFont, errorBrush, px, py);
                                _logger.Error($"Failed to generate barcode for text: {valueText}");
                            }
                        }
                    }
                    else
                    {
                        using Brush errorBrush = new SolidBrush(Color.Red);
                        using Font errorFont = new Font(el.TextFont.Name, el.TextFont.Size * scale);
                        g.DrawString($"Error in data", errorFont, errorBrush, px, py);
                        _logger.Error($"Invalid data for barcode: {valueText}");
                    }
                }
                else if(el.ElementType == PrintElementType.Shape && el.ShapeConfig?.ShapeType!=null)
                {
                    // The pen width is multiplied by scale so strokes keep their proportion to the
                    // page in the preview.
                    using var pen = new Pen(el.ShapeConfig.ShapeColor, el.ShapeConfig.LineWidth * scale);
                    //shape size(cu)
                    float shapeWidth = (el.ShapeConfig?.Width ?? 0) * scale;
                    float shapeHeight = (el.ShapeConfig?.Height ?? 0) * scale;

                    switch (el.ShapeConfig?.ShapeType)
                    {
                        // A Line uses only Width and is drawn horizontally; its stored height is
                        // the line width, which keeps it clickable.
                        case PrintShapeTypes.HorizontalLine:
                            g.DrawLine(pen, px, py, px + shapeWidth, py);
                            el.Size = new SizeF(el.ShapeConfig?.Width ?? 0, el.ShapeConfig.LineWidth);
                            break;
                        // SideModifier is the vertical counterpart and uses only Height.
                        case PrintShapeTypes.VerticalLine:
                            g.DrawLine(pen, px, py, px, py + shapeHeight);
                            el.Size = new SizeF(el.ShapeConfig.LineWidth, el.ShapeConfig?.Height ?? 0);
                            break;
                        case PrintShapeTypes.Rectangle:
                            g.DrawRectangle(pen, px, py, shapeWidth, shapeHeight);
                            el.Size = new SizeF(el.ShapeConfig?.Width ?? 0, el.ShapeConfig?.Height ?? 0);
                            break;
                        case PrintShapeTypes.Circle:
                            g.DrawEllipse(pen, px, py, shapeWidth, shapeHeight);
                            el.Size = new SizeF(el.ShapeConfig?.Width ?? 0, el.ShapeConfig?.Height ?? 0);
                            break;
                    }
                }
                else
                {
                    // The drawing font is scaled to the page, while the stored Size comes from
                    // MeasureString with el.Font and is multiplied by scale later, like the other
                    // sizes.
                    using Font text_font = new Font(el.TextFont.Name, el.TextFont.Size * scale);
                    SizeF textSize = g.MeasureString(el.OutputPattern.PatternString, el.Font);
                    el.Size = new SizeF(textSize.Width , textSize.Height );

                    using SolidBrush brush = new SolidBrush(el.TextFont.Color);
                    g.DrawString(valueText, text_font, brush, px, py);
                }

                //this is used to indicate that the element was selected and can be dragged around
                if (el.Selected)
                {
                    // The red frame lies 2 panel pixels outside the element's scaled Size on each
                    // side, so it does not cover the content.
                    float width = el.Size.Width * scale;
                    float height = el.Size.Height * scale;
                    float _padding = 2;
                    g.DrawRectangle(
                        Pens.Red,
                        px - _padding,
                        py - _padding,
                        width + _padding * 2,
                        height + _padding * 2
                    );
                }
            }


        }

        /// <summary>
        /// Maps the application's barcode types to ZXing formats; any other type returns null, and
        /// OnPaint then draws nothing for that element.
        /// </summary>
        private BarcodeFormat? GetBarcodeGenerator(BarcodeTypes type)
        {
            switch (type)
            {

                case BarcodeTypes.Code128:
                    return BarcodeFormat.CODE_128;
                case BarcodeTypes.Code39:
                    return BarcodeFormat.CODE_39;
                case BarcodeTypes.CodeEAN13:
                    return BarcodeFormat.EAN_13;
                case BarcodeTypes.CodeEAN8:
                    return BarcodeFormat.EAN_8;
                case BarcodeTypes.CodeQR:
                    return BarcodeFormat.QR_CODE;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Arrow keys are normally treated as navigation keys and never reach KeyDown; marking them
        /// as input keys lets Preview_KeyDown nudge the selection.
        /// </summary>
        private void LivePreviewPanel_PreviewKeyDown(object? sender, PreviewKeyDownEventArgs e)
        {
            if(e.KeyCode == Keys.Left || e.KeyCode == Keys.Right || e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                e.IsInputKey = true;
        }


        #region ElementHandling

        /// <summary>
        /// Hit testing walks the list backwards, so the element drawn last, which is on top, wins
        /// when elements overlap. A hit makes that element the only selected one; a click on empty
        /// space clears all selection.
        /// </summary>
        private void Preview_MouseDown(object? sender, MouseEventArgs e)
        {
            if (elements==null) return;
            for (int i = elements.Count - 1; i >= 0; --i)
            {
                var el = elements[i];
                var px = offsetX + el.Position.X * scale;
                var py = offsetY + el.Position.Y * scale;
                var width = el.Size.Width * scale;
                var height = el.Size.Height * scale;
                var rect = new RectangleF(px, py, width, height);
                if (rect.Contains(e.Location))
                {
                    selectedElement = el;
                    foreach (var ele in elements) ele.Selected = false;
                    el.Selected = true;
                    dragOffset = new Point(
                        (int)(e.X - px),
                        (int)(e.Y - py));

                    Focus();
                    Invalidate();
                    return;
                }
            }

            selectedElement = null;
            foreach (var ele in elements) ele.Selected = false;
            Invalidate();
        }

        /// <summary>
        /// Moves only while the left button is held after a mouse-down hit. Example: with scale 0.5
        /// and offsetX 10, a cursor at x 110 with dragOffset.X 20 puts the element at (110 - 20 -
        /// 10) / 0.5 = 160 units.
        /// </summary>
        private void Preview_MouseMove(object? sender, MouseEventArgs e)
        {
            if(selectedElement!=null && e.Button == MouseButtons.Left) {
                var newX = e.X - dragOffset.X;
                var newY = e.Y - dragOffset.Y;
                var moveTargetX = (newX - offsetX) / scale;
                var moveTargetY = (newY - offsetY) / scale;

                selectedElement.Position = new PointF(moveTargetX, moveTargetY);
                Invalidate();
            }
        }
        /// <summary>
        /// Ends the drag; the element keeps its Selected flag, so keyboard nudging still works
        /// afterwards.
        /// </summary>
        private void Preview_MouseUp(object? sender, MouseEventArgs e)
        {
            selectedElement = null;
        }

        /// <summary>
        /// Acts on the first element whose Selected flag is set; each arrow press moves it by one
        /// layout unit.
        /// </summary>
        private void Preview_KeyDown(object? sender, KeyEventArgs e)
        {
            var element = elements?.FirstOrDefault(el => el.Selected);
            if (element != null)
            {
                var newX = element.Position.X; var newY = element.Position.Y;
                switch (e.KeyCode)
                {
                    case Keys.Up:
                        newY--;
                        break;
                    case Keys.Down:
                        newY++;
                        break;
                    case Keys.Left:
                        newX--;
                        break;
                    case Keys.Right:
                        newX++;
                        break;
                    // Delete removes the first selected element from the shared list, then flow
                    // continues to the position update and repaint below.
                    case Keys.Delete:
                        int ind = elements.FindIndex(ele => ele.Selected);
                        if (ind == -1) return;
                        elements.RemoveAt(ind);
                        break;
                    // Other keys leave the event unhandled and the layout flag untouched.
                    default:
                        return;
                }

                element.Position = new PointF(newX, newY);
                Invalidate();
                e.Handled = true;
                IsLayoutChanged = true;
            }
        }

        #endregion
        /// <summary>
        /// Zooming needs Control as the only modifier; the range is checked before each step of
        /// 0.1.
        /// </summary>
        private void Preview_MouseWheel(object? sender, MouseEventArgs e)
        {
            if (ModifierKeys == Keys.Control)
            {
                if (e.Delta > 0 && zoomFactor < MaxZoom)
                    zoomFactor += ZoomStep;
                else if (e.Delta < 0 && zoomFactor > MinZoom)
                    zoomFactor -= ZoomStep;

                Invalidate();
            }
        }

        /// <summary>
        /// Sets an exact position in layout units, but only while selectedElement is set, that is,
        /// between a mouse-down hit and mouse-up.
        /// </summary>
        public void UpdateSelectedElementPosition(float x, float y)
        {
            if (selectedElement != null)
            {
                selectedElement.Position = new PointF(x, y);
                Invalidate();
            }
        }

        /// <summary>
        /// Disposes the designer container if one was created, then the base control.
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
        /// Designer layout defaults: font-based autoscaling and a default size of 248 by 282.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(8f, 16f);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            BackColor = SystemColors.ButtonHighlight;
            Name = "LivePreviewPanel";
            Size = new Size(248, 282);
            ResumeLayout(false);
        }
    }
}
