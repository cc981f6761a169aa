/*
 * Defines a force-per-time unit type that knows a single unit, "N/s", held as a static instance
 * that is also the base unit. Parsing builds a candidate unit from the text and reads its Factor.
 * A negative factor marks text that is not N/s, so FromString throws while TryFromString returns
 * null.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class ForceSpeedUnit : UnitBase
    {
        /// <summary>
        /// Must stay declared above UnitsList, because static initializers run in text order and
        /// the list reads N_s.
        /// </summary>
        private static ForceSpeedUnit _N_s =
            new ForceSpeedUnit("N/s");


        private ForceSpeedUnit()
        {
        }

        private ForceSpeedUnit(string unit) : base(unit)
        {
        }

        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static ForceSpeedUnit FromString(string s)
        {
            var unit = new ForceSpeedUnit(s);
            var factor = unit.Factor;
            if (factor < 0) throw new Exception("Unbekannte Einheit für Geschwindigkeitswert!");
            return unit;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }

        public static ForceSpeedUnit TryFromString(string s)
        {
            var unit = new ForceSpeedUnit(s);
            var factor = unit.Factor;
            if (factor < 0) return null;
            return unit;
        }

        public static ForceSpeedUnit BaseUnit => N_s;

        public static ForceSpeedUnit N_s => _N_s;

        /// <summary>
        /// Returns 1 for N/s and a large negative sentinel for anything else, which both parsers
        /// treat as unknown.
        /// </summary>
        public override double Factor
        {
            get
            {
                if (Equals(N_s)) return 1;
                return -1000000000000;
            }
        }

        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return BestUnitForValue(baseValue);
        }


        /// <summary>
        /// Returns N/s whatever the value.
        /// </summary>
        public static ForceSpeedUnit BestUnitForValue(double baseValue)
        {
            baseValue = Math.Abs(baseValue);
            return N_s;
        }

        public static List<ForceSpeedUnit> UnitsList = new List<ForceSpeedUnit>
            {N_s
                };

        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));
    }
}
