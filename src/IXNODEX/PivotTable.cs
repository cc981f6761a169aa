/*
 * Holds a pivot table as two plain lists: columns describing the dimensions, and rows that each
 * pair a key with a data array. The constructor creates both lists empty. They grow through NewRow
 * and AddColumn, though callers can also edit them directly.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
  /// <summary>
  /// Pivot table (see https://en.wikipedia.org/wiki/Pivot_table ).
  /// 
  /// The content of the columns: Dimensions of the Pivot table ( https://en.wikipedia.org/wiki/Pivot_table#Dimensions ). The content of the rows are the data
  /// which is to be structured by the dimensions. 
  /// 
  /// add at least one column. Then you can add rows and data.
  /// 
  /// afterwards the contents of the table are: dimension1 dimension2 dimension3 data
  /// 
  /// If a row misses a dimension the default value is "null"
  /// </summary>  
  public class PivotTable<RowHeaderType, ColHeaderType, DataType>
  {
      

        /// <summary>
        /// Row, contains a key, and a range of data. The size of the Data-Array must match the number of all Columns that are not Keys 
        /// (they are the dimensions) of the PivotTable.
        /// </summary>
        public class Row
        {
            public RowHeaderType Key { get; set; } 
            /// <summary>
            /// Null until the caller assigns it; neither NewRow nor AddColumn checks its length.
            /// </summary>
            public DataType[] Data { get; set; }
        }

      /// <summary>
      /// Columns, contains all keys for a dimension of the PivotTable.
      /// </summary>
      public class Column
      {
          public Column(string caption, ColHeaderType key)
          {
              Caption = caption;
              Key = key;
          }
          public string Caption { get; set; }
          public ColHeaderType Key { get; set; }
      }
      public List<Row> Rows { get; }
      
      public List<Column> Columns { get; }
      
      public PivotTable()
      {
          Rows= new List<Row>();
          Columns= new List<Column>();

      }

      /// <summary>
      /// The row is already in Rows when it is returned, with a default Key and null Data, so it
      /// must be filled before anything reads the table.
      /// </summary>
      public Row NewRow()
      {
          var result = new Row();
          Rows.Add(result);
          return result;
      }

      /// <summary>
      /// Duplicate keys are accepted; each call appends a new column.
      /// </summary>
      public Column AddColumn(string caption, ColHeaderType column)
      {
          var result = new Column(caption, column);
          Columns.Add(result);
          return result;
      }
  }

}
