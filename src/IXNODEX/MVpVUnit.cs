/*
 * Defines a unit type that knows a single unit, "mV/V", which is also the base unit. Parsing
 * builds a candidate unit from the text and reads its Factor. A negative factor marks anything
 * else, so FromString throws while TryFromString returns null. Each unit instance can also hand
 * out a cached zero value in itself.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class MVpVUnit : UnitBase
    {
        /// <summary>
        /// Must stay declared above UnitsList, because static initializers run in text order and
        /// the list reads mVpV.
        /// </summary>
        private static MVpVUnit _mVpV = new MVpVUnit("mV/V");
        private MVpVValue _zeroInThisUnit;

        /// <summary>
        /// Built on first read and kept per unit instance, so repeated reads return the same
        /// MVpVValue object.
        /// </summary>
        public MVpVValue ZeroInThisUnit
        {
            get
            {
                if (_zeroInThisUnit == null) _zeroInThisUnit = MVpVValue.ZeroInUnit(this);
                return _zeroInThisUnit;
            }
        }

        private MVpVUnit()
        {
        }


        private MVpVUnit(string unit) : base(unit)
        {
        }

        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static MVpVUnit FromString(string s)
        {
            var unit = new MVpVUnit(s);
            var factor = unit.Factor;
            if (factor < 0) throw new Exception("Keine mV/V-Einheit!");
            return unit;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }

        public static MVpVUnit TryFromString(string s)
        {
            var unit = new MVpVUnit(s);
            var factor = unit.Factor;
            if (factor < 0) return null;
            return unit;
        }

        public static MVpVUnit BaseUnit => mVpV;

        public static MVpVUnit mVpV => _mVpV;


        /// <summary>
        /// Returns 1 for mV/V and a negative sentinel for anything else, which both parsers treat
        /// as unknown.
        /// </summary>
        public override double Factor
        {
            get
            {
                if (Equals(mVpV)) return 1;
                return -100000;
            }
        }

        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return BestUnitForValue(baseValue);
        }


        /// <summary>
        /// Returns mV/V whatever the value.
        /// </summary>
        public static MVpVUnit BestUnitForValue(double baseValue)
        {
            return mVpV;
        }

        public static List<MVpVUnit> UnitsList = new List<MVpVUnit>
            {mVpV
                };

        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));
    }
}
