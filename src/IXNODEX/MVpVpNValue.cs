/*
 * Quantity in mV/V per newton created through MakeNew. It is the inverse partner of MVpVValue:
 * multiplying it by a ForceValue turns it back into mV/V.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace IXNODEX
{
    [TypeConverter(typeof(MVpVpNValueConverter))]
    public class MVpVpNValue : UnitValue<MVpVpNValue, MVpVpNUnit>
    {
        public override UnitBase BaseUnit => MVpVpNUnit.BaseUnit;

        /// <summary>
        /// Built without a Unit, so ZeroInUnit can assign the requested unit to a fresh zero.
        /// </summary>
        public static MVpVpNValue Zero => FromMVpVpN(0.0, false);

        public static MVpVpNValue ZeroInUnit(MVpVpNUnit unit)
        {
            var result = Zero;
            result.Unit = unit;
            return result;
        }

        public static MVpVpNValue FromMVpVpN(double n, bool setUnit = true)
        {
            var result = MakeNew();
            result.Value = MVpVpNUnit.mVpVpN.ConvIntoBaseValue(n);
            if (setUnit)
                result.Unit = MVpVpNUnit.mVpVpN;
            return result;
        }

        public static MVpVpNValue FromBaseValue(double baseValue)
        {
            var result = MakeNew();
            result.Value = MVpVpNUnit.BaseUnit.ConvIntoBaseValue(baseValue);
            return result;
        }

        public double mVpVpN => Value;

        /// <summary>
        /// 0.002 mV/V per N times 1000 N gives 2 mV/V, and FromMVpV sets its unit to mV/V.
        /// </summary>
        [DebuggerStepThrough]
        public static MVpVValue operator *(MVpVpNValue a, ForceValue b)
        {
            return MVpVValue.FromMVpV(a.mVpVpN * b.Newton);
        }
    }
}
