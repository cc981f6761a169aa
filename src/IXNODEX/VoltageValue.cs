using System.ComponentModel;

namespace IXNODEX {
    public class VoltageValueConverter : UnitValueConverter<VoltageValue, VoltageUnit> { }

    [TypeConverter(typeof(VoltageValueConverter))]
    public class VoltageValue : UnitValue<VoltageValue, VoltageUnit> {

        public override UnitBase BaseUnit { get { return VoltageUnit.BaseUnit; } }

        public static VoltageValue Zero {
            get { return VoltageValue.FromVolt(0); }
        }

        public static VoltageValue FromMegaVolt(double lx) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.MV.ConvIntoBaseValue(lx);
            return v;
        }

        public static VoltageValue FromKiloVol(double lx) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.kV.ConvIntoBaseValue(lx);
            return v;
        }
        public static VoltageValue FromVolt(double lx) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.V.ConvIntoBaseValue(lx);
            return v;
        }

        public static VoltageValue FromMilliVolt(double lx) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.mV.ConvIntoBaseValue(lx);
            return v;
        }
        public static VoltageValue FromBaseValue(double mn) {
            VoltageValue v = MakeNew();
            v.Value = VoltageUnit.BaseUnit.ConvIntoBaseValue(mn);
            return v;
        }
    }
}
