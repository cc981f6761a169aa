/*
 * Lists the text encodings known to the runtime, sorted by display name, and finds the entry that
 * matches an encoding's code page. The list is built on the first request and cached in a static
 * field, and the same list instance is returned to every caller.
 */
using System.Text;
using System.Collections.Generic;
using System.Linq;

namespace IXNODEX.BalanceConnection.Parser { 
  public static class EncodingRepository {

    private static List<EncodingDescription> _lst;
	
	public static List<EncodingDescription> GetEncodingDescriptions() {		
      if(_lst != null) return _lst;
		
      _lst = new List<EncodingDescription>();
      var encodings = Encoding.GetEncodings();
      foreach (var info in encodings.OrderBy(e => e.DisplayName)) {
        var e = new EncodingDescription {
          Encoding = Encoding.GetEncoding(info.CodePage),
          CodePage = info.CodePage,
          Name = info.DisplayName
        };
        _lst.Add(e);
      }
      return _lst;
    }

    public static EncodingDescription GetEncodingDescription(Encoding encoding) {
      if(encoding == null) return null;
      // Returns null for a null encoding, and also when no listed entry has the same code page.
      return GetEncodingDescriptions().FirstOrDefault(d => d.CodePage == encoding.CodePage);
    }

    public class EncodingDescription {
      public string Name { get; set; }
      public int CodePage { get; set; }
      public System.Text.Encoding Encoding { get; set; }
      public override string ToString() {
        return Name;
      }
    }
  }
}
