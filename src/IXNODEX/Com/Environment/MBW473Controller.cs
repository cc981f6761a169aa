/*
 * Polls a serial instrument with a fixed series of query commands and keeps the latest answers as
 * typed properties. The constructor subscribes to DataReceived, opens the port (and throws if it
 * cannot) and starts a
 * background thread that runs ReadAllValues, then sleeps two seconds, until the object is
 * disposed. Each query clears _answerLine, sends one line and waits up to 300 ms. During that wait
 * the receive handler stores the first non-blank line it decodes in _answerLine. That single field
 * is the only link between the polling thread and the port's receive callback, so only one query
 * can be in flight at a time.
 */
namespace IXNODEX.Com.Environment
{
    using log4net;
    using System;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using static IXNODEX.Helper;

    public class MBW473Controller
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private SerialComPort _comPort;
        /// <summary>
        /// Null means no answer yet; volatile so the waiting loop sees the value written by the
        /// receive handler.
        /// </summary>
        private volatile string _answerLine;
        private Thread _requestThread;
        
        public MBW473Controller (SerialComPort comPort)
        {
            _comPort = comPort;
            // Subscribing before Open lets the handler see any line that arrives once the port is
            // open.
            _comPort.DataReceived += _comPort_DataReceived;
            var state = _comPort.Open(false);
            if (!state.IsOK)
                throw new IXNODEXException(state.Message);

            // Sent and answered before the polling thread starts, so the reply to the control
            // command is not taken as the answer to a query. The state read back from the
            // instrument lands in ControlEnabled on the first polling pass.
            try
            {
                SendCommandAndWaitForAnswerLine($"Control={1}", 300);
            }
            catch (Exception ex)
            {
                _logger.Error($"Error sending control command to MBW:\n{ex.Flatten()}");
            }

            _requestThread = new Thread(RequestThread);
            // A background thread does not keep the process alive on exit.
            _requestThread.IsBackground = true;
            _requestThread.Name = "MBW473 RequestThread";
            _requestThread.Start();
        }
        ~MBW473Controller()
        {
            Dispose(false);
        }

        public DateTime LastUpdate { get; set; }
        public bool ControlEnabled { get; private set; }
        public bool StabilityReached { get; private set; }
        public bool MirrorCheckRunning { get; private set; }

        public TemperatureValue DewPoint { get; private set; }
        public TemperatureValue MirrorTemp { get; private set; }
        public TemperatureValue HeadTemp { get; private set; }

        public TemperatureValue ExtTempX { get; private set; }
        public TemperatureValue ExtTemp1 { get; private set; }
        public TemperatureValue ExtTemp2 { get; private set; }
        public TemperatureValue ExtTemp3 { get; private set; }

        public TemperatureValue FrostPoint { get; private set; }
        public HumidityValue RelativeHumidity { get; private set; }
        public DensityValue AbsoluteHumidity { get; private set; }

        private bool _disposed = false;
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                // Release managed ressources
                if (_comPort != null)
                    _comPort.DataReceived -= _comPort_DataReceived;
                _comPort?.Close();
            }

            // Setting the flag also ends the RequestThread loop, after its current pass and sleep.
            _disposed = true;
        }

        private void RequestThread()
        {
            while (!_disposed)
            {
                // Thirteen queries each allowed 300 ms make one pass take up to 3.9 s, so passes
                // start between 2 s and about 5.9 s apart.
                ReadAllValues();
                Thread.Sleep(2000);
            }
        }

        public void SetControl(bool enabled)
        {
            SendLine($"Control={(enabled ? 1 : 0)}");	// enabled
        }

        public void ReadAllValues()
        {
            try
            {
                ControlEnabled = ReadValueBool("Control?");
                StabilityReached = ReadValueBool("Stable?");
                MirrorCheckRunning = ReadValueBool("MirrorCheck?");
                // LastUpdate is stamped once the three flags are read, before the measurement
                // queries run.
                LastUpdate = DateTime.Now;

                // When the parse yields null, the ?? keeps the previous reading, so a missed reply
                // leaves the last value in place rather than clearing it.
                DewPoint = ReadValueTemp("DP?") ?? DewPoint;
                FrostPoint = ReadValueTemp("FP?") ?? FrostPoint;
                RelativeHumidity = ReadValueHumi("RH?") ?? RelativeHumidity;
                AbsoluteHumidity = ReadValueDensity("AH?") ?? AbsoluteHumidity;

                MirrorTemp = ReadValueTemp("Tm?") ?? MirrorTemp;
                HeadTemp = ReadValueTemp("Th?") ?? HeadTemp;

                ExtTempX = ReadValueTemp("Tx?") ?? ExtTempX;
                ExtTemp1 = ReadValueTemp("Temp1?") ?? ExtTemp1;
                ExtTemp2 = ReadValueTemp("Temp2?") ?? ExtTemp2;
                ExtTemp3 = ReadValueTemp("Temp3?") ?? ExtTemp3;
            }
            catch (Exception ex)
            {
                // An exception, such as a failed send, abandons the rest of the pass; properties
                // assigned earlier in the pass keep their new values.
                _logger.Error($"Error reading values from MBW:\n{ex.Flatten()}");
            }
        }

        private DensityValue ReadValueDensity(string cmd)
        {
            string v = ReadValueString(cmd);
            // The given unit applies when the reply carries no unit of its own; the Date stamp
            // marks when the reply was parsed.
            DensityValue dv = DensityValue.TryFromStringWithOptionalUnit(v, DensityUnit.GPerCm3);
            if (dv != null)
                dv.Date = DateTime.Now;
            return dv;
        }

        private HumidityValue ReadValueHumi(string cmd)
        {
            string v = ReadValueString(cmd);
            HumidityValue dv = HumidityValue.TryFromStringWithOptionalUnit(v, HumidityUnit.H);
            if (dv != null)
                dv.Date = DateTime.Now;
            return dv;
        }

        private TemperatureValue ReadValueTemp(string cmd)
        {
            string v = ReadValueString(cmd);
            TemperatureValue dv = TemperatureValue.TryFromStringWithOptionalUnit(v, TemperatureUnit.C);
            if (dv != null)
                dv.Date = DateTime.Now;
            return dv;
        }

        private bool ReadValueBool(string cmd)
        {
            string v = ReadValueString(cmd);
            return Bool.FromStringByTrue(v);
        }

        private string ReadValueString (string cmd)
        {
            return SendCommandAndWaitForAnswerLine(cmd, 300);
        }

        private string SendCommandAndWaitForAnswerLine (string commandString, int timeoutMs)
        {
            // Resetting the answer and clearing the port before sending keeps a line that was
            // already received or buffered from being returned for this command.
            _answerLine = null;
            _comPort.Clear();

            if (!SendLine(commandString))
                throw new Exception($"Could not send command {commandString}");
            DateTime timeout = DateTime.Now.AddMilliseconds(timeoutMs);
            while (true)
            {
                // Checked every 10 ms; the first non-blank line wins, and after the timeout the
                // result is null.
                if (!_answerLine.IsNullOrWhitespace())
                    return _answerLine;
                if (DateTime.Now > timeout)
                {
                    return null;
                }
                Thread.Sleep(10);
            }
        }
        private bool SendLine(string lineWithoutNewline)
        {
            return _comPort.Send($"{lineWithoutNewline}\r\n");
        }

        private int _comPort_DataReceived(IComPort port, byte[] dataBuffer, RawData newData)
        {
            // The whole buffer is decoded as ASCII but only its first line is taken; the handler
            // returns 0 when no line is extracted and otherwise that line's length.
            string s = Encoding.ASCII.GetString(dataBuffer);
            string line = Strings.ExtractFirstLine(ref s, true, true);
            if (line == null)
                return 0;
            // Blank lines are counted but leave _answerLine untouched, so the waiting query keeps
            // waiting.
            if (line.Trim('\r', '\n') == string.Empty)
                return line.Length;

            _answerLine = line.Trim('\r', '\n');
            return line.Length;
        }
    }
}
