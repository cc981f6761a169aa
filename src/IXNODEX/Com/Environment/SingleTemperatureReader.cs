/*
 * Exposes the temperature of a shared SensorReader as a single-value sensor reader.
 */
using System;
using System.Collections.Generic;
using IXNODEX.Com.Environment.OPUS20Protocol;

namespace IXNODEX.Com.Environment
{
	public class SingleTemperatureReader : ISingleValueSensorReader
	{
		private SensorReader _sensorReader;

		public SingleTemperatureReader(SensorReader sensorReader)
		{
			_sensorReader = sensorReader;
		}

        /// <summary>
        /// The sensorType argument is ignored; the value from GetTemperature is passed through
        /// unchanged, null included.
        /// </summary>
        public double? GetCurrentValue(SensorType sensorType = SensorType.Undefined)
        {
			return _sensorReader.GetTemperature();
        }

        public IList<SensorValue> GetValuesInDateInterval(DateInterval dateInterval, SensorType type = SensorType.Undefined)
        {            
			throw new NotImplementedException();
        }
    }
}
