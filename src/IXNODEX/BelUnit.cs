/*
 * Defines a decibel unit type with one cached instance, dB, whose Factor of 1 marks it as known,
 * while any other string gets a large negative Factor that FromString turns into an exception and
 * TryFromString into null. The Obj* overrides forward to the static methods so callers holding a
 * UnitBase reach them, and BestUnitForValue always yields dB.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class BelUnit : UnitBase
    {
        /// <summary>
        /// Must stay above UnitsList, because static initializers run in textual order and
        /// UnitsList reads this field through the dB property.
        /// </summary>
        private static BelUnit _dB = new BelUnit("dB");

        public static List<BelUnit> UnitsList = new List<BelUnit> { dB, };

        public static List<string> UnitsStringsList =
            new List<string>( IXNODEX.Helper.Lists.ConvertListToStringList<BelUnit>( UnitsList ) );
                
        private BelUnit()
            : base()
        { }

        private BelUnit(string unit):
            base(unit)
        { }
        
        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static BelUnit FromString(string s)
        {
            // A new instance is built here instead of reusing the cached one, so the string is
            // accepted only if Equals matches the new instance to dB.
            BelUnit d= new BelUnit(s);

            double factor = d.Factor;
            if (factor < 0)
                throw new Exception("Kein Belwert!");

            return d;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return  TryFromString(s);
        }

        public static BelUnit TryFromString(string s)
        {
            BelUnit d = new BelUnit(s);

            double factor = d.Factor;
            if (factor < 0)
                return null;

            return d;
        }

        public static BelUnit  BaseUnit
        {
            get
            {
                return BelUnit.dB;
            }
        }

        public static BelUnit  dB
        {
            get
            {
                return _dB ;
            }
        }
                
        public override double Factor
        {
            get
            {
                double factor = 0.0;

                // The negative factor is the signal for an unrecognized unit string, and both
                // parsing methods test for it.
                if (this.Equals( dB))
                    factor = 1;

                else
                    factor = -1000000000000;

                return factor;
            }
        }

        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return BelUnit.BestUnitForValue(baseValue);
        }

        public static BelUnit BestUnitForValue(double baseValue)
        {
            baseValue = Math.Abs(baseValue);

            BelUnit szUnit;

                szUnit = dB;

            return szUnit;
        }
    }
}
