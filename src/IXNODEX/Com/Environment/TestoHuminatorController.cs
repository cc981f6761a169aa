/*
 * Drives a climate chamber over a serial port by sending semicolon-separated commands and parsing
 * its status lines. The constructor subscribes to DataReceived, opens the port and sends the
 * command that starts continuous transmission. From then on, every received line passes through
 * ParseResponse, which overwrites the public temperature and humidity properties. Start sends
 * setpoints and control switches, and Stop turns both controls off and sends a power-state
 * command. Every command pauses 100 ms after sending, so Start alone takes at least 400 ms.
 */
namespace IXNODEX.Com.Environment
{
    using log4net;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using static IXNODEX.Helper;

    public class TestoHuminatorController
    {
        private static readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private SerialComPort _comPort;        

        public TestoHuminatorController (SerialComPort comPort)
        {
            try
            {
                _comPort = comPort;
                _comPort.DataReceived += _comPort_DataReceived;
                var state = _comPort.Open(false);
                if (!state.IsOK)
                    throw new IXNODEXException(state.Message);

                StartContinuousTransmission();
            }
            catch (Exception ex)
            {
                // Setup failures are logged with the port and rethrown, so construction fails.
                _logger.Error($"Error setting up COM port: {comPort}\n{ex.Flatten()}");
                throw;
            }
        }
        ~TestoHuminatorController()
        {
            Dispose(false);
        }

        /// <summary>
        /// These properties are overwritten on each matching status line; the Date properties hold
        /// the time of parsing.
        /// </summary>
        public bool TemperatureControl { get; set; }
        public DateTime TemperatureCurrentDate { get; set; }
        public TemperatureValue TemperatureTarget { get; set; }
        public TemperatureValue TemperatureCurrent { get; set; }

        public bool HumidityControl { get; set; }
        public DateTime HumidityCurrentDate { get; set; }
        public HumidityValue HumidityTarget { get; set; }
        public HumidityValue HumidityCurrent { get; set; }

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

            _disposed = true;
        }

        protected bool SendLine(string v)
        {
            try
            {
                bool r = _comPort.Send(v + "\r\n");
                // The pause spaces consecutive commands at least 100 ms apart.
                Thread.Sleep(100);
                return r;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error sending to COM: {v}\n{ex.Flatten()}");
                // Send exceptions are logged and turned into false; the callers here don't check
                // the result.
                return false;
            }
        }

        private int _comPort_DataReceived(IComPort port, byte[] dataBuffer, RawData newData)
        {
            string s = Encoding.ASCII.GetString(dataBuffer);
            try
            {
                string line = Strings.ExtractFirstLine(ref s, true, true);
                if (line == null)
                    return 0;
                // Blank lines are consumed without parsing.
                if (line.Trim('\r', '\n').IsNullOrWhitespace())
                    return line.Length; ;
                // Lines that ParseResponse rejects are still consumed by their length.
                ParseResponse(line);
                return line.Length;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error parsing COM port data: {s}\n{ex.Flatten()}");
                // After a parse exception the handler returns 0 rather than the line length.
                return 0;
            }
        }

        private bool ParseResponse(string line)
        {
            List<string> args = line.SplitCSV(";");
            // A status line needs at least ten fields, with "L1" as the second; the first field
            // and fields two and three are not read.
            if (args.Count < 10 || args[1] != "L1")
                return false;
            // Field 4 equal to "T1" means temperature control is on; fields 5 and 6 hold the
            // target and current values, and fields 7 to 9 follow the same pattern for humidity
            // with "H1".
            TemperatureControl = args[4] == "T1";
            TemperatureTarget = TemperatureValue.TryFromStringWithOptionalUnit(args[5], TemperatureUnit.C);
            TemperatureCurrent = TemperatureValue.TryFromStringWithOptionalUnit(args[6], TemperatureUnit.C);
            TemperatureCurrentDate = DateTime.Now;

            HumidityControl = args[7] == "H1";
            HumidityTarget = HumidityValue.TryFromStringWithOptionalUnit(args[8], HumidityUnit.H);
            HumidityCurrent = HumidityValue.TryFromStringWithOptionalUnit(args[9], HumidityUnit.H);
            HumidityCurrentDate = DateTime.Now;




            return true;
        }

        private void StartContinuousTransmission()
        {
            SendLine("!3;23;1");     // starts the continuous transmission of data
        }

        public void Start (TemperatureValue targetTemperature, HumidityValue targetHumidity)
        {            
            // A null target switches that control off; otherwise the setpoint is sent before
            // control is enabled.
            if (targetTemperature != null)
            {
                SetTemperature(targetTemperature);
                SetControlTemperature(true);
            }
            else
                SetControlTemperature(false);            
            
            if (targetHumidity != null)
            {
                SetHumidity(targetHumidity);
                SetControlHumidity(true);
            }
            else
                SetControlHumidity(false);            
        }
        private void SetControlTemperature(bool v)
        {
            SendLine("!3;15;" + (v ? "1" : "0"));
        }
        private void SetControlHumidity(bool v)
        {
            SendLine("!3;17;" + (v ? "1" : "0"));
        }
        private void SetPowerState(bool v)
        {
            SendLine("!3;11;" + (v ? "3" : "11"));
        }
        private void SetTemperature(TemperatureValue targetTemperature)
        {
            // The setpoint is sent in hundredths and truncated, e.g. 23.5 °C gives 2350 and the
            // line "!3;31;2350".
            SendLine("!3;31;" + ((int)(targetTemperature.Celsius * 100)));
        }
        private void SetHumidity(HumidityValue targetHumidity)
        {
            // Same scaling as temperature, e.g. 45.5 % gives "!3;41;4550".
            SendLine("!3;41;" + ((int)(targetHumidity.Percent * 100)));
        }
        public void Stop()
        {
            SetControlTemperature(false);            
            SetControlHumidity(false);            
            // The controls are switched off before the power-state command is sent.
            SetPowerState(false);
        }
    }
}
