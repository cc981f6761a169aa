using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using IXNODEX.BalanceConnection.Output.Properties;
using IXNODEX.Com;
using log4net;
using ExtensionsExceptions = IXNODEX.ExtensionsExceptions;
using ExtensionsFiles = IXNODEX.ExtensionsFiles;
using ExtensionsString = IXNODEX.ExtensionsString;
using Helper = IXNODEX.Helper;

namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class GDTOutputPortConfiguration : OutputConfiguration
    {
        #region Private fields

        private GDTVersions _gdtVersion;
        private string _directoryPath;
        private string _name;
        private string _shortName;
        private string _serverName;
        private string _shortServerName;
        private bool _useFreePatterns;
        private OutputPattern _weightPattern;
        private OutputPattern _heightPattern;

        #endregion


        #region Public Props
        public GDTVersions GDTVersion
        {
            get
            {
                return _gdtVersion;
            }
            set
            {
                SetProperty(ref _gdtVersion, value);
            }
        }

        public string DirectoryPath
        {
            get
            {
                return _directoryPath;
            }
            set
            {
                SetProperty(ref _directoryPath, value);
            }
        }

        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value);
            }
        }

        public string ShortName
        {
            get
            {
                return _shortName;
            }
            set
            {
                SetProperty(ref _shortName, value);
            }
        }

        public string ServerName
        {
            get
            {
                return _serverName;
            }
            set
            {
                SetProperty(ref _serverName, value);
            }
        }

        public string ShortServerName
        {
            get
            {
                return _shortServerName;
            }
            set
            {
                SetProperty(ref _shortServerName, value);
            }
        }

        public bool UseFreePatterns
        {
            get
            {
                return _useFreePatterns;
            }
            set
            {
                SetProperty(ref _useFreePatterns, value);
            }
        }

        public OutputPattern WeightPattern
        {
            get
            {
                return _weightPattern;
            }
            set
            {
                SetProperty(ref _weightPattern, value);
            }
        }

        public OutputPattern HeightPattern
        {
            get
            {
                return _heightPattern;
            }
            set
            {
                SetProperty(ref _heightPattern, value);
            }
        }

        #endregion
    }

    public class GDTOutputPort : OutputPortWithScenarios<GDTOutputPortConfiguration>
    {
        #region Private fields

        private GDTVersions _gdtVersion;
        private DirectoryInfo _directory;
        private string _name;
        private string _shortName;
        private string _serverName;
        private string _shortServerName;
        private bool _useFreePatterns;
        private OutputPattern _weightPattern;
        private OutputPattern _heightPattern;
        private List<string> _contentLines;

        private static readonly ILog _logger = LogManager.GetLogger(typeof(GDTOutputPort));

        #endregion

        #region Public props
        public GDTVersions GDTVersion
        {
            get
            {
                return _gdtVersion;
            }
            set
            {
                SetProperty(ref _gdtVersion, value);
            }
        }

        public DirectoryInfo Directory
        {
            get
            {
                return _directory;
            }
            set
            {
                SetProperty(ref _directory, value);
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                SetProperty(ref _name, value);
            }
        }

        public string ShortName
        {
            get
            {
                return _shortName;
            }
            set
            {
                SetProperty(ref _shortName, value);
            }
        }

        public string ServerName
        {
            get
            {
                return _serverName;
            }
            set
            {
                SetProperty(ref _serverName, value);
            }
        }

        public string ShortServerName
        {
            get
            {
                return _shortServerName;
            }
            set
            {
                SetProperty(ref _shortServerName, value);
            }
        }

        public bool UseFreePatterns
        {
            get
            {
                return _useFreePatterns;
            }
            set
            {
                SetProperty(ref _useFreePatterns, value);
            }
        }

        public OutputPattern WeightPattern
        {
            get
            {
                return _weightPattern;
            }
            set
            {
                SetProperty(ref _weightPattern, value);
            }
        }

        public OutputPattern HeightPattern
        {
            get
            {
                return _heightPattern;
            }
            set
            {
                SetProperty(ref _heightPattern, value);
            }
        }
        #endregion

        #region Construction & Destruction
        private bool _disposed = false;

        public GDTOutputPort()
        {
            _name = "IXNODEXBalanceConnection";
            _shortName = "IXNODEX";
            _serverName = "TargetPC";
            _shortServerName = "TAPC";
            _gdtVersion = GDTVersions.V3_0;
            _weightPattern = new OutputPattern("Weight: <<<weight>>>");
            _heightPattern = new OutputPattern();
        }

        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            try
            {
                if (disposing)
                {
                }

                _disposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
        #endregion

        #region Main logic

        public override string Description
        {
            get
            {
                return Resources.GDTOutputPortDescription;
            }
        }

        protected override Result CloseInternal()
        {
            return Result.Success();
        }

        protected override PortState CheckInternal()
        {
            if (Directory == null)
                return PortState.ConfigurationError(Resources.TargetDirectoryNotSet);

            return PortState.OK();
        }

        protected override void WaitTillNonPendingInternal()
        {
        }

        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            if (!package.IsParsed)
                return Result.Waiting();

            var path = GetNextFilePath();
            if (path == null)
                return Result.Error("No target file path. (All file names in use? Directory exists?)");

            var content = BuildFileContents(package);

            var encoding = Encoding.GetEncoding(28605); // ISO-Latin-9 Western European Latin-9 or ISO/IEC 8859-15 supersedes ISO-8859-1
            try
            {
                File.WriteAllText(path.FullName, content, encoding);
                return Result.Success();
            }
            catch (Exception ex)
            {
                return Result.Error("Could not write to file.", ExtensionsExceptions.FlatMessage(ex));
            }
        }

        private string BuildFileContents(PipelinePackage package)
        {
            _contentLines = new List<string>();

            //Sender ID
            AddContentLine(8315, ServerName);

            //Reciever ID
            AddContentLine(8316, Name);

            //used gdt file profile
            AddContentLine(9206, "3");

            //GDT version
            if (GDTVersion == GDTVersions.V3_0)
                AddContentLine(9218, "03.00");
            else
                AddContentLine(9218, "03.10");

            //Patient ID
            AddContentLine(3000, package, "PatientenID", GDTDataTypes.String);

            //Patient Name
            AddContentLine(3101, package, "PatientenName", GDTDataTypes.String);
            AddContentLine(3102, package, "PatientenVorname", GDTDataTypes.String);

            //Patient Birthday
            AddContentLine(3103, package, "PatientenGeburtstag", GDTDataTypes.Date);

            //Patient Gender
            AddContentLine(3110, package, "PatientenGeschlecht", GDTDataTypes.String);

            //Weight/Height
            if (UseFreePatterns)
            {
                var heightText = HeightPattern.ApplyTo(package.Data);
                var weightText = WeightPattern.ApplyTo(package.Data);

                if (!ExtensionsString.IsNullOrWhitespace(heightText))
                    AddContentLine(6220, heightText);

                if (!ExtensionsString.IsNullOrWhitespace(weightText))
                    AddContentLine(6220, weightText);
            }
            else
            {
                //Body height
                AddContentLine(3622, package, "height", GDTDataTypes.FloatNumber, "cm");

                //Body weight
                AddContentLine(3623, package, "weight", GDTDataTypes.FloatNumber, "kg");
            }

            //Scenario
            AddContentLine(8402, "ALLG00");

            //Date
            AddContentLine(6200, package, "pcdate", GDTDataTypes.Date);

            //Time
            AddContentLine(6201, package, "pctime", GDTDataTypes.Time);

            //Count of Chars
            var contentString = string.Join("", _contentLines);

            const int headerLinesLength = 29; // Lines 8000 and 8100/8004
            var lastLineLength = 7 + (_contentLines.Count > 6 ? 2 : 1) + 2; // Line 8202/8001 holding the line count
            var messageLength = headerLinesLength + contentString.Length + lastLineLength;

            //Now build the full Datensatzuebrtag.
            var gdtLines = BuildGDTLine(8000, "6310") +
                           BuildGDTLine(GDTVersion == GDTVersions.V3_0 ? 8100 : 8004, messageLength, 7) +
                           contentString +
                           BuildGDTLine(GDTVersion == GDTVersions.V3_0 ? 8202 : 8001, _contentLines.Count + 3, 1);

            return gdtLines;
        }

        private enum GDTDataTypes
        {
            String, Date, Time, Integer, FloatNumber
        }

        private string BuildGDTLine(int fieldID, int integerNumber, int minFieldLenght)
        {
            return BuildGDTLine(fieldID, Helper.Numbers.PrependZeros(integerNumber, minFieldLenght));
        }

        private string BuildGDTLine(int fieldID, string content)
        {
            return BuildGDTLine(Helper.Numbers.PrependZeros(fieldID, 4) + content);
        }

        private string BuildGDTLine(string content)
        {
            const int lengthOfLength = 3;
            const int lengthOfDelimiters = 2; // Offset from \r\n

            var length = content.Length + lengthOfLength + lengthOfDelimiters;
            return Helper.Numbers.PrependZeros(length, lengthOfLength) + content + "\r\n";
        }

        private void AddContentLine(int fieldID, PipelinePackage package, string varName, GDTDataTypes dataType, string targetUnit = null)
        {
            var globalGroup = package.Data.GlobalGroup;
            var variable = globalGroup.Variables[varName];
            if (variable == null)
            {
                _logger.Warn("Variable " + varName + " not found in package.");
                return;
            }
            var data = variable.Value;
            switch (dataType)
            {
                case GDTDataTypes.Date:
                    var datev = (DateVariableData)data;
                    AddContentLine(fieldID, datev.Date.ToString("ddMMyyyy"));
                    break;
                case GDTDataTypes.Time:
                    var timev = (TimeVariableData)data;
                    AddContentLine(fieldID, timev.Date.ToString("HHmmss"));
                    break;
                case GDTDataTypes.String:
                    AddContentLine(fieldID, variable.ValueAsString);
                    break;
                case GDTDataTypes.Integer:
                    AddContentLine(fieldID, variable.ValueAsString);
                    break;
                case GDTDataTypes.FloatNumber:
                    var lfNumber = ParsedVariableDataBase.ParsedValueToFloat(data, targetUnit);
                    AddContentLine(fieldID, Helper.Numbers.Double2InvariantString(lfNumber));
                    break;
                default:
                    throw new Exception("Unknown GDT data type");
            }
        }

        private void AddContentLine(int fieldID, int integerNumber, int minFieldLenght)
        {
            _contentLines.Add(BuildGDTLine(fieldID, integerNumber, minFieldLenght));
        }

        private void AddContentLine(int fieldID, string content)
        {
            _contentLines.Add(BuildGDTLine(fieldID, content));
        }

        private void AddContentLine(string content)
        {
            _contentLines.Add(BuildGDTLine(content));
        }

        private FileInfo GetNextFilePath()
        {
            if (Directory == null)
            {
                throw new Exception("No target directory set.");
            }

            var shortName = ShortServerName + ShortName;
            for (var i = 1; i < 1000; i++)
            {
                var name = Helper.Numbers.PrependZeros(i, 3);

                var file = ExtensionsFiles.Combine(Directory, shortName + "." + name);
                if (!file.Exists)
                    return file;
            }

            return null;
        }
        #endregion

        #region Save / Load

        protected override void InitInternal(GDTOutputPortConfiguration cfg)
        {
            base.InitInternal(cfg);

            GDTVersion = cfg.GDTVersion;
            try
            {
                Directory = new DirectoryInfo(cfg.DirectoryPath);
            }
            catch
            {
                //Directory stays unset if the path is missing or invalid.
            }

            Name = cfg.Name;
            ShortName = cfg.ShortName;

            ServerName = cfg.ServerName;
            ShortServerName = cfg.ShortServerName;

            UseFreePatterns = cfg.UseFreePatterns;

            WeightPattern = cfg.WeightPattern;
            HeightPattern = cfg.HeightPattern;
        }

        protected override void FillConfigurationInternal(GDTOutputPortConfiguration cfg)
        {

            base.FillConfigurationInternal(cfg);

            cfg.GDTVersion = GDTVersion;

            cfg.DirectoryPath = Directory?.FullName;
            cfg.Name = Name;
            cfg.ShortName = ShortName;

            cfg.ServerName = ServerName;
            cfg.ShortServerName = ShortServerName;

            cfg.UseFreePatterns = UseFreePatterns;

            cfg.WeightPattern = WeightPattern;
            cfg.HeightPattern = HeightPattern;
        }

        #endregion
    }
}
