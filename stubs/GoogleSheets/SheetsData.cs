/*
 * Stand-in for the data classes of Google.Apis.Sheets.v4 (namespace Google.Apis.Sheets.v4.Data), the
 * Google Sheets client library, which is not served here: only the classes and properties that 012
 * GoogleSheetOutputPort reads and sets, written from its calls. SheetsService.cs holds the service.
 */
using System.Collections.Generic;

namespace Google.Apis.Sheets.v4.Data
{
    public class Spreadsheet
    {
        public string SpreadsheetId { get; set; }
        public SpreadsheetProperties Properties { get; set; }
        public IList<Sheet> Sheets { get; set; }
    }

    public class SpreadsheetProperties
    {
        public string Title { get; set; }
    }

    public class Sheet
    {
        public SheetProperties Properties { get; set; }
    }

    public class SheetProperties
    {
        public int? SheetId { get; set; }
        public string Title { get; set; }
    }

    /// <summary>Cells of a range in A1 notation: rows of values, trailing empty cells left off.</summary>
    public class ValueRange
    {
        public string Range { get; set; }
        public IList<IList<object>> Values { get; set; }
    }

    public class BatchGetValuesResponse
    {
        public string SpreadsheetId { get; set; }
        public IList<ValueRange> ValueRanges { get; set; }
    }

    public class BatchUpdateValuesRequest
    {
        public string ValueInputOption { get; set; }
        public IList<ValueRange> Data { get; set; }
    }

    public class BatchUpdateSpreadsheetRequest
    {
        public IList<Request> Requests { get; set; }
    }

    /// <summary>One change of a spreadsheet's structure; the port only adds sheets.</summary>
    public class Request
    {
        public AddSheetRequest AddSheet { get; set; }
    }

    public class AddSheetRequest
    {
        public SheetProperties Properties { get; set; }
    }

    public class BatchUpdateSpreadsheetResponse
    {
        public string SpreadsheetId { get; set; }
        public IList<Response> Replies { get; set; }
    }

    public class Response
    {
        public AddSheetResponse AddSheet { get; set; }
    }

    public class AddSheetResponse
    {
        public SheetProperties Properties { get; set; }
    }
}
