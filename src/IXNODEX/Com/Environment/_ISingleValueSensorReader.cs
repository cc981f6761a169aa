/*
 * Reads sensor data: the latest reading as a nullable Double, or the SensorValue list inside a
 * DateInterval, both optionally filtered by SensorType.
 */
using IXNODEX.Com.Environment;
using DravoTo.Expression;
using System;
using System.Collections.Generic;

namespace IXNODEX.Com.Environment {
    public interface ISingleValueSensorReader {
        Double? GetCurrentValue(SensorType sensorType = SensorType.Undefined);
        IList<SensorValue> GetValuesInDateInterval(DateInterval dateInterval, SensorType type = SensorType.Undefined);
    }
}
