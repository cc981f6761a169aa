/*
 * Static helpers for unit-carrying values that hand the real work to the concrete IUnitValue
 * types, either through reflection calls to their static FromString, TryFromString and
 * FromBaseValue methods or through dynamic dispatch to their operators and rounding methods.
 * Parsing with type guessing fills a list of IUnitValue types by reflection on first use, then
 * tries each type in turn and keeps the first non-null result. Because arithmetic goes through
 * dynamic, a pair of types without a matching operator fails at run time, not at compile time.
 * Split separates a string into its numeric part and its unit suffix, and its second overload also
 * converts the numeric part.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IXNODEX
{
    public static class UnitValue
    {
        #region Fields
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(UnitValue));
        /// <summary>
        /// Public and mutable: Split treats this character as part of the number, so changing it
        /// changes how every later Split call reads strings.
        /// </summary>
        public static char DigitsSeparator = '·';
        #endregion

        #region Data
        /// <summary>
        /// Filled on the first guessing parse, and filled again whenever it is still empty.
        /// </summary>
        private static List<Type> _unitValueTypes = null;
        #endregion

        #region Conversion
        public static T FromString<T>(string s)
        {
            return Helper.Reflection.CallStaticMethodWithReturn<T, T>("FromString", new object[] { s });
        }

        public static T TryFromString<T>(string s)
        {
            return Helper.Reflection.CallStaticMethodWithReturn<T, T>("TryFromString", new object[] { s });
        }

        public static IList<IUnitValue> TryFromStringsWithTypeGuessing(string[] strVals)
        {
            // Every string is parsed even after one fails; a single failure makes the whole result
            // null, while an empty array gives an empty list.
            var lst = strVals.Select(v => UnitValue.TryFromStringWithTypeGuessing(v)).ToList();
            if (lst.Any(r => r == null))
                return null;
            return lst;
        }

        public static IUnitValue TryFromStringWithTypeGuessing(string s)
        {
            if (s == null || s=="")
                return null;
            if (_unitValueTypes == null || _unitValueTypes.Count == 0)
            {
                _unitValueTypes=Helper.Reflection.GetIXNODEXTypesWithBaseClass(typeof(IUnitValue),true,true).ToList();
            }
            // The list order decides which type wins when a string parses under more than one
            // type.
            foreach (Type type in _unitValueTypes)
            {
                IUnitValue unitVal = Helper.Reflection.CallStaticMethodWithReturn<IUnitValue>(type, "TryFromString", new object[] { s });
                if (unitVal != null)
                    return unitVal;
            }
            return null;
        }

        public static UnitValueType FromBaseValue<UnitValueType>(double baseValue) where UnitValueType : class,IUnitValue
        {
            return (UnitValueType)Helper.Reflection.CallStaticMethodWithReturn<IUnitValue>(typeof(UnitValueType), "FromBaseValue", new object[] { baseValue });
        }

        public static UnitValueType FromBaseValue<UnitValueType>(double? baseValue) where UnitValueType : class, IUnitValue
        {
            // A null base value gives null rather than calling the type's FromBaseValue.
            if (!baseValue.HasValue)
                return default(UnitValueType);
            return (UnitValueType)Helper.Reflection.CallStaticMethodWithReturn<IUnitValue>(typeof(UnitValueType), "FromBaseValue", new object[] { baseValue.Value });
        }

        #endregion

        #region Relational Operators      
        public static IUnitValue TypedClone(IUnitValue value)
        {
                return ((dynamic)value).TypedClone();
        }

        /// <summary>
        /// Two nulls count as equal, exactly one null as unequal; otherwise the comparison is left
        /// to ApproximateEquals with the given relative precision.
        /// </summary>
        public static bool SafeEqualsApproximately(this IUnitValue a, IUnitValue b, double relPrecision)
        {
            if (a == null)
                return b == null;
            if (b == null)
                return a == null;
            return a.ApproximateEquals(b, relPrecision);
        }

  
        #endregion


        #region Operators  

        public static IUnitValue Add(IUnitValue a, IUnitValue b)
        {
            return (IUnitValue)((dynamic)a + (dynamic)b);
        }

        public static object Multiply(IUnitValue a, IUnitValue b)
        {
            // The declared return type is object, although the operator result is cast to
            // IUnitValue.
            return (IUnitValue)((dynamic)a * (dynamic)b);
        }

        public static IUnitValue Multiply(IUnitValue val,double factor)
        {
            return (IUnitValue)((dynamic)val * (dynamic)factor);
        }

        public static double Divide(IUnitValue val, IUnitValue divisor)
        {
            // The division operator of the concrete type must return a value convertible to
            // double, a plain ratio without unit.
            return (double)((dynamic)val / (dynamic)divisor);
        }

        public static IUnitValue Divide(IUnitValue val, double divisor)
        {
            // A zero divisor gives null instead of an infinite value; any other divisor becomes a
            // factor, so 4 multiplies by 0.25.
            if(divisor == 0d) return null;
            return Multiply(val, 1d / divisor);
        }

        public static IUnitValue RoundUpToAMultiple(IUnitValue val, IUnitValue increment)
        {
            return ((dynamic)val).RoundUpToAMultiple((dynamic)increment);
        }

        public static IUnitValue RoundToAMultiple(IUnitValue val, IUnitValue increment)
        {
            return ((dynamic)val).RoundToAMultiple((dynamic)increment);
        }

        public static IUnitValue RoundToPercentage(IUnitValue val, double rel0To1)
        {
            return ((dynamic)val).RoundToPercentage(rel0To1);
        }

        public static bool IsSmallerEqual(IUnitValue a, IUnitValue b)
        {
            return (bool)((dynamic)a <= (dynamic)b);
        }

        #endregion

        #region string
        public static string ToMultiString(IEnumerable<IUnitValue> lst)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var v in lst)
            {
                if (sb.Length > 0)
                    sb.Append(" ");
                // Only the numeric Value of each entry is written, joined by single spaces, so
                // values 1.5 and 2 give "1.5 2" with their units dropped.
                sb.Append(v.Value.ToString());
            }
            return sb.ToString();
        }

        public static bool Split(string s, out string value, out string unit)
        {
            value = "";
            unit = "";

            bool hadLetter = false;
            if (s == null || s == "")
                return false;
            var chars = s.ToCharArray();
            foreach (char c in chars)
            {
                // Spaces and tabs are dropped anywhere, so "1 000 m" yields the value "1000".
                if (c == ' ' || c == '\t')
                    continue;
                // After the first character that is not a value character, every later character
                // goes to the unit, digits included: "5 m2" gives value "5" and unit "m2", and
                // "3e2" gives value "3" and unit "e2".
                var cIsValueChar = !hadLetter &&
                            (c >= '0' && c <= '9' ||
                            c == ',' ||
                            c == '.' ||
                            c == '+' ||
                            c == '-' ||
                            c == UnitValue.DigitsSeparator);
                if (cIsValueChar)
                    value = value + (c.ToString());
                else
                {
                    hadLetter = true;
                    unit= unit + c.ToString();
                }
            }
            // Both parts must be present, so "5" and "km" on their own both return false.
            return !string.IsNullOrWhiteSpace(value) && !string.IsNullOrWhiteSpace(unit);
        }

        public static bool Split(string s, out double indication, out int digits, out string unit)
        {
            // Reaches the sentinel outputs below whenever splitting fails or conversion throws.
            if (Split(s, out string value, out unit))
            {
                try
                {
                    indication = Helper.Numbers.String2Double(value);
                    digits = Helper.Numbers.CountDigits(value);
                    return true;
                }
                catch (Exception)
                {
                }
            }
            indication = double.NegativeInfinity;
            digits = int.MinValue;
            unit = null;
            return false;
        }

        public const double DefaultDisplayPrecision = 0.00001;

        #endregion
    }
}
