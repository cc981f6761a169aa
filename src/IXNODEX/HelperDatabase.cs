/*
 * Reads typed values from the current row of a DbDataReader by column name, turning missing
 * columns and database nulls into fixed fallbacks. It also builds filter text from date intervals
 * and value lists, and edits or exports System.Data DataTables. Every Get method first calls
 * ReadField, which consults HasField only when the caller has not promised that the column exists;
 * most then test for DBNull before casting. The non-nullable getters return sentinels such as
 * Int32.MinValue, Double.NegativeInfinity, decimal.MinValue, Guid.Empty, "" or
 * Constants.INVALIDDATE, and the Nullable variants return null in the same cases.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;

namespace IXNODEX
{
    /// <summary>
    /// The class is static so that ConvertColumnType can act as an extension method on DataTable;
    /// nothing here keeps state between calls.
    /// </summary>
    public static class HelperDatabase
    {
        #region Conversion methods

        /// <summary>
        /// Tells from the connection string whether SQLite was requested.
        /// </summary>
        public static IXNODEXDatabaseTypes DetectDatabaseTypeFromConnectionString(string connectionString)
        {
            // Any case-sensitive occurrence of ".kcdb" anywhere in the string selects SQLite.
            // Every other string, including an empty one, falls to SQLServer, and a null string
            // throws NullReferenceException.
            if (connectionString.Contains(".kcdb"))
            {
                return IXNODEXDatabaseTypes.SQLite;
            }
            else
            {
                return IXNODEXDatabaseTypes.SQLServer;
            }
        }

        /// <summary>
        /// Scans every column of the current result set, so each call costs one comparison per
        /// column; getters called with fieldKnownToExist true skip it. ToUpper uses the current
        /// culture.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        public static bool HasField(DbDataReader dr, string fieldName)
        {
            // case independence disablement: use both names in upper case for comparison
            string fieldNameUpper = fieldName.ToUpper();
            for (int i = 0; i < dr.FieldCount; i++)
            {
                string colName = dr.GetName(i);
                if (colName.ToUpper() == fieldNameUpper) return true;
            }
            return false;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool ReadField(bool fieldKnownToExist, DbDataReader dr, string fieldName, out Object obj)
        {
            // With fieldKnownToExist true the check is skipped, and the reader's indexer alone
            // decides what happens for an unknown name. A found value is returned as stored and
            // may be DBNull.Value, which the callers test for.
            if (!fieldKnownToExist && !HasField(dr, fieldName)) { obj = null; return false; }
            obj = dr[fieldName];
            return true;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static string GetString(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return ""; }
            if (Convert.IsDBNull(obj)) { return ""; }
            // The as-cast gives null, not "", when the column holds a non-string value such as an
            // int, so "" only stands for a missing column or a database null.
            return obj as string;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static string GetStringNullable(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return null; }
            if (Convert.IsDBNull(obj)) { return null; }
            // As in GetString, a non-string value also comes back as null, so it cannot be told
            // apart from a missing column or a database null.
            return obj as string;
        }



        [System.Diagnostics.DebuggerStepThrough]
        public static bool GetBool(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            return GetBool(fieldKnownToExist, dr, fieldName, false);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool GetBool(bool fieldKnownToExist, DbDataReader dr, string fieldName, bool def)
        {
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return def; }
            // A boxed Boolean is returned as is. Anything else is reread through GetInt, which
            // repeats ReadField: 0 gives false and any other integer, such as 5 or -1, gives true.
            // A database null arrives as Int32.MinValue and becomes def when Constants.IsValid
            // rejects that value.
            if (obj is Boolean) { return (bool)obj; }
            int i = GetInt(fieldKnownToExist, dr, fieldName);
            if (!Constants.IsValid(i)) { return def; }
            return i != 0;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static int GetInt(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            // Type tests run in this order, and unmatched types such as byte or string give the
            // Int32.MinValue sentinel, which looks the same as a stored Int32.MinValue. Decimal
            // and double casts truncate toward zero, so 2.9 gives 2 and -2.9 gives -2, and a
            // decimal beyond the int range throws OverflowException.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return Int32.MinValue; }
            if (Convert.IsDBNull(obj)) { return Int32.MinValue; }
            if (obj is Int32) { return (Int32)obj; }
            if (obj is Int16) { return (Int16)obj; }
            if (obj is decimal) { return (int)(decimal)obj; }
            if (obj is double) { return (Int32)(double)obj; }
            if (obj is Int64) { return (Int32)(Int64)obj; }
            return Int32.MinValue;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static int? GetIntNullable(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            // Same conversions as GetInt, but a missing column, a database null or an unmatched
            // type all yield null.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return null; }
            if (Convert.IsDBNull(obj)) { return null; }
            if (obj is Int32) { return (Int32)obj; }
            if (obj is Int16) { return (Int16)obj; }
            if (obj is decimal) { return (Int32)(decimal)obj; }
            if (obj is double) { return (Int32)(double)obj; }
            if (obj is Int64) { return (Int32)(Int64)obj; }
            return null;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static double? GetDoubleNullable(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            // Int16, Int64, decimal and Int32 are widened; anything else is unboxed straight to
            // double, so a float, byte or string value throws InvalidCastException instead of
            // returning null.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return null; }
            if (Convert.IsDBNull(obj)) { return null; }
            if (obj is Int16) { return (Int16)obj; }
            if (obj is Int64) { return (Int64)obj; }
            if (obj is decimal) { return (double)(decimal)obj; }
            if (obj is Int32) { return (Int32)obj; }
            return (double)obj;
        }



        [System.Diagnostics.DebuggerStepThrough]
        public static double GetDouble(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            // Same conversion order as GetDoubleNullable, with Double.NegativeInfinity standing
            // for a missing column or a database null; a stored negative infinity looks the same.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return Double.NegativeInfinity; }
            if (Convert.IsDBNull(obj)) { return Double.NegativeInfinity; }
            if (obj is Int16) { return (Int16)obj; }
            if (obj is Int64) { return (Int64)obj; }
            if (obj is decimal) { return (double)(decimal)obj; }
            if (obj is Int32) { return (Int32)obj; }
            return (double)obj;
        }



        [System.Diagnostics.DebuggerStepThrough]
        public static int GetMoneyAsInt(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            // Accepts only double or decimal. Both truncate toward zero, so 12.75 becomes 12, and
            // any other stored type throws InvalidCastException on the decimal unbox.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return Int32.MinValue; }
            if (Convert.IsDBNull(obj)) { return Int32.MinValue; }
            if (obj is double) { return (Int32)(double)obj; }
            return (Int32)(decimal)obj;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static decimal GetMoneyAsDecimal(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            // A double is converted to decimal, which throws OverflowException for NaN, infinities
            // or magnitudes past the decimal range. Types other than double or decimal throw
            // InvalidCastException.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return decimal.MinValue; }
            if (Convert.IsDBNull(obj)) { return decimal.MinValue; }
            if (obj is double) { return (decimal)(double)obj; }
            return ((decimal)obj);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static decimal? GetMoneyAsDecimalNullable(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return null; }
            if (Convert.IsDBNull(obj)) { return null; }
            // Same rules as GetMoneyAsDecimal, with null in place of decimal.MinValue.
            if (obj is double) { return (decimal?)(double)obj; }
            return ((decimal)obj);
        }


        [System.Diagnostics.DebuggerStepThrough]
        public static DateTime GetDate(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            Object obj;
            // Strings are parsed with DateTime.TryParse under the current culture, so the same
            // text can parse differently on differently configured machines. Unparseable text and
            // any type other than DateTime or string give Constants.INVALIDDATE.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out obj)) { return Constants.INVALIDDATE; }
            if (Convert.IsDBNull(obj))
            {
                return Constants.INVALIDDATE;
            }
            else if (obj is DateTime)
            {
                return (DateTime)obj;
            }
            else if (obj is string)
            {
                DateTime res;
                if (!DateTime.TryParse((string)obj, out res)) { return Constants.INVALIDDATE; }
                return res;
            }
            return Constants.INVALIDDATE;
        }

        public static byte[] GetByteArray(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            // Only a byte[] is accepted; any other non-null type throws InvalidCastException on
            // the cast.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return null; }
            if (Convert.IsDBNull(obj)) { return null; }
            return (byte[])obj;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static DateTime? GetDateNullable(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            Object obj;
            // Mirrors GetDate, returning null wherever GetDate returns Constants.INVALIDDATE.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out obj)) { return null; }
            if (Convert.IsDBNull(obj))
            {
                return null;
            }
            else if (obj is DateTime)
            {
                return (DateTime)obj;
            }
            else if (obj is string)
            {
                DateTime res;
                if (!DateTime.TryParse((string)obj, out res)) { return null; }
                return res;
            }
            return null;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static Guid GetGuid(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            Object obj;
            // A byte[] goes to the Guid constructor, which needs exactly 16 bytes and throws
            // ArgumentException otherwise. A string value is not parsed and gives Guid.Empty, as
            // do a missing column and a database null.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out obj)) { return Guid.Empty; }
            if (Convert.IsDBNull(obj)) { return Guid.Empty; }
            if (obj is Guid) { return (Guid)obj; }
            if (obj is byte[]) { return new Guid((byte[])obj); }
            return Guid.Empty;
        }

        public static byte[] GetTimestamp(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            // Behaves like GetByteArray: null for a missing column or a database null, and
            // InvalidCastException for any other non-byte[] value.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return null; }
            if (Convert.IsDBNull(obj)) { return null; }
            return (byte[])obj;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static double GetDecimalAsDouble(bool fieldKnownToExist, DbDataReader dr, string fieldName)
        {
            // The unbox requires a stored decimal, so a double or int column throws
            // InvalidCastException, unlike GetDouble, which widens those.
            if (!ReadField(fieldKnownToExist, dr, fieldName, out object obj)) { return Double.NegativeInfinity; }
            if (Convert.IsDBNull(obj)) { return Double.NegativeInfinity; }
            decimal res = (decimal)obj;
            return (double)res;
        }

        #endregion



        #region filtering utility methods

        /// <summary>
        /// Matching rows are gathered first because removing from dataTable.Rows while enumerating
        /// it would invalidate the enumerator. Rows.Remove takes each row out of the table entirely
        /// instead of marking it Deleted as DataRow.Delete would.
        /// </summary>
        public static void DeleteMatchingRows(System.Data.DataTable dataTable, Func<System.Data.DataRow, bool> pred)
        {
            System.Collections.Generic.List<System.Data.DataRow> rowsToDelete = new System.Collections.Generic.List<System.Data.DataRow>();
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                if (pred(row))
                {
                    rowsToDelete.Add(row);
                }
            }
            foreach (System.Data.DataRow row in rowsToDelete)
            {
                dataTable.Rows.Remove(row);
            }
        }

        /// <summary>
        /// Builds one expression per interval, where an end date at midnight is extended to the end of that day, merges the
        /// expressions with " OR " and closes everything in one bracket (fieldname >= date1 AND  fieldname <= date2) OR (fieldname >= date1 AND  fieldname <= date2)...
        /// </summary>
        public static string GetRangeExpression(string fieldName, IEnumerable<DateInterval> intervals)
        {
            Itemization result = new Itemization();
            foreach (DateInterval interval in intervals)
            {
                DateTime endDate = interval.To;
                // An end of exactly 00:00:00 is read as the whole day, so day D at 00:00:00
                // becomes D at 23:59:59. An end with any other time of day is kept as is, and both
                // bounds are inclusive.
                if (endDate.TimeOfDay == TimeSpan.Zero) 
                    endDate = endDate.AddDays(1).AddSeconds(-1);
                // The dates are placed inside single quotes as ToSQLString renders them, and
                // fieldName is inserted as given.
                result += $"({fieldName} >= '{interval.From.ToSQLString()}' AND  {fieldName} <= '{endDate.ToSQLString()}')";
            }
            return $"({result.ToString(" OR ")})";
        }


        /// <summary>
        /// Builds one expression per interval from its first and last period, merges the expressions
        /// with " OR " and closes everything in one bracket (fieldname >= period1 AND  fieldname <= period2) OR (fieldname >= period1 AND  fieldname <= period2)...
        /// </summary>
        public static string GetPeriodRangeExpression(string fieldName, IEnumerable<DateInterval> intervals)
        {
            Itemization result = new Itemization();
            foreach (DateInterval interval in intervals)
            {
                // Unlike GetRangeExpression, this does no end-of-day widening, and the
                // ToSagePeriod values are written without quotes.
                result += $"({fieldName} >= {interval.From.ToSagePeriod()} AND  {fieldName} <= {interval.To.ToSagePeriod()})";
            }
            return $"({result.ToString(" OR ")})";
        }



        public static string BuildInQueryPart<T>(string fieldIdentifier, IEnumerable<T> parts)
        {
            // Cluster generation
            System.Text.StringBuilder subresult = new System.Text.StringBuilder();
            // For example, fieldIdentifier "Id" with parts 3 and 7 gives "((Id = 3) OR (Id = 7))",
            // and an empty sequence gives "()". Only Guid values get single quotes. Other values,
            // strings included, are written through ToString unchanged, and a null reference
            // element throws NullReferenceException.
            foreach (T constraint in parts)
            {
                string valueForConstant;
                if (constraint is Guid) 
                    valueForConstant = "'" + constraint.ToString() + "'";
                else
                    valueForConstant = constraint.ToString()!;
                if (subresult.Length > 0) subresult.Append(" OR ");
                subresult.Append("(" + fieldIdentifier + " = " + valueForConstant + ")");
            }
            
            return "(" + subresult + ")";

        }

        #endregion

        #region file/data utility methods

        /// <summary>
        /// Header names are written without quoting. Every row, including the last, ends with
        /// newline.
        /// </summary>
        public static string DataTableToCSV(System.Data.DataTable dataSource, bool firstRowIsColumnHeader = true,string separator = ";", string newline = "\r\n")
        {
            System.Text.StringBuilder sb = new();

            int columnNum = dataSource.Columns.Count;

            if (firstRowIsColumnHeader)
            {
                for (int i = 0; i < columnNum; i++)
                {
                    sb.Append(dataSource.Columns[i].ColumnName);

                    if (i < columnNum - 1)
                        sb.Append(separator);
                }
                sb.Append(newline);
            }
            foreach (System.Data.DataRow dr in dataSource.Rows)
            {
                for (int i = 0; i < columnNum; i++)
                {
                    // A database null leaves the cell empty while the separator is still written,
                    // so every line keeps columnNum - 1 separators.
                    if (!Convert.IsDBNull(dr[i]))
                    {
                        object o = dr[i];
                        string val;
                        // Booleans become 1 or 0. Other values use their ToString, which follows
                        // the current culture for numbers and dates.
                        if (o is bool)
                            val = (bool)o ? "1" : "0";
                        else
                            val = o.ToString() ?? "";
                        // A value holding the separator, a double quote, CR or LF is wrapped in
                        // quotes with inner quotes doubled, so a"b becomes "a""b".
                        if (val.Contains(separator) || val.Contains('"') || val.Contains('\n') || val.Contains('\r')) 
                            val = "\"" + val.Replace("\"", "\"\"") + "\"";
                        sb.Append(val);
                    }
                    if (i < columnNum - 1)
                        sb.Append(separator);
                }

                sb.Append(newline);
            }

            return sb.ToString();
        }

        #endregion

        /// <summary>
        /// Replaces a column with one of newType at the same position, fills each row from
        /// convertFunc applied to the old value, and keeps AllowDBNull and primary key membership.
        /// A missing columnName leaves column null and throws NullReferenceException when
        /// AllowDBNull is copied. An existing column named columnName + "_new" makes Columns.Add
        /// throw DuplicateNameException.
        /// </summary>
        public static void ConvertColumnType(this System.Data.DataTable dt, string columnName, Type newType, Func<object?, object?> convertFunc)
        {

            // Step 1
            System.Data.DataColumn column = dt.Columns[columnName];


            // Step 2
            IList<System.Data.DataColumn>? itemList = null;
            bool hasPrimaryKey = dt.PrimaryKey.Contains(column);
            using (System.Data.DataColumn newcolumn = new System.Data.DataColumn(columnName + "_new", newType))
            {
                newcolumn.AllowDBNull = column.AllowDBNull;
                // The key is remembered without this column so that the new column can be appended
                // once the old one is gone; the converted column therefore moves to the end of the
                // key order.
                if (hasPrimaryKey)
                {
                    itemList = dt.PrimaryKey.ToList();
                    itemList.Remove(column);
                }

                // Step 3
                int ordinal = column.Ordinal;
                dt.Columns.Add(newcolumn);
                // SetOrdinal shifts the old column and every later one right by one, so the new
                // column takes the old column's position.
                newcolumn.SetOrdinal(ordinal);

                // Step 4
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    // At this point columnName still names the old column, because the new one is
                    // called columnName + "_new" until after the removal. A null result is stored
                    // as DBNull.Value, which fails when the AllowDBNull value copied from the old
                    // column is false.
                    object? b = convertFunc.Invoke(row[columnName]);
                    if (b == null)
                        b = DBNull.Value;
                    row[newcolumn.ColumnName] = b;
                }

                // Step 6
                dt.PrimaryKey = null;
                // The primary key is cleared first because a column that belongs to the key cannot
                // be removed. The new column is renamed to columnName only after the removal,
                // since two columns cannot share a name.
                dt.Columns.Remove(columnName);

                // Step 7
                newcolumn.ColumnName = columnName;

                // Step 8
                if (hasPrimaryKey)
                {
                    // itemList is non-null here because it was filled under the same hasPrimaryKey
                    // condition.
                    itemList.Add(newcolumn);
                    dt.PrimaryKey = itemList.ToArray();
                }
            }
        }
    }
}
