/*
 * Defines the contract for environmental sensor readers. Subclasses supply optional readings, a
 * device serial and a close operation, and the base class adds a shared error logger and a
 * descriptive ToString. A separate interface reads one quantity, either now or over a date
 * interval, chosen by sensor type.
 */
using log4net;
using System;

namespace IXNODEX.Com.Environment
{
    public abstract class SensorReader
    {
        public const int DefaultAnswerTimeoutMs = 1000;


        private static readonly ILog _logger = LogManager.GetLogger(typeof(SensorReader));

        protected void LogError(string str)
        {
            // All subclasses share this one logger, so the prefix marks messages as coming from
            // sensor readers.
            _logger.Error("SensorReader: " + str);
        }

        public abstract string SensorTypeName { get; }

        /// <summary>
        /// The nullable result lets a subclass return null instead of a number.
        /// </summary>
        public abstract double? GetTemperature();

        public abstract double? GetRelHumidity();

        public abstract double? GetPressure();

        public abstract double? GetAbsHumidity();

        public abstract double? GetDewPoint();

        public abstract double? GetBatteryVoltage();

        public abstract string GetDeviceSerial();

        public abstract void Close(bool holdPhyiscallyOpen);

        public override string ToString()
        {
            // For example, a subclass with SensorTypeName "Foo" and type
            // IXNODEX.Com.Environment.FooReader yields "Sensor Foo
            // (IXNODEX.Com.Environment.FooReader)".
            return "Sensor " + SensorTypeName + " (" + GetType().ToString() + ")";
        }

    }

    public class SensorValue
    {
        public DateTime DateTime { get; set; }
        public double Value { get; set; }
    }

    public interface ISingleValueSensorReader
    {
        double? GetCurrentValue(SensorType sensorType = SensorType.Undefined);
        System.Collections.Generic.IList<SensorValue> GetValuesInDateInterval(DateInterval dateInterval, SensorType type = SensorType.Undefined);

    }

    public enum SensorType
    {
        Undefined = 0x00,
        Temperature = 0x01,
        Humidity = 0x02,
        Pressure = 0x03,

    }

}
