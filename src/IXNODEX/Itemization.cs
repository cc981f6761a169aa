/*
 * Itemization is a list of strings that renders itself as a joined string, optionally surrounded
 * and truncated. The enumerable constructor drops null entries, while the + operator drops blank
 * ones, and FromList and cloning go through that operator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Diagnostics;

namespace IXNODEX
{
  public class Itemization : List<string>, ICloneable
  {
    private const string DefaultSeparator = ", ";
    private const string DefaultSurrounding = "";

    public Itemization() { }

    public Itemization(System.Collections.Generic.IEnumerable<string> s)
    {
      foreach (var str in s)
        if (!Object.ReferenceEquals(str, null))
          this.Add(str);
    }

    public delegate string PostStringFormatter(string s);
    [DebuggerStepThrough]
    public string ToString(string separator, string surrounding, int limit, string endMarker, PostStringFormatter formatter)
    {
      if (Count == 0) return "";
      var builder = new StringBuilder();  
      int max = Count;
      if (max > limit) max = limit;
      for (int i = 0; i < max - 1; i++)
        builder.Append(surrounding + (formatter == null ? this[i] : formatter(this[i])) + surrounding + separator);
      builder.Append(surrounding + (formatter == null ? this[max - 1] : formatter(this[max - 1])) + surrounding);
      if (!(max == Count))
      {
        builder.Append(separator);
        builder.Append(endMarker);
      }
      
      return builder.ToString();
    }

    [DebuggerStepThrough]
    public string ToString(string separator)
    {
      return ToString(separator, DefaultSurrounding, int.MaxValue, "", null);
    }

    [DebuggerStepThrough]
    public static Itemization operator +(Itemization mc, string s)
    {
      // Adds to and returns the same list rather than a copy.
      if (!s.IsNullOrWhitespace()) mc.Add(s);
      return mc;
    }

    [DebuggerStepThrough]
    public static Itemization FromList(IEnumerable<string> list)
    {
      var res = new Itemization();
      if (list != null)
        foreach (var item in list)
          res += item;
      return res;
    }

    public object Clone()
    {
      return TypedClone();
    }
    public Itemization TypedClone()
    {
      // Cloning through FromList also drops blank entries, so a clone can be shorter than the
      // original.
      return FromList(this);
    }
  }
}
