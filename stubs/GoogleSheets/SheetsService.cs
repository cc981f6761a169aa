/*
 * Stand-in for SheetsService and SpreadsheetsResource of Google.Apis.Sheets.v4, the Google Sheets
 * client library, which is not served here, and for Google's Sheets servers behind it: only the
 * requests that 012 GoogleSheetOutputPort makes, written from its calls. Instead of sending them, the
 * requests work on spreadsheets kept in memory by this process (no network, no sign-in: the
 * initializer's credential is kept unused). Create gives a spreadsheet an id; values written to a
 * range in A1 notation ("Sheet1!B2:C9", without a sheet name the first sheet) are read back from it
 * as given (RAW), rows without trailing empty cells, no rows after the last filled one. An unknown
 * spreadsheet answers 404, a range naming no sheet of it 400, as GoogleApiException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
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
        /// <summary>The spreadsheets of the stand-in server by id, shared by all services of the process.</summary>
        private static readonly Dictionary<string, Stored> Store = new Dictionary<string, Stored>();

        private class Stored
        {
            public Spreadsheet Meta;
            public readonly Dictionary<int, Dictionary<(int Row, int Col), object>> Cells = new Dictionary<int, Dictionary<(int Row, int Col), object>>();
        }

        public ValuesResource Values { get; } = new ValuesResource();

        public CreateRequest Create(Spreadsheet body) => new CreateRequest(body);

        public GetRequest Get(string spreadsheetId) => new GetRequest(spreadsheetId);

        public BatchUpdateRequest BatchUpdate(BatchUpdateSpreadsheetRequest body, string spreadsheetId) => new BatchUpdateRequest(body, spreadsheetId);

        public class CreateRequest
        {
            private readonly Spreadsheet _body;
            public CreateRequest(Spreadsheet body) { _body = body; }

            public Spreadsheet Execute()
            {
                var sheets = (_body?.Sheets ?? new List<Sheet>()).Select(s => s.Properties ?? new SheetProperties()).ToList();
                if (sheets.Count == 0) sheets.Add(new SheetProperties { Title = "Sheet1" });
                var meta = new Spreadsheet
                {
                    SpreadsheetId = Guid.NewGuid().ToString("N"),
                    Properties = new SpreadsheetProperties { Title = _body?.Properties?.Title ?? "Untitled spreadsheet" },
                    Sheets = sheets.Select((p, i) => new Sheet { Properties = new SheetProperties { SheetId = p.SheetId ?? i, Title = p.Title ?? "Sheet" + (i + 1) } }).ToList<Sheet>()
                };
                var stored = new Stored { Meta = meta };
                lock (Store) Store[meta.SpreadsheetId] = stored;
                return Copy(stored);
            }
        }

        public class GetRequest
        {
            private readonly string _id;
            public GetRequest(string spreadsheetId) { _id = spreadsheetId; }

            public Spreadsheet Execute()
            {
                lock (Store) return Copy(Find(_id));
            }
        }

        public class BatchUpdateRequest
        {
            private readonly BatchUpdateSpreadsheetRequest _body;
            private readonly string _id;
            public BatchUpdateRequest(BatchUpdateSpreadsheetRequest body, string spreadsheetId) { _body = body; _id = spreadsheetId; }

            public BatchUpdateSpreadsheetResponse Execute()
            {
                lock (Store)
                {
                    var stored = Find(_id);
                    var replies = new List<Response>();
                    foreach (var request in _body.Requests)
                    {
                        var reply = new Response();
                        if (request.AddSheet != null)
                        {
                            var sheets = stored.Meta.Sheets;
                            string title = request.AddSheet.Properties?.Title ?? "Sheet" + (sheets.Count + 1);
                            if (sheets.Any(s => s.Properties.Title == title))
                                throw Error(HttpStatusCode.BadRequest, "A sheet with the name \"" + title + "\" already exists.");
                            var props = new SheetProperties { SheetId = sheets.Max(s => s.Properties.SheetId ?? 0) + 1, Title = title };
                            sheets.Add(new Sheet { Properties = props });
                            reply.AddSheet = new AddSheetResponse { Properties = new SheetProperties { SheetId = props.SheetId, Title = title } };
                        }
                        replies.Add(reply);
                    }
                    return new BatchUpdateSpreadsheetResponse { SpreadsheetId = _id, Replies = replies };
                }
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
                    lock (Store) return Read(Find(_id), _range);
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
                    lock (Store) Write(Find(_id), _range, _body.Values);
                }
            }

            public class BatchUpdateRequest
            {
                private readonly BatchUpdateValuesRequest _body;
                private readonly string _id;
                public BatchUpdateRequest(BatchUpdateValuesRequest body, string spreadsheetId) { _body = body; _id = spreadsheetId; }

                public void Execute()
                {
                    lock (Store)
                    {
                        var stored = Find(_id);
                        foreach (var range in _body.Data) Write(stored, range.Range, range.Values);
                    }
                }
            }

            public class BatchGetRequest
            {
                private readonly string _id;
                public BatchGetRequest(string spreadsheetId) { _id = spreadsheetId; }

                public IList<string> Ranges { get; set; }

                public BatchGetValuesResponse Execute()
                {
                    lock (Store)
                    {
                        var stored = Find(_id);
                        return new BatchGetValuesResponse { SpreadsheetId = _id, ValueRanges = (Ranges ?? new List<string>()).Select(r => Read(stored, r)).ToList() };
                    }
                }
            }
        }

        private static Stored Find(string id)
        {
            if (id != null && Store.TryGetValue(id, out var stored)) return stored;
            throw Error(HttpStatusCode.NotFound, "Requested entity was not found.");
        }

        private static GoogleApiException Error(HttpStatusCode status, string message) =>
            new GoogleApiException("sheets", message) { HttpStatusCode = status };

        private static Spreadsheet Copy(Stored stored) => new Spreadsheet
        {
            SpreadsheetId = stored.Meta.SpreadsheetId,
            Properties = new SpreadsheetProperties { Title = stored.Meta.Properties.Title },
            Sheets = stored.Meta.Sheets.Select(s => new Sheet { Properties = new SheetProperties { SheetId = s.Properties.SheetId, Title = s.Properties.Title } }).ToList<Sheet>()
        };

        /// <summary>The sheet's cells and the 1-based bounds of a range in A1 notation.</summary>
        private static (Dictionary<(int Row, int Col), object> Cells, int R1, int C1, int R2, int C2) Resolve(Stored stored, string range)
        {
            int bang = range?.LastIndexOf('!') ?? -1;
            string cells = bang < 0 ? range : range.Substring(bang + 1);
            var sheet = bang < 0 ? stored.Meta.Sheets.FirstOrDefault()
                : stored.Meta.Sheets.FirstOrDefault(s => s.Properties.Title == range.Substring(0, bang).Trim('\''));
            var parts = (cells ?? "").Split(':').Select(p => IXNODEX.Helper.GetRowAndColumnIndex(p)).ToList();
            if (sheet == null || parts.Count > 2 || parts.Any(c => c.Row == 0 && c.Column == 0))
                throw Error(HttpStatusCode.BadRequest, "Unable to parse range: " + range);
            var (a, b) = (parts[0], parts[parts.Count - 1]);
            int sheetId = sheet.Properties.SheetId ?? 0;
            if (!stored.Cells.TryGetValue(sheetId, out var sheetCells)) stored.Cells[sheetId] = sheetCells = new Dictionary<(int Row, int Col), object>();
            return (sheetCells, Math.Max(a.Row, 1), Math.Max(a.Column, 1), b.Row == 0 ? int.MaxValue : b.Row, b.Column == 0 ? int.MaxValue : b.Column);
        }

        private static ValueRange Read(Stored stored, string range)
        {
            var r = Resolve(stored, range);
            var inRange = r.Cells.Where(c => c.Key.Row >= r.R1 && c.Key.Row <= r.R2 && c.Key.Col >= r.C1 && c.Key.Col <= r.C2).ToList();
            var result = new ValueRange { Range = range };
            if (inRange.Count == 0) return result;
            result.Values = Enumerable.Range(r.R1, inRange.Max(c => c.Key.Row) - r.R1 + 1).Select(row =>
            {
                var rowCells = inRange.Where(c => c.Key.Row == row).ToList();
                int last = rowCells.Count == 0 ? r.C1 - 1 : rowCells.Max(c => c.Key.Col);
                return (IList<object>)Enumerable.Range(r.C1, last - r.C1 + 1)
                    .Select(col => r.Cells.TryGetValue((row, col), out var v) ? v : "").ToList();
            }).ToList();
            return result;
        }

        private static void Write(Stored stored, string range, IList<IList<object>> values)
        {
            var r = Resolve(stored, range);
            for (int i = 0; i < (values?.Count ?? 0); i++)
                for (int j = 0; j < (values[i]?.Count ?? 0); j++)
                {
                    var v = values[i][j];
                    if (v == null) continue;
                    if (v is string s && s.Length == 0) r.Cells.Remove((r.R1 + i, r.C1 + j));
                    else r.Cells[(r.R1 + i, r.C1 + j)] = v;
                }
        }
    }
}
