using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using IXNODEX.BalanceConnection.Com;
using IXNODEX.BalanceConnection.Com.KCP.Commands;
using IXNODEX.Com.Environment;
using IXNODEX.Com.YModem;
using IXNODEX.ForceCal.ForceMeterReaders;
using IXNODEX.StandIns;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// The 008 device library and the 003 KCP commands, each through its public call against a
    /// device stand-in (stubs/Devices) on a loopback TCP port. One class, so the jobs that need
    /// their device's fixed protocol port run one after another.
    /// </summary>
    public class DeviceLibraryTests
    {
        /// <summary>
        /// A plain TCP client as the KCP handler's port (003's own IP port is not in this build).
        /// </summary>
        private sealed class LoopbackKcpPort : IXNODEX.BalanceConnection.Com.IComPort
        {
            private readonly TcpClient _client;
            private readonly Thread _reader;

            public LoopbackKcpPort(IPAddress address, int port)
            {
                _client = new TcpClient();
                _client.Connect(address, port);
                _reader = new Thread(() =>
                {
                    var buffer = new byte[1024];
                    try
                    {
                        int n;
                        while ((n = _client.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                        {
                            var bytes = buffer.Take(n).ToArray();
                            DataReceived?.Invoke(this, bytes, new RawData(bytes));
                        }
                    }
                    catch (Exception)
                    {
                    }
                }) { IsBackground = true };
                _reader.Start();
            }

            public event IXNODEX.BalanceConnection.Com.StateChangedEventHandler StateChanged;
            public event IXNODEX.BalanceConnection.Com.DataReceivedEventHandler DataReceived;
            public event IXNODEX.BalanceConnection.Com.DataSentEventHandler DataSent;
            public int Ordering => 0;
            public string Description => "loopback";
            public string DescriptionShort => "loopback";
            public bool KeepAlive { get; set; }
            public IXNODEX.Com.PortState LatestState => IXNODEX.Com.PortState.OK();
            public bool LogEnabled { get; set; }
            public Result Close() { _client.Close(); return Result.Success(); }
            public IXNODEX.Com.PortState Check() => IXNODEX.Com.PortState.OK();
            public void SetOpen(bool enabled) { }
            public IXNODEX.Com.PortState Open(bool ensureClosed = false) => IXNODEX.Com.PortState.OK();
            public Result SimulateReceive(RawData data) => Result.Success();
            public void Dispose() => _client.Close();

            public Result Send(RawData data)
            {
                var bytes = data.AsArray;
                _client.GetStream().Write(bytes, 0, bytes.Length);
                return Result.Success();
            }
        }

        /// <summary>A KCP read whose wait is short, for the timeout case.</summary>
        private class QuickSerialRead : KCPReadSerialCommand
        {
            public QuickSerialRead() { Timeout = TimeSpan.FromMilliseconds(300); }
        }

        [Fact]
        public void KcpCommands_SendTheirTextAndParseTheAnswers()
        {
            using (var balance = new KcpBalanceStandIn())
            using (var port = new LoopbackKcpPort(balance.Address, balance.Port))
            {
                var handler = new KCPCommandHandler(port);

                var serial = new KCPReadSerialCommand();
                Assert.True(handler.ExecuteKCPOrShowFail(serial));
                Assert.Equal("WB1234567", serial.Answer.Serial);

                var filter = new KCP_JDF_Get_Command();
                handler.ExecuteKCP(filter);
                Assert.Equal(3, filter.Answer.FilterLevel);

                var adjustment = new KCP_JDA_Get_Command();
                handler.ExecuteKCP(adjustment);
                Assert.Equal(200.0, adjustment.Answer.AdjustmentWeight.ValueInUnit(), 6);

                var commands = new KCPReadI0Command();
                handler.ExecuteKCP(commands);
                Assert.Equal(new[] { "I0", "I4" }, commands.Answer.Commands.Select(c => c.CommandName));

                var setFilter = new KCP_JDF_Set_Command(5);
                Assert.True(handler.ExecuteKCPOrShowFail(setFilter));
                Assert.True(setFilter.Answer.IsSuccess);

                // An error answer: the balance refuses the adjustment weight.
                balance.Answers["JDA"] = "JDA I";
                var refused = new KCP_JDA_Get_Command();
                Assert.False(handler.ExecuteKCPOrShowFail(refused));
                Assert.Equal(KCPAnswerStatusCodes.Invalid, refused.Answer.Status);
                Assert.Null(refused.Answer.AdjustmentWeight);

                // No answer: a timeout.
                balance.Silent.Add("JDN");
                Assert.Throws<IXNODEXTimeoutException>(() => handler.ExecuteKCP(new QuickSerialRead()));

                Assert.Equal(new[] { "JDN", "JDF", "JDA", "I0", "JDF 5", "JDA", "JDN" }, balance.Requests);
            }
        }

        [Fact]
        public void Opus20Sensor_ReadsChannelValuesAndRejectsABadChecksum()
        {
            using (var sensor = new Opus20SensorStandIn(OPUS20LANReader.TCPPort))
            {
                sensor.Channels[100] = 21.5f;
                sensor.Channels[200] = 45.25f;
                var reader = new OPUS20LANReader(sensor.Address);

                Assert.Equal(21.5, reader.GetTemperature());
                Assert.Equal(45.25, reader.GetRelHumidity());

                sensor.BadChecksum = true;
                Assert.Null(reader.GetTemperature());
                Assert.Equal(new ushort[] { 100, 200, 100 }, sensor.RequestedChannels);
            }
        }

        [Fact]
        public void ClipXForceMeter_ReportsTheValueItIsSent()
        {
            using (var meter = new ForceMeterStandIn(55000) { Value = 0.51234 })
            using (var reader = new ClipXForceMeterReader(meter.Address, 50))
            {
                var received = new ManualResetEventSlim();
                ForceOrMVpVValue value = null;
                reader.ValueReceived += (date, v) => { value = v; received.Set(); };

                Assert.True(received.Wait(5000));
                Assert.Equal(0.51234, value.MV.ValueInUnit(), 6);
                Assert.Equal("SDO? 0x44f0,5", meter.Requests.First());
            }
        }

        [Fact]
        public void YModemUpload_SendsNumberedBlocksWithCrcAndCancelsOnNak()
        {
            var file = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ymodem-test.bin");
            var content = Enumerable.Range(0, 1500).Select(i => (byte)i).ToArray();
            System.IO.File.WriteAllBytes(file, content);

            using (var receiver = new YModemReceiverStandIn())
            {
                var port = new IPComPort(new IPComPortSettings(receiver.Address.ToString(), receiver.Port));
                port.Open();
                using (var uploader = new YModemFileUploader(port))
                    uploader.UploadBinaryFile(new System.IO.FileInfo(file));
                port.Close(false);

                Assert.Equal(new byte[] { 0, 1, 2, 0 }, receiver.Blocks.Select(b => b.Number));
                Assert.All(receiver.Blocks, b => Assert.True(b.CrcOk));
                Assert.Equal("ymodem-test.bin\0" + "1500", Encoding.ASCII.GetString(receiver.Blocks[0].Data).TrimEnd('\0'));
                Assert.Equal(content, receiver.Blocks[1].Data.Concat(receiver.Blocks[2].Data).Take(1500));
                Assert.Equal(1, receiver.EotCount);
                Assert.False(receiver.Cancelled);
            }

            using (var receiver = new YModemReceiverStandIn { NakAt = 1 })
            {
                var port = new IPComPort(new IPComPortSettings(receiver.Address.ToString(), receiver.Port));
                port.Open();
                using (var uploader = new YModemFileUploader(port))
                    Assert.Throws<IXNODEXException>(() => uploader.UploadBinaryFile(new System.IO.FileInfo(file)));
                Thread.Sleep(200);
                port.Close(false);

                Assert.Equal(2, receiver.Blocks.Count);
                Assert.True(receiver.Cancelled);
            }

            var silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            try
            {
                var port = new IPComPort(new IPComPortSettings("127.0.0.1", ((IPEndPoint)silent.LocalEndpoint).Port));
                port.Open();
                var upload = System.Threading.Tasks.Task.Run(() => { using (var uploader = new YModemFileUploader(port)) uploader.UploadBinaryFile(new System.IO.FileInfo(file)); });
                Assert.True(((IAsyncResult)upload).AsyncWaitHandle.WaitOne(20000), "the upload waits for ever on a device that does not answer");
                Assert.True(upload.IsFaulted);
                port.Close(false);
            }
            finally { silent.Stop(); }
        }

        [Fact]
        public void ClipboardScanner_TakesTheScanLineAndLeavesTheRest()
        {
            Exception failure = null;
            var thread = new Thread(() =>
            {
                try
                {
                    var listener = new ClipboardScannerListener();
                    IList<string> lines = null;
                    listener.NewData += args => { lines = args.AvailableLines; args.Handled = true; return true; };

                    Clipboard.SetText("#SCAN#4006381333931\nnote", TextDataFormat.UnicodeText);
                    listener.Tick();

                    Assert.Equal(new[] { "4006381333931" }, lines);
                    Assert.Equal("note", Clipboard.GetText(TextDataFormat.UnicodeText));
                }
                catch (Exception ex)
                {
                    failure = ex;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
                throw new Exception("Clipboard scan failed", failure);
        }
    }
}
