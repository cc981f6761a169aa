/*
 * Null-tolerant equality: two nulls are equal, and a null a never calls Equals.
 */
using System;

namespace IXNODEX
{
    public static class ExtensionsType
    {
        public static bool SafeEquals<T>(this T a, T b)
        {
            if (a == null) return b == null;
            else return a.Equals(b);
        }
    }
}
