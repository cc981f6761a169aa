/*
 * Supplies the serial settings used by OPUS devices: 19200 baud, 8 data bits, no parity, one stop
 * bit, no handshake, RTS on and DTR off.
 */
using System;
using System.IO.Ports;

namespace IXNODEX.Com.Environment
{
    public static class SerialOPUSDefaults
    {
        #region Properties

        public static SerialComPortSettings ComPortSettings
        {
            get
            {
                // A new object on every read, so setting a port name on one copy leaves the
                // defaults untouched.
                return new SerialComPortSettings()
                {

                    BaudRate = 19200,
                    Parity = Parity.None,
                    DataBits = 8,
                    StopBits = StopBits.One,
                    Handshake = Handshake.None,

                    RTSEnable = true,
                    DTREnable = false
                };
            }
        }

        #endregion Properties

        #region Methods

        public static SerialComPortSettings GetComPortSettings(string portName)
        {
            var settings = ComPortSettings;
            settings.PortString = portName;
            return settings;
        }

        #endregion Methods
    }
}
