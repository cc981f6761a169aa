using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Google.Apis.Drive.v3;
using Google.Apis.Services;
using Google.Apis.Sheets.v4;
using Google.Apis.Sheets.v4.Data;
using IXNODEX.BalanceConnection.Output;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The Google Sheets output against the in-memory stand-in of Google's Sheets servers
    /// (stubs/GoogleSheets). Its sign-in reads a service account key file, which cannot be had here
    /// (none is made up), so the port is handed its two services as its sign-in would set them.
    /// </summary>
    [Collection("Core")]
    public class GoogleSheetOutputTests
    {
        private class GoogleSheet : GoogleSheetOutputPort { public Result Run(PipelinePackage p) => ProcessPackageInternalDefaultScenario(p); }

        [Fact]
        public void Tabular_WritesEachPackagesColumnsIntoTheNextFreeRowBelowTheTargetCell()
        {
            var sheets = new SheetsService(new BaseClientService.Initializer());
            var id = sheets.Spreadsheets.Create(new Spreadsheet()).Execute().SpreadsheetId;
            sheets.Spreadsheets.Values.Update(new ValueRange { Values = new List<IList<object>> { new List<object> { "kg", "unit" } } }, id, "Sheet1!B2").Execute();

            var port = new GoogleSheet();
            var cfg = port.Configuration;
            cfg.TemplateFileURL = "https://docs.google.com/spreadsheets/d/" + id + "/edit";
            cfg.ServiceAccountJson = "key.json";
            cfg.OutputMode = ExcelOutputModes.Tabular;
            cfg.SheetName = "Sheet1";
            cfg.TargetCellRange = "B2";
            cfg.TableColumns.Add(new ExcelTableColumn { Index = 0, OutputPatternString = "<<<weight.value>>>" });
            cfg.TableColumns.Add(new ExcelTableColumn { Index = 1, OutputPatternString = "<<<weight.unit>>>" });
            foreach (var (field, service) in new (string, object)[] { ("service", sheets), ("driveService", new DriveService(new BaseClientService.Initializer())) })
                typeof(GoogleSheetOutputPort).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(port, service);
            cfg.isConfigurationPropertiesChanged = false;

            Assert.True(port.Run(NetworkOutputTests.Weight("72.50")).IsSuccess);
            Assert.True(port.Run(NetworkOutputTests.Weight("1.25")).IsSuccess);

            var rows = sheets.Spreadsheets.Values.Get(id, "Sheet1!A1:D9").Execute().Values;
            Assert.Equal(new[] { "", ",kg,unit", ",72.50,kg", ",1.25,kg" }, rows.Select(r => string.Join(",", r)));
        }
    }
}
