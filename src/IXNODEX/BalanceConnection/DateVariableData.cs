/*
 * Holds one DateTime as parsed variable data, renders it as text with the system date format from
 * Helper.Dates and Helper.GlobalCulture, and returns a single named part of the date on request.
 */
using System;

namespace IXNODEX.BalanceConnection
{
    public class DateVariableData : ParsedVariableDataBase
    {
        public DateTime Date { get; private set; }

        public DateVariableData(DateTime str) 
            => Date = str;

        public override string TypeName => "date";
        public override string ToString() 
            => Date.ToString(Helper.Dates.GetValidSystemDateFormat(false, false), Helper.GlobalCulture);
        protected override string GetPartAsStringInternal(string partName, bool decimalPointToggle)
        {
            switch (partName)
            {
                case "TAG":
                case "DAY":
                case "D":
                    return Date.Day.ToString();
                case "MONAT":
                case "MONTH":
                case "M":
                    return Date.Month.ToString();
                case "JAHR":
                case "YEAR":
                case "Y":
                    return Date.Year.ToString();
                case "WOCHENTAG":
                case "DAYOFWEEK":
                case "DOW":
                    // Gives the weekday's enum name, such as Monday, whatever the culture.
                    return Date.DayOfWeek.ToString();
                // Part names are matched exactly, so lowercase "day" or any unknown name falls
                // through to null.
                default:
                    return null;
            }
        }
    }
}
