using System;
using System.IO;
using System.Linq;
using System.Reflection;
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
    }
}
