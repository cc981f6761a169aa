/*
 * Reads an OPUS 300 over a serial port with ASCII encoding and the default OPUS serial settings,
 * using the protocol of OPUSOldBaseReader.
 */
using System;
using System.Text;
using log4net;


namespace IXNODEX.Com.Environment
{
    public class OPUS300Reader : OPUSOldBaseReader
    {
        #region Constructors

        /// <summary>
        /// The port comes from SerialComPort.Get with the settings for the given port name.
        /// </summary>
        public OPUS300Reader(string portName)
            : base(SerialComPort.Get(SerialOPUSDefaults.GetComPortSettings(portName), true, true, Encoding.ASCII))
        {
        }

        #endregion Constructors

        #region Properties

        public override string SensorTypeName
        {
            get
            {
                return "OPUS 300";
            }
        }

        #endregion Properties
    }
}
