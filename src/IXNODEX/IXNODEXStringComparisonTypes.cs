/*
 * Lists string matching modes, from exact identity to fuzzy matching; Identical is 0 and the
 * default.
 */
namespace IXNODEX {
    public enum IXNODEXStringComparisonTypes {
        Identical,
        IdenticalCI,
        ContainsCI,
        SameStartCI,
        SameEndCI,
        SuperFuzzy
    }
}
