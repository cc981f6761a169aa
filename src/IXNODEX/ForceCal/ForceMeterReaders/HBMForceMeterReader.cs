/*
 * Reads force or mV/V values from a QuantumX amplifier through the vendor API instead of from a
 * byte stream, so the base protocol object only supplies a name. The constructor scans for
 * devices, connects to the given IP address, throws if the connection fails, and only then calls
 * EndInitialization. Each RequestValue call takes one synchronous reading of every signal on the
 * device, picks the signal whose reference or name equals SignalName, rounds it according to
 * ReadOut and reports it through OnReceivedValue, which leaves WaitForAnswer with nothing to do.
 */
using Hbm.Api.Common;
using Hbm.Api.Common.Entities;
using Hbm.Api.Common.Entities.Problems;
using Hbm.Api.Common.Entities.Reading;
using Hbm.Api.Common.Entities.Signals;
using Hbm.Api.Common.Exceptions;
using Hbm.Api.QuantumX;
using Hbm.Api.QuantumX.Enums;
using Hbm.Api.QuantumX.Signals;
using IXNODEX.Core;
using IXNODEX.Core.Diagnostic;
using IXNODEX.Core.Extensions;
using IXNODEX.Core.Measurement;
using IXNODEX.Core.Units;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.ForceCal.ForceMeterReaders
{
    public class HBMForceMeterReader : ForceMeterReader
    {
        /// <summary>
        /// Signal names in the form SignalName can take; RequestValue compares SignalName against
        /// each signal's SignalReference and Name.
        /// </summary>
        public const string Connector1Signal1 = "AnalogIn_Connector1.Signal1";
        public const string Connector2Signal1 = "AnalogIn_Connector2.Signal1";

        public QuantumXDevice Device { get; private set; }
        public DaqEnvironment DaqEnvironment { get; private set; }

        /// <summary>
        /// Holds the rounding steps: a non-null MV selects mV/V output, otherwise FV is used and
        /// the raw value is treated as newtons.
        /// </summary>
        public ForceOrMVpVValue ReadOut { get; private set; }

        public string SignalName { get; private set; }

        readonly static ILog _logger = LogManager.GetLogger(typeof(SerialForceMeterReader));

        #region ctor


        public HBMForceMeterReader(String ipAddress, string signalName, int requestIntervalMs, ForceOrMVpVValue readOut)
            : base(new HBMForceMeterProtocol(), requestIntervalMs)
        {
            SignalName = signalName;
            ReadOut = readOut;
            _logger.Debug("Readout: " + readOut);

            // DaqEnvironment is a singleton.
            DaqEnvironment = DaqEnvironment.GetInstance();

            // It is recommended that you make a scan and connect the devices at the beginning of the software and disconnect them when closing the software.
            // All devices from all drivers are recognized.

            /*************************
             * Scan etc
             *************************/

            // will find all devices from all device families
            var devices = DaqEnvironment.Scan();

            // will find all devices from QuantumX device family
            string quantumxDeviceFamilyName = "QuantumX";
            var quantumxDevices = DaqEnvironment.Scan(new List<string> { quantumxDeviceFamilyName });

            // get all names of available device families
            var deviceFamilyNames = DaqEnvironment.GetAvailableDeviceFamilyNames();

            // get a skill reader for a special family (can be used to read some defines of the family device - even offline)
            var quantumXSkillReader = DaqEnvironment.GetSkillReader(quantumxDeviceFamilyName);

            /*************************
             * Connect to the QuantumX device
             *************************/

            Device = new QuantumXDevice(ipAddress, 5001, 7411, 80);

            List<Problem> connectProblems;
            // Connect returns success as a bool and fills connectProblems in either case; the
            // problems are joined into one readable string for logging or for the exception
            // message.
            var connectResult = DaqEnvironment.Connect(Device, out connectProblems);

            string connectErrors = connectProblems.ToCommaSeparatedList(p => p.BuildReadableString(), false);

            // On success any reported problems are only logged as warnings; on failure the
            // constructor throws, so a reader object never exists without a connected device.
            if (connectResult)
            {
                if (!connectErrors.IsNullOrWhitespace())
                    _logger.Warn(connectErrors);
            }
            else
                throw new Exception("connect problem to HBM device " + ipAddress + "\n" + connectErrors);

            // Called last, after Device and DaqEnvironment are set, so the base class has
            // everything RequestValue needs before initialization ends.
            EndInitialization();
        }

        #endregion

        protected override void WaitForAnswer()
        {
            // nothing to do - the values are read synchronously in RequestValue()
        }


        protected override void RequestValue()
        {
            // read all signals of the device
            Device.ReadSingleMeasurementValueOfAllSignals();
            // Every returned signal must be a QuantumXAnalogInSignal because of the direct cast
            // below; each value is logged at debug level even when its signal is not the selected
            // one.
            var allSignals = Device.GetAllSignals();
            foreach (var signal in allSignals)
            {
                var analogInSignal = (QuantumXAnalogInSignal)signal;
                var lastMeasurementValue = analogInSignal.GetSingleMeasurementValue();
                _logger.DebugFormat(@"Signal: {0}/{1}, Timestamp: {2}, Value: {3}, State: {4}"
                    , analogInSignal.Name, analogInSignal.GetUniqueID()
                    , lastMeasurementValue.Timestamp, lastMeasurementValue.Value, lastMeasurementValue.State
                    );
                // Either the reference or the display name may match; if several signals match,
                // each one raises its own received value.
                if (analogInSignal.SignalReference == SignalName || analogInSignal.Name == SignalName)
                {
                    ForceOrMVpVValue value;
                    if (ReadOut.MV != null)
                    {
                        // The raw device value is taken as mV/V and passed with ReadOut.MV to
                        // RoundToAMultiple.
                        MVpVValue mvpv = MVpVValue.FromMVpV(lastMeasurementValue.Value).RoundToAMultiple(ReadOut.MV);
                        value = new ForceOrMVpVValue(mvpv);
                    }
                    else
                    {
                        // Here the raw value is taken as newtons, and ReadOut.FV is the rounding
                        // step.
                        ForceValue forceV = ForceValue.FromN(lastMeasurementValue.Value).RoundToAMultiple(ReadOut.FV);
                        value = new ForceOrMVpVValue(forceV);
                    }
                    // The host clock time is reported, not the measurement's own Timestamp, which
                    // is only logged above.
                    OnReceivedValue(DateTime.Now, value);
                }
            }
        }

        protected override void DisposeInternal()
        {
        }
    }
}
