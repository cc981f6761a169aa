/*
 * Stores a set of enumeration members as a string with one character per member, the character
 * being the member's numeric value as a char. The string is kept distinct and sorted, so equal
 * sets always have equal strings. Constructors build that string, and Add and Remove rebuild it
 * through the same constructor. Membership queries search the string for a member's character,
 * while Flags, Names and enumeration walk every declared member and keep those that are set.
 * Equality and hashing compare only the string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static IXNODEX.Helper;

namespace IXNODEX
{
    /// <summary> use this instead of enums if AND memberships are needed, e.g. (A|B)&(A|C)
    /// </summary> 
    public struct StringFlag<EnumType> : IEnumerable<EnumType>
    {
        /// <summary>
        /// May be null, from the default value or a null sequence, and every query treats that as
        /// an empty set; the string constructor gives "" instead, and the two do not compare equal.
        /// </summary>
        public string String;


        public StringFlag(string str) { String = str ?? ""; }

        public StringFlag(EnumType t) 
        { 
            String = GetStringRepresentation(t);
        }

        public StringFlag(params EnumType[] ts) : this((IEnumerable<EnumType>)ts) { }

        public StringFlag(IEnumerable<EnumType> ts) 
        {
            if (ts == null) String = null;
            else String = string.Join("", ts.Distinct().Select(t => GetStringRepresentation(t)).OrderBy(s => s));
        } 

        public static StringFlag<EnumType> All
        {
            get { return new StringFlag<EnumType>(Enum.GetValues(typeof(EnumType)).Cast<EnumType>()); }
        }

        public override string ToString()
        {
            return String;
        }

        public IEnumerable<EnumType> Flags { get { 
                List<EnumType> ret=new List<EnumType>();
                // Results follow the order of the declared values, not the stored string, and
                // members sharing a value are all reported.
                foreach(EnumType et in Enum.GetValues(typeof(EnumType))) 
                { 
                    if(IsSet(et))ret.Add(et);
                }
                return ret;
                
        }}
        public IEnumerable<string> Names { get
        {
            return Flags.Select(f => Enum.GetName(typeof(EnumType), f));
        }}
        public string NamesCSV { get
        {
            return Names.OrderBy(n => n).ToCommaSeparatedList();
        }}

        public string NamesCamelCaseCSV
        {
            get
            {
                return Names.Select(n => n.SplitCamelCase()).OrderBy(n => n).ToCommaSeparatedList();
            }
        }

        public StringFlag<EnumType> Add(EnumType t)
        {
            IList<EnumType> ts = Flags.ToListIfNotYet();
            ts.Add(t);
            // Going back through the constructor keeps the string deduplicated and sorted, so
            // adding a member already present changes nothing.
            return new StringFlag<EnumType>(ts);
        }

        public StringFlag<EnumType> Remove(EnumType t)
        {
            IList<EnumType> ts = Flags.ToListIfNotYet();
            // Removing a member that is not set leaves the set as it was.
            ts.Remove(t);
            return new StringFlag<EnumType>(ts);
        }


        public bool IsSet(EnumType t)
        {
            if (String == null)return false;
            var s=GetStringRepresentation(t);
            return String.Contains(s);
        }

        public bool IsSetAll(params EnumType[] ts)
        {
            if (String == null) return false;
            // Lambdas in a struct's instance method cannot capture this, so a copy is taken; an
            // empty argument list yields true.
            var me = this;
            return ts.All(t => me.IsSet(t));
        }

        public bool IsSetAll(IEnumerable<EnumType> ts)
        {
            if (String == null) return false;
            var me = this;
            return ts.All(t => me.IsSet(t));
        }

        public bool IsSetAny(params EnumType[] ts)
        {
            if (String == null) return false;
            var me = this;
            // An empty argument list yields false.
            return ts.Any(t => me.IsSet(t));
        }   

        public bool IsSetAny(IEnumerable<EnumType> ts)
        {
            if (String == null) return false;
            var me = this;
            return ts.Any(t => me.IsSet(t));
        }

        private static string GetStringRepresentation(EnumType t) { 
            // Convert.ToChar turns the member's underlying value into a char, so a member valued
            // 65 is stored as "A"; values below zero or above 65535 throw OverflowException.
            return Convert.ToChar(t).ToString();
        }

        #region Array Stuff

        public override bool Equals(object obj)
        {
            if ((object)this == obj) return true;
            if (!(obj is StringFlag<EnumType>)) return false;
            // The strings are compared ordinally, which is why the sorted form matters.
            return ((StringFlag<EnumType>)obj).String == String;
        }

        public override int GetHashCode()
        {
            return String == null ? 0 : String.GetHashCode();
        }
        #endregion

        #region IEnumerable

        public IEnumerator<EnumType> GetEnumerator()
        {
            return Flags.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion
    }
}
