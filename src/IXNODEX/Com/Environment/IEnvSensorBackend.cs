/*
 * Declares a sensor backend whose current reading may be null and depends on a final-measurement
 * flag.
 */
using System;

namespace IXNODEX.Com.Environment
{
    public interface IEnvSensorBackend
    {
        double? GetCurrentValue(bool isFinalMeasurement);
    }
}
