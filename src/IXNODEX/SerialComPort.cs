/*
 * Keeps one SerialComPort per port name in a static registry, so every caller asking for the same
 * port shares one object whose underlying SerialPort can be torn down and rebuilt. Get looks up or
 * creates the entry. Open sets the ShallBeOpen intent, and ReInit then builds a fresh SerialPort
 * through CreatePort and ReallySetComSettings and opens it. Incoming bytes arrive on the
 * DataReceived event, are appended to the inherited input buffer under _inputBufferLock and are
 * handed to ParseDownBuffer, while the Send methods reopen a dropped port on demand before
 * writing. Port listing queries WMI for device names, takes the COM name from the last
 * parentheses, sorts the result and caches it for a time scaled from the last query duration.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using static IXNODEX.Helper;
using IXNODEX.Com;
using log4net;

namespace IXNODEX
{
    public class SerialComPort : BufferedComPort
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof (SerialComPort));

        /// <summary>
        /// The live port object; it is null whenever the port has been really closed, and ReInit or
        /// a port name change always replaces it with a new instance instead of reopening the old
        /// one.
        /// </summary>
        private SerialPort _serialPort;

        /// <summary>
        /// Period in milliseconds for automatic reinitialization; the timer only exists while this
        /// exceeds 100.
        /// </summary>
        private int _reinitInterval;
        private Timer _reinitTimer;

        public string LastError { get; set; }

        public byte[] BufferCheckHowThisIsUsed
        {
            // Returns the current input buffer without clearing it; it is an empty array, never
            // null, when nothing is buffered.
            get { return _inputBuffer ?? new byte[0]; }
        }

        public SerialComPortSettings Settings { get; private set; }

        public int ReInitInterval
        {
            get { return _reinitInterval; }
            set
            {
                _reinitInterval = value;

                // Any previous timer is disposed first, so a new interval never leaves two timers
                // calling ReInit. A value of 100 or less just stops the timer; 5000 creates one
                // whose first and every later tick come 5000 ms apart.
                if (_reinitTimer != null)
                    _reinitTimer.Dispose();
                if (_reinitInterval > 100)
                {
                    _reinitTimer = new Timer(_reinitTimer_Tick, null, _reinitInterval, _reinitInterval);
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, where an escaping exception would end the process, so
        /// failures are logged and swallowed; ReInit takes _inputBufferLock, so a tick cannot
        /// interleave with received-data handling.
        /// </summary>
        void _reinitTimer_Tick(object o)
        {
            try
            {
                ReInit();
            }
            catch (Exception e)
            {
                _logger.Error("Failed to regular reinit: " + e.Flatten());
            }
        }

        /// <summary>
        /// Registry of shared instances keyed by the exact port string, so "COM3" and "com3" are
        /// separate entries; it is also the lock object for Get and CloseAll.
        /// </summary>
        private static Dictionary<string, SerialComPort> _managedPorts = new Dictionary<string, SerialComPort>();

        /// <summary>
        /// Records what callers want, not the hardware state: Open sets it, Close clears it, and
        /// ReInit and Send consult it to decide whether the port may be reopened.
        /// </summary>
        public bool ShallBeOpen { get; private set; }

        public override bool IsOpened
        {
            get
            {
                try
                {
                    // Requires both the intent flag and an open underlying port; any exception
                    // while reading the state yields false and sets LastError instead of
                    // propagating.
                    return ShallBeOpen && _serialPort != null && _serialPort.IsOpen;
                }
                catch
                {
                    _logger.Error("Konnte nicht prüfen ob Port  " + PortString + " offen ist.");
                    LastError = "Cannot check openness.";
                    return false;
                }
            }
        }

        /// <summary>
        /// When true, failures in receiving, parsing, sending, closing and reinitializing are
        /// logged and reported as false or an error state instead of being rethrown.
        /// </summary>
        public bool Recovering { get; private set; }

        public string PortString
        {
            get
            {
                // Prefers the name of the live port, which can differ from Settings.PortString
                // after a settings change; SetComSettings relies on this to detect a rename.
                if (_serialPort != null)
                    return _serialPort.PortName;
                return Settings.PortString;
            }
        }

        public bool IsManualRTSControl
        {
            // Only without handshake or with software flow control is the RTS line free to set,
            // and ReallySetComSettings only writes RtsEnable in these two modes.
            get { return Settings.Handshake.In(Handshake.None, Handshake.XOnXOff); }
        }

        public override string Description
        {
            get { return ToString(); }
        }

        public override string DescriptionShort
        {
            get { return ToString(); }
        }

        protected SerialComPort(SerialComPortSettings settings, bool recovering)
        {
            // Protected so instances come only through Get, which registers them. No SerialPort
            // exists until ReInit runs, and the buffer starts empty.
            MaxInputBufferLength = 1048576; // 2^20

            Recovering = recovering;

            _inputBuffer = null;

            Settings = settings;
        }

        /// <param name="ensureClosed">Wenn true, dann wird bei einem bereits geöffneten Port eine Exception geworfen</param>
        public static SerialComPort Get(string portString, bool recovering, bool ensureClosed = true)
        {
            return Get(new SerialComPortSettings(portString), recovering, ensureClosed, null);
        }

        public static SerialComPort Get(string portString, bool recovering, bool ensureClosed, Encoding encoding)
        {
            return Get(new SerialComPortSettings(portString), recovering, ensureClosed, encoding);
        }

        /// <summary>
        /// Returns the registered instance when it exists and is not disposed, applying the new
        /// settings to it; otherwise a new instance is created and registered, replacing any
        /// disposed entry. With ensureClosed, an instance already marked ShallBeOpen causes an
        /// exception instead. The encoding is applied only to a newly created instance, and a
        /// reused one keeps its own.
        /// </summary>
        public static SerialComPort Get(SerialComPortSettings settings, bool recovering, bool ensureClosed, Encoding encoding = null)
        {
            lock (_managedPorts)
            {
                string portstr = settings.PortString;
                SerialComPort c;
                if (_managedPorts.TryGetValue(portstr, out c))
                {
                    if (!c.Disposed)
                    {
                        if (ensureClosed && c.ShallBeOpen) throw new Exception("COM Port bereits geöffnet, bitte anderes Programm schließen oder dieses Programm neustarten.");
                        c.SetComSettings(settings);
                        return c;
                    }
                }
                c = new SerialComPort(settings, recovering);

                if (encoding != null)
                    c.Encoding = encoding;

                _managedPorts[portstr] = c;
                return c;
            }
        }

        ~SerialComPort()
        {
            Dispose(false);
        }

        public override void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the explicit Dispose path closes the port, because a finalizer must not touch
            // other managed objects. The instance stays in _managedPorts, and the next Get for
            // that port replaces it because Disposed is set.
            if (Disposed) return;
            if (disposing)
            {
                ShallBeOpen = false;
                if (_reinitTimer != null)
                    _reinitTimer.Dispose();
                lock (_inputBufferLock)
                    ReallyCloseAndDispose();
            }
            Disposed = true;
        }

        private void CreatePort()
        {
            // Builds a fresh, unopened SerialPort from Settings, wires the receive handler and
            // pushes all line settings. Reads block at most 5000 ms and writes at most 1000 ms.
            // Passing fromCreating=true keeps ReallySetComSettings from recursing into CreatePort
            // or ReInit.
            _serialPort = new SerialPort(Settings.PortString);
            _serialPort.Encoding = Encoding;
            _serialPort.DataReceived += serialPort_DataReceived;
            _serialPort.DiscardNull = false;
            _serialPort.ReadTimeout = 5000;
            _serialPort.WriteTimeout = 1000;

            ReallySetComSettings(true, true);
        }

        public override PortState Open(bool ensureClosed = false)
        {
            // Only marks the intent and ensures the port is open; without ensureClosed, a second
            // call is harmless and returns OK for a port that is already open.
            if (ensureClosed && ShallBeOpen) throw new IXNODEXLogicException("SerialComPort.Open() on an already open port");

            _logger.Info("Try opening port.");
            ShallBeOpen = true;
            return EnsurePortOpen();
        }

        private PortState EnsurePortOpen()
        {
            // Returns OK without touching an open port; otherwise it runs a full ReInit that
            // recreates the SerialPort.
            if (!ShallBeOpen) return PortState.Error("");
            if (IsOpened)
            {
                return PortState.OK();
            }

            return ReInit();
        }

        public override void Clear()
        {
            lock (_inputBufferLock)
            {
                // Drains the bytes pending in the driver and discards them together with the
                // accumulated buffer. On a port that is not open nothing is cleared, not even the
                // buffer.
                if (!IsOpened) return;
                int bytesToRead = _serialPort.BytesToRead;
                byte[] buffer = new byte[bytesToRead];
                _serialPort.Read(buffer, 0, bytesToRead);
                _inputBuffer = null;
            }
        }

        public byte[] GetAndClearBuffer()
        {
            lock (_inputBufferLock)
            {
                // Hands over the accumulated bytes and starts a new buffer; it never returns null.
                byte[] b = _inputBuffer ?? new byte[0];
                _inputBuffer = null;
                return b;
            }
        }

        public string GetAndClearBufferAsString()
        {
            lock (_inputBufferLock)
            {
                // Unlike GetAndClearBuffer, this returns null rather than an empty string when
                // nothing is buffered, and it decodes with the current Encoding.
                if (_inputBuffer == null) return null;

                byte[] b = _inputBuffer;
                _inputBuffer = null;
                return Encoding.GetString(b);
            }
        }

        private void serialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Called on a SerialPort event thread; the lock serializes it against Clear, the
            // buffer readers, SimulateReceive and ReInit.
            lock (_inputBufferLock)
            {
                if (_serialPort == null) return;
                HandleSerialDataReceived();
            }
        }

        /// <summary>
        /// ACHTUNG: erwartet, dass die Daten der Puffer sind, nicht mehr die ReceiveMessageTerminator abschließend enthalten.
        /// </summary>
        public override bool SimulateReceive(byte[] bytes)
        {
            lock (_inputBufferLock)
            {
                // Feeds the bytes through the same append-and-parse path as real data, so injected
                // bytes are buffered and parsed exactly like received ones.
                return HandleSerialDataReceived(bytes);
            }
        }

        /// <summary>
        /// Anfallende Bytes müssen sofort gelesen werden, sonst werden sie überschrieben bzw. führen zu Verzögerungen
        /// </summary>
        private bool HandleSerialDataReceived()
        {
            try
            {
                int bytesToRead = _serialPort.BytesToRead;
                // Reading is postponed while pending plus buffered bytes do not exceed
                // MinBufferLengthToParse; those bytes stay in the driver until a later event.
                // Example: with a minimum of 4, two buffered and two pending bytes (4 in total)
                // stay unread, while a third pending byte makes 5 and triggers the read.
                if (bytesToRead + (_inputBuffer == null ? 0 : _inputBuffer.Length) <= MinBufferLengthToParse)
                    return false;
                byte[] newData = new byte[bytesToRead];
                _serialPort.Read(newData, 0, bytesToRead);
                if (LogEnabled)
                    _logger.Debug(ToString() + ": received: " + Bytes.BytesToString(newData) + " | " + Encoding.ASCII.GetString(newData));
                return HandleSerialDataReceived(newData);
            }
            catch (Exception ex)
            {
                _logger.Error("Problem receiving data from " + PortString, ex);
                if (Recovering) return false;
                throw;
            }
        }

        private bool HandleSerialDataReceived(byte[] newData)
        {
            // The first chunk is stored by reference and later chunks are appended into a new
            // array. ParseDownBuffer receives only the new chunk and sees the whole buffer through
            // _inputBuffer. Callers must hold _inputBufferLock.
            if (_inputBuffer == null)
                _inputBuffer = newData;
            else
                _inputBuffer = _inputBuffer.Concat(newData).ToArray();

            try
            {
                ParseDownBuffer(newData);
            }
            catch (Exception ex)
            {
                _logger.Error("Problem parsing data from " + PortString, ex);
                if (Recovering) return false;
                throw;
            }
            return true;
        }

        public void SetComSettings(SerialComPortSettings s)
        {
            // Stores a copy, so later changes to the caller's object do not affect this port.
            // Before the port exists, the settings only take effect at the next ReInit.
            Settings = s.TypedClone();
            
            if (_serialPort == null)
                return;

            _logger.Info("Set port settings...");

            // PortString still reports the live port's name here, so a differing name in the new
            // settings means the port has to be recreated.
            bool portChanged = Settings.PortString != PortString;
            ReallySetComSettings(portChanged, false);
        }

        public void SetComSettings(int baudRate, Parity parity, int dataBits, StopBits stopBits, Handshake handShake, bool rtsEnable, bool dtrEnable)
        {
            // Edits the current Settings in place and keeps the port name, so no recreation
            // happens, only a ReInit when some value differs.
            Settings.BaudRate = baudRate;
            Settings.DataBits = dataBits;
            Settings.StopBits = stopBits;
            Settings.Parity = parity;
            Settings.Handshake = handShake;
            Settings.RTSEnable = rtsEnable;
            Settings.DTREnable = dtrEnable;

            if (_serialPort == null)
                return;

            ReallySetComSettings(false, false);
        }

        protected void ReallySetComSettings(bool portChanged, bool fromCreating)
        {
            // On a rename the old port is disposed and a new one is built with all settings
            // already applied, so the comparisons below find nothing to change. The new port then
            // stays closed until EnsurePortOpen or ReInit opens it.
            if (!fromCreating&& portChanged)
            {
                ReallyCloseAndDispose();
                CreatePort();
            }

            // Each setting is copied only when it differs, and any change triggers ReInit. Baud
            // rate and data bits are skipped when IsValid rejects them, leaving the port's current
            // value. Example: changing only parity from None to Even reopens the port, while
            // applying identical settings does nothing.
            bool reinit = false;
            if (Settings.BaudRate.IsValid())
            {
                if (_serialPort.BaudRate != Settings.BaudRate) { _serialPort.BaudRate = Settings.BaudRate; reinit = true; }
            }
            if (Settings.DataBits.IsValid())
            {
                if (_serialPort.DataBits != Settings.DataBits) { _serialPort.DataBits = Settings.DataBits; reinit = true; }
            }
            if (_serialPort.Parity != Settings.Parity) { _serialPort.Parity = Settings.Parity; reinit = true; }
            if (_serialPort.StopBits != Settings.StopBits) { _serialPort.StopBits = Settings.StopBits; reinit = true; }
            if (_serialPort.Handshake != Settings.Handshake) { _serialPort.Handshake = Settings.Handshake; reinit = true; }

            if (IsManualRTSControl)
            {
                if (_serialPort.RtsEnable != Settings.RTSEnable) { _serialPort.RtsEnable = Settings.RTSEnable; reinit = true; }
            }
            if (_serialPort.DtrEnable != Settings.DTREnable) { _serialPort.DtrEnable = Settings.DTREnable; reinit = true; }

            // ReInit disposes this SerialPort and builds a new one from Settings, reopening it
            // only if ShallBeOpen is set.
            if (!fromCreating&&reinit) ReInit();
        }

        public override bool Send(IEnumerable<byte> bytes)
        {
            return Send(bytes.ToArray());
        }

        public override bool Send(byte[] bytes)
        {
            // Empty input returns true before any open check, so it succeeds even on a closed
            // port. Otherwise ShallBeOpen is required, and EnsurePortOpen reopens a dropped port;
            // its result is ignored, and the null check below catches a failed reopen.
            if (bytes.Length <= 0) return true;
            {
                if (!ShallBeOpen)
                    throw new Exception("Port shall not be open!");
                EnsurePortOpen();
                if (_serialPort == null)
                {
                    _logger.Error("Problem writing to port " + PortString + ": Port not open.");
                    if (Recovering) return false;
                    throw new Exception("Port not opened.");
                }
                if (LogEnabled)
                    _logger.Debug(ToString() + ": sending: " + Bytes.BytesToString(bytes) + " | " + Encoding.ASCII.GetString(bytes));
                try
                {
                    _serialPort.Write(bytes, 0, bytes.Length);
                    // OnDataSend is reached only after a complete write; a write that exceeds the
                    // 1000 ms timeout throws before it.
                    OnDataSend(bytes);
                    return true;
                }
                catch (Exception ex)
                {
                    _logger.Error("Problem writing to port " + PortString, ex);
                    if (Recovering) return false;
                    throw;
                }
            }
        }

        public override bool Send(string text, Encoding encoding = null)
        {
            if (string.IsNullOrEmpty(text)) return true;
            {
                if (!ShallBeOpen)
                    throw new Exception("Port shall not be open!");
                EnsurePortOpen();
                if (_serialPort == null)
                {
                    _logger.Error("Problem writing to port " + PortString + ": Port not open.");
                    if (Recovering) return false;
                    throw new Exception("Port not opened.");
                }

                if (encoding == null) encoding = Encoding;

                try
                {
                    // The port's Encoding is replaced here and not restored, so later string I/O
                    // on this SerialPort uses it until OnEncodingChanged or CreatePort sets the
                    // configured Encoding again.
                    _serialPort.Encoding = encoding;
                    _serialPort.Write(text);
                    OnDataSend(text, encoding);
                    return true;
                }
                catch (Exception ex)
                {
                    _logger.Error("Problem writing to port " + PortString + ": " + text, ex);
                    if (Recovering) return false;
                    throw;
                }
            }
        }

        public override PortState ReInit()
        {
            // Holding _inputBufferLock keeps received-data handling from running against a port
            // that is being disposed.
            lock (_inputBufferLock)
            {
                {
                    try
                    {
                        _logger.Debug("Reinitializing port '" + PortString + "'...");

                        if (_serialPort != null)
                            ReallyCloseAndDispose();

                        // When the port shall not be open, closing it is the whole
                        // reinitialization and counts as success.
                        if (!ShallBeOpen) return PortState.OK();

                        {
                            _inputBuffer = null;
                            CreatePort();

                            _logger.Debug("Opening port '" + PortString + "'...");
                            _serialPort.Open();
                            // Both driver buffers are emptied, so no bytes from before the reopen
                            // reach the parser.
                            _serialPort.DiscardInBuffer();
                            _serialPort.DiscardOutBuffer();
                            return PortState.OK();
                        }
                    }
                    catch (Exception ex)
                    {
                        // The half-opened port is closed so that the next EnsurePortOpen starts
                        // fresh. A failure while closing is only logged, so the original exception
                        // is the one rethrown.
                        LastError = "Problem reiniting port: " + ex.Message;
                        _logger.Error("Problem reiniting port " + PortString, ex);
                        try
                        {
                            ReallyCloseAndDispose();
                        }
                        catch (Exception ex2)
                        {
                            _logger.Error("Failed closing after error " + PortString, ex2);
                        }
                        if (Recovering) return PortState.Error("");
                        throw;
                    }
                }
            }
        }

        public static void CloseAll(bool holdPhyiscallyOpen)
        {
            // With holdPhyiscallyOpen only ShallBeOpen is cleared and the instances stay
            // registered, so Get returns them again. Otherwise every port is closed, the registry
            // is emptied, and later Get calls create new instances.
            lock (_managedPorts)
            {
                foreach (KeyValuePair<string, SerialComPort> keyValuePair in _managedPorts)
                {
                    keyValuePair.Value.Close(holdPhyiscallyOpen);
                }

                if (!holdPhyiscallyOpen)
                    _managedPorts.Clear();
            }
        }

        public override void Close(bool holdPhyiscallyOpen)
        {
            _logger.Info("Closing port " + PortString + "(stay physically open = " + holdPhyiscallyOpen.ToString() + ")");
            try
            {
                // Keeping the port physically open leaves the SerialPort and its receive handler
                // running, so incoming bytes still collect in the buffer while IsOpened reports
                // false and Send refuses to write.
                ShallBeOpen = false;
                if (!holdPhyiscallyOpen)
                    lock (_inputBufferLock)
                    {
                        ReallyCloseAndDispose();
                    }
            }
            catch (Exception ex)
            {
                _logger.Error("Problem closing port " + PortString, ex);
                if (Recovering) return;
                throw;
            }
        }

        private void ReallyCloseAndDispose()
        {
            // A second call finds _serialPort null and only logs.
            _logger.Info("Really closing port " + PortString);
            if (_serialPort != null)
            {
                _serialPort.Close();
                _serialPort.Dispose();
                _serialPort = null;
            }
        }

        public static IList<SerialComPort> GetAll(SerialComPortSettings settings, bool recovering)
        {
            List<SerialComPort> list = new List<SerialComPort>();
            // Gets an instance for every system port name with ensureClosed set, so an exception
            // from Get for a port already marked open aborts the whole list.
            foreach (string portName in SerialPort.GetPortNames())
            {
                SerialComPortSettings settings_clone = settings.TypedClone();
                settings_clone.PortString = portName;
                SerialComPort port = SerialComPort.Get(settings_clone, recovering, true);
                list.Add(port);
            }

            return list;
        }

        /// <summary>
        /// Wie GetAll(), aber wenn ein Port nicht geöffnet werden kann, wird er nicht in die Liste aufgenommen.
        /// </summary>
        /// <param name="settings"></param>
        /// <param name="recovering"></param>
        /// <returns></returns>
        public static IList<SerialComPort> GetAllClosed(SerialComPortSettings settings, bool recovering)
        {
            List<SerialComPort> list = new List<SerialComPort>();
            // Same loop as GetAll, but a port whose Get throws, for example one already marked
            // open, is left out and the rest are still returned.
            foreach (string portName in SerialPort.GetPortNames())
            {
                SerialComPortSettings settings_clone = settings.TypedClone();
                settings_clone.PortString = portName;
                try
                {
                    SerialComPort port = SerialComPort.Get(settings_clone, recovering, true);
                    list.Add(port);
                }
                catch
                {
                    //nix. passiert hin und wieder dass ein port nicht verfügbar zu sein scheint und man einfach wiederholen muss
                }
            }

            return list;
        }

        public override string ToString()
        {
            return PortString;
        }

        /// <summary>
        /// Pairs a port name with its device description; equality and hashing use only the name,
        /// so two entries for the same port with different descriptions are equal.
        /// </summary>
        public class PortDesc
        {
            public string PortName { get; set; }
            public string Description { get; set; }

            public PortDesc()
            {
            }

            public PortDesc(string portName, string description)
            {
                PortName = portName;
                Description = description;
            }

            public override bool Equals(object obj)
            {
                if (obj == null || GetType() != obj.GetType()) return false;
                return (PortName == ((PortDesc)obj).PortName);
            }

            public override int GetHashCode()
            {
                if (PortName == null) return 0;
                return PortName.GetHashCode();
            }

            public override string ToString()
            {
                // The format is "COM3 [description]", or just the name when the description is
                // blank; ParsePortDesc reads this format back.
                string s = PortName;
                if (!Description.IsNullOrWhitespace())
                    s += " [" + Description + "]";
                return s;
            }

            public static PortDesc ParsePortDesc(string s)
            {
                s = (s ?? "").Trim();
                // The lazy name group stops before an optional trailing bracketed part. Example:
                // "COM3 [USB Serial Port]" gives the name "COM3" and the description "USB Serial
                // Port", "COM3" gives a null description, and null or blank input gives an empty
                // name.
                var m = System.Text.RegularExpressions.Regex.Match(s, @"^(?<name>.*?)(\s*\[(?<desc>.*?)\])?$");
                if (m == null || !m.Success)
                    return null;

                return new PortDesc() { PortName = m.Groups["name"].Value, Description = m.Groups["desc"].Success ? m.Groups["desc"].Value : null };
            }

            public class Comparer : IComparer<PortDesc>
            {
                public int Compare(PortDesc x, PortDesc y)
                {
                    if (x.PortName == null || y.PortName == null) return -10000;

                    // Removes every "COM" and compares numerically when Numbers.TryString2Int
                    // yields a value for both remainders, so COM2 sorts before COM10 (10 - 9 = 1
                    // puts COM10 after COM9). Otherwise it falls back to culture-sensitive string
                    // comparison of the remainders.
                    string a = x.PortName.Replace("COM", "");
                    string b = y.PortName.Replace("COM", "");
                    int? ai = Numbers.TryString2Int(a, false);
                    int? bi = Numbers.TryString2Int(b, false);
                    
                    if (ai != null && bi != null) return ai.Value - bi.Value;

                    return a.CompareTo(b);
                }
            }
        }

        /// <summary>
        /// Ermittelt einen PortDesc zur Übergebenen Port Description
        /// </summary>
        /// <param name="portName"></param>
        /// <returns></returns>
        public static PortDesc GetPortDescription(string portName)
        {
            // Uses the cached list with descriptions and returns null when the name is absent;
            // matching is case-sensitive against names that are always upper-cased, so "com3"
            // finds nothing.
            var p = GetPortsAvailable();
            return p.FirstOrDefault(pd2 => pd2.PortName == portName);
        }

        /// <summary>
        /// Auch die Beschreibung der Ports bzw. des von ihnen verwendeten Geräts
        /// </summary>
        /// <returns></returns>
        public static IEnumerable<PortDesc> GetPortsAvailable(bool resolveDescription = true, bool allowCache = true)
        {
            if (!resolveDescription)
            {
                // Without descriptions, the system port names are listed directly, and neither the
                // cache nor its lock is involved.
                _logger.Debug("Resolving ports without names...");
                var list = SerialPort.GetPortNames().Select(p => new PortDesc { PortName = p.ToUpper()}).ToList();
                _logger.Debug("done.");
                return list;
            }

            lock (_portDescCacheLock)
            {
                // The cache lives ten times as long as the last WMI query, but at least five
                // seconds. Example: a 300 ms query gives 3 s, raised to 5 s, and a 1.2 s query
                // gives 12 s.
                TimeSpan maxCacheAge = TimeSpan.Zero;
                if (_portDescLastResolveDuration.HasValue)
                    maxCacheAge = ExtensionsDateTime.Multiply(_portDescLastResolveDuration.Value, 10);
                if (maxCacheAge.TotalSeconds < 5)
                    maxCacheAge = TimeSpan.FromSeconds(5);
                // With allowCache false, a fresh query always runs and refreshes the cache.
                if (allowCache && _portDescCache != null && DateTime.Now - _portDescCacheDate < maxCacheAge)
                    return _portDescCache;
            }

            try
            {
                // The WMI query runs outside the lock, so concurrent callers may query in
                // parallel, and the last one to finish writes the cache.
                var ports = GetPortsAvailableWithDescriptionInternal();
                lock (_portDescCacheLock)
                {
                    _portDescCache = ports;
                    _portDescCacheDate = DateTime.Now;
                    return _portDescCache;
                }
            }
            catch (Exception)
            {
                _logger.Error("GetPortsAvailableWithDescriptionInternal exception");
                // On failure it falls back to the plain name list, which is not cached, so the
                // next call tries WMI again.
                return GetPortsAvailable(false, false);
            }
        }

        private static IEnumerable<PortDesc> GetPortsAvailableWithDescriptionInternal()
        {
            List<PortDesc> list = new List<PortDesc>();

            _logger.Debug("Resolving ports with description from WMI...");
            using (ExtensionsLogger.StopwatchLoggerTmp stopwatch = ExtensionsLogger.Stopwatch(_logger))
            {
                using (var searcher =
                    new ManagementObjectSearcher("root\\CIMV2", "SELECT * FROM Win32_PnPEntity WHERE ClassGuid=\"{4d36e978-e325-11ce-bfc1-08002be10318}\" OR Name LIKE '%(COM[0-9]%'"))
                {
                    List<ManagementBaseObject> query = searcher.Get().Cast<ManagementBaseObject>().ToList();
                    _logger.Debug("Search completed.");

                    foreach (ManagementBaseObject queryObj in query)
                    {
                        // A device whose name fails to parse is logged and skipped, and one
                        // without parentheses yields no port name and is skipped without logging.
                        string name = queryObj["Name"]?.ToString() ?? "";
                        try
                        {
                            //COM-Port finden ("(COM5)", "(COM12)", "(COM127)",...)
                            string portName = ExtractPortNameFromWMI(name);
                            if (portName == null) continue;
                            name = ExtractPortDescFromWMI(name);
                            list.Add(new PortDesc { PortName = portName.ToUpper(), Description = name });
                        }
                        catch (Exception ex)
                        {
                            _logger.Error("Failed parsing COM port desc '" + name + "': " + ex.Message);
                        }
                    }
                }

                list.Sort(new PortDesc.Comparer());
                // The elapsed time is read after sorting and sets the cache lifetime in
                // GetPortsAvailable; it is written outside _portDescCacheLock.
                _portDescLastResolveDuration = stopwatch.Elapsed;
            }

            _logger.Debug("complete.");

            return list;
        }

        private static string ExtractPortNameFromWMI(string s)
        {
            // Takes the text inside the last parentheses. Example: "USB Serial Device (COM5)"
            // yields "COM5", and a name with "(" but no ")" after it yields null.
            int start = s.LastIndexOf("(");
            if (start < 0) return null;
            s = s.Substring(start + 1);
            int end = s.LastIndexOf(")");
            if (end < 0) return null;
            s = s.Substring(0, end);
            return s;
        }

        private static string ExtractPortDescFromWMI(string s)
        {
            int start = s.LastIndexOf("(");
            if (start < 0) return null;
            // Returns the text before the last "(", minus one more character for the separating
            // space. Example: "USB Serial Device (COM5)" yields "USB Serial Device".
            s = s.Substring(0, start - 1);
            return s;
        }

        protected override void OnEncodingChanged()
        {
            base.OnEncodingChanged();

            // Keeps the live SerialPort's encoding in step with the configured one; CreatePort
            // copies it into ports created later.
            if (_serialPort != null)
                _serialPort.Encoding = Encoding;
        }

        /// <summary>
        /// Guards the cache fields below; GetPortsAvailable reads and writes them under this lock,
        /// except _portDescLastResolveDuration, which the WMI query writes.
        /// </summary>
        private static object _portDescCacheLock = new Object();
        private static IEnumerable<PortDesc> _portDescCache = null;
        private static DateTime _portDescCacheDate;
        private static TimeSpan? _portDescLastResolveDuration;
    }
}
