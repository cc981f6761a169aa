/*
 * Holds a unit and a list of value ranges, each with an optional minimum, a maximum, an optional
 * readout and an optional tolerance, all kept as strings. There are two text forms. In the
 * readable form, FromString parses the text line by line with the regex and ToString writes it
 * back as column-aligned lines. In the compact form, ToPlainString writes unit:min=max@readout~tol
 * joined by '|' and FromPlainString reads it back. GetMinMaxes, GetReadouts and GetTolerances each
 * yield one entry per range, suffixed with UnitWithSpace.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace IXNODEX {
    public class UnitValueRangeSpec {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(UnitValueRangeSpec));
        /// <summary>
        /// Accepts an optional "min -" prefix, a required max, then an optional "@ readout" and "±
        /// tol". For example, "1-5 @ 3 ± 0.2" gives min 1, max 5, readout 3 and tol 0.2, and a lone
        /// "10" gives only max. Min and max may contain '-' themselves; backtracking lets min stop
        /// before the separating hyphen.
        /// </summary>
        private static readonly Regex _parsingRegex = new Regex(@"^\s*((?<min>[-,.\d]+\s*)?-\s*)?(?<max>[-,.\d]+)\s*(@\s*(?<readout>[,.\d]+))?\s*(±\s*(?<tol>[,.\d]+))?\s*$", RegexOptions.IgnoreCase);

        public string Unit { get; set; }
        public List<Range> Ranges { get; set; }

        public class Range {
            public string Max { get; set; }
            public string Min { get; set; }
            public string Readout { get; set; }
            public string Tolerance { get; set; }

            internal string ToPlainString() {
                // A null Min concatenates as empty text, giving "=max".
                string s = this.Min + "=" + this.Max;
                if(this.Readout != null) s += "@" + this.Readout;
                if(this.Tolerance != null) s += "~" + this.Tolerance;
                return s;
            }

            public static Range FromPlainString(string s) {
                if(s.IsNullOrWhitespace()) return null;

                string[] parts = s.Split(new char[] { '=', '@', '~' });
                // Valid text has 2 to 4 parts: min=max, plus @readout and/or ~tol. Anything else
                // is logged and dropped as null.
                if(parts.Length < 2 || parts.Length > 4) {
                    UnitValueRangeSpec._logger.Error("Invalid data format for plain string: " + s);
                    return null;
                }
                Range r = new Range() { Min = parts[0].TrimOrNullIfWhitespace(), Max = parts[1].Trim() };
                if(parts.Length > 2) {
                    // With three parts, the third is the readout only if '@' was present, so
                    // "1=5~0.2" yields tolerance 0.2.
                    if(s.Contains("@")) r.Readout = parts[2].Trim();
                    else r.Tolerance = parts[2].Trim();
                }
                if(parts.Length > 3) r.Tolerance = parts[3].Trim();
                return r;
            }
        }

        public UnitValueRangeSpec() {
            this.Ranges = new List<Range>();
        }

        public string UnitWithSpace { get { return this.Unit.IsNullOrWhitespace() ? "" : (" " + this.Unit); } }

        public override string ToString() {
            return this.ToString(true);
        }

        public string ToString(bool withUnit) {
            // The unit is appended straight after each number with no space, unlike the
            // UnitWithSpace suffix used by the column getters.
            string unit = withUnit ? (this.Unit ?? "") : "";
            if(this.Ranges.Count == 0) return "";
            // Widths are taken across all ranges so that mins and maxes line up: ranges (1,10) and
            // (20,5) render as " 1-10" and "20- 5" before the unit.
            var maxMinLength = this.Ranges.Max(r => r.Min == null ? 0 : r.Min.Length);
            var maxMaxLength = this.Ranges.Max(r => r.Max == null ? 0 : r.Max.Length);
            var maxReadoutLength = this.Ranges.Max(r => r.Readout == null ? 0 : r.Readout.Length);
            var maxTolerancelength = this.Ranges.Max(r => r.Tolerance == null ? 0 : r.Tolerance.Length);
            string s = "";
            foreach(Range r in this.Ranges) {
                if(s != "") s += "\n";
                // A null Min is padded to spaces, so the hyphen is still printed.
                s += (RightAlign(r.Min, maxMinLength) + "-" + RightAlign(r.Max, maxMaxLength)) + unit;
                if(r.Readout != null) s += " @ " + r.Readout + unit;
                if(r.Tolerance != null) s += " ± " + r.Tolerance + unit;
            }
            return s;
        }

        public string GetMinMaxes(string separator = "\n") {
            return this.Ranges.Select(r => this.GetMinMax(r)).ToCommaSeparatedList(separator);
        }

        private string GetMinMax(UnitValueRangeSpec.Range r) {
            // A range without a max still yields an empty entry, so every getter produces one
            // entry per range.
            if(r.Max == null) return "";
            if(r.Min == null) return r.Max + this.UnitWithSpace;
            return (r.Min + this.UnitWithSpace) + " - " + (r.Max + this.UnitWithSpace);
        }

        public string GetReadouts(string separator = "\n") {
            return this.Ranges.Select(r => r.Readout == null ? "" : (r.Readout + this.UnitWithSpace)).ToCommaSeparatedList(separator);
        }
        public string GetTolerances(string separator = "\n") {
            return this.Ranges.Select(r => r.Tolerance == null ? "" : (r.Tolerance + this.UnitWithSpace)).ToCommaSeparatedList(separator);
        }

        private string RightAlign(string val, int len) {
            if(val == null) val = "";
            if(val.Length >= len) return val;
            return new string(' ', len - val.Length) + val;
        }

        public string ToPlainString() {
            Itemization itemization = new Itemization();
            foreach(Range r in this.Ranges) {
                itemization += r.ToPlainString();
            }
            return this.Unit + ":" + itemization.ToString("|");
        }

        public static UnitValueRangeSpec FromString(string unit, string s) {
            if(s.IsNullOrWhitespace()) return null;
            // Every occurrence of the unit text is removed before matching. '+-' is normalised to
            // '±' so that the tolerance group can match it.
            if(!string.IsNullOrEmpty(unit)) s = s.Replace(unit, "");
            s = s.Replace("+-", "±"); // remove unit from string and clean +-
            UnitValueRangeSpec spec = new UnitValueRangeSpec();
            spec.Unit = unit;

            string[] lines = s.SplitIntoLines();
            // Lines that do not match are skipped silently. The spec is returned even if no line
            // matched, with an empty Ranges list.
            foreach(string l in lines) {
                var match = _parsingRegex.Match(l);
                if(match != null && match.Success) {
                    Range r = new Range();
                    Group minGrp = match.Groups["min"];
                    Group maxGrp = match.Groups["max"];
                    Group readoutGrp = match.Groups["readout"];
                    Group tolGrp = match.Groups["tol"];
                    r.Max = maxGrp.Value.Trim();
                    if(minGrp.Success) r.Min = minGrp.Value.TrimOrNullIfWhitespace();
                    if(readoutGrp.Success) r.Readout = readoutGrp.Value.TrimOrNullIfWhitespace();
                    if(tolGrp.Success) r.Tolerance = tolGrp.Value.TrimOrNullIfWhitespace();
                    spec.Ranges.Add(r);
                }
            }
            return spec;
        }

        public static UnitValueRangeSpec FromPlainString(string s) {
            if(s.IsNullOrWhitespace()) return null;

            // The first piece is the unit and each later piece is one range, so the unit must not
            // contain ':' or '|', since both act as separators here.
            string[] ss = s.Split(new char[] { ':', '|' });
            UnitValueRangeSpec spec = new UnitValueRangeSpec();
            spec.Unit = ss[0];

            for(int i = 1; i < ss.Length; i++) {
                UnitValueRangeSpec.Range r = Range.FromPlainString(ss[i]);
                // Malformed pieces come back null from Range.FromPlainString and are left out.
                if(r != null) spec.Ranges.Add(r);
            }
            return spec;
        }
    }
}
