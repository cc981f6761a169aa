/*
 * Represents a voltage amount as a UnitValue over VoltageUnit, reached through
 * VoltageValueConverter. Each factory creates an instance with MakeNew and stores the input
 * converted to a base value through the named unit. Unlike the currency factories, they never set
 * Unit, so it keeps whatever MakeNew assigns.
 */
using System.ComponentModel;

namespace IXNODEX {
    public class VoltageValueConverter : UnitValueConverter<VoltageValue, VoltageUnit> { }

    [TypeConverter(typeof(VoltageValueConverter))]
    public class VoltageValue : UnitValue<VoltageValue, VoltageUnit> {

        public override UnitBase BaseUnit { get { return VoltageUnit.BaseUnit; } }

        /// <summary>
        /// Built through FromVolt, so every access returns a fresh instance.
        /// </summary>
        public static VoltageValue Zero {
            get { return VoltageValue.FromVolt(0); }
        }

        public static VoltageValue FromMegaVolt(double value) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.MV.ConvIntoBaseValue(value);
            return v;
        }

        public static VoltageValue FromKiloVol(double value) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.kV.ConvIntoBaseValue(value);
            return v;
        }
        public static VoltageValue FromVolt(double value) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.V.ConvIntoBaseValue(value);
            return v;
        }

        public static VoltageValue FromMilliVolt(double value) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.mV.ConvIntoBaseValue(value);
            return v;
        }
        public static VoltageValue FromBaseValue(double baseValue) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.BaseUnit.ConvIntoBaseValue(baseValue);
            return v;
        }
    }
}
