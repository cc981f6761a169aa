using System.ComponentModel;

namespace IXNODEX
{
    public class ForceValueConverter : UnitValueConverter<ForceValue, ForceUnit> { }

    /// <summary>
    /// A force whose Value is held in newtons, the base unit. The sign gives the direction:
    /// positive is pressure, negative is tension.
    /// </summary>
    [TypeConverter(typeof(ForceValueConverter))]
    public class ForceValue : UnitValue<ForceValue, ForceUnit>
    {
        public override UnitBase BaseUnit => ForceUnit.BaseUnit;

        /// <summary>
        /// The unit is set by default so that e.g. 4500 N prints as "4500 N", not "4.5 kN".
        /// </summary>
        public static ForceValue FromN(double n, bool setUnit = true)
        {
            ForceValue v = MakeNew();
            v.Value = ForceUnit.N.ConvIntoBaseValue(n);
            if (setUnit)
                v.Unit = ForceUnit.N;
            return v;
        }

        public static ForceValue FromkN(double kn, bool setUnit = true)
        {
            ForceValue v = MakeNew();
            v.Value = ForceUnit.kN.ConvIntoBaseValue(kn);
            if (setUnit)
                v.Unit = ForceUnit.kN;
            return v;
        }

        public static ForceValue FromBaseValue(double n)
        {
            ForceValue v = MakeNew();
            v.Value = ForceUnit.BaseUnit.ConvIntoBaseValue(n);
            return v;
        }

        public double Newton => Value;

        public ForceDirection Direction => ForceDirectionFactory.GetFromValue(Value);
    }
}
