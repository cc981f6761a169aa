using System;
using System.Collections.Generic;
using System.IO;
using ClosedXML.Excel;
using IXNODEX.BalanceConnection.Output;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The Excel output port in each mode, with the Excel stand-in (stubs/Excel): the cells of the
    /// workbook file it saves.
    /// </summary>
    [Collection("Core")]
    public class ExcelOutputTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bc-excel-tests-" + Guid.NewGuid().ToString("N"));

        public ExcelOutputTests() { Directory.CreateDirectory(_dir); }

        public void Dispose()
        {
            try { Directory.Delete(_dir, true); } catch { }
        }

        private readonly List<bool> _results = new List<bool>();

        private class Excel : ExcelOutputPort { public Result Run(PipelinePackage p) => ProcessPackageInternalDefaultScenario(p); }

        private static PipelinePackage Raw(string line) => new PipelinePackage(null, RawData.FromBytes(System.Text.Encoding.ASCII.GetBytes(line)));

        /// <summary>Runs the packages through a port so configured, saves the workbook and gives its cells.</summary>
        private IXLWorksheet Write(string file, Action<ExcelOutputPortConfiguration> configure, params PipelinePackage[] packages)
        {
            var path = Path.Combine(_dir, file);
            using (var port = new Excel())
            {
                port.Configuration.FileRollingStrategy = new NewOnOpenFileRollingStrategy(path);
                configure(port.Configuration);
                _results.Clear();
                foreach (var p in packages)
                    _results.Add(port.Run(p).IsSuccess);
                port.SaveWorkbook(null);
            }
            return new XLWorkbook(path).Worksheet(1);
        }

        private static string Cell(IXLWorksheet sheet, string address) => sheet.Cell(address).GetString();

        [Fact]
        public void EachMode_WritesItsCells()
        {
            var tabular = Write("tabular.xlsx", c =>
            {
                c.OutputMode = ExcelOutputModes.Tabular;
                c.TargetCellRange = "B2";
                c.TableColumns.Add(new ExcelTableColumn { Index = 0, OutputPatternString = "<<<weight.value>>>" });
                c.TableColumns.Add(new ExcelTableColumn { Index = 2, OutputPatternString = "kg" });
            }, NetworkOutputTests.Weight("1.5"), NetworkOutputTests.Weight("2.5"));
            Assert.Equal(new[] { "1.5", "", "kg", "2.5", "", "kg" },
                new[] { Cell(tabular, "B2"), Cell(tabular, "C2"), Cell(tabular, "D2"), Cell(tabular, "B3"), Cell(tabular, "C3"), Cell(tabular, "D3") });
            Assert.Equal(1.5, tabular.Cell("B2").GetDouble());
            Assert.DoesNotContain(false, _results);

            var ranges = Write("ranges.xlsx", c =>
            {
                c.OutputMode = ExcelOutputModes.FillCellRanges;
                c.CellSpecs.Add(new ExcelCellSpec { TargetCellRange = "D1:D2", OutputPatternString = "<<<weight.value>>>" });
            }, NetworkOutputTests.Weight("1"), NetworkOutputTests.Weight("2"), NetworkOutputTests.Weight("3"));
            Assert.Equal(new[] { "1", "2", "" }, new[] { Cell(ranges, "D1"), Cell(ranges, "D2"), Cell(ranges, "D3") });
            Assert.Equal(new[] { true, true, false }, _results); // the range is full

            var split = Write("split.xlsx", c => c.OutputMode = ExcelOutputModes.SplitTextIntoCells,
                Raw("    12.50 g\r\n"), NetworkOutputTests.Weight("9"), Raw("N  3.1\tkg\r\n"));
            Assert.Equal(new[] { "12.5", "g", "N", "3.1", "kg" },
                new[] { Cell(split, "A1"), Cell(split, "B1"), Cell(split, "A2"), Cell(split, "B2"), Cell(split, "C2") });

            // The active cell (the selection, A1 of the new workbook) starts a table of all variables under their names.
            var active = Write("active.xlsx", c => c.OutputMode = ExcelOutputModes.ActiveCell, NetworkOutputTests.Weight("7.25"), NetworkOutputTests.Weight("8"));
            Assert.Equal(new[] { "weight", "7.25", "kg", "8" }, new[] { Cell(active, "A1"), Cell(active, "A2"), Cell(active, "B2"), Cell(active, "A3") });
        }

        [Fact]
        public void SheetProtection_TheConfiguredPasswordUnlocksTheSavedSheet()
        {
            using (var book = new XLWorkbook())
            {
                book.AddWorksheet("Sheet1").Protect("lab");
                book.SaveAs(Path.Combine(_dir, "protected.xlsx"));
            }
            var sheet = Write("protected.xlsx", c =>
            {
                c.OutputMode = ExcelOutputModes.FillCellRanges;
                c.SheetProtection = true;
                c.SheetProtectionPassword = "lab";
                c.CellSpecs.Add(new ExcelCellSpec { TargetCellRange = "A1:A9", OutputPatternString = "<<<weight.value>>>" });
            }, NetworkOutputTests.Weight("4.2"));
            Assert.Equal(new[] { true }, _results);
            Assert.Equal("4.2", Cell(sheet, "A1"));
            Assert.True(sheet.IsProtected);
        }

        [Fact]
        public void RollingPath_TakesACopyOfTheTemplate_AndWritesTheNamedSheet()
        {
            var template = Path.Combine(_dir, "template.xlsx");
            using (var book = new XLWorkbook())
            {
                book.AddWorksheet("Cover").Cell("A1").Value = "Weighing report";
                book.AddWorksheet("Results").Cell("A1").Value = "Weight";
                book.SaveAs(template);
            }

            using (var port = new Excel())
            {
                port.Configuration.TemplateFilePath = template;
                port.Configuration.FileRollingStrategy = new NewOnOpenFileRollingStrategy(Path.Combine(_dir, "run-{YEAR}.xlsx"));
                port.Configuration.SheetName = "results";
                port.Configuration.OutputMode = ExcelOutputModes.FillCellRanges;
                port.Configuration.CellSpecs.Add(new ExcelCellSpec { TargetCellRange = "A2:A9", OutputPatternString = "<<<weight.value>>>" });
                port.Configuration.AutoSaveAfterPackage = true;
                Assert.True(port.Run(NetworkOutputTests.Weight("4.2")).IsSuccess);
            }

            var saved = new XLWorkbook(Path.Combine(_dir, $"run-{DateTime.Now.Year}.xlsx"));
            Assert.Equal("Weighing report", saved.Worksheet("Cover").Cell("A1").GetString());
            Assert.Equal(new[] { "Weight", "4.2" }, new[] { saved.Worksheet("Results").Cell("A1").GetString(), saved.Worksheet("Results").Cell("A2").GetString() });
            Assert.Equal("Weight", new XLWorkbook(template).Worksheet("Results").Cell("A1").GetString());
            Assert.True(new XLWorkbook(template).Worksheet("Results").Cell("A2").IsEmpty());
        }
    }
}
