/*
 * Turns the fixed-width answer lines of a serial force meter (9600 baud, 8 data bits, no parity,
 * one stop bit) into newton values. Init and request strings are empty, so nothing is sent to ask
 * for a value. ParseLatestWholeLine checks, in order, length, prefix, unit, sign, decimal position
 * and digits, and logs a warning and returns null at the first check that fails.
 */
using log4net;
using log4net.Core;
using System;
using System.IO.Ports;
using System.Windows.Forms;

namespace IXNODEX.ForceCal.ForceMeterReaders
{
    public class PCE_FM_ForceMeterProtocol : BaseLineForceMeterProtocol
    {
        public override string Name
        {
            get
            {
                return "PCE-FM";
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
                    Parity = Parity.None,
                };
                return settings;
            }
        }

        static ILog _logger = LogManager.GetLogger(typeof(PCE_FM_ForceMeterProtocol));

        public PCE_FM_ForceMeterProtocol()
        {
            InitCommandString = "";
            RequestCommandString = ""; // no command required
        }

        public override ForceOrMVpVValue ParseLatestWholeLine(string line)
        {
            //  receives data in Format
            //  "ibbbscccccccrl
            //  i = 2, b = 4, b = 1: Device number
            //  b = 5, b = 9: Unit (N)
            //  s: Sign. Positive value : 0, negative value : 1
            //  ccccccc: value (format varies with decimal point position)
            //  r: return carrier (0DH)
            //  l: line feed (0AH)
            //
            //  Example for receiving 10N
            //  02 34 31 35 39 30 31 30 30 30 30 30 30 30 30 30 0D 0A

            if (line.Length != 15)
            {
                _logger.Warn("Incomplete line '" + line + "', length is " + line.Length + ", should be 15");
                return null;
            }
            // The first character is compared with the number 2, the control character 0x02, while
            // the next two are compared with the digit characters '4' and '1'.
            if (line[0] != 2 || line[1] != '4' || line[2] != '1')
            {
                _logger.Warn("Line '" + line + "' has wrong prefix, should be 0x02,'4','1'");
                return null;
            }
            if (line[3] != '5' || line[4] != '9')
            {
                _logger.Warn("Line '" + line + "' has wrong unit, expecting Newtons");
                return null;
            }
            bool negative;
            // Only '0' (positive) and '1' (negative) are accepted as the sign.
            if (line[5] == '0')
                negative = false;
            else if (line[5] == '1')
                negative = true;
            else
            {
                _logger.Warn("Line '" + line + "' has wrong sign character");
                return null;
            }


            // The digit is turned into an int by subtracting '0'; a non-digit character falls
            // outside 0 to 4 and the line is rejected.
            var decimalpoint = line[6] - '0';
            if (decimalpoint < 0 || decimalpoint > 4)
            {
                _logger.Warn("Line '" + line + "' decimal point is unrealistic: " + decimalpoint);
                return null;
            }
            // The eight characters from index 7 through 14 form the unsigned integer value.
            var valuepart = line.Substring(7, 8);
            var value = Helper.Numbers.TryString2Int(valuepart);
            if (value == null)
            {
                _logger.Warn("Line '" + line + "': could not parse value part.");
                return null;
            }
            // For example, sign '0', decimal digit '1' and value part "00000100" give 100 * 1 /
            // 10^1 = 10 N.
            var forceval = ForceValue.FromN(value.Value * (negative ? -1 : 1) / Math.Pow(10, decimalpoint));
            return ForceOrMVpVValue.Try(forceval);
        }
    }
}
