/*
 * Builds two pattern repositories that map variable names to regular expressions for recognizing
 * values in device text. Both hold the same names and expressions in the same order. They differ
 * only for number: the protocol set turns matches into NumberVariableData, while the auto set adds
 * number without a converter. Weight matches become UnitValueVariableData in both sets.
 */
using IXNODEX;

namespace IXNODEX.BalanceConnection.Parser { 
  public static class PatternCommons {
    public static string Weight { get { return "{weight}"; } }

    public static VariablePatternRepository GetProtocolVariablePatternRepository() {
      var vp = new VariablePatternRepository();
      // Example: "+ 12.50 g" matches as the sign with a space, "12", ".50", a space and the unit
      // "g". "-3,2kg" also matches, with a comma as the decimal mark.
      vp.Add("weight",             "([+-][ ]{0,5})?\\d+([.,][0-9()/\\[\\]]+)?[ ]{0,5}(kg|g|gm|ct|mg)", false, s => new UnitValueVariableData(s));
      vp.Add("easy",               "a?", true);
      vp.Add("string",             "[^\\n]*", true);
      vp.Add("string-nospaces",    "\\S*", true);
      vp.Add("modelname",          @"[-A-Za-z0-9][-A-Za-z0-9 ]{3,15}[-A-Za-z0-9][.]{0,5}", false);
      vp.Add("serial",             @"[-A-Z0-9]{1,15}", false);
      // Allows an optional sign and up to five spaces before the digits, so "- 3,5" matches.
      vp.Add("number",             string.Concat("[+-]?[ ]{0,5}\\d+([.,]\\d+)?"), false, s => new NumberVariableData(s));
      // Matches three groups of one to four digits separated by '-', '/' or '.'. No field order is
      // implied.
      vp.Add("date",               "(\\d{1,4}[-/.]\\d{1,4}[-/.]\\d{1,4})", false);
      // Matches "9:05" and "09:05:30". Seconds are optional.
      vp.Add("time",               "(\\d{1,2}[:]\\d{2}([:]\\d{2})?)", false);
      return vp;
    }

    public static VariablePatternRepository GetAutoVariablePatternRepository() {
      var vp = new VariablePatternRepository();
      vp.Add("weight",             "([+-][ ]{0,5})?\\d+([.,][0-9()/\\[\\]]+)?[ ]{0,5}(kg|g|gm|ct|mg)", false, s => new UnitValueVariableData(s));
      vp.Add("easy",               "a?", true);
      vp.Add("string",             "[^\\n]*", true);
      vp.Add("string-nospaces",    "\\S*", true);
      vp.Add("modelname",          @"[-A-Za-z0-9][-A-Za-z0-9 ]{3,15}[-A-Za-z0-9][.]{0,5}", false);
      vp.Add("serial",             @"[-A-Z0-9]{1,15}", false);
      vp.Add("number",             "[+-]?[ ]{0,5}\\d+([.,]\\d+)?", false);
      vp.Add("date",               "(\\d{1,4}[-/.]\\d{1,4}[-/.]\\d{1,4})", false);
      vp.Add("time",               "(\\d{1,2}[:]\\d{2}([:]\\d{2})?)", false);
      return vp;
    }
  }
}
