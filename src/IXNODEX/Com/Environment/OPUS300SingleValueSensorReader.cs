/*
 * Adapts one channel of one OPUS 300 device to ISingleValueSensorReader by binding the CAN id, the
 * channel and the scaling range, and forwarding each call to the shared OPUS300Reader.
 */
using System;
using System.Collections.Generic;
using IXNODEX;

namespace IXNODEX.Com.Environment
{
    public class OPUS300SingleValueSensorReader: ISingleValueSensorReader
    {
        private int _opusCANID;
        private int _channel;
        private double _lowValue;
        private double _highValue;

        private OPUS300Reader _opusReader;

        /// <summary>
        /// lowValue and highValue are the physical values that the raw readings 0 and 0xFFF0 map
        /// to.
        /// </summary>
        public OPUS300SingleValueSensorReader(OPUS300Reader opusReader, int opusCANID, int channel, double lowValue, double highValue)
        {
            this._opusReader = opusReader;
            this._opusCANID = opusCANID;
            this._channel = channel;
            this._lowValue = lowValue;
            this._highValue = highValue;
        }

        /// <summary>
        /// The sensorType argument is not used; the bound channel decides which value is read.
        /// </summary>
        public double? GetCurrentValue(SensorType sensorType = SensorType.Undefined)
        {
            return _opusReader.GetCurrentValue(_opusCANID, _channel, _lowValue, _highValue);
        }

        public IList<SensorValue> GetValuesInDateInterval(DateInterval dateInterval, SensorType type = SensorType.Undefined)
        {
            return _opusReader.GetValuesInDateInterval(_opusCANID, _channel, _lowValue, _highValue, dateInterval);
        }
    }
}
