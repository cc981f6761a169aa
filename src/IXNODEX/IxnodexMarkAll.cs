/*
 * Provides the shared base for DKD and DAkkS marks plus a short-notation parser.
 * DKDOrDAkkSMark.TryFromString tries DKDMark, then DAkkSMark, and optionally
 * KERNDKDOrDAkkSMark.TryFromShortString. That method rebuilds a long text from four tokens and
 * feeds it back into TryFromString. Subclasses set Year, Month, AkkrNumber, NumberString and the
 * protected _asString. Equality, hashing and ToString use only _asString, while ordering compares
 * year, month, accreditation text, and then the mark number.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX
{
    public static class KERNDKDOrDAkkSMark
    {
        /// <summary>
        /// Splits on spaces or hyphens and needs exactly four tokens. The tokens are used as
        /// number, number, year and month, since the long text is rebuilt as
        /// parts[0]-parts[1]-accreditation-parts[2]-parts[3]. For example, "12 345 14 06" becomes
        /// "12-345-D-K-19408-01-00-2014-06".
        /// </summary>
        public static IIxnodexDKDOrDAkkSMark TryFromShortString(string s)
        {
            string[] parts = s.Replace("-"," ").Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 4)
                return null;
            string akkr;
            int? monatszuordnung = Helper.Numbers.TryString2Int(parts[2]);
            if (monatszuordnung == null)
                return null;
            // A four-digit year is reduced to its offset from 2000, so "2014" becomes 14 and both
            // forms can be compared on one scale.
            if (parts[2].Length == 4)
                monatszuordnung = monatszuordnung.Value - 2000;
            // Years below 14 select the DKD accreditation text and years above 14 the DAkkS one.
            // In year 14 the fourth token decides, and a value of 5 or more chooses DAkkS.
            if (monatszuordnung.Value < 14)
                akkr = "DKD-K-11801";
            else
            {
                if (monatszuordnung.Value == 14)
                {
                    int? versionFuer2003 = Helper.Numbers.TryString2Int(parts[3]);
                    if (versionFuer2003 == null)
                        return null;
                    if (versionFuer2003.Value >= 5)
                        akkr = "D-K-19408-01-00";
                    else
                        akkr = "DKD-K-11801";
                }
                else
                    akkr = "D-K-19408-01-00";
            }
            // Adjusts the year token to the chosen format: DAkkS needs four digits, so "15"
            // becomes "2015"; DKD needs two, so "2013" becomes "13".
            if (akkr == "D-K-19408-01-00" && parts[2].Length < 4)
                parts[2] = "20" + parts[2]; 
            if (akkr == "DKD-K-11801" && parts[2].Length == 4)
                parts[2] = parts[2].Substring(2);
            var longerString = parts[0] + "-" + parts[1] + "-" + akkr + "-" + parts[2] + "-" + parts[3];
            var result = DKDOrDAkkSMark.TryFromString(longerString);
            // Only results that implement IIxnodexDKDOrDAkkSMark survive the cast. Any other
            // parsed mark gives null.
            return result as IIxnodexDKDOrDAkkSMark;
        }
    }



    [System.Serializable()]
    public abstract class DKDOrDAkkSMark : IDKDOrDAkkSMark, ICalMark, IComparable<ICalMark>, IComparable<IDKDOrDAkkSMark>, IEquatable<DKDOrDAkkSMark>, IComparable, IComparable<DKDOrDAkkSMark>
    {
        /// <summary>
        /// Canonical text of the mark, set by the subclass constructors and parse paths. It is the
        /// only input to Equals, GetHashCode and ToString.
        /// </summary>
        protected string _asString;

        public abstract string AkkrString { get; }
        public abstract string AkkrFullNumberString { get; }
        public abstract string AkkrPrefix { get; }
        public abstract string YearString { get; }
        public abstract bool IsISO { get; }
        public abstract bool IsDKD { get; }
        public abstract bool IsDAkkS { get; }
        public abstract bool IsIXNODEX { get; }

        public abstract ICalMark Next();

        public string NumberString { get; protected set; }
        public int AkkrNumber { get; protected set; }
        public string AkkrNumberString { get
            {
                return Helper.Numbers.PrependZeros(AkkrNumber, 5);
            }
        }
        public int Year { get; protected set; } // Jahr
        public string YearStringMod100
        {
            get
            {
                return Helper.Numbers.PrependZeros(Year % 100, 2);
            }
        }
        public int Month { get; protected set; } // Monat
        public string MonthString { get
            {
                return Helper.Numbers.PrependZeros(Month, 2);
            }
        }
        public string YearMonthString { get
            {
                // The year part depends on the subclass, for example "05-03" for a DKD mark and
                // "2005-03" for a DAkkS mark.
                return YearString + "-" + MonthString;
            }
        }
        public string YearMonthStringSpaced
        {
            get
            {
                return YearString + " - " + MonthString;
            }
        }

        protected DKDOrDAkkSMark()
        {
        }

        public static DKDOrDAkkSMark FromValidString(string s)
        {
            return DKDOrDAkkSMark.FromString(s);
        }

        public static DKDOrDAkkSMark FromString(string s, bool allowShortNotation = false)
        {
            var mark = DKDOrDAkkSMark.TryFromString(s, allowShortNotation);
            if (mark != null)
                return mark;
            throw new Exception(s + " no DKD or DAkkS mark");
        }
        /// <summary>
        /// Order matters: DKD is tried before DAkkS, and the short notation is tried only when
        /// allowShortNotation is set and both long forms fail. With allowShortNotation false, null
        /// input yields null.
        /// </summary>
        public static DKDOrDAkkSMark TryFromString(string s, bool allowShortNotation = false)
        {
            DKDMark dkd = DKDMark.TryFromString(s);
            if (dkd != null)
                return dkd;
            DAkkSMark dakks = DAkkSMark.TryFromString(s);
            if (dakks != null)
                return dakks;
            if (allowShortNotation)
            {
                var shortName = KERNDKDOrDAkkSMark.TryFromShortString(s) as DKDOrDAkkSMark;
                if (shortName != null)
                    return shortName;
            }
            return null;
        }

        /// <summary>
        /// Equality depends on the text only, not on the runtime type or the parsed fields.
        /// </summary>
        public bool Equals(DKDOrDAkkSMark other)
        {
            return (other._asString == _asString);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
                return true;
            DKDOrDAkkSMark asDkdMark = obj as DKDOrDAkkSMark;
            if (asDkdMark == null)
                return false;
            return this.Equals(asDkdMark);
        }

        public override int GetHashCode()
        {
            int hashCode =  (_asString != null ? _asString.GetHashCode() : 0);
            return hashCode;
        }
        public override string ToString()
        {
            return _asString;
        }

        public virtual string ToShortString()
        {
            return _asString;
        }

        public virtual string ToShortStringShortYear()
        {
            return _asString;
        }

        public virtual string ToStringShortYear()
        {
            return _asString;

        }

        /// <summary>
        /// Accepts years 1900–2200 and months 1–12. Callers run it only after the fields have been
        /// set.
        /// </summary>
        protected bool ValidateDate()
        {
            return ((Year >= 1900) && (Year <= 2200) && ((Month >= 1) && (Month <= 12)));
        }

        /// <summary>
        /// Rejects a month that is not exactly two characters, or either part that is not an
        /// integer. Year and Month are assigned only when every check passes.
        /// </summary>
        protected bool ValidateAndSetBasic(string yearString, string monthString)
        {
            if (monthString.Length != 2)
                return false;
            int year;
            if (!int.TryParse(yearString, out year))
                return false;
            int month;
            if (!int.TryParse(monthString, out month))
                return false;
            Year = year;
            Month = month;
            return true;
        }

        /// <summary>
        /// Clones by re-parsing ToString, so the copy's type is whatever TryFromString returns for
        /// that text. It throws if the text does not parse as a long form.
        /// </summary>
        public virtual DKDOrDAkkSMark TypedClone()
        {
            return FromString(this.ToString());
        }

        /// <summary>
        /// Strings that do not parse are filtered out by NotNull, so the list can be shorter than
        /// the input.
        /// </summary>
        public static IList<DKDOrDAkkSMark> TryFromString(IEnumerable<string> dkdMarkStrings)
        {
            return dkdMarkStrings
                .Select(s => TryFromString(s))
                .NotNull()
                .ToList();
        }

        #region IComparable Members

        /// <summary>
        /// Any object that is not a DKDOrDAkkSMark, including null, gets the fixed result -10000.
        /// </summary>
        public int CompareTo(object o)
        {
            var other = o as DKDOrDAkkSMark;
            if (other == null)
            {
                return -10000;
            }
            return CompareTo(other);
        }

        /// <summary>
        /// Compares year, then month, then the full accreditation text as strings. Between two
        /// IXNODEX marks it then compares Prefix and Number; between two plain marks it compares
        /// NumberString. When date and accreditation are equal, an IXNODEX mark sorts before a
        /// plain one. For example, any 2005-03 mark sorts before any 2005-04 mark.
        /// </summary>
        public int CompareTo(DKDOrDAkkSMark o)
        {
			var result = Year.CompareTo(o.Year);
			if (result != 0)
				return result;
			result = Month.CompareTo(o.Month);
			if (result != 0)
				return result;
            result = this.AkkrFullNumberString.CompareTo(o.AkkrFullNumberString);
            if (result != 0)
                return result;
			if (this.IsIXNODEX)
			{
				if (!o.IsIXNODEX)
					return -10000000;
                // An IsIXNODEX value of true is relied on to mean the instance implements
                // IIxnodexCalMark; otherwise the cast throws.
                var kernthis =  (IIxnodexCalMark)this;
                var kernother = (IIxnodexCalMark)o;
				result = kernthis.Prefix.CompareTo(kernother.Prefix);
				if (result != 0)
					return result;
				result = kernthis.Number.CompareTo(kernother.Number);
				if (result != 0)
					return result;
			}
			else
			{
				if (o.IsIXNODEX)
					return 10000000;
                // Uses string comparison, so "9" sorts after "10".
                result = this.NumberString.CompareTo(o.NumberString);
                if (result != 0)
                    return result;
            }
			return 0;
		}
        public int CompareTo(IDKDOrDAkkSMark other)
        {
            if (!(other is DKDOrDAkkSMark))
                return -10000;
            return CompareTo((DKDOrDAkkSMark)other);
        }
        public int CompareTo(IIxnodexCalMark other)
        {
            if (!(other is IDKDOrDAkkSMark))
                return -10000;
            return CompareTo((IDKDOrDAkkSMark)other);
        }

        public int CompareTo(ICalMark other)
        {
            if (!(other is IDKDOrDAkkSMark))
                return -10000;
            return CompareTo((IDKDOrDAkkSMark)other);
        }

        #endregion

        /// <summary>
        /// First compares trimmed text ignoring case. It then parses both strings with short
        /// notation allowed and compares the resulting marks, so a short form can match its long
        /// form when both parse.
        /// </summary>
        public static bool FuzzyEqual(string a, string b)
        {
            if (a.EqualsCaseInsensitiveTrimmed(b))
                return true;
            var dmarkA = DKDOrDAkkSMark.TryFromString(a,true);
            var dmarkB = DKDOrDAkkSMark.TryFromString(b, true);
            if (dmarkA != null && dmarkB != null && dmarkA.SafeEquals(dmarkB))
                return true;
            return false;
        }
    }
}
