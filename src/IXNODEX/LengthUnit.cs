/*
 * Defines length units from picometres to kilometres. Each unit holds its symbol and a factor
 * giving the millimetres in one unit, and millimetres are the base unit. Parsing wraps any string
 * in a new unit and then reads its Factor. Factor compares the instance against the shared static
 * units with Equals, so a string equal to none of them gets a negative factor. FromString then
 * throws and TryFromString returns null. BestUnitForValue picks a display unit for a millimetre
 * value.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    #region Special UnitBase classes
    public class LengthUnit : UnitBase
    {

        private LengthUnit()
        {
        }

        private LengthUnit(string unit)
            : base(unit)
        {
        }

        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }
        public static LengthUnit FromString(string s)
        {
            LengthUnit lu = new LengthUnit(s);
            // Factor is the only validity check: a value below zero marks a string that matched
            // none of the known units.
            double factor = lu.Factor;
            if (factor < 0)
                throw new System.Exception("Unbekannte Einheit für Längenwert!");
            return lu;
        }

        /// <summary>
        /// Same check as ObjFromString, but it returns null instead of throwing.
        /// </summary>
        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }
        public static LengthUnit TryFromString(string s)
        {
            LengthUnit lu = new LengthUnit(s);
            double factor = lu.Factor;
            if (factor < 0)
                return null;
            return lu;
        }
 
        public static LengthUnit BaseUnit
        {
            // Same instance as mm, so all factors are relative to millimetres.
            get { return _mm; }
        }
        public static LengthUnit pm
        {
            get { return _pm; }
        }
        public static LengthUnit nm
        {
            get { return _nm; }
        }
        public static LengthUnit mum
        {
            get { return _mum; }
        }
        public static LengthUnit mm
        {
            get { return _mm; }
        }
        public static LengthUnit cm
        {
            get { return _cm; }
        }
        public static LengthUnit dm
        {
            get { return _dm; }
        }
        public static LengthUnit m
        {
            get { return _m; }
        }
        public static LengthUnit km
        {
            get { return _km; }
        }
        public override double Factor
        {
            get
            {
                // Factor is the number of millimetres in one unit, so 2.5 m is 2.5 × 1000 = 2500
                // mm. Any other unit falls through to -1e12, the negative marker that the parsing
                // methods test for.
                if (this.Equals(pm))
                    return 1e-9;
                else if (this.Equals(nm))
                    return 1e-6;
                else if (this.Equals(mum))
                    return 1e-3;
                else if (this.Equals(mm))
                    return 1;
                else if (this.Equals(cm))
                    return 10;
                else if (this.Equals(dm))
                    return 100;
                else if (this.Equals(m))
                    return 1000;
                else if (this.Equals(km))
                    return 1e6;
                else
                    return -1e12;
            }
        }
        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return BestUnitForValue(baseValue);
        }
        public static LengthUnit BestUnitForValue(double baseValue)
        {
            // The sign is dropped, so negative lengths choose the same unit as positive ones.
            baseValue = Math.Abs(baseValue);
            // Each threshold is twice the size of its unit. For example, 2500 mm gives m (2.5 m),
            // while 1500 mm is below 2e3 and gives cm (150 cm). Values under 20 mm, zero included,
            // give mm. pm, nm, µm and dm are never chosen.
            if (baseValue >= 2e6)
                return km;
            else if (baseValue >= 2e3)
                return m;
            else if (baseValue >= 20)
                return cm;
            else
                return mm;
        }
        /// <summary>
        /// Static initialisers run in declaration order, so these fields are set before UnitsList
        /// below reads them through the properties.
        /// </summary>
        private static LengthUnit _pm = new LengthUnit("pm");
        private static LengthUnit _nm = new LengthUnit("nm");
        private static LengthUnit _mum = new LengthUnit("µm");
        private static LengthUnit _mm = new LengthUnit("mm");
        private static LengthUnit _cm = new LengthUnit("cm");
        private static LengthUnit _dm = new LengthUnit("dm");
        private static LengthUnit _m = new LengthUnit("m");
        private static LengthUnit _km = new LengthUnit("km");

        /// <summary>
        /// The order runs from µm to km and then nm and pm, so it is not sorted by size.
        /// </summary>
        public static List<LengthUnit> UnitsList = new List<LengthUnit>(new LengthUnit[] { mum, mm, cm, dm, m, km, nm, pm });
        /// <summary>
        /// Built once from UnitsList during type initialisation, so later changes to UnitsList do
        /// not appear here.
        /// </summary>
        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList<LengthUnit>(UnitsList));
    }
    #endregion
}
