/*
 * Defines five fixed speed units, each with a factor relative to metres per minute, which is the
 * base unit. A unit is built from its text and is recognised by comparing it with Equals against
 * the five static instances. An unmatched text gets a large negative factor, which FromString
 * turns into an exception and TryFromString turns into null. BestUnitForValue picks a display unit
 * from the size of a value given in the base unit.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class SpeedUnit : UnitBase
    {
        private static SpeedUnit _mm_min = new SpeedUnit("mm/min");
        private static SpeedUnit _cm_min = new SpeedUnit("cm/min");
        private static SpeedUnit _m_min = new SpeedUnit("m/min");
        private static SpeedUnit _m_s = new SpeedUnit("m/s");
        private static SpeedUnit _km_h = new SpeedUnit("km/h");

        /// <summary>
        /// Static fields are initialised in textual order, so this list must stay below the five
        /// unit fields or it would be filled with nulls; the string list below depends on this list
        /// in the same way.
        /// </summary>
        public static List<SpeedUnit> UnitsList = new List<SpeedUnit> { mm_min, cm_min, m_min, m_s, km_h, };

        public static List<string> UnitsStringsList =
            new List<string>(IXNODEX.Helper.Lists.ConvertListToStringList<SpeedUnit>(UnitsList));

        private SpeedUnit()
            : base()
        { }

        private SpeedUnit(string unit)
            : base(unit)
        { }
        
        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static SpeedUnit FromString(string s)
        {
            SpeedUnit d = new SpeedUnit(s);

            // Reading Factor is the recognition test, because only the fallback branch gives a
            // negative result.
            double factor = d.Factor;
            if (factor < 0)
                throw new Exception("Unbekannte Einheit für Geschwindigkeitswert!");

            return d;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }

        public static SpeedUnit TryFromString(string s)
        {
            SpeedUnit d = new SpeedUnit(s);

            double factor = d.Factor;
            if (factor < 0)
                return null;

            return d;
        }

        public static SpeedUnit  BaseUnit
        {
            get
            {
                return _m_min;
            }
        }

        public static SpeedUnit  mm_min
        {
            get
            {
                return _mm_min;
            }
        }

        public static SpeedUnit  cm_min
        {
            get
            {
                return _cm_min;
            }
        }

        public static SpeedUnit  m_s
        {
            get
            {
                return _m_s;
            }
        }

        public static SpeedUnit  m_min
        {
            get
            {
                return _m_min;
            }
        }

        public static SpeedUnit  km_h
        {
            get
            {
                return _km_h;
            }
        }

        public override double Factor
        {
            get
            {
                double factor = 0.0;

                // Worked example: km/h gets 1000/60, about 16.667, because one km/h covers 1000 m
                // in 60 minutes; m/s gets 60 for the same reason.
                if (this.Equals(mm_min))
                    factor = 0.001;

                else if (this.Equals(cm_min))
                    factor = 0.01;

                else if (this.Equals(m_min))
                    factor = 1.0;

                else if (this.Equals(m_s))
                    factor = 60.0;

                else if (this.Equals(km_h))
                    factor = 1000.0 / 60.0;

                else
                    factor = -1000000000000;

                return factor;
            }
        }

        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return SpeedUnit.BestUnitForValue(baseValue);
        }

        public static SpeedUnit  BestUnitForValue(double baseValue)
        {
            // Because of Math.Abs, negative speeds get the same unit as their magnitude.
            baseValue = Math.Abs(baseValue);

            SpeedUnit szUnit;

            // Traced examples: 12000 m/min becomes m/s (200), and 1500 becomes km/h (90). 3 gives
            // 3/0.001 = 3000, which is at most 5000, so it becomes mm/min. 50 gives 50000, so it
            // stays in m/min.
            if (baseValue >= 10000.0)
                szUnit = m_s;

            else if (baseValue >= 1000)
                szUnit = km_h;

            else if( baseValue / mm_min.Factor <=5000 )
                szUnit = mm_min;

            else
                szUnit = m_min;

            return szUnit;
        }
    }
}
