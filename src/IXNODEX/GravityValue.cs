/*
 * Holds one gravity acceleration as a plain double plus a digit count for display and an
 * uncertainty, and builds such values from presets, a latitude and height estimate, or text.
 * Parsing strips the unit, reads the number and takes the digit count from the text itself, so the
 * printed precision follows the input. Arithmetic works on clones, so the operands are never
 * changed. Equality, hashing and ordering look at Value only, while EqualsString compares the
 * formatted text. ToDBString and FromDBString write and read a value and its uncertainty joined by
 * '~'.
 */
using System;
using System.Linq;

namespace IXNODEX
{
    [Serializable()]
    [System.ComponentModel.TypeConverter(typeof(GravityValueConverter))]
    public class GravityValue : ICloneable
    {
        /// <summary>
        /// The parameterless constructor and TypedClone leave Digits at int.MinValue and
        /// Uncertainty at negative infinity until a caller sets them.
        /// </summary>
        private double _value = 0;
        public double FreeAirAnomaly { get; set; }
        public double BouguerAnomaly { get; set; }

        /// <summary>
        /// Each preset returns a new instance on every call, so a caller can change the result
        /// without affecting other users of the preset.
        /// </summary>
        public static GravityValue Frommern { get { return new GravityValue(9.807632, 6, 5e-6); } }
        public static GravityValue NormGravity { get { return new GravityValue(9.80665, 5, 5e-6); } }
        public static GravityValue NormGravityGermany { get { return new GravityValue(9.81,2, 0.005); } }
        public static GravityValue DefaultBalanceAdjustmentGravity { get { return new GravityValue(9.81, 2, 0.005); } }


        private int _digits = int.MinValue;
        private double _uncertainty = double.NegativeInfinity;

        public GravityValue()
        { }

        /// <summary>
        /// Sets Digits to 6 and leaves the uncertainty at negative infinity.
        /// </summary>
        public GravityValue(double value)
            : this(value, int.MinValue, double.NegativeInfinity)
        {
            Digits = 6;
        }


        public GravityValue(double value, double uncertainty)
            : this(value, int.MinValue, uncertainty)
        {
            // An uncertainty above 10 gets a fixed 6 digits; smaller ones let the helper derive
            // the digit count from the uncertainty.
            if (uncertainty > 10)
                Digits = 6;
            else
                Digits = Helper.Numbers.GuessDigitsFromUncertainty2(uncertainty);
        }


        public GravityValue(double value, int digits, double uncertainty)
        {
            _value = value;
            _digits = digits;
            _uncertainty = uncertainty;
        }

        public double Value
        {
            get { return _value; }
            set { _value = value; }
        }
        public int Digits
        {
            get { return _digits; }
            set { _digits = value; }
        }
        public double Uncertainty
        {
            get { return _uncertainty; }
            set { _uncertainty = value; }
        }
        public bool UncertaintyValid
        {
            get
            {
                return Constants.IsValid(_uncertainty);
            }
        }
        public static GravityValue FromLatitudeAndHeight(double latitudeInDegree, double heightAboveNN)
        {
            double lat = Helper.DegreeToRadian(latitudeInDegree);
            // Uses a cosine series in twice and four times the latitude, minus a term linear in
            // height. At 45° and 0 m, cos(90°)=0 and cos(180°)=-1, which gives
            // 9.80632-0.00003=9.80629; each 1000 m above that takes off 0.00293.
            var x = 9.80632 - 0.02586 * Math.Cos(2 * lat) + 3.0e-5 * Math.Cos(4 * lat) - 2.93e-6 * heightAboveNN;
            return new GravityValue(x, 3, 0.001);
        }

        public static GravityValue FromString(string s)
        {
            if (s == null)
                return null;

            // Removes the unit text so that a value such as "9.81 m/s²" parses as "9.81".
            s = s.Replace("m/s²", "").Trim();

            GravityValue g = new GravityValue();
            g.Value = Helper.Numbers.String2Double(s);
            g.Digits = Helper.Numbers.CountDigits(s);
            // The uncertainty becomes int.MinValue as a double, not the negative infinity the
            // constructors use.
            g.Uncertainty = -2147483648d;

            return g;
        }


        public static GravityValue FromString(string value, string U)
        {
            var s = FromString(value);
            s.Uncertainty = Helper.Numbers.String2Double(U);
            return s;
        }


        /// <summary>
        /// Any exception raised while parsing gives null, so null stands for both null input and
        /// text that failed to parse.
        /// </summary>
        public static GravityValue TryFromString(string s)
        {
            try
            {
                return FromString(s);
            }
            catch { return null; }
        }

        public override string ToString()
        {
            return Helper.Numbers.Format(Value, Digits);
        }

        public string ToStringInvariant()
        {
            return Helper.Numbers.Format(Value, Digits, true);
        }

        public string ToStringWithUncertainty()
        {
            // The uncertainty is printed with double's default current-culture formatting and is
            // not rounded to Digits.
            return ToString() + " +- " + Uncertainty.ToString();
        }

        #region operators

        public static GravityValue operator +(GravityValue a, GravityValue b)
        {
            GravityValue g = a.TypedClone();
            g.Value = a.Value + b.Value;
            g.Digits = Math.Max(a.Digits, b.Digits);
            // Uncertainties combine as the root of the sum of squares, so 0.003 and 0.004 give
            // 0.005; the result keeps the larger digit count of the two.
            g.Uncertainty = Math.Sqrt(a.Uncertainty * a.Uncertainty + b.Uncertainty * b.Uncertainty);
            return g;
        }

        public static GravityValue operator -(GravityValue a, GravityValue b)
        {
            GravityValue g = a.TypedClone();
            g.Value = a.Value - b.Value;
            g.Digits = Math.Max(a.Digits, b.Digits);
            g.Uncertainty = Math.Sqrt(a.Uncertainty * a.Uncertainty + b.Uncertainty * b.Uncertainty);
            return g;
        }


        public static GravityValue operator *(GravityValue a, double b)
        {
            // The clone keeps a's Digits and Uncertainty, and only Value is scaled.
            GravityValue g = a.TypedClone();
            g.Value = a.Value * b;

            return g;
        }

        public static GravityValue operator /(GravityValue a, double b)
        {
            GravityValue g = a.TypedClone();
            g.Value = a.Value / b;

            return g;
        }

        public static double operator /(GravityValue a, GravityValue b)
        {
            // Gives a plain ratio with no uncertainty or digits.
            return a.Value / b.Value;
        }
        #endregion

        
        
        #region ICloneable Members

        public object Clone()
        {
            return TypedClone();
        }

        public GravityValue TypedClone()
        {
            GravityValue g = new GravityValue();
            g.Value = Value;
            g.Digits = Digits;
            g.Uncertainty = Uncertainty;
            return g;
        }

        #endregion


        /// <summary>
        /// Values that format to the same text at their Digits count as equal even when their
        /// Values differ, and two nulls also count as equal.
        /// </summary>
        public static bool EqualsString(GravityValue a, GravityValue b)
        {
            if (a == null)
                return b == null;
            if (b == null)
                return false;

            return a.ToString() == b.ToString();
        }

        #region IComparable Members

        /// <summary>
        /// Compares by Value only, and any argument that is not a GravityValue, including null,
        /// throws.
        /// </summary>
        public int CompareTo(object o)
        {
            if (o is GravityValue)
            {
                GravityValue valueB = (GravityValue)o;
                return this.Value.CompareTo(valueB.Value);
            }
            else
                throw new Exception("GravityValue nicht mit Objekt vergleichbar!");
        }

        #endregion


        public override bool Equals(object obj)
        {
            GravityValue g = obj as GravityValue;
            if (g == null)
                return false;

            // The comparison is exact double equality, and Digits and Uncertainty are ignored.
            return g.Value == this.Value;
            
        }

        public override int GetHashCode()
        {
            // Truncating to an integer sends every value from 9 up to 10 to the same hash code,
            // which keeps equal Values on equal hashes.
            return (int)Value;
        }

        public static bool operator ==(GravityValue a, GravityValue b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
                return true;

            // If one is null, but not both, return false.
            if (((object)a == null) )
                return false;
            if (((object)b == null))
                return false;

            // object.Equals ends in the Equals override, so both this check and the next compare
            // Value.
            if (object.Equals(a, b))
                return true;
            if (a.Value == b.Value)
                return true;
            return false;
        }

        public static bool operator !=(GravityValue a, GravityValue b)
        {
            return !(a == b);
        }

        public static bool operator <(GravityValue a, GravityValue b)
        {
            // Both operands must be non-null, because the ordering operators read Value directly.
            if (a.Value < b.Value)
                return true;
            return false;
        }

        public static bool operator >(GravityValue a, GravityValue b)
        {
            if (a.Value > b.Value)
                return true;
            return false;
        }

        public static bool operator <=(GravityValue a, GravityValue b)
        {
            if (a.Value <= b.Value)
                return true;
            return false;
        }

        public static bool operator >=(GravityValue a, GravityValue b)
        {
            if (a.Value >= b.Value)
                return true;
            return false;
        }


        public static GravityValue FromDBString(string s)
        {
            // The input must hold a '~'; the part before it is parsed as the value, and the part
            // after it is parsed as the uncertainty.
            var a = s.Split('~');
            return FromString(a[0], a[1]);
        }

        public string ToDBString()
        {
            // Both parts use invariant formatting, so the stored text is the same under any
            // culture. The digit count is not stored, and FromString takes it again from the
            // counted digits of the value text.
            return ToStringInvariant() + "~" + Helper.Numbers.Format(Uncertainty, true);
        }
    }
}
