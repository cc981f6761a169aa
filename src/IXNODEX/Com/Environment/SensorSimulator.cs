/*
 * Simulates a sensor with no hardware. Temperature and relative humidity follow sine waves over
 * the time since the instance was created, and the other readings return their fixed public
 * fields.
 */
using System;

namespace IXNODEX.Com.Environment
{
    public class SensorSimulator: SensorReader
    {

        /// <summary>
        /// Public fields, so callers can change the simulated levels at run time.
        /// </summary>
        public double TemperatureAvg = 22.2;
        public double TemperatureChangeAmplitude = 1.0;
        public double TemperatureChangeInterval = 600; // Seconds

        public double HumidityRelAvg = 55.5;
        public double HumidityRelChangeAmplitude = 1.0;
        public double HumidityRelChangeInterval = 800; // Seconds

        public double HumidityAbsAvg = 3.0;

        public double PressureAvg = 955;

        public double BatteryVoltageAvg = 3.33;

        public double DewPointAvg = 9.99;

        private DateTime _startDate = DateTime.Now;
        /// <summary>
        /// Whole seconds since construction, which drive the sine waves.
        /// </summary>
        private int SecondsSinceStart => (int)(DateTime.Now - _startDate).TotalSeconds;


        public override void Close(bool holdPhyiscallyOpen)
        {
            // Nothing
        }

        public override string SensorTypeName
        {
            get
            {
                return "Simulator";
            }
        }

        public override string GetDeviceSerial()
        {
            return "Simulator 123";
        }

        public override double? GetTemperature()
        {
            var seconds = SecondsSinceStart;
            // A full period is twice TemperatureChangeInterval. Example: with the defaults at 300
            // s, sin(300 / 600 * π) = 1, giving 22.2 + 1.0 = 23.2.
            return TemperatureAvg + TemperatureChangeAmplitude * Math.Sin(seconds / TemperatureChangeInterval * Math.PI);
        }

        public override double? GetRelHumidity()
        {
            var seconds = SecondsSinceStart;
            // Same shape with an 800 s half-period, so a full cycle takes 1600 s.
            return HumidityRelAvg + HumidityRelChangeAmplitude * Math.Sin(seconds / HumidityRelChangeInterval * Math.PI);
        }

        public override double? GetPressure()
        {
            return PressureAvg;
        }

        public override double? GetAbsHumidity()
        {
            return HumidityAbsAvg;
        }

        public override double? GetDewPoint()
        {
            return DewPointAvg;
        }

        public override double? GetBatteryVoltage()
        {
            return BatteryVoltageAvg;
        }
    }
}
