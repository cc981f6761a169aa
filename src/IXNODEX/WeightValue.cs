using System.ComponentModel;

namespace IXNODEX
{
    public class WeightValueConverter : UnitValueConverter<WeightValue, WeightUnit> { }

    /// <summary>
    /// A mass whose Value is held in milligrams, the base unit (so Digits count mg decimals).
    /// </summary>
    [TypeConverter(typeof(WeightValueConverter))]
    public class WeightValue : UnitValue<WeightValue, WeightUnit>
    {
        public override UnitBase BaseUnit => WeightUnit.BaseUnit;

        public static WeightValue Zero => FromMg(0, false);

        /// <summary>
        /// With setUnit false the display unit is left open and follows the value (BestUnit).
        /// </summary>
        public static WeightValue FromMg(double mg, bool setUnit = true)
        {
            WeightValue v = MakeNew();
            v.Value = WeightUnit.mg.ConvIntoBaseValue(mg);
            if (setUnit)
                v.Unit = WeightUnit.mg;
            return v;
        }

        public static WeightValue FromKg(double kg, bool setUnit = true)
        {
            WeightValue v = MakeNew();
            v.Value = WeightUnit.kg.ConvIntoBaseValue(kg);
            if (setUnit)
                v.Unit = WeightUnit.kg;
            return v;
        }

        public static WeightValue FromBaseValue(double mg)
        {
            WeightValue v = MakeNew();
            v.Value = WeightUnit.BaseUnit.ConvIntoBaseValue(mg);
            return v;
        }

        public double kg => Value / 1e6;
        public double g => Value / 1e3;

        /// <summary>
        /// Values that print the same text (value, digits and unit) count as equal even when their
        /// Values differ slightly; two nulls also count as equal.
        /// </summary>
        public static bool EqualsString(WeightValue a, WeightValue b)
        {
            if ((object)a == null)
                return (object)b == null;
            if ((object)b == null)
                return false;
            return a.ToString() == b.ToString();
        }
    }
}
