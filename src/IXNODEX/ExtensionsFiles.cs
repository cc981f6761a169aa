/*
 * Builds FileInfo and DirectoryInfo objects from a base directory plus relative parts, joined one
 * at a time with Path.Combine.
 */
using System;
using System.IO;
using System.Linq;
using System.Resources;
using System.Xml.Serialization;
using log4net;

namespace IXNODEX
{
    public static class ExtensionsFiles
    {
		public static Uri ToUri(this FileInfo fileInfo)
		{
			return new Uri(fileInfo.FullName);
		}

		public static DirectoryInfo CombineDirectory(this DirectoryInfo fi, params string[] parts)
		{
			var c = fi.CombineInternal(parts);
			return new DirectoryInfo(c);
		}

		public static FileInfo Combine(this DirectoryInfo fi, params string[] parts)
		{
			var c = fi.CombineInternal(parts);
			return new FileInfo(c);
		}

		private static string CombineInternal(this DirectoryInfo fi, params string[] parts)
		{
			// No parts yields the base directory path itself.
			if (parts.Length == 0)
				return fi.FullName;

			// Rooted parts are rejected because Path.Combine would drop everything before them and
			// leave the base directory.
			if (parts.Any(part => Path.IsPathRooted(part)))
				throw new Exception("Combine called with full path: " + fi.FullName + " + " + parts.ToCommaSeparatedList(false));

			var c = Path.Combine(fi.FullName, parts[0]);
			foreach (var part in parts.Skip(1))
				c = Path.Combine(c, part);

			return c;
		}

		public static FileInfo EnsureUniqueFileName(this FileInfo fi)
		{
			return Helper.Files.EnsureUniqueFileName(fi);
		}
	}
}
