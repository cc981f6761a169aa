/*
 * Defines the lux unit with a single cached instance, lx, which is both the base unit and the only
 * display unit. As in the other unit classes, a negative Factor marks an unknown string and makes
 * FromString throw or TryFromString return null.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class LuxUnit : UnitBase
    {
        /// <summary>
        /// Declared before UnitsList because static initializers run in order and the list reads
        /// this field through the lx property.
        /// </summary>
        public static LuxUnit _lx = new LuxUnit("lx");

        public static List<LuxUnit> UnitsList = new List<LuxUnit> { lx, };

        public static List<string> UnitsStringsList =
            new List<string>( IXNODEX.Helper.Lists.ConvertListToStringList<LuxUnit>( UnitsList ) );
                
        private LuxUnit()
            : base()
        { }

        private LuxUnit(string unit)
            : base(unit)
        { }
        
        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static LuxUnit FromString(string s)
        {
            LuxUnit d= new LuxUnit(s);

            double factor = d.Factor;
            if (factor < 0)
                throw new Exception("Unbekannte Einheit für Lux-Wert!");

            return d;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }

        public static LuxUnit TryFromString(string s)
        {
            // Works like FromString but reports an unknown unit as null instead of throwing.
            LuxUnit d = new LuxUnit(s);

            double factor = d.Factor;
            if (factor < 0)
                return null;

            return d;
        }

        public static LuxUnit  BaseUnit
        {
            get
            {
                return LuxUnit.lx;
            }
        }

        public static LuxUnit  lx
        {
            get
            {
                return _lx ;
            }
        }
                
        public override double Factor
        {
            get
            {
                double factor = 0.0;

                // Only an instance equal to lx gets factor 1, and every other string yields the
                // negative sentinel.
                if (this.Equals(lx))
                    factor = 1;

                else
                    factor = -1000000000000;

                return factor;
            }
        }

        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return LuxUnit.BestUnitForValue(baseValue);
        }

        public static LuxUnit BestUnitForValue(double baseValue)
        {
            baseValue = Math.Abs(baseValue);

            LuxUnit szUnit;

                // With only one unit there is no threshold, so any value, including zero or a
                // negative one, returns lx.
                szUnit = lx;

            return szUnit;
        }
    }
}
