/*
 * Defines force units from micronewtons to meganewtons plus the force units of the imperial and
 * technical systems. Each unit holds its symbol and a factor giving the newtons in one unit, and
 * newtons are the base unit. Parsing wraps any string in a new unit and then reads its Factor; a
 * string equal to none of the shared static units gets a negative factor, so FromString throws and
 * TryFromString returns null. BestUnitForValue picks a display unit for a newton value.
 */
using System;

namespace IXNODEX
{
    public class ForceUnit : UnitBase
    {
        private ForceUnit()
        {
        }

        private ForceUnit(string unit)
            : base(unit)
        {
        }

        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }
        public static ForceUnit FromString(string s)
        {
            ForceUnit fu = new ForceUnit(s);
            if (fu.Factor < 0)
                throw new Exception("Unbekannte Einheit für Kraftwert!");
            return fu;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }
        public static ForceUnit TryFromString(string s)
        {
            ForceUnit fu = new ForceUnit(s);
            if (fu.Factor < 0)
                return null;
            return fu;
        }

        /// <summary>
        /// Same instance as N, so all factors are relative to newtons.
        /// </summary>
        public static ForceUnit BaseUnit => _N;
        public static ForceUnit µN => _µN;
        public static ForceUnit mN => _mN;
        public static ForceUnit cN => _cN;
        public static ForceUnit N => _N;
        public static ForceUnit kN => _kN;
        public static ForceUnit MN => _MN;
        public static ForceUnit lbf => _lbf;
        public static ForceUnit ozf => _ozf;
        public static ForceUnit kgf => _kgf;
        public static ForceUnit tf => _tf;

        public override double Factor
        {
            get
            {
                // Factor is the number of newtons in one unit, so 4.5 kN is 4500 N. Any other unit
                // falls through to -1e12, the negative marker the parsing tests for.
                if (this.Equals(µN))
                    return 1e-6;
                else if (this.Equals(mN))
                    return 1e-3;
                else if (this.Equals(cN))
                    return 1e-2;
                else if (this.Equals(N))
                    return 1;
                else if (this.Equals(kN))
                    return 1e3;
                else if (this.Equals(MN))
                    return 1e6;
                else if (this.Equals(lbf))
                    return 4.4482216152605;
                else if (this.Equals(ozf))
                    return 0.27801385095378125;
                else if (this.Equals(kgf))
                    return 9.80665;
                else if (this.Equals(tf))
                    return 9806.65;
                else
                    return -1e12;
            }
        }
        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return BestUnitForValue(baseValue);
        }
        public static ForceUnit BestUnitForValue(double baseValue)
        {
            // 2500 N gives kN (2.5 kN), 0.5 N gives mN (500 mN); zero and everything from 1 N up
            // to 2 kN give N. µN, cN, MN and the non-SI units are never chosen.
            baseValue = Math.Abs(baseValue);
            if (baseValue >= 2e3)
                return kN;
            else if (baseValue > 0 && baseValue < 1)
                return mN;
            else
                return N;
        }
        /// <summary>
        /// Static initialisers run in declaration order; the properties above only read these
        /// fields, so they are set before any unit is compared.
        /// </summary>
        private static ForceUnit _µN = new ForceUnit(UnitStrings.MicroNewton);
        private static ForceUnit _mN = new ForceUnit(UnitStrings.MilliNewton);
        private static ForceUnit _cN = new ForceUnit(UnitStrings.CentiNewton);
        private static ForceUnit _N = new ForceUnit(UnitStrings.Newton);
        private static ForceUnit _kN = new ForceUnit(UnitStrings.KiloNewton);
        private static ForceUnit _MN = new ForceUnit(UnitStrings.MegaNewton);
        private static ForceUnit _lbf = new ForceUnit("lbf");
        private static ForceUnit _ozf = new ForceUnit("ozf");
        private static ForceUnit _kgf = new ForceUnit("kgf");
        private static ForceUnit _tf = new ForceUnit("tf");
    }
}
