/*
 * Turns raw port traffic into typed device values. The constructor subscribes to the port's
 * DataReceived event. Each received buffer is decoded with the port's Encoding and handed, raw and
 * decoded, to OutputParser; a non-null result is stored as LastValue with the local time and
 * raised through ValueReceived. Outgoing requests go through ValueRequester, either on demand or
 * from a background polling thread. SetComProtocol installs requester and parser together, and
 * Dispose removes the event subscription.
 */
using IXNODEX;
using log4net;
using System;
using System.Text;

namespace IXNODEX
{
  public abstract class ComDevice<OutputType> : IDisposable
  {
    private static readonly ILog _logger = LogManager.GetLogger(typeof(ComDevice<OutputType>));

    public delegate void ValueReceivedEvent(OutputType value);
    public event ValueReceivedEvent ValueReceived;

    private ComPort _comPort;

    private IDeviceOutputParser<OutputType> _outputParser = null;
    private IDeviceValueRequester _valueRequester = null;


    private System.Threading.Thread _requestThread = null;

    private int? _requestInterval = null;
    public int? RequestInterval
    {
      get
      {
        return _requestInterval;
      }
      set
      {
        _requestInterval = value;
        // Zero aborts and drops any polling thread; any other value, null included, starts one if
        // none is running. Example: setting 500 starts a thread that requests every 500 ms, and a
        // later null keeps it running at 100 ms.
        if (_requestInterval == 0)
        {
          if (_requestThread != null)
          {
            _requestThread.Abort();
            _requestThread = null;
          }
        }
        else
        {
          if (_requestThread == null)
          {
            _requestThread = new System.Threading.Thread(RequestThreadMain);
            _requestThread.IsBackground = true;
            _requestThread.Start();
          }
        }
      }
    }


    /// <summary>
    /// Loops until the thread is aborted and rereads the interval on each pass, so a new interval
    /// takes effect after the current sleep.
    /// </summary>
    public void RequestThreadMain()
    {
      while (true)
      {        
        RequestValue();
        System.Threading.Thread.Sleep(this._requestInterval ?? 100);
      }
    }

    public OutputType LastValue
    {
      get;
      private set;
    }

    public System.DateTime LastValueDate
    {
      get;
      private set;
    }

    public ComPort ComPort
    {
      get
      {
        return _comPort;
      }
    }
    public IDeviceOutputParser<OutputType> OutputParser
    {
      get
      {
        return _outputParser;
      }
      set
      {
        _outputParser = value;
      }
    }

    public IDeviceValueRequester ValueRequester
    {
      get
      {
        return _valueRequester;
      }
      set
      {
        _valueRequester = value;
      }
    }

    public ComDevice(ComPort comPort)
    {
      _comPort = comPort;
      _comPort.DataReceived += new DataReceivedEventHandler(comPort_DataReceived);
    }

    private bool _disposed = false;
    ~ComDevice() 
    {
      Dispose(false);
    }
    public void Dispose()
    {

      Dispose(true);
      // Suppress finalization.
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the managed path unsubscribes from the port; a call from the finalizer just marks the
    /// object disposed. The flag turns repeated calls into no-ops.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (_disposed)
        return;

      if (disposing)
      {
        if (_comPort != null)
        {
          _comPort.DataReceived -= comPort_DataReceived;
        }
        if (_requestThread != null)
        {
          _requestThread.Abort();
          _requestThread = null;
        }
      }

      _disposed = true;
    }

    public void SetSettings(ComSettingsSetter<OutputType> setter)
        {
          setter.Set(this);
        }

    #region Abstract methods

    public abstract void Init();
    #endregion

    #region Public methods

     

    /// <summary>
    /// Does nothing when no requester is set, so the polling thread idles quietly; the overload
    /// below throws instead.
    /// </summary>
    public void RequestValue()
    {
      if (_valueRequester == null)
        return;

      RequestValue(_valueRequester);

    }
    public void RequestValue(IDeviceValueRequester requester)
    {
      if(requester==null)
        throw new Exception("ValueRequester not set!");

      requester.RequestValue(_comPort);
    }

    #endregion

    #region Private methods

    /// <summary>
    /// The parser sees the whole buffer passed by the port. Returns int.MaxValue after a value is
    /// parsed and 0 when the parser returns null, in which case LastValue and LastValueDate stay
    /// unchanged.
    /// </summary>
    protected virtual int comPort_DataReceived(IComPort port, byte[] dataBuffer, RawData data)
    {
      string strData = _comPort.Encoding.GetString(dataBuffer);

      OutputType outputVal = OutputParser.Parse(dataBuffer, strData);

      if (outputVal != null)
      {
        LastValue = outputVal;
        LastValueDate = DateTime.Now;
        ValueReceived?.Invoke(outputVal);
        return int.MaxValue;
      }

      return 0;
    }
    #endregion

    #region Public methods
    public virtual void SetComProtocol(ComProtocol<OutputType> protocol)
    {
      ValueRequester = protocol.ValueRequester;
      OutputParser = protocol.OutputParser;
    }

    #endregion
  }
}
