using System;
using System.Collections.Generic;
using System.Configuration;

namespace IXNODEX.BalanceConnection.Output
{
    /// <summary>
    /// Settings for writing results to an online spreadsheet, stored as XML in the application
    /// settings.
    /// </summary>
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class GoogleSheetOutputPortConfiguration : OutputConfiguration
    {
        #region PorteConfig
        private bool? _isCommonCredentials;

        public ExcelOutputModes OutputMode { get; set; }

        public string TemplateFileURL { get; set; }

        public string ServiceAccountJson { get; set; }

        public bool? IsCommonCredentials
        {
            get => _isCommonCredentials;
            set => _isCommonCredentials = value;
        }

        public List<string> GoogleAccountIDs { get; set; }

        public FileRollingStrategy FileRollingStrategy { get; set; }

        public string SheetName { get; set; }

        public bool SheetProtection { get; set; }

        public string SheetProtectionPassword { get; set; }

        public bool OpenSheetOnPackage { get; set; }

        public string TargetCellRange { get; set; }

        public System.Collections.Generic.List<ExcelTableColumn> TableColumns { get; set; }

        /// <summary>
        /// A new configuration starts with this set to true, so the first use treats every property
        /// as changed.
        /// </summary>
        public bool isConfigurationPropertiesChanged { get; set; }

        public List<ExcelCellSpec> CellSpecs { get; set; }
        #endregion

        /// <summary>
        /// Both lists start empty rather than null, and output begins at the top-left cell unless
        /// another range is set.
        /// </summary>
        public GoogleSheetOutputPortConfiguration()
        {
            CellSpecs = new List<ExcelCellSpec>();
            TableColumns = new System.Collections.Generic.List<ExcelTableColumn>();
            TargetCellRange = "A1";
            isConfigurationPropertiesChanged = true;
        }
    }
}
