/*
 * Strips spaces and turns "-" and "." into "_": "My Scale-2.0" becomes "MyScale_2_0". Null or
 * whitespace input gives null.
 */
using System;

namespace IXNODEX.BalanceConnection
{
	public static class ResourceHelper
	{
		public static string GetValidNamePart(string s)
		{
			if (s.IsNullOrWhitespace()) return null;
			return s.Replace(" ", "").Replace("-", "_").Replace(".", "_");
		}
	}
}
