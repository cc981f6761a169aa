/*
 * Pairs a text token with a date and converts the pair to and from text. ToString writes the
 * token, a comma and a sortable short date. TryFromString reads that form back by splitting at the
 * last comma. Equality and hashing use both fields.
 */
using System;

namespace IXNODEX
{
    [Serializable]
    public class PersonDate
    {
        public string Token { get; set; }
        public DateTime Date { get; set; }

        public PersonDate(string token, DateTime date)
        {
            this.Token = token;
            this.Date = date;
        }

        public override string ToString()
        {
            return string.Format("{0}, {1}", Token, Date.ToShortDateStringSortable());
        }

        public string ToSortableString(bool withTime)
        {
            // The date comes first and the token follows in parentheses; withTime picks the full
            // sortable form over the date-only form.
            return string.Format("{1} ({0})", Token, withTime ? Date.ToStringSortable() : Date.ToShortDateStringSortable());
        }

        /// <summary>
        /// Throws instead of returning null when TryFromString cannot read the text.
        /// </summary>
        public static PersonDate FromString(string s)
        {
            PersonDate pd = TryFromString(s);
            if (pd == null)
                throw new Exception("No PersonDate");
            return pd;
        }

        public static PersonDate TryFromString(string s)
        {
            if (s.IsNullOrWhitespace())
                return null;

            // Semicolons are accepted as separators by turning them into commas before the split.
            s = s.Replace(";", ",");

            // Splitting at the last comma keeps any commas inside the token; e.g. "A, B, <date>"
            // gives the token "A, B".
            int pos = s.LastIndexOf(",");
            if (pos == -1)
                return null;

            string token = s.Substring(0, pos).Trim();
            string dateStr = s.Substring(pos + 1).Trim();
            DateTime? parsed = Helper.Dates.TryParse(dateStr, false);
            // An unreadable date gives null rather than an exception.
            if (!parsed.HasValue)
                return null;

            return new PersonDate(token, parsed.Value);
        }

        public override bool Equals(object obj)
        {
            var other = obj as PersonDate;
            if (other == null)
                return false;

            return Token == other.Token && Date == other.Date;
        }

        public override int GetHashCode()
        {
            return Token.GetHashCode() ^ Date.GetHashCode();
        }
    }
}
