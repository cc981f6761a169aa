/*
 * Represents a DAkkS mark whose text reads number-D-K-five-digit accreditation-two two-digit
 * subnumbers-four-digit year-two-digit month. A mark can be built from parts, where the
 * constructor chain parses strings to ints and widens the year. It can also be parsed from text
 * via TryFromString, which first tries KERNDAkkSMark and then runs Parse on a fresh instance. The
 * composed or raw text is kept in _asString, which the base class uses for equality, hashing and
 * ToString.
 */
using System;

namespace IXNODEX
{

    [System.Serializable]
    public partial class DAkkSMark : DKDOrDAkkSMark
    {
        /// <summary>
        /// The year is written with all four digits, whereas DKDMark writes only two.
        /// </summary>
        public override string YearString
        {
            get
            {
                return Year.ToString();
            }
        }


        public string AkkrNumber2String { get; protected set; }
        public string AkkrNumber3String { get; protected set; }

        /// <summary>
        /// Example: AkkrNumber 19408 with subnumbers "01" and "00" gives "D-K-19408-01-00". The
        /// accreditation number is padded to five digits by the base class.
        /// </summary>
        public override string AkkrString
        {
            get { return AkkrPrefix + "-" + AkkrFullNumberString; }
        }

        public override string AkkrFullNumberString
        {
            get { return AkkrNumberString + "-" + AkkrNumber2String + "-" + AkkrNumber3String; }
        }

        public override string AkkrPrefix
        {
            get { return "D-K"; }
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
            get { return true; }
        }

        public override bool IsIXNODEX
        {
            get { return false; }
        }

        protected DAkkSMark() : base()
        {
        }
        /// <summary>
        /// Stores only the raw text. The fields are filled afterwards by Parse, so TryFromString
        /// uses this constructor before any validation.
        /// </summary>
        protected DAkkSMark(string s) : base()
        {
            _asString = s;
        }
        /// <summary>
        /// int.Parse throws on year or month text that is not numeric. The subnumber strings are
        /// parsed the same way in the next constructor.
        /// </summary>
        public DAkkSMark(string numberString, string akkrNumberString, string akkrNumber2String, string akkrNumber3String, string year, string month) : this(numberString, akkrNumberString, akkrNumber2String, akkrNumber3String, int.Parse(year), int.Parse(month))
        {


        }
        public DAkkSMark(string numberString, string akkrNumberString, string akkrNumber2String, string akkrNumber3String, int year, int month) : this(numberString, int.Parse(akkrNumberString), int.Parse(akkrNumber2String), int.Parse(akkrNumber3String), year, month)
        {
        }

        public  DAkkSMark(string numberString, int akkrNumber, int akkrNumber2, int akkrNumber3,  int year, int month)
        {
            NumberString = numberString;
            // Two-digit years are widened: 0–89 become 2000–2089 and 90–99 become 1990–1999. For
            // example, 23 becomes 2023 and 95 becomes 1995, while four-digit years pass through
            // unchanged.
            if (year < 90)
                year += 2000;
            else if (year < 100)
                year += 1900;
            Year = year;
            Month = month;
            AkkrNumber = akkrNumber;
            // The subnumbers are stored zero-padded to two digits through PrependZeros, so 1 is
            // stored as "01".
            AkkrNumber2String = Helper.Numbers.PrependZeros(akkrNumber2, 2);
            AkkrNumber3String = Helper.Numbers.PrependZeros(akkrNumber3, 2);
            // Uses the widened year. For example, ("123", 19408, 1, 0, 23, 5) gives
            // "123-D-K-19408-01-00-2023-05".
            _asString = numberString + "-" + AkkrPrefix + "-" + Helper.Numbers.PrependZeros(akkrNumber, 5) + "-" + AkkrNumber2String + "-" + AkkrNumber3String + "-" + GetYearMonthPartAsString(year, month);
        }

        public static string GetYearMonthPartAsString(int year, int month)
        {
            return year.ToString() + "-" + Helper.Numbers.PrependZeros(month, 2);
        }

        public static new DAkkSMark FromString(string s)
        {
            // ThrowIfNull rejects null up front. Any other text that does not parse throws a plain
            // Exception instead of returning null.
            var dmark = TryFromString(s.ThrowIfNull("DKD Mark String"));
            if (dmark != null)
                return dmark;
            throw new Exception(s + " is no DAkkS mark");
        }

        public new static DAkkSMark TryFromString(string s)
        {
            if (s == null)
                return null;
            // KERNDAkkSMark is tried first, so any text it accepts returns that instance instead
            // of a plain DAkkSMark.
            var ixnodexMark = KERNDAkkSMark.TryFromString(s);
            if (ixnodexMark != null)
                return ixnodexMark;

            var instance = new DAkkSMark(s);
            if (!instance.Parse(s))
                return null;
            return instance;
        }

        protected virtual bool Parse(string s)
        {
            // Splitting on '-' gives 8 parts when the number has no hyphen and 9 when the number
            // itself contains one. For example, "123-D-K-19408-01-00-2023-05" has 8 parts, while
            // "12-3-D-K-19408-01-00-2023-05" has 9 and yields NumberString "12-3".
            var parts = s.Split('-');
            var partsCount = parts.Length;
            var startAt = 0;
            if (partsCount == 8)
            {
                NumberString = parts[0];
                startAt = 1;
            }
            else if (partsCount == 9)
            {
                NumberString = parts[0] + "-" + parts[1];
                startAt = 2;
            }
            else
                return false; // NO DAkkS-Mark!
            string dapoint = parts[startAt++];
            string k = parts[startAt++];
            string akkrNumberString = parts[startAt++];
            AkkrNumber2String = parts[startAt++];
            AkkrNumber3String = parts[startAt++];
            string yearString = parts[startAt++];
            string monthString = parts[startAt++];
            // The checks run in order and return false at the first failure. The number must be 1
            // to 9 characters, counting any hyphen inside it.
            if (NumberString.Length < 1)
                return false;
            if (NumberString.Length > 9)
                return false;
            if (dapoint != "D")
                return false;
            if (k != "K")
                return false;
            // Lengths are checked before numeric parsing, so a two-digit year or a four-digit
            // accreditation number is rejected even when it is numeric.
            if (akkrNumberString.Length != 5)
                return false;
            if (AkkrNumber2String.Length != 2)
                return false;
            if (AkkrNumber3String.Length != 2)
                return false;
            if (yearString.Length != 4)
                return false;
            // ValidateAndSetBasic also requires a two-character month and sets Year and Month. The
            // subnumbers are only length-checked and never parsed.
            if (!ValidateAndSetBasic(yearString, monthString))
                return false;
            int akkrNumber;
            if (!int.TryParse(akkrNumberString, out akkrNumber))
                return false;
            AkkrNumber = akkrNumber;
            // Final range check: year 1900–2200 and month 1–12.
            return ValidateDate();
        }
    }
}
