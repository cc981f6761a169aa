/*
 * Maps currency text to a fixed set of shared currency instances. Input is first normalised by
 * replacing codes and plain dollar signs with the stored forms. A new instance is then built from
 * that text and accepted only if its Factor is non-negative. Factor is found by comparing the
 * instance with each static one, so parsing relies on Equals matching them.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class CurrencyUnit : UnitBase
    {
        /// <summary>
        /// Static initializers run in textual order, so these fields must stay above UnitsList, or
        /// the list would pick up nulls from the properties.
        /// </summary>
        private static CurrencyUnit _dollar = new CurrencyUnit("$", 7);
        private static CurrencyUnit _usDollar = new CurrencyUnit("US$", 7);
        private static CurrencyUnit _euro = new CurrencyUnit("€", 2);
        private static CurrencyUnit _jpYen = new CurrencyUnit("JPY", -2);
        private static CurrencyUnit _rmb = new CurrencyUnit("CNY", -5);
        private static CurrencyUnit _chf = new CurrencyUnit("CHF", 10);
        private static CurrencyUnit _britishPound = new CurrencyUnit("£", 12);

        private CurrencyValue _zeroInThisUnit;

        public CurrencyValue ZeroInThisUnit
        {
            get
            {
                // Created on first use and cached per instance, so repeated reads return the same
                // value.
                if (_zeroInThisUnit == null)
                    _zeroInThisUnit = CurrencyValue.ZeroInUnit(this);

                return _zeroInThisUnit;
            }
        }

        public static List<CurrencyUnit> UnitsList = new List<CurrencyUnit> { Dollar, USDollar, Euro, JpYen, Rmb, CHF, BritishPound };

        public static List<string> UnitsStringsList = new List<string>(IXNODEX.Helper.Lists.ConvertListToStringList(UnitsList));

        private CurrencyUnit()
        {
        }

        private CurrencyUnit(string unit)
            : base(unit)
        {
        }

        private CurrencyUnit(string unit, int defaultDigits)
            : base(unit, defaultDigits)
        {
        }

        // überschreibung der Basisklasse
        public override UnitBase ObjFromString(string s)
        {
            return CurrencyUnit.FromString(s);
        }

        public static CurrencyUnit FromString(string s)
        {
            s = CleanupString(s);
            CurrencyUnit u = new CurrencyUnit(s);
            // A negative Factor is the fallback for text matching no known currency, so unknown
            // text throws here.
            if (u.Factor < 0)
                throw new Exception("Kein Währungswert!");
            return u;
        }

        private static string CleanupString(string s)
        {
            // Codes are replaced before symbols: "USD" becomes "US$" first, so the later dollar
            // check already sees "US$".
            s = s.Replace("EUR", "€");
            s = s.Replace("GBP", "£");
            s = s.Replace("USD", "US$");
            // Without this check, "US$" would become "USUS$". A lone "$" turns into "US$" and so
            // parses as USDollar, never as Dollar.
            if (!s.Contains("US$"))
                s = s.Replace("$", "US$");
            s = s.Replace("RMB", "CNY");

            return s;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return CurrencyUnit.TryFromString(s);
        }

        public static CurrencyUnit TryFromString(string s)
        {
            s = CleanupString(s);

            CurrencyUnit u = new CurrencyUnit(s);
            // Same rule as FromString, but unknown text yields null instead of an exception.
            if (u.Factor < 0)
                return null;
            return u;
        }

        public static CurrencyUnit BaseUnit { get { return _euro; } }

        public static CurrencyUnit Dollar { get { return _dollar; } }

        public static CurrencyUnit USDollar { get { return _usDollar; } }

        public static CurrencyUnit Euro { get { return _euro; } }

        public static CurrencyUnit JpYen { get { return _jpYen; } }

        public static CurrencyUnit Rmb { get { return _rmb; } }

        public static CurrencyUnit CHF { get { return _chf; } }

        public static CurrencyUnit BritishPound { get { return _britishPound; } }

        public override double Factor
        {
            get
            {
                // Each known currency returns a fixed power of ten, for example pound 1e10 and yen
                // 1e-4, with the euro at 1.
                if (Equals(Euro)) return 1;
                if (Equals(Dollar)) return 1000 * 100;
                if (Equals(USDollar)) return 1000 * 100;
                if (Equals(JpYen)) return 0.01 * 0.01;
                if (Equals(Rmb)) return 1E-07;
                if (Equals(CHF)) return 1000 * 100000;
                if (Equals(BritishPound)) return 1000d * 10000000;

                // Any instance equal to none of the static currencies gets -1e12, the negative
                // value that both parsers reject.
                return -1000d * 1000 * 1000 * 1000;
            }
        }

        // überschreibung der Basisklasse
        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            // Always returns null, because BestUnitForValue below does.
            return CurrencyUnit.BestUnitForValue(baseValue);
        }

        // wird hier nicht berechnet (wechselkurse)
        public static CurrencyUnit BestUnitForValue(double baseValue)
        {
            return null;
        }
    }
}
