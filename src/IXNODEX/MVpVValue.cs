/*
 * Quantity in mV/V created through MakeNew. Dividing it by a ForceValue gives an MVpVpNValue, and
 * MVpVpNValue times force leads back here.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace IXNODEX
{
    [TypeConverter(typeof(MVpVValueConverter))]
    public class MVpVValue : UnitValue<MVpVValue, MVpVUnit>
    {
        public override UnitBase BaseUnit => MVpVUnit.BaseUnit;

        /// <summary>
        /// Built without a Unit, so ZeroInUnit can assign its own unit to a fresh zero.
        /// </summary>
        public static MVpVValue Zero => FromMVpV(0.0, false);

        public static MVpVValue ZeroInUnit(MVpVUnit unit)
        {
            var result = Zero;
            result.Unit = unit;
            return result;
        }

        public static MVpVValue FromMVpV(double n, bool setUnit = true)
        {
            var result = MakeNew();
            result.Value = MVpVUnit.mVpV.ConvIntoBaseValue(n);
            if (setUnit)
                result.Unit = MVpVUnit.mVpV;
            return result;
        }

        public static MVpVValue FromBaseValue(double baseValue)
        {
            var result = MakeNew();
            result.Value = MVpVUnit.BaseUnit.ConvIntoBaseValue(baseValue);
            return result;
        }

        public double mVpV => Value;


        public ForceDirection Direction => ForceDirectionFactory.GetFromValue(Value);

        /// <summary>
        /// Divides the mV/V number by the newton count; 2 mV/V over 1000 N gives 0.002, and
        /// FromMVpVpN sets the unit.
        /// </summary>
        [DebuggerStepThrough]
        public static MVpVpNValue operator /(MVpVValue a, ForceValue b)
        {
            return MVpVpNValue.FromMVpVpN(a.mVpV / b.Newton);
        }
    }
}
