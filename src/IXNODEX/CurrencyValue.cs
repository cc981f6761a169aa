/*
 * Represents a currency amount as a UnitValue over CurrencyUnit, and design-time and binding code
 * reach it through CurrencyValueConverter. Most From... factories follow one pattern: MakeNew
 * creates an instance, the source unit's ConvIntoBaseValue turns the input into the stored Value,
 * and Unit records the source unit. The Euro accessors return that stored Value only when Unit is
 * Euro. Multiplying by a decimal works on a clone and widens Digits for fractional factors. The
 * static ToNiceString helpers format plain nullable doubles rather than instances.
 */
using System.ComponentModel;

namespace IXNODEX {
    public class CurrencyValueConverter : UnitValueConverter<CurrencyValue, CurrencyUnit> { }

    [TypeConverter(typeof(CurrencyValueConverter))]
    public class CurrencyValue : UnitValue<CurrencyValue, CurrencyUnit> {

        public override UnitBase BaseUnit { get { return CurrencyUnit.BaseUnit; } }

        public static CurrencyValue Zero {
            get { return CurrencyValue.FromEuro(0.0); }
        }

        public static CurrencyValue ZeroInUnit(CurrencyUnit unit) {
            // Zero is built as Euro 0.0, and only its Unit label is changed here; the stored Value
            // stays 0.
            CurrencyValue val = CurrencyValue.Zero;
            val.Unit = unit;
            return val;
        }

        public static CurrencyValue FromDollars(double v) {
            CurrencyValue v1 = MakeNew();
            v1.Value = CurrencyUnit.Dollar.ConvIntoBaseValue(v);
            v1.Unit = CurrencyUnit.Dollar;
            return v1;
        }
        public static CurrencyValue FromUSDollars(double v) {
            CurrencyValue v1 = MakeNew();
            v1.Value = CurrencyUnit.USDollar.ConvIntoBaseValue(v);
            v1.Unit = CurrencyUnit.USDollar;
            return v1;
        }

        public static CurrencyValue FromEuro(decimal v) {
            CurrencyValue v1 = MakeNew();
            v1.Value = CurrencyUnit.Euro.ConvIntoBaseValue((double)v);
            v1.Unit = CurrencyUnit.Euro;
            return v1;
        }

        public static CurrencyValue FromEuro(double v) {
            CurrencyValue v1 = MakeNew();
            v1.Value = CurrencyUnit.Euro.ConvIntoBaseValue(v);
            v1.Unit = CurrencyUnit.Euro;
            return v1;
        }

        public static CurrencyValue FromEuroMaybe(decimal? v) {
            // A missing amount gives null rather than a zero value.
            if(!v.HasValue) return null;
            return FromEuro(v.Value);
        }

        public static CurrencyValue FromValue(double v, CurrencyUnit srcUnit) {
            CurrencyValue v1 = CurrencyValue.MakeNew();
            v1.Value = srcUnit.ConvIntoBaseValue(v);
            v1.Unit = srcUnit;
            return v1;
        }

        public static CurrencyValue FromJpYen(double v) {
            CurrencyValue v1 = MakeNew();
            v1.Value = CurrencyUnit.JpYen.ConvIntoBaseValue(v);
            v1.Unit = CurrencyUnit.JpYen;
            return v1;
        }

        public static CurrencyValue FromRmb(double v) {
            CurrencyValue v1 = MakeNew();
            v1.Value = CurrencyUnit.Rmb.ConvIntoBaseValue(v);
            v1.Unit = CurrencyUnit.Rmb;
            return v1;
        }
        /// <summary>
        /// Converts through CurrencyUnit.BaseUnit but labels the result as Euro, so the Euro
        /// accessor accepts it.
        /// </summary>
        public static CurrencyValue FromBaseValue(double baseValue) {
            CurrencyValue v = MakeNew();
            v.Value = CurrencyUnit.BaseUnit.ConvIntoBaseValue(baseValue);
            v.Unit = CurrencyUnit.Euro;
            return v;
        }


        public double Euro {
            get {
                // Any unit other than Euro throws, so a value is never returned under the wrong
                // currency label.
                if(this.Unit != CurrencyUnit.Euro) throw new IXNODEXInconsistentDataException("CurrencyValue is not in Euro, Convert manually to Euro first.");
                return this.Value * 1.0;
            }
        }

        public string EuroNumberString {
            get {
                // Goes through the Euro getter, so it throws on the same non-Euro values.
                return Helper.Numbers.Format(this.Euro, 2);
            }
        }

        public static CurrencyValue operator *(decimal a, CurrencyValue b) {
            return b * a;
        }

        public static CurrencyValue operator *(CurrencyValue a, decimal b) {
            // Works on a TypedClone, so operand a is left unchanged. The product is computed in
            // decimal, and a.Value outside decimal's range makes the cast throw OverflowException.
            CurrencyValue result = a.TypedClone();
            result.Value = (double)((decimal)a.Value * b);
            if(result.Digits.IsValid()) { // if there are fixed digits set, increase them by the expected rounding error.
                decimal absb = System.Math.Abs(b);
                // Only factors strictly between 0 and 1 widen Digits, by ceil(-log10|b|). For b =
                // 0.05, -log10 is about 1.30, so Digits grows by 2. A factor of 0, or one with |b|
                // of 1 or more, leaves Digits unchanged.
                if(absb < decimal.One && absb > decimal.Zero) {
                    result.Digits += (int)System.Math.Ceiling(-System.Math.Log((double)absb, 10));
                }
            }
            return result;
        }

        public static string ToNiceString(double? val, bool withSeparator, bool withDecimal, string unit = "€") {
            return ToNiceString(val, withSeparator, withDecimal, 0, unit);
        }

        public static string ToNiceString(double? val, bool withSeparator, bool withDecimal, int additionalDigits = 0, string unit = "€") {
            // A null value renders as a dash, without the unit.
            if(!val.HasValue) return "-";

            string formatString = GetNiceStringFormatString(withSeparator, withDecimal, additionalDigits, unit);
            return string.Format(formatString, val);
        }

        private static string GetNiceStringFormatString(bool withSeparator, bool withDecimal, int additionalDigits, string unit) {
            // These extra zeros follow the two fixed decimals and are only used when withDecimal
            // is true; a negative count makes the string constructor throw
            // ArgumentOutOfRangeException.
            string a = new string('0', additionalDigits);
            if(withSeparator) {
                // With additionalDigits 1 and unit "€" this gives "{0:#,##0.000} €", so 1234.5
                // prints as 1,234.500 € in a culture that uses comma grouping and point decimals.
                if(withDecimal) return "{0:#,##0.00" + a + "} " + unit;
                else return "{0:#,0} " + unit;
            } else {
                if(withDecimal) return "{0:0.00" + a + "} " + unit;
                else return "{0:0} " + unit;
            }
        }
    }
}
