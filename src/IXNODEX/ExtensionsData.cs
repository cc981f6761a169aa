/*
 * DataRow and IDbCommand helpers: typed cell reads with a fallback, and command text with
 * parameter values inlined for logging.
 */
using System;
using System.Data;
using System.Linq;

namespace IXNODEX
{
	public static class ExtensionsData
	{
		public static T GetCell<T>(this DataRow row, string colName, T def = default(T))
		{
			var o = row[colName];
			// Values that are not a T, including DBNull, give the default.
			if (o is T) return (T) o;
			return def;
		}

		public static string CommandTextWithParametersReplaced(this IDbCommand cmd)
		{
			var cmdText = cmd.CommandText ?? "";
			// Descending name order replaces @p10 before @p1, so the shorter name never eats a
			// prefix of the longer.
			foreach (var param in cmd.Parameters.Cast<IDataParameter>().OrderByDescending(p => p.ParameterName))
				cmdText = cmdText.Replace(param.ParameterName, "'" + param.Value?.ToString()?.Replace("'", "''") + "'");

			return cmdText;
		}

	}
}
