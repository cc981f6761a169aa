using System;
using System.Collections.Generic;
using System.Configuration;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Settings of an Excel output port: the mode, the workbook (template and target file path),
    /// the sheet and its protection, where to write, the table columns (Tabular) or the cells to
    /// fill (FillCellRanges), and whether to activate the sheet and save after each package.
    /// </summary>
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class ExcelOutputPortConfiguration : OutputConfiguration
    {
        public ExcelOutputModes OutputMode { get; set; }

        public string TemplateFilePath { get; set; }

        public FileRollingStrategy FileRollingStrategy { get; set; }

        public string SheetName { get; set; }

        public bool SheetProtection { get; set; }

        public string SheetProtectionPassword { get; set; }

        public string TargetCellRange { get; set; }

        public List<ExcelTableColumn> TableColumns { get; set; } = new List<ExcelTableColumn>();

        public bool ActiveSheetOnPackage { get; set; }

        public bool AutoSaveAfterPackage { get; set; }

        public List<ExcelCellSpec> CellSpecs { get; set; } = new List<ExcelCellSpec>();
    }
}
