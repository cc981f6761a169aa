/*
 * Humidity quantity in percent, the only unit and the base unit, created through MakeNew; the
 * attached converter handles text.
 */
using System.ComponentModel;

namespace IXNODEX
{
    [TypeConverter(typeof(HumidityValueConverter))]
    public class HumidityValue : UnitValue<HumidityValue, HumidityUnit>
    {
        public override UnitBase BaseUnit => HumidityUnit.BaseUnit;

        public double Percent => Value;

        /// <summary>
        ///     Returns <see cref="HumidityValue" /> of 0 <see cref="HumidityUnit.BaseUnit" />
        /// </summary>
        public static HumidityValue Zero => FromPercent(0.0);

        /// <summary>
        /// Stores the number as given; no clamping to the range 0 to 100 is done here.
        /// </summary>
        public static HumidityValue FromPercent(double percentValue0to100)
        {
            var result = MakeNew();
            result.Value = HumidityUnit.H.ConvIntoBaseValue(percentValue0to100);
            return result;
        }

        public static HumidityValue FromBaseValue(double h)
        {
            var result = MakeNew();
            result.Value = HumidityUnit.BaseUnit.ConvIntoBaseValue(h);
            return result;
        }
    }
}
