/*
 * Extends a string-to-string dictionary with typed lookups. Each getter reads the raw value by key
 * through GetAsString and converts it. When the key is absent or the text does not convert, it
 * falls back to a default or to null.
 */
using System.Collections.Generic;

namespace IXNODEX
{
    public class SimpleParameterCollection : Dictionary<string, string>
    {
        public string[] EmptyStringArray = new string[0];

        public int? GetAsInteger(string key)
        {
            string val = GetAsString(key);
            int res;
            // int.TryParse fails on null, so a missing key also gives null.
            if (int.TryParse(val, out res))
                return res;

            return null;
        }

        public int GetAsInteger(string key, int def)
        {
            var val = GetAsInteger(key);
            return val ?? def;
        }

        public bool GetAsBool(string key, bool def = false)
        {
            string val = GetAsString(key);

            // def is never returned directly; it only chooses between Helper.Bool.FromStringByTrue
            // and Helper.Bool.FromStringByFalse.
            if (!def)
                return Helper.Bool.FromStringByTrue(val);
            else
                return Helper.Bool.FromStringByFalse(val);
        }

        public string GetAsString(string key, string def = null)
        {
            string val = null;
            if (!this.TryGetValue(key, out val))
                return def;

            return val;
        }

        public IList<string> GetAsStringList(string key, string separator = ",")
        {
            string val = GetAsString(key);
            // A missing, empty or whitespace value returns the EmptyStringArray field instead of
            // being split.
            if (val.IsNullOrWhitespace())
                return EmptyStringArray;

            return val.SplitCSV(separator);
        }
    }
}
