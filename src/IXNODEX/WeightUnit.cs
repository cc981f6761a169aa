/*
 * Defines the weight units a balance sends, from micrograms to tonnes plus carat, pound and ounce.
 * Each unit holds its symbol and a factor giving the milligrams in one unit, and milligrams are the
 * base unit. Parsing wraps any string in a new unit and then reads its Factor; a string equal to
 * none of the shared static units gets a negative factor, so FromString throws and TryFromString
 * returns null. BestUnitForValue picks a display unit for a milligram value.
 */
using System;

namespace IXNODEX
{
    public class WeightUnit : UnitBase
    {
        private WeightUnit()
        {
        }

        private WeightUnit(string unit)
            : base(unit)
        {
        }

        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }
        public static WeightUnit FromString(string s)
        {
            WeightUnit wu = new WeightUnit(s);
            // Factor is the only validity check: a value below zero marks a string that matched
            // none of the known units.
            if (wu.Factor < 0)
                throw new Exception("Unbekannte Einheit für Gewichtswert!");
            return wu;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }
        public static WeightUnit TryFromString(string s)
        {
            WeightUnit wu = new WeightUnit(s);
            if (wu.Factor < 0)
                return null;
            return wu;
        }

        /// <summary>
        /// Same instance as mg, so all factors are relative to milligrams.
        /// </summary>
        public static WeightUnit BaseUnit => _mg;
        public static WeightUnit µg => _µg;
        public static WeightUnit mg => _mg;
        public static WeightUnit g => _g;
        public static WeightUnit kg => _kg;
        public static WeightUnit t => _t;
        public static WeightUnit ct => _ct;
        public static WeightUnit lb => _lb;
        public static WeightUnit oz => _oz;

        public override double Factor
        {
            get
            {
                // Factor is the number of milligrams in one unit, so 2.5 kg is 2.5 × 1e6 mg. Any
                // other unit falls through to -1e12, the negative marker the parsing tests for.
                if (this.Equals(µg))
                    return 1e-3;
                else if (this.Equals(mg))
                    return 1;
                else if (this.Equals(g))
                    return 1e3;
                else if (this.Equals(kg))
                    return 1e6;
                else if (this.Equals(t))
                    return 1e9;
                else if (this.Equals(ct))
                    return 200;
                else if (this.Equals(lb))
                    return 453592.37;
                else if (this.Equals(oz))
                    return 28349.523125;
                else
                    return -1e12;
            }
        }
        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return BestUnitForValue(baseValue);
        }
        public static WeightUnit BestUnitForValue(double baseValue)
        {
            // Each threshold is twice the size of its unit: 2500000 mg gives kg (2.5 kg), 1500 mg
            // gives mg. Values under 2 g, zero included, give mg; µg, t, ct, lb and oz are never
            // chosen.
            baseValue = Math.Abs(baseValue);
            if (baseValue >= 2e6)
                return kg;
            else if (baseValue >= 2e3)
                return g;
            else
                return mg;
        }
        /// <summary>
        /// Static initialisers run in declaration order; the properties above only read these
        /// fields, so they are set before any unit is compared.
        /// </summary>
        private static WeightUnit _µg = new WeightUnit(UnitStrings.MuGram);
        private static WeightUnit _mg = new WeightUnit(UnitStrings.MilliGram);
        private static WeightUnit _g = new WeightUnit(UnitStrings.Gram);
        private static WeightUnit _kg = new WeightUnit(UnitStrings.KiloGram);
        private static WeightUnit _t = new WeightUnit(UnitStrings.Ton);
        private static WeightUnit _ct = new WeightUnit(UnitStrings.Carat);
        private static WeightUnit _lb = new WeightUnit("lb");
        private static WeightUnit _oz = new WeightUnit("oz");
    }
}
