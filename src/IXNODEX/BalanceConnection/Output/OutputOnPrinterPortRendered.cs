using IXNODEX.BalanceConnection.Barcode;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.Com;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Drawing;
using System.Drawing.Printing;
using System.Xml.Serialization;
using ZXing;
using ZXing.Common;

namespace IXNODEX.BalanceConnection.Output
{
  //-------------------------------------
  [SettingsSerializeAs(SettingsSerializeAs.Xml)]
  [Serializable]
  public class PrintElementDefinition
  {
    //-----------------------------------------------------------------
    public OutputPattern OutputPattern { get; set; }
    //-----------------------------------------------------------------
    public int PositionX { get; set; }
    //-----------------------------------------------------------------
    public int PositionY { get; set; }
    //-----------------------------------------------------------------
    public int ScalePercent { get; set; }
    //-----------------------------------------------------------------
    public string FontName { get; set; }
    //-----------------------------------------------------------------
    [XmlIgnore]
    public Color FontColor { get; set; }
    //-----------------------------------------------------------------
    [XmlElement("FontColor")]
    public int FontColorAsArgb
    {
      get
      {
        return FontColor.ToArgb();
      }
      set
      {
        FontColor = Color.FromArgb(value);
      }
    }
    //-----------------------------------------------------------------
    public bool IsPicture { get; set; }
    //-----------------------------------------------------------------
    public BarcodeConfiguration BarcodeConfig { get; set; }
    //-----------------------------------------------------------------
    public bool IsBarcode { get => BarcodeConfig != null; }
    //-----------------------------------------------------------------
    public float ScaleFactor { get => ScalePercent / 100f; }
    //-----------------------------------------------------------------
    public PrintShapeConfiguration ShapeConfig { get; set; }
    //-----------------------------------------------------------------
    public PrintElementType ElementType { get => IsPicture ? PrintElementType.Image : IsBarcode ? PrintElementType.Barcode : ShapeConfig != null ? PrintElementType.Shape : PrintElementType.Text; }
    //-----------------------------------------------------------------
    public string ImagePath { get => OutputPattern?.PatternString; }
    //-----------------------------------------------------------------
    public Font Font { get => new Font(FontName, 12 * ScaleFactor); }
    //-----------------------------------------------------------------
    public (string Name, float Size, Color Color) TextFont { get => (FontName, 12 * ScaleFactor, FontColor); }
    //-----------------------------------------------------------------
    [XmlIgnore]
    public PointF Position { get => new PointF(PositionX, PositionY); set { PositionX = (int)value.X; PositionY = (int)value.Y; } }
    //-----------------------------------------------------------------
    [XmlIgnore]
    public SizeF Size { get; set; }
    //-----------------------------------------------------------------
    [XmlIgnore]
    public bool Selected { get; set; }
    //-----------------------------------------------------------------
    public PrintElementDefinition()
    {
      OutputPattern = new OutputPattern();
      PositionX = 0;
      PositionY = 0;
      ScalePercent = 100;
      FontName = "Arial";
      FontColor = Color.Black;
    }
    //-----------------------------------------------------------------
    public PrintElementDefinition(string patternString, int posX, int posY, int scale, string fontName, Color fontColor)
    {
      OutputPattern = new OutputPattern(patternString);
      PositionX = posX;
      PositionY = posY;
      ScalePercent = scale;
      FontColor = fontColor;
      FontName = fontName;
    }
    //-----------------------------------------------------------------
    public PrintElementDefinition TypedClone()
    {
      var result = (PrintElementDefinition)this.MemberwiseClone();
      result.OutputPattern = OutputPattern?.DeepClone();
      return result;
    }
    //-----------------------------------------------------------------
  }
  //-------------------------------------
  /// <summary>
  /// Configuration class describing a rendered output port (Standard output configuration).
  /// </summary>
  [SettingsSerializeAs(SettingsSerializeAs.Xml)]
  [Serializable]
  public class OutputOnPrinterPortRenderedConfiguration : OutputConfiguration
  {
    //-----------------------------------------------------------------
    private string _printerName = null;

    /// <summary>
    /// Name of printer to print to
    /// </summary>
    public string PrinterName
    {
      get { return _printerName; }
      set { SetProperty(ref _printerName, value); }
    }
    //-----------------------------------------------------------------
    private List<PrintElementDefinition> _outputElements;

    /// <summary>
    /// Collection of printing elements.
    /// </summary>
    public List<PrintElementDefinition> OutputElements
    {
      get { return _outputElements; }
      set { SetProperty(ref _outputElements, value); }
    }
  }
  //-------------------------------------
  /// <summary>
  /// Output port for printing results to a printer in a defined layout.
  /// </summary>
  public class OutputOnPrinterPortRendered : OutputPortWithScenarios<OutputOnPrinterPortRenderedConfiguration>
  {
    private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(OutputOnPrinterPortRendered));
    //-----------------------------------------------------------------
    private string _printerName = null;

    /// <summary>
    /// Name of printer to print to.
    /// </summary>
    public string PrinterName
    {
      get { return _printerName; }
      set { SetProperty(ref _printerName, value); }
    }
    //-----------------------------------------------------------------
    private List<PrintElementDefinition> _outputElements;

    /// <summary>
    /// Collection of printing elements.
    /// </summary>
    public List<PrintElementDefinition> OutputElements
    {
      get { return _outputElements; }
      set { SetProperty(ref _outputElements, value); }
    }
    //-----------------------------------------------------------------
    public override string Description => $"{Properties.Resources.Drucker} - {PrinterName}";
    //-----------------------------------------------------------------
    /// <summary>
    /// Constructor setting up default pattern and print element collection.
    /// </summary>
    public OutputOnPrinterPortRendered()
    {
      OutputElements = new List<PrintElementDefinition>();

      PrintElementDefinition z1 = new PrintElementDefinition("<<<weight>>>", 50, 50, 80, "Arial", Color.Blue);
      PrintElementDefinition z2 = new PrintElementDefinition("<<<pcdate>>>\r\n<<<pctime>>>\r\n<<<weight>>>", 300, 200, 250, "Times New Roman", Color.Green);
      OutputElements.Add(z1);
      OutputElements.Add(z2);
    }
    //-----------------------------------------------------------------
    private bool _disposed = false;
    /// <summary>
    /// Dispose method.
    /// </summary>
    /// <param name="disposing">Whether to dispose </param>
    protected override void Dispose(bool disposing)
    {
      if (_disposed) return;
      try
      {
        if (disposing)
        {
          // hide - this implementation does not need disposing of anything
        }
        _disposed = true;
      }
      finally
      {
        base.Dispose(disposing);
      }
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Set up the port from configuration object.
    /// </summary>
    protected override void InitInternal(OutputOnPrinterPortRenderedConfiguration cfg)
    {
      base.InitInternal(cfg);
      this.PrinterName = cfg.PrinterName;
      this.OutputElements = cfg.OutputElements;
    }
    //-----------------------------------------------------------------
    protected override PortState CheckInternal()
    {
      if (OutputElements.Count == 0) return PortState.ConfigurationError(Properties.Resources.NoOutputElementsDefined);
      if (PrinterName.IsNullOrWhitespace()) return PortState.ConfigurationError(Properties.Resources.NoTargetPrinterDefined);
      return PortState.OK();
    }
    //-----------------------------------------------------------------
    protected override Result CloseInternal()
    {
      return Result.Success();
    }
    //-----------------------------------------------------------------
    protected override void FillConfigurationInternal(OutputOnPrinterPortRenderedConfiguration cfg)
    {
      base.FillConfigurationInternal(cfg);
      cfg.PrinterName = this.PrinterName;
      cfg.OutputElements = this.OutputElements;
    }
    //-----------------------------------------------------------------
    protected override void WaitTillNonPendingInternal()
    {
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Process a package, sending it with all output elements to the printer.
    /// </summary>
    /// <param name="package">Package to send to printer.</param>
    protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
    {
      // Print-jobs can only be transferred as parsed
      if (!package.IsParsed) return Result.Waiting();

      PrintDocument myPrintDocument = new PrintDocument();
      PrinterSettings printerSettings = new PrinterSettings();
      printerSettings.PrinterName = PrinterName;
      myPrintDocument.PrinterSettings = printerSettings;
      myPrintDocument.PrintPage += (eventSender, e) => DrawElements(e.Graphics, package);
      try
      {
        myPrintDocument.Print();
        return Result.Success();
      }
      catch (Exception e)
      {
        _logger.Error($"Exception occured while printing: {e}");
        return Result.Error("Exception occured while printing.", e.FlatMessage());
      }
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Draw the output elements for a package (the page of the print job).
    /// </summary>
    public void DrawElements(Graphics graphics, PipelinePackage package)
    {
      var e = new { Graphics = graphics };
      {
        foreach (PrintElementDefinition o in OutputElements)
        {
          string dataOutput = o.OutputPattern.ApplyTo(package.Data, false);
          if (o.IsPicture)
          {
            Image img = Image.FromFile(dataOutput);
            e.Graphics.DrawImage(img, o.PositionX, o.PositionY, img.Width * o.ScaleFactor, img.Height * o.ScaleFactor);
          }
          else if (o.IsBarcode)
          {
            try
            {
              BarcodeFormat format = BarcodeFormat.CODE_128;
              bool bIsOneD = false;
              switch (o.BarcodeConfig.BarcodeType)
              {
                case BarcodeTypes.Code128:
                  format = BarcodeFormat.CODE_128;
                  break;
                case BarcodeTypes.Code39:
                  format = BarcodeFormat.CODE_39;
                  break;
                case BarcodeTypes.CodeEAN13:
                  format = BarcodeFormat.EAN_13;
                  break;
                case BarcodeTypes.CodeEAN8:
                  format = BarcodeFormat.EAN_8;
                  break;
                case BarcodeTypes.CodeQR:
                  format = BarcodeFormat.QR_CODE;
                  bIsOneD = true;
                  break;
                case BarcodeTypes.DataMatrix:
                  format = BarcodeFormat.DATA_MATRIX;
                  bIsOneD = true;
                  break;
                case BarcodeTypes.PDF417:
                  format = BarcodeFormat.PDF_417;
                  break;
              }

              int height = (int)((o.BarcodeConfig.BarcodeHeightMm / 25.4f) * e.Graphics.DpiY);

              int width = 0;
              if (bIsOneD) width = height;

              BarcodeWriter barcodeWriter = new BarcodeWriter
              {
                Format = format,
                Options = new EncodingOptions()
                {
                  Height = height,
                  Width = width,
                  Margin = 0,
                  PureBarcode = true,
                }
              };

              using (Bitmap barcodeBitmap = barcodeWriter.Write(dataOutput))
              {
                float scaledWidth = barcodeBitmap.Width * o.ScaleFactor;
                float scaledHeight = barcodeBitmap.Height * o.ScaleFactor;
                e.Graphics.DrawImage(barcodeBitmap, o.PositionX, o.PositionY, scaledWidth, scaledHeight);
              }
            }
            catch (Exception ex)
            {
              _logger.Error($"Error generating barcode for printing: {ex}");
              e.Graphics.DrawString("KBC - Barcode Error", new Font("Arial", 10), Brushes.Red, new PointF(o.PositionX, o.PositionY));
            }
          }
          else if (o.ElementType == PrintElementType.Shape)
          {
            var s = o.ShapeConfig;
            using (var pen = new Pen(s.ShapeColor, s.LineWidth))
            {
              switch (s.ShapeType)
              {
                case PrintShapeTypes.HorizontalLine:
                  e.Graphics.DrawLine(pen, o.PositionX, o.PositionY, o.PositionX + s.Width, o.PositionY);
                  break;
                case PrintShapeTypes.VerticalLine:
                  e.Graphics.DrawLine(pen, o.PositionX, o.PositionY, o.PositionX, o.PositionY + s.Height);
                  break;
                case PrintShapeTypes.Rectangle:
                  e.Graphics.DrawRectangle(pen, o.PositionX, o.PositionY, s.Width, s.Height);
                  break;
                case PrintShapeTypes.Circle:
                  e.Graphics.DrawEllipse(pen, o.PositionX, o.PositionY, s.Width, s.Height);
                  break;
              }
            }
          }
          else
          {
            e.Graphics.DrawString(dataOutput, new Font(o.FontName, 12 * o.ScaleFactor), new SolidBrush(o.FontColor), new PointF(o.PositionX, o.PositionY));
          }
        }
      }
    }
    //-----------------------------------------------------------------
  }
}
