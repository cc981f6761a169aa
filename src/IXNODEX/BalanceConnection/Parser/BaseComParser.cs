/*
 * Base for parsers that collect device data in a ComBuffer and decide when to parse it. AppendData
 * feeds the buffer, first discarding stale content if the subclass allows it. Every buffer change
 * reschedules a one-shot timer, so parsing waits for a pause of TimeBeforeParsing ms. If changes
 * keep arriving for longer than TimeBeforeForcedParsing, the next tick is marked as forced
 * instead. Subclasses implement HandleBufferChanged, which is called repeatedly until it fails or
 * the buffer is empty, and they publish results through OnParsedDataAvailable. The flags and
 * timestamps are shared by the buffer handler and the timer thread and are guarded by _lock.
 */
using System;
using System.Threading;
using System.Text;
using log4net;

namespace IXNODEX.BalanceConnection.Parser {
  public abstract class BaseComParser : IComParser {

    private static readonly ILog _logger = LogManager.GetLogger(typeof(BaseComParser));

    private int _timeBeforeParsing;
    private int _timeBeforeForcedParsing;
    private Timer _timer;
    /// <summary>
    /// Set on every buffer change and cleared once a tick has parsed. It tells the timer that there
    /// is something new to look at.
    /// </summary>
    private bool _bufferChangedSinceLastTimerTick;
    private DateTime _lastTrigger; // when the buffer was last emptied
    private DateTime _lastTimerSet; // when the timer was last (re?-)scheduled
    private DateTime _lastSuccessfulParse; // when a parse last succeeded
    private DateTime _lastNewTransferStart; // when data last arrived in an empty buffer
    /// <summary>
    /// When true, the next tick calls the handler with forcedParse set.
    /// </summary>
    private bool _nextTickIsForced;

    private object _lock = new object();

    /// <summary>
    /// When enabled, AppendData clears a buffer that has not parsed for
    /// AllowDiscardStaleBufferContentsFactor × TimeBeforeForcedParsing ms.
    /// </summary>
    protected abstract bool AllowDiscardStaleBufferContents { get; }
    protected abstract double AllowDiscardStaleBufferContentsFactor { get ; }

    protected abstract ParserConfiguration GetConfigurationInternal();
    protected abstract void InitInternal(ParserConfiguration configuration);

    /// <summary>
    /// Run parser on current buffer.
    /// </summary>
    /// <param name="isFirstMatchingInBufferTime">is this the first parameter since the last successful buffer-clear?</param>
    /// <param name="forcedParse">there has been no successfully parsed string in a while; loose some restrictions</param>
    /// <returns>
    /// true if successfully parsed and removed some bytes from the buffer.
    /// false otherwise.
    /// </returns>
    protected abstract bool HandleBufferChanged(bool isFirstMatchingInBufferTime, bool forcedParse);

    /// <summary>
    /// When true, every buffer change that contains '\r' or '\n' parses immediately instead of
    /// waiting for the timer.
    /// </summary>
    protected abstract bool DefaultTriggerHandlerOnNewline { get; }

    public int TimeBeforeParsing {
      get { return _timeBeforeParsing; }
      set {
        _timeBeforeParsing = value;
        InitTimer();
      }
    }

    public int TimeBeforeForcedParsing {
      get { return _timeBeforeForcedParsing; }
      set {
        _timeBeforeForcedParsing = value;
        InitTimer();
      }
    }

    public IPipelinePackageSource Source {
      get;
      set;
    }

    public ComBuffer Buffer {
      get;
      private set;
    }

    public Encoding BufferEncoding {
      get { return Buffer.Encoding; }
      set { Buffer.Encoding = value; }
    }

    public Encoding Encoding {
      get;
      set;
    }

    public Encoding DefaultEncoding {
      get {
        return RawData.DefaultEncoding;
      }
    }

    public event ParsedDataAvailableHandler ParsedDataAvailable;

    public BaseComParser (IPipelinePackageSource source) {
      Source = source;
      TimeBeforeParsing = 500;
      TimeBeforeForcedParsing = 500;
      // Uses the source's encoding when one is given, and otherwise RawData.DefaultEncoding.
      Encoding preferredEncoding = Source?.Encoding;
      if(preferredEncoding == null) {
        preferredEncoding = DefaultEncoding;
      }
      // The buffer is capped at 10 × 1024 = 10240 bytes.
      Buffer = new ComBuffer(preferredEncoding, 10 * 1024);
      Buffer.Changed += OnBufferChanged;
      InitTimer();
      _lastTrigger = DateTime.Now;
    }

    /// <summary>
    /// The first call creates a one-shot timer due after 2 × TimeBeforeParsing. Later calls make it
    /// fire immediately and then every 2 × TimeBeforeParsing ms, which is 1000 ms for the default
    /// of 500. The constructor's setters already create and change the timer before Buffer is
    /// assigned, which is why the idle branch of TimerElapsed checks Buffer for null.
    /// </summary>
    private void InitTimer() {
      if(_timer == null)
        _timer = new Timer(TimerElapsed, null, 2 * TimeBeforeParsing, Timeout.Infinite);
      else
        _timer.Change(0, 2 * TimeBeforeParsing);
    }

    public override string ToString() {
      return "BaseComParser";
    }

    protected virtual void OnParsedDataAvailable(ParsedData data) {
      ParsedDataAvailable?.Invoke(Source, this, data);
    }

    /// <summary>
    /// Append data to the internal buffer. Discards old data if we cant parse it anyway
    /// </summary>
    /// <param name="data"></param>
    public void AppendData(RawData data) {
      // Empty input is ignored and raises no Changed event.
      if(data.Length == 0) return;
      var now = DateTime.Now;
      // Data arriving in an empty buffer marks the start of a new transfer.
      if(Buffer.Length == 0) {
        _lastNewTransferStart = now;
      } 
      else {
        if(AllowDiscardStaleBufferContents) { 
          // if it is true than parse errors are inherent to the protocol

          var TimeSinceLastNewInput = (now - _lastNewTransferStart).TotalMilliseconds;
          // Example: with factor 30 and TimeBeforeForcedParsing 500, the limit is 15000 ms. The
          // buffer is cleared only if the current transfer began more than 15 s ago and no parse
          // has succeeded for 15 s.
          if(TimeSinceLastNewInput > AllowDiscardStaleBufferContentsFactor * TimeBeforeForcedParsing) {

            var timeSinceLastParse = (now - _lastSuccessfulParse).TotalMilliseconds;
            if(timeSinceLastParse > AllowDiscardStaleBufferContentsFactor * TimeBeforeForcedParsing) {
              lock (_lock) {
                _logger.Debug("Clearing input buffer, last successful parse is too old.");
                // Clear raises Changed, which re-enters _lock on the same thread.
                Buffer.Clear();
                // Resetting both timestamps restarts the staleness window from now.
                _lastSuccessfulParse = now;
                _lastNewTransferStart = now;
              }
            }
          }
        }
      }

      // Append raises Changed synchronously, so OnBufferChanged runs on the caller's thread.
      Buffer.Append(data);
    }

    /// <summary>
    /// Get the parsers configuration values
    /// </summary>
    public ParserConfiguration GetConfiguration() {
      return GetConfigurationInternal();
    }

    public void Init(ParserConfiguration configuration) {
      InitInternal(configuration);
    }
	
    private void OnBufferChanged() {
      DateTime now = DateTime.Now;
      lock (_lock) {
        double timeSinceLastTrigger = (now - _lastTrigger).TotalMilliseconds;
        // Example: if data keeps arriving and the last trigger was 600 ms ago, which exceeds 500,
        // the timer is left as it is. The pending tick then fires in forced mode. Otherwise the
        // timer is pushed TimeBeforeParsing ms into the future.
        if(_bufferChangedSinceLastTimerTick && timeSinceLastTrigger > TimeBeforeForcedParsing) {
          // if the last parse attempt is too old the next timer tick is run in a forced mode which
          // means the validation of parsed data is looser.
          _nextTickIsForced = true;
        }
        else {
          // reschedule timer; else the parse will run when there is nothing to parse.
          _lastTimerSet = now;
          _timer.Change(TimeBeforeParsing, Timeout.Infinite);
          _nextTickIsForced = false;
        }

        // Newline-triggered subclasses parse right away, passing forcedParse as true.
        if(DefaultTriggerHandlerOnNewline && Buffer.ContainsAny(new byte[] {(byte)'\n', (byte)'\r'}))
          OnHandleBufferChanged(true);

        // Set after any immediate parse, so the timer still checks back afterwards.
        _bufferChangedSinceLastTimerTick = true;
      }
    }

    private void TimerElapsed(object state) {
      lock (_lock) {
        if(_bufferChangedSinceLastTimerTick) {
          OnHandleBufferChanged(_nextTickIsForced);
          _bufferChangedSinceLastTimerTick = false;
          _nextTickIsForced = false;
          // If bytes remain after parsing, the timer is armed for one more interval in case more
          // of a slow transfer arrives.
          if(Buffer.Length > 0) {
            // always assume some slow transfer and check back after one more interval.
            _bufferChangedSinceLastTimerTick = true; 
            _lastTimerSet = DateTime.Now;
            _timer.Change(TimeBeforeParsing, Timeout.Infinite);
          }
        }
        else {
          // Nothing changed since the last tick, so no parse runs.
          if(Buffer != null && Buffer.Length > 0)
            _logger.Debug($"Timer Skipping parse even though buffer has content.");
        }
      }
    }

    /// <summary>
    /// Handles a clean buffer (if it has new content)
    /// </summary>
    private void OnHandleBufferChanged(bool forcedParse) {
      lock (_lock) {
        // The handler sees isFirstMatchingInBufferTime as true only on its first call in this
        // loop. Each success updates _lastSuccessfulParse. The loop stops on the first failure or
        // when the buffer is empty.
        bool first = true;
        while(Buffer.Length > 0) {
          var ok = HandleBufferChanged(first, forcedParse);
          if(!ok) {
            break;
          }
          else {
            first = false;
            _lastSuccessfulParse = DateTime.Now;
          }
        }
        // Updated whether or not anything parsed. This resets the forced-mode window checked in
        // OnBufferChanged.
        _lastTrigger = DateTime.Now;
      }
    }

    /// <summary>
    /// Adds standard variables (_raw etc)
    /// </summary>
    protected void AddDefaultVariables(ParsedData parsedData) {
      parsedData.InitDefaultGlobals();
    }

    IComParser IComParser.DeepClone() {
      // The clone gets its own empty Buffer, timer and lock, and starts with no event handlers.
      var clone = (BaseComParser)MemberwiseClone();
      clone._lock = new object();
      clone.ParsedDataAvailable = null;
      clone.Buffer = new ComBuffer(Buffer.Encoding, 10 * 1024);
      clone.Buffer.Changed += clone.OnBufferChanged;
      clone._timer = null;
      clone.InitTimer();
      return clone;
    }

    public string Description {
      get { return this.ToString(); }
    }
  }
}
