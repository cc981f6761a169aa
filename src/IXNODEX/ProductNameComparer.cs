/*
 * Compares product names while ignoring blanks, underscores, hyphens and letter case. As a result,
 * "AB-12" and "ab_12" count as the same name.
 */
using System;

namespace IXNODEX
{
    public static class ProductNameComparer
    {
        private static string CleanupName(string name)
        {
            if (name == null)
                return null;

            name = name.RemoveAnyBlanks();
            name = name.Replace("_", "");
            name = name.Replace("-", "");

            return name;
        }

        public static bool IsSame(string productNameA, string productNameB)
        {
            string a = CleanupName(productNameA);
            string b = CleanupName(productNameB);

            // String.Compare treats two nulls as equal and null as less than any string, so a null
            // name only matches another null.
            return String.Compare(a, b, true) == 0;
        }
    }
}
