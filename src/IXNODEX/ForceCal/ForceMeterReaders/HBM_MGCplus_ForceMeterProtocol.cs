/*
 * Line protocol for an amplifier on a serial port at 9600 baud, 8 data bits, even parity and one
 * stop bit. The constructor sets the init and request command strings. ParseLatestWholeLine turns
 * each complete answer line into either a force in newtons or an mV/V value, depending on IsmVpV,
 * and returns null for any line it rejects.
 */
using log4net;
using System;
using System.IO.Ports;

namespace IXNODEX.ForceCal.ForceMeterReaders
{
    public class HBM_MGCplus_ForceMeterProtocol : BaseLineForceMeterProtocol
    {
        public override string Name
        {
            get
            {
                return "HBM-MGCplus";
            }
        }

        public override SerialComPortSettings DefaultSettings
        {
            get
            {
                string portname = "COM1";
                var settings = new SerialComPortSettings(portname)
                {
                    BaudRate = 9600,
                    DataBits = 8,
                    StopBits = StopBits.One,
                    Parity = Parity.Even,
                };
                return settings;
            }
        }

        static ILog _logger = LogManager.GetLogger(typeof(HBM_MGCplus_ForceMeterProtocol));

        public HBM_MGCplus_ForceMeterProtocol()
        {
            // The init command is the control character 0x12 followed by a semicolon.
            InitCommandString = ((char)0x12) + ";";             // Init
            RequestCommandString = "RMV?215;"; // Request weight
        }

        public override ForceOrMVpVValue ParseLatestWholeLine(string line)
        {
            //  receives data in Format
            //  +0.000  g       N,0,1
            //  0.000 means currently measured value
            //  after the  is currently selected weight unit
            //    N == Netto, 0 == not standy, 1 == stable
            //  Examples:
            //   +0.000 g       N,0,0
            //   +0.000  N,N,1
            //  	 0.023  N,0,0

            string[] strs = line.Split(',');
            // The answer must contain exactly two commas; only the first part, the measured value,
            // is used, and the status fields after it are not checked.
            if (strs.Length != 3)
            {
                _logger.Info("Received invalid line (number of parts): " + line);
                return null;
            }

            string strMeasuredValue = strs[0];
            // IsmVpV comes from the base class and selects whether the first part is parsed as
            // mV/V or as newtons.
            if (IsmVpV)
            {
                var val = MVpVValue.TryFromStringWithOptionalUnit(strMeasuredValue, MVpVUnit.mVpV);
                if (val == null)
                {
                    _logger.Warn("Answer not understandable: " + line);
                    return null;
                }
                // Values above 1,000,000 are dropped as implausible; only the upper bound is
                // tested, so large negative values pass.
                if (val.mVpV > 1000000)
                {
                    _logger.Warn("Received crazy value: " + val.mVpV);
                    return null;
                }
                return ForceOrMVpVValue.Try(val);
            }
            else
            {
                var val = ForceValue.TryFromStringWithOptionalUnit(strMeasuredValue, ForceUnit.N);
                if (val == null)
                {
                    _logger.Warn("Answer not understandable: " + line);
                    return null;
                }
                // The same plausibility limit, applied to the newton value.
                if (val.Newton > 1000000)
                {
                    _logger.Warn("Received crazy value: " + val.Newton);
                    return null;
                }
                return ForceOrMVpVValue.Try(val);
            }
        }
    }
}
