/*
 * Defines the fixed set of voltage units as shared static instances, each with a Factor relative
 * to the base unit V. Parsing builds a new instance from text and accepts it only if its Factor,
 * found by comparing with Equals against the four statics, is non-negative. Otherwise FromString
 * throws and TryFromString returns null. BestUnitForValue picks a display unit from a magnitude
 * given in base units.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX {
    public class VoltageUnit : UnitBase {
        public static VoltageUnit _MV = new VoltageUnit("MV");
        public static VoltageUnit _kV = new VoltageUnit("kV");
        public static VoltageUnit _V = new VoltageUnit("V");
        public static VoltageUnit _mV = new VoltageUnit("mV");

        /// <summary>
        /// Static initialisers run in textual order, so the four fields above must be declared
        /// first or this list would hold nulls. UnitsStringsList in turn depends on this list.
        /// </summary>
        public static List<VoltageUnit> UnitsList = new List<VoltageUnit>( new VoltageUnit[] { MV, kV, V, mV } );
        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList<VoltageUnit>(UnitsList));

        private VoltageUnit() { }
        private VoltageUnit(string unit) : base(unit) { }

        public override UnitBase ObjFromString(string s) {
            return FromString(s);
        }

        public static VoltageUnit FromString(string s) {
            VoltageUnit unit;
            unit = new VoltageUnit(s);

            double f = unit.Factor;
            if(f < 0) throw new Exception("Unbekannte Einheit für Voltage-Wert!");
            return unit;
        }

        public override UnitBase TryObjFromString(string s) {
            return TryFromString(s);
        }

        public static VoltageUnit TryFromString(string s) {
            VoltageUnit unit;
            unit = new VoltageUnit(s);
            double f = unit.Factor;
            return (f < 0) ? null : unit;
        }

        public static VoltageUnit BaseUnit { get { return VoltageUnit._V; } }
        public static VoltageUnit MV { get { return VoltageUnit._MV; } }
        public static VoltageUnit kV { get { return VoltageUnit._kV; } }
        public static VoltageUnit V { get { return VoltageUnit._V; } }
        public static VoltageUnit mV { get { return VoltageUnit._mV; } }

        public override double Factor {
            get {
                if(this.Equals(VoltageUnit.MV)) return 1e6;
                if(this.Equals(VoltageUnit.kV)) return 1000;
                if(this.Equals(VoltageUnit.V)) return 1;
                if(this.Equals(VoltageUnit.mV)) return 0.001;
                // A negative sentinel for an unrecognised unit, which FromString and TryFromString
                // test for.
                return -1e12;
            }
        }

        public override UnitBase ObjBestUnitForValue(double baseValue) {
            return BestUnitForValue(baseValue);
        }

        public static VoltageUnit BestUnitForValue(double baseValue) {
            double absValue = Math.Abs(baseValue);
            // Thresholds are in base units: 2500 picks kV, 1500 stays V, and anything below 1,
            // including 0, picks mV.
            if(absValue >= 2000000) return VoltageUnit.MV;
            if(absValue >= 2000) return VoltageUnit.kV;
            if(absValue < 1) return VoltageUnit.mV;
            return VoltageUnit.V;
        }
    }
}
