/*
 * Offers the three selectable parser types together with their localized display names from the
 * resources.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX.BalanceConnection.Parser { 
  public static class ParserRepository {

    private static List<ParserDescription> _lst;
	
	public static List<ParserDescription> GetParserDescriptions() {		
      // A new list is built on every call, so each caller gets its own instance.
      _lst = new List<ParserDescription>();
      _lst.Add(new ParserDescription { Type = typeof(SerialWeightValueParser), Name = Properties.Resources.SerialWeightValueParser });
      _lst.Add(new ParserDescription { Type = typeof(TextComParser), Name = Properties.Resources.TextComParser });
      _lst.Add(new ParserDescription { Type = typeof(TabularComParser), Name = Properties.Resources.TabularComParser });
      return _lst;
    }

    public static int GetParserDescription(IComParser parser) {
      if(parser == null) return 0;
      // Returns an index rather than a description. Null yields 0, the same as the first entry. An
      // unlisted type, including a subclass, yields -1, and TabularComParser yields 2. Only exact
      // types match.
      return GetParserDescriptions().FindIndex(d => d.Type == parser.GetType());
    }

    public class ParserDescription {
      public Type Type { get; set; }
      public string Name { get; set; }
      public override string ToString() {
        return Name;
      }
    }
  }
}
