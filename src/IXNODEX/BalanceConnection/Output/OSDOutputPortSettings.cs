/*
 * Small value types stored by the on-screen display configuration: chart filter options, table
 * columns that pair a header name with a pattern string, and chart series. Filter options and
 * table columns compare by value, with hash codes built from the same fields that Equals compares,
 * so equal objects hash alike. Chart series keep reference equality and offer Deepclone for
 * independent copies.
 */
namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Contains all settings that configure the chart settings that were edited but not applied yet.
    /// </summary>
    public class OSDChartFilterConfig {
        public bool ShowLastValue { get; set; }
        public bool ShowTrendline { get; set; }
        public bool ShowFilters { get; set; }
        public int FilterType { get; set; }
        public int TrendlineType { get; set; }
        public int FilterSerieIndex { get; set; }
        public int TrendlineSerieIndex { get; set; }

        public OSDChartFilterConfig() {
        }

        public override bool Equals(object obj) {
            var other = obj as OSDChartFilterConfig;
            // All seven properties must match; null or another type gives false.
            return other != null && ShowLastValue == other.ShowLastValue &&
                ShowTrendline == other.ShowTrendline &&
                FilterType == other.FilterType &&
                ShowFilters == other.ShowFilters &&
                TrendlineType == other.TrendlineType &&
                FilterSerieIndex == other.FilterSerieIndex &&
                TrendlineSerieIndex == other.TrendlineSerieIndex;
        }

        public override int GetHashCode() {
            // Folds the seven fields in a fixed order by multiplying the running hash with
            // Helper.hashSize and XOR-ing in the next field's hash.
            var size = Helper.hashSize;
            var hash = ShowLastValue.GetHashCode();
            hash = (hash * size) ^ ShowTrendline.GetHashCode();
            hash = (hash * size) ^ ShowFilters.GetHashCode();
            hash = (hash * size) ^ FilterType.GetHashCode();
            hash = (hash * size) ^ TrendlineType.GetHashCode();
            hash = (hash * size) ^ FilterSerieIndex.GetHashCode();
            hash = (hash * size) ^ TrendlineSerieIndex.GetHashCode();

            return hash;
        }
    }

    public class OSDTableColumn {
        public string Name { get; set; }

        public OSDTableColumn() {
        }

        public override bool Equals(object obj) {
            var other = obj as OSDTableColumn;
            // Both strings are compared ordinally with ==, so names differing only in case are
            // unequal, while two null names are equal.
            return other != null && Name == other.Name && PatternString == other.PatternString;
        }

        public OSDTableColumn Deepclone() {
            // Strings are immutable, so copying the references gives a fully independent column.
            return new OSDTableColumn(Name, PatternString);
        }

        public OSDTableColumn(string name, string patternString) {
            Name = name;
            PatternString = patternString;
        }

        public override int GetHashCode() {
            var size = Helper.hashSize;
            // Null strings contribute 0, which matches Equals treating two nulls as equal.
            var hash = Name != null ? Name.GetHashCode() : 0;
            hash = (hash * size) ^ (PatternString != null ? PatternString.GetHashCode() : 0);

            return hash;
        }

        public string PatternString { get; set; }
    }

    /// <summary>
    /// There is no Equals override, so two series with identical values are still different objects
    /// for comparisons and list searches.
    /// </summary>
    public class OSDChartSerie {
        public int Index { get; set; }

        public string Name { get; set; }

        public string PatternString { get; set; }
        public OSDChartSerie() {
        }

        public OSDChartSerie(int index, string name, string patternString) {
            Index = index;
            Name = name;
            PatternString = patternString;
        }

        public OSDChartSerie Deepclone() {
            return new OSDChartSerie(Index, Name, PatternString);
        }
    }
}
