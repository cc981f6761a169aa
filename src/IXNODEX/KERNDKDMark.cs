/*
 * Represents a calibration mark under one fixed accreditation number, whose numbering part is a
 * prefix plus a serial number, and converts it to and from text. Full strings go through the base
 * parser first. This class then rejects any other accreditation number and splits the numbering
 * part into Prefix and Number. Short strings can fall back to the combined short-notation parser.
 * Building a mark from parts produces numbering text in the same prefix-hyphen-serial shape that
 * Parse splits.
 */
using System;

namespace IXNODEX
{
    [Serializable]
    public class KERNDKDMark : DKDMark, IIxnodexDKDOrDAkkSMark
    {
        private const int IXNODEXAkkrNumber = 11801;
        public const string IXNODEXFullAkkrString = "DKD-K-11801";

        public string Prefix { get; protected set; }
        public int Number { get; protected set; }

        #region Implements IIxnodexDKDOrDAkkSMark

        public string PrefixWithoutLabNum => KERNDKDMarkHelper.GetPrefixWithoutLabNum(Prefix);

        #endregion

        public override bool IsISO => false;
        public override bool IsDKD => true;
        public override bool IsDAkkS => false;
        public override bool IsIXNODEX => true;

        protected KERNDKDMark() : base()
        {
        }

        protected KERNDKDMark(string s) : base(s)
        {
        }

        /// <summary>
        /// int.Parse throws on non-numeric number, year or month text, so these overloads fail with
        /// an exception instead of returning null.
        /// </summary>
        public KERNDKDMark(string prefix, string number, string year, string month) : this(prefix, int.Parse(number), int.Parse(year), int.Parse(month))
        {
        }

        public KERNDKDMark(string prefix, int number, string year, string month) : this(prefix, number, int.Parse(year), int.Parse(month))
        {
        }

        public KERNDKDMark(string prefix, int number, int year, int month) : base(prefix + "-" + Helper.Numbers.PrependZeros(number, 3), IXNODEXAkkrNumber, year, month)
        {
            Prefix = prefix;
            Number = number;
        }

        public new static KERNDKDMark FromString(string s, bool allowShortNotation = false)
        {
            var dkd = TryFromString(s.ThrowIfNull("DKD Mark String"), allowShortNotation);
            if (dkd != null)
            {
                return dkd;
            }
            throw new Exception(s + " is no DKD mark");
        }

        public new static KERNDKDMark TryFromString(string s, bool allowShortNotation = false)
        {
            if (s == null)
            {
                return null;
            }

            // The bare string constructor leaves Prefix and Number unset; Parse fills them, and
            // its result decides whether this object is returned.
            var dkd = new KERNDKDMark(s);
            if (!dkd.Parse(s))
            {
                if (!allowShortNotation)
                {
                    return null;
                }
                // The as cast yields null when the short string parses to a different mark type,
                // so the caller gets null rather than a foreign mark.
                dkd = KERNDKDOrDAkkSMark.TryFromShortString(s) as KERNDKDMark;
            }
            return dkd;
        }

        protected override bool Parse(string s)
        {
            if (!base.Parse(s))
            {
                return false;
            }

            // Any mark under a different accreditation number is rejected even when the base parse
            // succeeded.
            if (AkkrNumber != IXNODEXAkkrNumber)
            {
                return false;
            }

            // NumberString must be exactly prefix-hyphen-serial: "AB-12" gives prefix "AB" and
            // number 12.
            if (!KERNDKDMarkHelper.ParseIXNODEXPrefix(NumberString, out var prefix, out var number))
            {
                return false;
            }

            Prefix = prefix;
            Number = number;

            return true;
        }

        public override string ToShortString()
        {
            return Prefix + "-" + Number.PrependZeros(3) + "-" + YearString + "-" + MonthString;
        }

        public override string ToShortStringShortYear()
        {
            return Prefix + "-" + Number.PrependZeros(3) + "-" + YearStringMod100 + "-" + MonthString;
        }

        /// <summary>
        /// Keeps the prefix, year and month, and adds one to the serial number.
        /// </summary>
        public override ICalMark Next()
        {
            return new KERNDKDMark(Prefix, Number + 1, Year, Month);
        }

        public int CompareTo(IIxnodexDKDOrDAkkSMark other)
        {
            return base.CompareTo(other);
        }
    }
}
