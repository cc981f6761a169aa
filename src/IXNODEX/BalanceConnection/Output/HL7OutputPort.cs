using System;
using System.Collections.Generic;
using System.Configuration;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using IXNODEX.BalanceConnection.Output.Properties;
using IXNODEX.Com;
using log4net;
using Extensions = IXNODEX.ExtensionsExceptions;
using Helper = IXNODEX.Helper;

namespace IXNODEX.BalanceConnection.Output
{
    [Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class HL7OutputPortConfiguration : OutputConfiguration
    {
        private string _destinationHostOrIPAddress;
        private int _outputPort;
        private int _inputPort;
        private string _messageHeader;
        private string _messageFooter;
        [XmlIgnore]
        private Encoding _encoding;

        public string DestinationHostOrIPAddress
        {
            get => _destinationHostOrIPAddress;
            set => SetProperty(ref _destinationHostOrIPAddress, value);
        }

        public int OutputPort
        {
            get => _outputPort;
            set => SetProperty(ref _outputPort, value);
        }

        public int InputPort
        {
            get => _inputPort;
            set => SetProperty(ref _inputPort, value);
        }

        public string MessageHeader
        {
            get => _messageHeader;
            set => SetProperty(ref _messageHeader, value);
        }

        public string MessageFooter
        {
            get => _messageFooter;
            set => SetProperty(ref _messageFooter, value);
        }

        public string EncodingName
        {
            get => _encoding?.WebName;
            set => _encoding = string.IsNullOrEmpty(value) ? null : Encoding.GetEncoding(value);
        }

        [XmlIgnore]
        public Encoding Encoding
        {
            get => _encoding;
            set => SetProperty(ref _encoding, value);
        }
    }

    public class HL7OutputPort : OutputPortWithScenarios<HL7OutputPortConfiguration>
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(HL7OutputPort));

        #region Options

        private string _destinationHostOrIPAddress;
        private int _outputPort;
        private int _inputPort;
        private string _messageHeader;
        private string _messageFooter;
        private Encoding _encoding;

        #endregion

        #region Runtime vars

        private TcpListener _tcpListener;
        protected List<Socket> _connectedClients;

        #endregion


        public string DestinationHostOrIPAddress
        {
            get => _destinationHostOrIPAddress;
            set => SetProperty(ref _destinationHostOrIPAddress, value);
        }

        public int OutputPort
        {
            get => _outputPort;
            set => SetProperty(ref _outputPort, value);
        }

        public int InputPort
        {
            get => _inputPort;
            set
            {
                SetProperty(ref _inputPort, value);
                CloseListener();
            }
        }

        public string MessageHeader
        {
            get => _messageHeader;
            set => SetProperty(ref _messageHeader, value);
        }

        public string MessageFooter
        {
            get => _messageFooter;
            set => SetProperty(ref _messageFooter, value);
        }

        public Encoding Encoding
        {
            get => _encoding;
            set => SetProperty(ref _encoding, value);
        }

        #region Construction & Destruction

        private bool _disposed = false;
        private object _latestListenerLock = new object();

        public HL7OutputPort()
        {
            _destinationHostOrIPAddress = "127.0.0.1";
            _outputPort = 5000;
            _inputPort = 5001;
            _messageHeader = "0b";
            _messageFooter = "1c 0d";
            _encoding = Encoding.UTF8;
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

        public override string Description => Resources.HL7OutputPortDescription;

        protected override Result CloseInternal()
        {
            CloseListener();
            return Result.Success();
        }

        protected override PortState CheckInternal()
        {
            if (Enabled)
                EnsureListener();
            else
                CloseListener();

            TryAcceptClient();

            ReadClients();

            return PortState.OK();
        }

        private void EnsureListener()
        {
            lock (_latestListenerLock)
            {
                if (_tcpListener == null)
                {
                    try
                    {
                        _tcpListener = new TcpListener(IPAddress.Any, InputPort);
                        _tcpListener.Start();
                    }
                    catch (Exception ex)
                    {
                        _logger.Error("Could not initialize tcp listener", ex);
                    }
                }
            }
        }


        public const string SendingApplication = "IXNODEX_BALANCECONNECTION^balanceconnection.names.vendor.example^DNS";
        
        private void TryAcceptClient()
        {
            if (_tcpListener == null || !_tcpListener.Pending())
                return;


            var testSocket = _tcpListener.AcceptSocket();
            if (testSocket == null)
                return;

            _logger.Warn(PortLogID + " - Accepted client: " + testSocket.RemoteEndPoint?.ToString());

            if (_connectedClients == null)
                _connectedClients = new List<Socket>();

            _connectedClients.Add(testSocket);
        }

        private void ReadClients()
        {
            if (_connectedClients == null)
                return;

            foreach (var socket in _connectedClients)
            {
                if (socket.Available == 0)
                    continue;

                var buffer = new byte[8192];
                var size = socket.Receive(buffer);
                if (size > 0)
                {
                    var rawData = new RawData(buffer, size);
                    _logger.Warn(PortLogID+" - Received data from " + socket.RemoteEndPoint + ": " + rawData);
                }
            }
        }

        private void CloseListener()
        {
            lock (_latestListenerLock)
            {
                if (_tcpListener != null)
                {
                    _tcpListener.Stop();
                    _tcpListener = null;
                }
            }
        }

        protected override void WaitTillNonPendingInternal()
        {
        }

        protected override Result ProcessPackageInternalDefaultScenario(PipelinePackage package)
        {
            if (!package.IsParsed)
                return Result.Waiting();

            var bytes = BuildHL7Bytes(package);

            try
            {
                var tcpClient = new TcpClient(DestinationHostOrIPAddress, OutputPort);
                tcpClient.Client.Send(bytes.ToArray());

                Thread.Sleep(2000);
                string receivedAnswer = null;
                try
                {
                    var buffer = new byte[50000];
                    tcpClient.Client.Receive(buffer);
                    receivedAnswer = Encoding.GetString(buffer);
                }
                catch
                {
                    _logger.Error("Receive after send failed:\n\n" + receivedAnswer);
                }

                tcpClient.Close();
                return Result.Success();
            }
            catch (Exception ex)
            {
                return Result.Error("Could not send bytes to destination.", Extensions.FlatMessage(ex));
            }
        }

        private List<byte[]> _hl7Segments;
        private const string HL7LineSeparator = "\r";
        private DateTime _dateOfMessage;

        private List<byte> BuildHL7Bytes(PipelinePackage package)
        {
            _hl7Segments = new List<byte[]>();

            AddMSHSegment();
            AddPIDSegment();
            AddOBRSegment();

            AddOBXSegment(package, "weight", "kg");
            AddOBXSegment(package, "height", "cm");

            var list = new List<byte>();

            try
            {
                list.AddRange(MessageHeader.HexStringToBytes());

                foreach (var segment in _hl7Segments)
                {
                    list.AddRange(segment);
                }

                list.AddRange(MessageFooter.HexStringToBytes());

                return list;
            }
            catch (Exception ex)
            {
                _logger.Error("Could not write hex string to bytes", ex);
                return null;
            }
        }

        private void AddMSHSegment()
        {
            var guid = Guid.NewGuid();
            _dateOfMessage = DateTime.Now;
            
            var msh = "MSH|^~\\&|IXNODEX_BALANCECONNECTION^balanceconnection.names.vendor.example^DNS||||" +
                      _dateOfMessage.ToString("yyyyMMddHHmmss") + "||ORU^R01|" + guid +
                      "|P|2.6||||||" + Encoding.EncodingName + HL7LineSeparator;


            _hl7Segments.Add(Encoding.GetBytes(msh));
        }

        private void AddPIDSegment()
        {
            var pid = "PID|||0||^|||" + HL7LineSeparator;

            _hl7Segments.Add(Encoding.GetBytes(pid));
        }

        private void AddOBRSegment()
        {
            var guid = Guid.NewGuid();

            var obr = "OBR||" + guid +
                      "^IXNODEX_BALANCECONNECTION^balanceconnection.names.vendor.example^DNS|" + guid +
                      "^IXNODEX_BALANCECONNECTION^balanceconnection.names.vendor.example^DNS|69647^MDC_DEV_SPEC_PROFILE_SCALE^MDC|||" +
                      _dateOfMessage.ToString("yyyyMMddHHmmss") + "||||||||||||||||||F" + HL7LineSeparator;

            _hl7Segments.Add(Encoding.GetBytes(obr));
        }

        private void AddOBXSegment(PipelinePackage package, string varName, string targetUnit)
        {
            var globalGroup = package.Data.GlobalGroup;
            var variable = globalGroup.Variables[varName];
            if (variable == null)
            {
                _logger.Warn("Variable " + varName + " not found in package.");
                return;
            }

            var id = _hl7Segments.Count - 2;
            string code;
            string unit;
            if (varName.SafeEquals("weight"))
            {
                code = "188736^MDC_MASS_BODY_ACTUAL^MDC";
                unit = "263875^MDC_DIM_KILO_G^MDC";
            }
            else if (varName.SafeEquals("height"))
            {
                code = "188740^MDC_LEN_BODY_ACTUAL^MDC";
                unit = "263441^MDC_DIM_CENTI_M^MDC";
            }
            else
                throw new Exception("Variable: " + varName + " not supported.");

            var floatNumber = ParsedVariableDataBase.ParsedValueToFloat(variable.Value, targetUnit);
            var obx = "OBX|" + id + "|NM|" + code + "||" + Helper.Numbers.Double2InvariantString(floatNumber) +
                      "|" + unit + "|||||F||||||Manual entry" + HL7LineSeparator;

            _hl7Segments.Add(Encoding.GetBytes(obx));
        }

        #endregion


        #region Save / Load

        protected override void InitInternal(HL7OutputPortConfiguration cfg)
        {
            base.InitInternal(cfg);

            DestinationHostOrIPAddress = cfg.DestinationHostOrIPAddress;
            OutputPort = cfg.OutputPort;
            InputPort = cfg.InputPort;

            MessageHeader = cfg.MessageHeader;
            MessageFooter = cfg.MessageFooter;
            Encoding = cfg.Encoding;
        }

        protected override void FillConfigurationInternal(HL7OutputPortConfiguration cfg)
        {
            base.FillConfigurationInternal(cfg);

            cfg.DestinationHostOrIPAddress = DestinationHostOrIPAddress;
            cfg.OutputPort = OutputPort;
            cfg.InputPort = InputPort;

            cfg.MessageHeader = MessageHeader;
            cfg.MessageFooter = MessageFooter;

            cfg.Encoding = Encoding;
        }

        #endregion
    }
}
