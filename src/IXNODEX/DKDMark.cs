/*
 * Represents a DKD mark whose text reads number-DKD-K-five-digit accreditation-two-digit
 * year-two-digit month. Construction and parsing mirror DAkkSMark: TryFromString tries KERNDKDMark
 * first, then parses a fresh instance. The resulting text in _asString drives the base class
 * equality and ToString. The year is kept in full internally but always written with two digits.
 */
using System;

namespace IXNODEX
{

    [System.Serializable]
    public partial class DKDMark : DKDOrDAkkSMark
    {
        /// <summary>
        /// Example: Year 2005 is written as "05".
        /// </summary>
        public override string YearString
        {
            get
            {
                return Helper.Numbers.PrependZeros(Year % 100, 2);
            }
        }

        public override string AkkrString
        {
            get { return AkkrPrefix + "-" + AkkrFullNumberString; }
        }
        public override string AkkrFullNumberString
        {
            // There are no subnumbers, so the full number is just the padded accreditation number.
            get { return AkkrNumberString; }
        }
        public override string AkkrPrefix
        {
            get { return "DKD-K"; }
        }

        public override bool IsISO
        {
            get { return false; }
        }

        public override bool IsDKD
        {
            get { return true; }
        }
        public override bool IsDAkkS
        {
            get { return false; }
        }
        public override bool IsIXNODEX
        {
            get { return false; }
        }



        protected DKDMark() : base() { }
        protected DKDMark(string s) : base()
        {
            _asString = s;
        }

        public DKDMark(string numberString, string akkrNumberString, string year, string month) : this(numberString, akkrNumberString, int.Parse(year), int.Parse(month))
        { }

        public DKDMark(string numberString, string akkrNumberString, int year, int month) : this(numberString, int.Parse(akkrNumberString), year, month)
        { }

        public DKDMark(string numberString, int akkrNumber, int year, int month)
        {
            NumberString = numberString;
            AkkrNumber = akkrNumber;
            // The year goes through EnsureYearNotMod100, but _asString below uses year % 100. As a
            // result, 5 and 2005 produce the same text.
            Year = Helper.Dates.EnsureYearNotMod100(year);
            Month = month;
            // Example: ("123", 42, 2005, 3) gives "123-DKD-K-00042-05-03".
            _asString = numberString + "-" + AkkrPrefix + "-" + Helper.Numbers.PrependZeros(akkrNumber,5) + "-" + Helper.Numbers.PrependZeros(year%100,2) + "-" + Helper.Numbers.PrependZeros(month,2);
        }

        public new static  DKDMark FromString(string s)
        {
            var dmark = DKDMark.TryFromString(s.ThrowIfNull("DKD Mark String"));
            if (dmark != null)
                return dmark;
            throw new Exception(s + " is no DKD mark");
        }

        public new static DKDMark TryFromString(string s)
        {
            if (s == null)
                return null;
            var ixnodexMark = KERNDKDMark.TryFromString(s); 
            if (ixnodexMark != null)
                return ixnodexMark;

            var instance = new DKDMark(s);
            if (!instance.Parse(s))
                return null;
            return instance;
        }

        protected virtual bool Parse(string s)
        {
            // Produces 6 parts for a plain number and 7 when the number contains one hyphen. Any
            // other count is rejected, which also keeps 8- and 9-part DAkkS texts out.
            var parts = s.Split('-');
            var partsCount = parts.Length;
            var startAt = 0;
            if (partsCount == 6)
            {
                NumberString = parts[0] ;
                startAt = 1;
            } else if (partsCount == 7)
            {
                NumberString = parts[0] + "-" + parts[1];
                startAt = 2;
            }
            else
                return false; // NO DKD-Mark!
            string dkd = parts[startAt++];
            string k = parts[startAt++];
            string akkrNumberString = parts[startAt++];
            string yearString = parts[startAt++];
            string monthString = parts[startAt++];
            if (NumberString.Length < 1)
                return false;
            if (NumberString.Length > 9)
                return false;
            if (dkd != "DKD")
                return false;
            if (k != "K")
                return false;
            if (akkrNumberString.Length != 5)
                return false;
            // Only two-digit years are accepted. ValidateAndSetBasic then stores "05" as Year 5.
            if (yearString.Length != 2)
                return false;
            if (!ValidateAndSetBasic(yearString, monthString))
                return false;
            int akkrNumber;
            if (!int.TryParse(akkrNumberString, out akkrNumber))
                return false;
            AkkrNumber = akkrNumber;
            // The year must be widened before ValidateDate runs, because the raw value 5 would
            // fail the 1900–2200 range.
            Year = Helper.Dates.EnsureYearNotMod100(Year);
            return ValidateDate();

           
        }
    }

}
