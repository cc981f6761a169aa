/*
 * Builds child paths under a DirectoryInfo from relative segments and returns them as either a
 * DirectoryInfo or a FileInfo. Both methods share CombineInternal, which rejects rooted segments.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;


namespace IXNODEX
{
    public static class ExtensionsFiles
    {
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Extension")]
        public static DirectoryInfo CombineDirectory(this DirectoryInfo fi, params string[] parts)
        {
            var fullPath = fi.CombineInternal(parts);
            return new DirectoryInfo(fullPath);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "Extension")]
        public static FileInfo Combine(this DirectoryInfo fi, params string[] parts)
        {
            var fullPath = fi.CombineInternal(parts);
            return new FileInfo(fullPath);
        }

        private static string CombineInternal(this DirectoryInfo fi, params string[] parts)
        {
            if (parts.Length == 0) return fi.FullName;
            else
            {
                // Path.Combine drops everything before a rooted segment, so such a segment throws
                // here instead of silently replacing the base directory.
                if (parts.Any(part => Path.IsPathRooted(part))) throw new Exception("Combine called with full path: " + fi.FullName + " + " + parts.ToCommaSeparatedList());
                // Example: base C:\data with parts "logs" and "a.txt" gives C:\data\logs\a.txt.
                // With no parts, the result is the base's FullName.
                var fullPath = Path.Combine(fi.FullName, parts[0]);
                foreach (var item in parts.Skip(1))
                    fullPath = Path.Combine(fullPath, item);
                return fullPath;
            }
        }
    }
}
