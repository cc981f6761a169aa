using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;
using System.Xml.Serialization;
using IXNODEX.BalanceConnection.Output.Properties;
using IXNODEX.Com;
using log4net;
using Exceptions = IXNODEX.ExtensionsExceptions;

namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class ODBCOutputPortConfiguration : OutputConfiguration
    {
        #region Private fields

        private string _connectionString;
        private OutputPattern _queryPattern;

        #endregion


        #region Public props
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                SetProperty(ref _connectionString, value);
            }
        }

        public OutputPattern QueryPattern
        {
            get
            {
                return _queryPattern;
            }
            set
            {
                SetProperty(ref _queryPattern, value);
            }
        }
        #endregion
    }

    public class ODBCOutputPort : OutputPortWithScenarios<ODBCOutputPortConfiguration>
    {
        #region Private fields
        private OdbcConnection _dbConnection;
        private string _connectionString;
        private OutputPattern _queryPattern;
        #endregion

        #region Public props
        public string ConnectionString
        {
            get
            {
                return _connectionString;
            }
            set
            {
                SetProperty(ref _connectionString, value);
            }
        }

        public OutputPattern QueryPattern
        {
            get
            {
                return _queryPattern;
            }
            set
            {
                SetProperty(ref _queryPattern, value);
            }
        }

        public string CurrentFilePath { get; private set; }
        #endregion

        #region Construction & Destruction

        public ODBCOutputPort() : this(null, null)
        {

        }

        private bool _disposed = false;

        public ODBCOutputPort(string connectionString, OutputPattern queryPattern)
        {
            ConnectionString = connectionString;
            QueryPattern = queryPattern;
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

        #region Main Logic
        private static readonly ILog _logger = LogManager.GetLogger(typeof(ODBCOutputPort));
        #endregion

        #region Main logic

        public override string Description
        {
            get
            {
                return Resources.ODBCOutputPortDescription;
            }
        }

        protected override Result CloseInternal()
        {
            try
            {
                if (_dbConnection != null)
                    _dbConnection.Close();
            }
            catch (Exception ex)
            {
                _logger.Error("Failed to close db connection: " + Exceptions.FlatMessage(ex));
            }
            return Result.Success();
        }

        protected override PortState CheckInternal()
        {
            if (IsConnectionOK)
                return PortState.OK();

            CloseInternal();

            return OpenConnection();
        }

        protected override void WaitTillNonPendingInternal()
        {
        }
        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            if (!package.IsParsed)
                return Result.Waiting();

            var query = QueryPattern.ApplyTo(package.Data);

            return ExecuteQuery(query);
        }
        #endregion

        #region Save / Load

        protected override void InitInternal(ODBCOutputPortConfiguration cfg)
        {
            base.InitInternal(cfg);

            ConnectionString = cfg.ConnectionString;
            QueryPattern = cfg.QueryPattern;
        }

        protected override void FillConfigurationInternal(ODBCOutputPortConfiguration cfg)
        {

            base.FillConfigurationInternal(cfg);

            cfg.ConnectionString = ConnectionString;
            cfg.QueryPattern = QueryPattern;
        }

        #endregion

        #region Private methods
        public bool IsConnectionOK
        {
            get
            {
                if (_dbConnection == null)
                    return false;

                if (_dbConnection.State == ConnectionState.Broken)
                    return false;

                if (_dbConnection.State == ConnectionState.Closed)
                    return false;

                return true;
            }
        }

        public Result ExecuteQuery(string queryString)
        {
            try
            {
                var cmd = new OdbcCommand(queryString, _dbConnection);
                cmd.ExecuteNonQuery();

                _logger.Debug("Query executed successfully: " + queryString);

                return Result.Success();
            }
            catch (Exception ex)
            {
                _logger.Error("Could not execute query: " + Exceptions.FlatMessage(ex));
                return Result.Error(Exceptions.FlatMessage(ex));
            }
        }

        private PortState OpenConnection()
        {
            try
            {
                _dbConnection = new OdbcConnection(ConnectionString);
                _dbConnection.Open();

                _logger.Info("Connection to database opened successfully.");

                return PortState.OK();
            }
            catch (Exception ex)
            {
                _logger.Error("Could not open connection: " + Exceptions.Flatten(ex));
                return PortState.Error(Exceptions.FlatMessage(ex));
            }
        }

        private static void Close(OdbcConnection con)
        {
            con.Close();
        }
        #endregion
    }
}
