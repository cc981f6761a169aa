using IXNODEX.BalanceConnection.Com;
using IXNODEX.Com;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;

namespace IXNODEX.BalanceConnection.Output
{
  /// <summary>
  /// Configuration class describing a shell execute output port (Standard output configuration).
  /// </summary>
  [SettingsSerializeAs(SettingsSerializeAs.Xml)]
  [Serializable]
  public class ShellExecuteOutputPortConfiguration : OutputConfiguration
  {
    //-----------------------------------------------------------------
    private string _executablePath;

    /// <summary>
    /// Path of executable to shell execute.
    /// </summary>
    public string ExecutablePath
    {
      get { return _executablePath; }
      set { SetProperty(ref _executablePath, value); }
    }
    //-----------------------------------------------------------------
    private OutputPattern _commandLinePattern;

    /// <summary>
    /// Pattern to use for command line.
    /// </summary>
    public OutputPattern CommandLinePattern
    {
      get { return _commandLinePattern; }
      set { SetProperty(ref _commandLinePattern, value); }
    }
  }
  //----------------------------------------------------------
  /// <summary>
  /// Output port which executes an arbitrary executable with arguments from defined output pattern.
  /// </summary>
  public class ShellExecuteOutputPort : OutputPortWithScenarios<ShellExecuteOutputPortConfiguration>
  {
    private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(ShellExecuteOutputPort));
    //-----------------------------------------------------------------
    private string _executablePath;

    /// <summary>
    /// Path of executable to shell execute.
    /// </summary>
    public string ExecutablePath
    {
      get { return _executablePath; }
      set { SetProperty(ref _executablePath, value); }
    }
    //-----------------------------------------------------------------
    private OutputPattern _commandLinePattern = null;

    /// <summary>
    /// Pattern to use for command line.
    /// </summary>
    public OutputPattern CommandLinePattern
    {
      get { return _commandLinePattern; }
      set { SetProperty(ref _commandLinePattern, value); }
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Default constructor.
    /// </summary>
    public ShellExecuteOutputPort() : this(null)
    {
    }
    //-----------------------------------------------------------------
    private bool _disposed = false;
    /// <summary>
    /// Constructor setting pattern for executable arguments.
    /// </summary>
    /// <param name="commandLinePattern">Pattern for the executable's arguments.</param>
    public ShellExecuteOutputPort(OutputPattern commandLinePattern)
    {
      this.CommandLinePattern = commandLinePattern;
    }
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
    public override string Description => Properties.Resources.ShellExecuteOutputPortDescription;
    //-----------------------------------------------------------------
    protected override Result CloseInternal()
    {
      return Result.Success();
    }
    //-----------------------------------------------------------------
    protected override PortState CheckInternal()
    {
      return PortState.OK();
    }
    //-----------------------------------------------------------------
    protected override void WaitTillNonPendingInternal()
    {
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Process a package on the output port.
    /// </summary>
    /// <param name="package">Package to process.</param>
    protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
    {
      if (!package.IsParsed) return Result.Waiting();
      string arguments = CommandLinePattern.ApplyTo(package.Data, false);
      try
      {
        Process p = RunCommandLine(arguments);
      }
      catch (Exception e)
      {
        _logger.Error(e.Message);
        return Result.Error(e.Message);
      }
      return Result.Success();
    }
    //-----------------------------------------------------------------
    /// <summary>
    /// Run the arbitrary executable with defined command line.
    /// </summary>
    /// <param name="argumentsString">Arguments to pass to executable.</param>
    /// <returns>Process object resulting from start of executable.</returns>
    public Process RunCommandLine(string argumentsString)
    {
      Process process = new Process();
      process.StartInfo.FileName = this.ExecutablePath;
      process.StartInfo.Arguments = argumentsString;
      process.StartInfo.WorkingDirectory = Path.GetDirectoryName(this.ExecutablePath);
      process.Start();
      return process;
    }
    //-----------------------------------------------------------------
    protected override void InitInternal(ShellExecuteOutputPortConfiguration cfg)
    {
      base.InitInternal(cfg);
      ExecutablePath = cfg.ExecutablePath;
      CommandLinePattern = cfg.CommandLinePattern;
    }
    //-----------------------------------------------------------------
    protected override void FillConfigurationInternal(ShellExecuteOutputPortConfiguration cfg)
    {
      base.FillConfigurationInternal(cfg);
      cfg.ExecutablePath = ExecutablePath;
      cfg.CommandLinePattern = CommandLinePattern;
    }
    //-----------------------------------------------------------------
  }
}
