using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using ClosedXML.Excel;
using Google.Apis.Drive.v3;
using Google.Apis.Services;
using Google.Apis.Sheets.v4;
using IXNODEX.BalanceConnection.Output;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The Google Sheets output against the stand-in of Google's Sheets servers (stubs/GoogleSheets),
    /// whose spreadsheets are .xlsx files in a folder. Its sign-in reads a service account key file, which cannot be had here
    /// (none is made up), so the port is handed its two services as its sign-in would set them.
    /// </summary>
    [Collection("Core")]
    public class GoogleSheetOutputTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bc-gsheet-tests-" + Guid.NewGuid().ToString("N"));

        public GoogleSheetOutputTests()
        {
            Directory.CreateDirectory(_dir);
            Environment.SetEnvironmentVariable("IXNODEX_GOOGLE_SHEETS_FOLDER", _dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("IXNODEX_GOOGLE_SHEETS_FOLDER", null);
            try { Directory.Delete(_dir, true); } catch { }
        }

        private class GoogleSheet : GoogleSheetOutputPort { public Result Run(PipelinePackage p) => ProcessPackageInternalDefaultScenario(p); }

        /// <summary>A port on the spreadsheet "&lt;id&gt;.xlsx", made with the tab "Data" holding the given cells, handed its services as its sign-in would set them.</summary>
        private GoogleSheet Port(string id, ExcelOutputModes mode, params (string Cell, string Value)[] cells)
        {
            using (var book = new XLWorkbook())
            {
                var sheet = book.AddWorksheet("Data");
                foreach (var (cell, value) in cells)
                    sheet.Cell(cell).SetValue(value);
                book.SaveAs(Path.Combine(_dir, id + ".xlsx"));
            }
            var port = new GoogleSheet();
            port.Configuration.TemplateFileURL = "https://docs.google.com/spreadsheets/d/" + id + "/edit";
            port.Configuration.ServiceAccountJson = "key.json";
            port.Configuration.OutputMode = mode;
            port.Configuration.SheetName = "Data";
            foreach (var (field, service) in new (string, object)[] { ("service", new SheetsService(new BaseClientService.Initializer())), ("driveService", new DriveService(new BaseClientService.Initializer())) })
                typeof(GoogleSheetOutputPort).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(port, service);
            port.Configuration.isConfigurationPropertiesChanged = false;
            return port;
        }

        /// <summary>The rows of a range of the tab "Data" of the spreadsheet, each as its cells joined by commas.</summary>
        private string[] Rows(string id, string range)
        {
            using (var book = new XLWorkbook(Path.Combine(_dir, id + ".xlsx")))
                return book.Worksheet("Data").Range(range).Rows().Select(r => string.Join(",", r.Cells().Select(c => c.GetString()))).ToArray();
        }

        private static PipelinePackage Raw(string text) => new PipelinePackage(null, RawData.FromBytes(System.Text.Encoding.ASCII.GetBytes(text)));

        [Fact]
        public void Tabular_WritesEachPackagesColumnsIntoTheNextFreeRowOfTheSpreadsheetOfThatId_AnUnknownIdFails()
        {
            const string id = "1AbC-sheet_of_the_user";
            using (var book = new XLWorkbook())
            {
                var sheet = book.AddWorksheet("Sheet1");
                sheet.Cell("B2").SetValue("kg");
                sheet.Cell("C2").SetValue("unit");
                book.SaveAs(Path.Combine(_dir, id + ".xlsx"));
            }

            var port = new GoogleSheet();
            var cfg = port.Configuration;
            cfg.TemplateFileURL = "https://docs.google.com/spreadsheets/d/" + id + "/edit";
            cfg.ServiceAccountJson = "key.json";
            cfg.OutputMode = ExcelOutputModes.Tabular;
            cfg.SheetName = "Sheet1";
            cfg.TargetCellRange = "B2";
            cfg.TableColumns.Add(new ExcelTableColumn { Index = 0, OutputPatternString = "<<<weight.value>>>" });
            cfg.TableColumns.Add(new ExcelTableColumn { Index = 1, OutputPatternString = "<<<weight.unit>>>" });
            foreach (var (field, service) in new (string, object)[] { ("service", new SheetsService(new BaseClientService.Initializer())), ("driveService", new DriveService(new BaseClientService.Initializer())) })
                typeof(GoogleSheetOutputPort).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(port, service);
            cfg.isConfigurationPropertiesChanged = false;

            Assert.True(port.Run(NetworkOutputTests.Weight("72.50")).IsSuccess);
            Assert.True(port.Run(NetworkOutputTests.Weight("1.25")).IsSuccess);

            var rows = new XLWorkbook(Path.Combine(_dir, id + ".xlsx")).Worksheet("Sheet1").Range("A1:D4").Rows();
            Assert.Equal(new[] { ",,,", ",kg,unit,", ",72.50,kg,", ",1.25,kg," }, rows.Select(r => string.Join(",", r.Cells().Select(c => c.GetString()))));

            cfg.TemplateFileURL = "https://docs.google.com/spreadsheets/d/no-such-id/edit";
            Assert.False(port.Run(NetworkOutputTests.Weight("3.00")).IsSuccess);
        }

        [Fact]
        public void Tabular_ReadsFailing_EndsWithAnErrorInsteadOfScanningOnForever()
        {
            var port = Port("gone", ExcelOutputModes.Tabular);
            port.Configuration.TargetCellRange = "B2";
            port.Configuration.TableColumns.Add(new ExcelTableColumn { Index = 0, OutputPatternString = "<<<weight.value>>>" });
            Assert.True(port.Run(NetworkOutputTests.Weight("1.00")).IsSuccess);

            string file = Path.Combine(_dir, "gone.xlsx");
            File.Move(file, file + ".away"); // the spreadsheet no longer answers (404) while the port keeps its tab
            var run = Task.Run(() => port.Run(NetworkOutputTests.Weight("2.00")));
            bool ended = run.Wait(TimeSpan.FromSeconds(20));
            File.Move(file + ".away", file); // lets a scan still running find a free row and end
            Assert.True(ended);
            Assert.False(run.Result.IsSuccess);
        }

        [Fact]
        public void WithoutSheetName_TabularAndSplitTextWriteIntoTheFirstTab()
        {
            var port = Port("first-tab", ExcelOutputModes.Tabular);
            port.Configuration.SheetName = null;
            port.Configuration.TargetCellRange = "B2";
            port.Configuration.TableColumns.Add(new ExcelTableColumn { Index = 0, OutputPatternString = "<<<weight.value>>>" });
            Assert.True(port.Run(NetworkOutputTests.Weight("72.50")).IsSuccess);
            port.Configuration.OutputMode = ExcelOutputModes.SplitTextIntoCells;
            Assert.True(port.Run(Raw("1 2\r\n")).IsSuccess);

            Assert.Equal(new[] { "72.50,", "1,2" }, Rows("first-tab", "B2:C3"));
        }

        [Fact]
        public void SplitText_SeveralLinesFromB2_TheNextPackageGoesBelowAllOfThem()
        {
            var port = Port("split", ExcelOutputModes.SplitTextIntoCells);
            port.Configuration.TargetCellRange = "B2";
            foreach (var text in new[] { "1 2\r\n3 4\r\n", "5 6\r\n7 8\r\n", "9 10\r\n" })
                Assert.True(port.Run(Raw(text)).IsSuccess);

            Assert.Equal(new[] { "1,2", "3,4", "5,6", "7,8", "9,10" }, Rows("split", "B2:C6"));
        }

        [Fact]
        public void FillCellRanges_TheValueIsInItsCellWhenTheRunReturns_TheNextPackageTakesTheNextCell()
        {
            var port = Port("fill", ExcelOutputModes.FillCellRanges);
            port.Configuration.CellSpecs.Add(new ExcelCellSpec { TargetCellRange = "B2:B4", OutputPatternString = "<<<weight.value>>>" });

            Assert.True(port.Run(NetworkOutputTests.Weight("1.00")).IsSuccess);
            Assert.Equal(new[] { "1.00", "", "" }, Rows("fill", "B2:B4"));
            Assert.True(port.Run(NetworkOutputTests.Weight("2.00")).IsSuccess);
            Assert.Equal(new[] { "1.00", "2.00", "" }, Rows("fill", "B2:B4"));
        }

        [Fact]
        public void FillCellRanges_DryWeightPackageSkipsTheTimeSpec_TheValueSpecStillFillsItsOwnRange()
        {
            var port = Port("dry", ExcelOutputModes.FillCellRanges, ("B2", "t1"), ("B3", "t2"), ("B4", "t3"));
            port.Configuration.CellSpecs.Add(new ExcelCellSpec { TargetCellRange = "B2:B9", OutputPatternString = "<<<time>>>" });
            port.Configuration.CellSpecs.Add(new ExcelCellSpec { TargetCellRange = "C2:C9", OutputPatternString = "<<<weight.value>>>" });
            var dry = NetworkOutputTests.Weight("5.00");
            dry.Data.AllRawData = RawData.FromBytes(System.Text.Encoding.ASCII.GetBytes("Dry W(g) 5.00"));

            Assert.True(port.Run(dry).IsSuccess);
            Assert.Equal(new[] { "t1,5.00", "t2,", "t3,", "," }, Rows("dry", "B2:C5"));
        }

        [Fact]
        public void FillCellRanges_OverwriteCyclesThroughEveryRowOfTheRange()
        {
            var port = Port("cycle", ExcelOutputModes.FillCellRanges);
            port.Configuration.CellSpecs.Add(new ExcelCellSpec { TargetCellRange = "B2:B4", OutputPatternString = "<<<weight.value>>>", AllowOverwrite = true });

            foreach (var kg in new[] { "1.00", "2.00", "3.00", "4.00", "5.00" })
                Assert.True(port.Run(NetworkOutputTests.Weight(kg)).IsSuccess);
            Assert.Equal(new[] { "4.00", "5.00", "3.00" }, Rows("cycle", "B2:B4"));
        }
    }
}
