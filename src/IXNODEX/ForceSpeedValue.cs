/*
 * Force-per-time quantity kept as a base value in N/s and created through MakeNew; the attached
 * converter handles text.
 */
using System.ComponentModel;

namespace IXNODEX
{
    [TypeConverter(typeof(ForceSpeedValueConverter))]
    public class ForceSpeedValue : UnitValue<ForceSpeedValue, ForceSpeedUnit>
    {
        public override UnitBase BaseUnit => ForceSpeedUnit.BaseUnit;

        /// <summary>
        ///     Returns <see cref="ForceSpeedValue" /> of 0 <see cref="ForceSpeedUnit.BaseUnit" />
        /// </summary>
        public static ForceSpeedValue Zero => FromNewtonPerSecond(0.0);

        /// <summary>
        /// Fills only Value, through the base unit's conversion, and leaves Unit as MakeNew set it.
        /// </summary>
        public static ForceSpeedValue FromNewtonPerSecond(double v)
        {
            var result = MakeNew();
            result.Value = ForceSpeedUnit.N_s.ConvIntoBaseValue(v);
            return result;
        }

        public static ForceSpeedValue FromBaseValue(double v)
        {
            var result = MakeNew();
            result.Value = ForceSpeedUnit.BaseUnit.ConvIntoBaseValue(v);
            return result;
        }

        /// <summary>
        /// Returns the stored base value, since N/s is the base unit.
        /// </summary>
        public double NewtonPerSecond => Value;
    }
}
