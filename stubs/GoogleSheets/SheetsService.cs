/*
 * Stand-in for SheetsService and SpreadsheetsResource of Google.Apis.Sheets.v4, the Google Sheets
 * client library, which is not served here, and for Google's Sheets servers behind it: only the
 * requests that 012 GoogleSheetOutputPort makes, written from its calls. Instead of sending them, the
 * requests work on the spreadsheets the server keeps: one .xlsx file per spreadsheet id,
 * "<id>.xlsx", read and written with ClosedXML in the folder that the environment variable
 * IXNODEX_GOOGLE_SHEETS_FOLDER names, else "GoogleSheets" beside the program's settings in the
 * user's application-data folder (no network, no sign-in: the initializer's credential is kept
 * unused). A spreadsheet's title is the workbook's title, else its id; its sheets are the
 * workbook's, numbered from 0 in their order. Values written to a range in A1 notation
 * ("Sheet1!B2:C9", without a sheet name the first sheet) are kept as given (RAW: a text stays a
 * text) and read back as the cells show them, rows without trailing empty cells, no rows after the
 * last filled one. An unknown spreadsheet answers 404, a range naming no sheet of it 400, as
 * GoogleApiException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Google.Apis.Services;
using Google.Apis.Sheets.v4.Data;

namespace Google.Apis.Sheets.v4
{
    public class SheetsService : IDisposable
    {
        public static class Scope
        {
            public const string Spreadsheets = "https://www.googleapis.com/auth/spreadsheets";
        }

        public SheetsService(BaseClientService.Initializer initializer)
        {
            Initializer = initializer;
        }

        public BaseClientService.Initializer Initializer { get; }

        public SpreadsheetsResource Spreadsheets { get; } = new SpreadsheetsResource();

        public void Dispose() { }
    }

    public class SpreadsheetsResource
    {
        /// <summary>Keeps one request at a time on the spreadsheet files of the process.</summary>
        private static readonly object FilesLock = new object();

        /// <summary>The folder of the spreadsheet files, "&lt;id&gt;.xlsx".</summary>
        private static string Folder => Environment.GetEnvironmentVariable("IXNODEX_GOOGLE_SHEETS_FOLDER") is string folder && folder.Length > 0 ? folder
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "IXNODEX", "BalanceConnection", "GoogleSheets");

        public ValuesResource Values { get; } = new ValuesResource();

        public GetRequest Get(string spreadsheetId) => new GetRequest(spreadsheetId);

        public BatchUpdateRequest BatchUpdate(BatchUpdateSpreadsheetRequest body, string spreadsheetId) => new BatchUpdateRequest(body, spreadsheetId);

        public class GetRequest
        {
            private readonly string _id;
            public GetRequest(string spreadsheetId) { _id = spreadsheetId; }

            public Spreadsheet Execute()
            {
                return Use(_id, false, book => Meta(_id, book));
            }
        }

        public class BatchUpdateRequest
        {
            private readonly BatchUpdateSpreadsheetRequest _body;
            private readonly string _id;
            public BatchUpdateRequest(BatchUpdateSpreadsheetRequest body, string spreadsheetId) { _body = body; _id = spreadsheetId; }

            public BatchUpdateSpreadsheetResponse Execute()
            {
                return Use(_id, true, book =>
                {
                    var replies = new List<Response>();
                    foreach (var request in _body.Requests)
                    {
                        var reply = new Response();
                        if (request.AddSheet != null)
                        {
                            string title = request.AddSheet.Properties?.Title ?? "Sheet" + (book.Worksheets.Count + 1);
                            if (book.Worksheets.Contains(title))
                                throw Error(HttpStatusCode.BadRequest, "A sheet with the name \"" + title + "\" already exists.");
                            var sheet = book.AddWorksheet(title);
                            reply.AddSheet = new AddSheetResponse { Properties = new SheetProperties { SheetId = sheet.Position - 1, Title = title } };
                        }
                        replies.Add(reply);
                    }
                    return new BatchUpdateSpreadsheetResponse { SpreadsheetId = _id, Replies = replies };
                });
            }
        }

        public class ValuesResource
        {
            public GetRequest Get(string spreadsheetId, string range) => new GetRequest(spreadsheetId, range);

            public UpdateRequest Update(ValueRange body, string spreadsheetId, string range) => new UpdateRequest(body, spreadsheetId, range);

            public BatchUpdateRequest BatchUpdate(BatchUpdateValuesRequest body, string spreadsheetId) => new BatchUpdateRequest(body, spreadsheetId);

            public BatchGetRequest BatchGet(string spreadsheetId) => new BatchGetRequest(spreadsheetId);

            public class GetRequest
            {
                private readonly string _id, _range;
                public GetRequest(string spreadsheetId, string range) { _id = spreadsheetId; _range = range; }

                public ValueRange Execute()
                {
                    return Use(_id, false, book => Read(book, _range));
                }

                public Task<ValueRange> ExecuteAsync(CancellationToken cancellationToken) => Task.Run(() => Execute(), cancellationToken);
            }

            public class UpdateRequest
            {
                public enum ValueInputOptionEnum { RAW }

                private readonly ValueRange _body;
                private readonly string _id, _range;
                public UpdateRequest(ValueRange body, string spreadsheetId, string range) { _body = body; _id = spreadsheetId; _range = range; }

                /// <summary>How the values are taken; the stand-in keeps them as given (RAW).</summary>
                public ValueInputOptionEnum? ValueInputOption { get; set; }

                public void Execute()
                {
                    Use(_id, true, book => Write(book, _range, _body.Values));
                }
            }

            public class BatchUpdateRequest
            {
                private readonly BatchUpdateValuesRequest _body;
                private readonly string _id;
                public BatchUpdateRequest(BatchUpdateValuesRequest body, string spreadsheetId) { _body = body; _id = spreadsheetId; }

                public void Execute()
                {
                    Use(_id, true, book => { foreach (var range in _body.Data) Write(book, range.Range, range.Values); });
                }
            }

            public class BatchGetRequest
            {
                private readonly string _id;
                public BatchGetRequest(string spreadsheetId) { _id = spreadsheetId; }

                public IList<string> Ranges { get; set; }

                public BatchGetValuesResponse Execute()
                {
                    return Use(_id, false, book => new BatchGetValuesResponse { SpreadsheetId = _id, ValueRanges = (Ranges ?? new List<string>()).Select(r => Read(book, r)).ToList() });
                }
            }
        }

        /// <summary>Does a request's work on the spreadsheet file of that id, saved afterwards if it changes it.</summary>
        private static T Use<T>(string id, bool save, Func<XLWorkbook, T> work)
        {
            lock (FilesLock)
            {
                string path = string.IsNullOrEmpty(id) || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 ? null : Path.Combine(Folder, id + ".xlsx");
                if (path == null || !File.Exists(path)) throw Error(HttpStatusCode.NotFound, "Requested entity was not found.");
                using (var book = new XLWorkbook(path))
                {
                    var result = work(book);
                    if (save) book.Save();
                    return result;
                }
            }
        }

        private static void Use(string id, bool save, Action<XLWorkbook> work) => Use(id, save, book => { work(book); return true; });

        private static GoogleApiException Error(HttpStatusCode status, string message) =>
            new GoogleApiException("sheets", message) { HttpStatusCode = status };

        private static Spreadsheet Meta(string id, XLWorkbook book) => new Spreadsheet
        {
            SpreadsheetId = id,
            Properties = new SpreadsheetProperties { Title = string.IsNullOrEmpty(book.Properties.Title) ? id : book.Properties.Title },
            Sheets = book.Worksheets.Select(s => new Sheet { Properties = new SheetProperties { SheetId = s.Position - 1, Title = s.Name } }).ToList<Sheet>()
        };

        /// <summary>The sheet and the 1-based bounds of a range in A1 notation.</summary>
        private static (IXLWorksheet Sheet, int R1, int C1, int R2, int C2) Resolve(XLWorkbook book, string range)
        {
            int bang = range?.LastIndexOf('!') ?? -1;
            string cells = bang < 0 ? range : range.Substring(bang + 1);
            var sheet = bang < 0 ? book.Worksheets.FirstOrDefault()
                : book.Worksheets.FirstOrDefault(s => s.Name == range.Substring(0, bang).Trim('\''));
            var parts = (cells ?? "").Split(':').Select(p => IXNODEX.Helper.GetRowAndColumnIndex(p)).ToList();
            if (sheet == null || parts.Count > 2 || parts.Any(c => c.Row == 0 && c.Column == 0))
                throw Error(HttpStatusCode.BadRequest, "Unable to parse range: " + range);
            var (a, b) = (parts[0], parts[parts.Count - 1]);
            return (sheet, Math.Max(a.Row, 1), Math.Max(a.Column, 1), b.Row == 0 ? XLHelper.MaxRowNumber : b.Row, b.Column == 0 ? XLHelper.MaxColumnNumber : b.Column);
        }

        private static ValueRange Read(XLWorkbook book, string range)
        {
            var r = Resolve(book, range);
            var inRange = r.Sheet.CellsUsed(c => c.Address.RowNumber >= r.R1 && c.Address.RowNumber <= r.R2 && c.Address.ColumnNumber >= r.C1 && c.Address.ColumnNumber <= r.C2)
                .Select(c => (Key: (Row: c.Address.RowNumber, Col: c.Address.ColumnNumber), Value: c.GetFormattedString()))
                .Where(c => c.Value.Length > 0).ToDictionary(c => c.Key, c => c.Value);
            var result = new ValueRange { Range = range };
            if (inRange.Count == 0) return result;
            result.Values = Enumerable.Range(r.R1, inRange.Max(c => c.Key.Row) - r.R1 + 1).Select(row =>
            {
                var rowCells = inRange.Where(c => c.Key.Row == row).ToList();
                int last = rowCells.Count == 0 ? r.C1 - 1 : rowCells.Max(c => c.Key.Col);
                return (IList<object>)Enumerable.Range(r.C1, last - r.C1 + 1)
                    .Select(col => (object)(inRange.TryGetValue((row, col), out var v) ? v : "")).ToList();
            }).ToList();
            return result;
        }

        private static void Write(XLWorkbook book, string range, IList<IList<object>> values)
        {
            var r = Resolve(book, range);
            for (int i = 0; i < (values?.Count ?? 0); i++)
                for (int j = 0; j < (values[i]?.Count ?? 0); j++)
                {
                    var v = values[i][j];
                    if (v == null) continue;
                    var cell = r.Sheet.Cell(r.R1 + i, r.C1 + j);
                    if (v is string s && s.Length == 0) cell.Clear(XLClearOptions.Contents);
                    else cell.SetValue(v);
                }
        }
    }
}
