using IXNODEX.BalanceConnection.Com;
using IXNODEX.Com;
using System;
using System.Configuration;
using System.Text;

namespace IXNODEX.BalanceConnection.Output
{
  /// <summary>
  /// Configuration class describing a raw output port (Standard output configuration).
  /// </summary>
  [SettingsSerializeAs(SettingsSerializeAs.Xml)]
  [Serializable]
  public class OutputOnPrinterPortRawConfiguration : OutputConfiguration, IPatternOutputPortConfiguration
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
    private bool _formattedOutput;

    /// <summary>
    /// Send raw bytes (=false) or apply output pattern?
    /// </summary>
    public bool FormattedOutput
    {
      get { return _formattedOutput; }
      set { SetProperty(ref _formattedOutput, value); }
    }
    //-----------------------------------------------------------------
    private OutputPattern _simpleOutputPattern;

    /// <summary>
    /// What output pattern to apply to the output string before sending it to the printer
    /// </summary>
    public OutputPattern SimpleOutputPattern
    {
      get { return _simpleOutputPattern; }
      set { SetProperty(ref _simpleOutputPattern, value); }
    }
    //-----------------------------------------------------------------
  }

  /// <summary>
  /// Output port for printing results to a printer as formatted string or raw bytes.
  /// </summary>
  public class OutputOnPrinterPortRaw : OutputPortWithScenarios<OutputOnPrinterPortRawConfiguration>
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
    private bool _formattedOutput;

    /// <summary>
    /// Send raw bytes (=false) or apply output pattern?
    /// </summary>
    public bool FormattedOutput
    {
      get { return _formattedOutput; }
      set { SetProperty(ref _formattedOutput, value); }
    }
    //-----------------------------------------------------------------
    private OutputPattern _outputPattern;

    /// <summary>
    /// What output pattern to apply to the output string before sending it to the printer
    /// </summary>
    public OutputPattern SimpleOutputPattern
    {
      get { return _outputPattern; }
      set { SetProperty(ref _outputPattern, value); }
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Default constructor.
    /// </summary>
    public OutputOnPrinterPortRaw() : this(OutputPattern.IXNODEXDefault)
    {
    }
    //-----------------------------------------------------------------
    private bool _disposed = false;

    /// <summary>
    /// Constructor setting pattern for output.
    /// </summary>
    /// <param name="pattern">Pattern to use for output.</param>
    public OutputOnPrinterPortRaw(OutputPattern pattern)
    {
      this.Encoding = Encoding.ASCII;
      this.FormattedOutput = pattern == null ? false : true;
      this.SimpleOutputPattern = pattern;
    }
    //-----------------------------------------------------------------
    public override string Description => $"{Properties.Resources.Drucker} - {PrinterName}";
    //-----------------------------------------------------------------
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
    protected override Result CloseInternal()
    {
      return Result.Success();
    }
    //-----------------------------------------------------------------
    protected override PortState CheckInternal()
    {
      if (_disposed) return PortState.Error("Port disposed");
      return PortState.OK();
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Process a raw or parsed package by sending it to the printer as raw bytes or the formatted string.
    /// </summary>
    /// <param name="package">Package to send out.</param>
    protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
    {
      if (FormattedOutput)
      {
        if (!package.IsParsed) return Result.Waiting();
        RawData bytes = SimpleOutputPattern.ApplyToBytes(package.Data, EncodingFB);
        return WriteBytes(bytes);
      }
      else
      {
        if (package.IsParsed) return Result.Waiting("Parsed data.");
        RawData bytes = package.RawData;
        return WriteBytes(bytes);
      }
    }
    //-----------------------------------------------------------------
    protected override void InitInternal(OutputOnPrinterPortRawConfiguration cfg)
    {
      base.InitInternal(cfg);
      this.SimpleOutputPattern = cfg.SimpleOutputPattern;
      this.FormattedOutput = cfg.FormattedOutput;
      this.PrinterName = cfg.PrinterName;
    }
    //-----------------------------------------------------------------
    protected override void FillConfigurationInternal(OutputOnPrinterPortRawConfiguration cfg)
    {
      base.FillConfigurationInternal(cfg);
      cfg.PrinterName = this.PrinterName;
      cfg.SimpleOutputPattern = this.SimpleOutputPattern;
      cfg.FormattedOutput = this.FormattedOutput;
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Write raw string to printer.
    /// </summary>
    /// <param name="finalString">String to output to printer.</param>
    private Result WriteString(string finalString)
    {
      return TryWrite(this.PrinterName, finalString, EncodingFB);
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Write raw bytes to printer.
    /// </summary>
    /// <param name="bytes">Bytes to output to printer.</param>
    private Result WriteBytes(RawData bytes)
    {
      return TryWrite(this.PrinterName, bytes);
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Try to write an arbitrary string to a printer, giving informative error return values.
    /// </summary>
    /// <param name="printerName">Name of printer to print to.</param>
    /// <param name="str">String to output to printer.</param>
    public static Result TryWrite(string printerName, string str, Encoding encoding)
    {
      // Get the string in bytes.
      byte[] bytes = encoding.GetBytes(str);
      var d = new RawData(bytes);
      return TryWrite(printerName, d);
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Try to write bytes to printer, giving informative error return values.
    /// </summary>
    /// <param name="printerName">Name of printer to print to.</param>
    /// <param name="rawData">Raw data to output to printer.</param>
    public static Result TryWrite(string printerName, RawData rawData)
    {
      try
      {
        if (printerName.IsNullOrWhitespace()) return Result.Error("Printer not set.");
        PrinterHelper.SendBytesToPrinterByDriver(printerName, rawData.AsArray);
        return Result.Success();
      }
      catch (Exception e)
      {
        return Result.ErrorFormat(e, "Could not write to printer {0}.", printerName);
      }
    }
    //-----------------------------------------------------------------
    protected override void WaitTillNonPendingInternal()
    {
    }
    //-----------------------------------------------------------------
  }
}
