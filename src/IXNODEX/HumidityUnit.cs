/*
 * Defines a humidity unit type that knows a single unit, "%", which is also the base unit. Parsing
 * builds a candidate unit from the text and reads its Factor. A negative factor marks anything
 * other than "%", so FromString throws while TryFromString returns null.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class HumidityUnit : UnitBase
    {
        /// <summary>
        /// Must stay declared above UnitsList, because static initializers run in text order and
        /// the list reads H.
        /// </summary>
        public static readonly HumidityUnit _H =
            new HumidityUnit("%");


        private HumidityUnit()
        {
        }

        private HumidityUnit(string unit) : base(unit)
        {
        }

        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static HumidityUnit FromString(string s)
        {
            var unit = new HumidityUnit(s);
            var factor = unit.Factor;
            if (factor < 0) throw new Exception("Unbekannte Einheit für Luftfeuchtigkeits-Wert!");
            return unit;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }

        public static HumidityUnit TryFromString(string s)
        {
            var unit = new HumidityUnit(s);
            var factor = unit.Factor;
            if (factor < 0) return null;
            return unit;
        }

        public static HumidityUnit BaseUnit => _H;

        public static HumidityUnit H => _H;

        /// <summary>
        /// Returns 1 for "%" and a large negative sentinel for anything else, which both parsers
        /// treat as unknown.
        /// </summary>
        public override double Factor
        {
            get
            {
                if (Equals(H)) return 1;
                return -1000000000000;
            }
        }

        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return BestUnitForValue(baseValue);
        }


        /// <summary>
        /// Returns "%" whatever the value.
        /// </summary>
        public static HumidityUnit BestUnitForValue(double baseValue)
        {
            baseValue = Math.Abs(baseValue);
            return H;
        }

        public static List<HumidityUnit> UnitsList = new List<HumidityUnit>
            {H
                };

        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));
    }
}
