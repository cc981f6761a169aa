/*
 * Stands in for a Bluetooth LE balance: the one device the WinRT stand-in (WinRTBluetooth.cs) sees.
 * It is there only when the environment variable IXNODEX_BLE_BALANCE_PORT names a TCP port on
 * this machine (127.0.0.1) where a local source listens; without it there is no radio and no
 * device. Its GATT link is a TCP connection to that source, made on the first GATT call: what the
 * source sends comes as notifications (at most 20 bytes each, a notification's payload at the
 * default ATT MTU), and what is written to the device goes to the source.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Windows.Devices.Bluetooth
{
    internal class BleBalanceStandIn : IDisposable
    {
        public const string SourcePortVariable = "IXNODEX_BLE_BALANCE_PORT";
        public const string Name = "IXNODEX BLE balance";
        public const ulong Address = 0x020000000B1EUL; // a locally administered address
        public static readonly Guid ServiceUuid = Uuid16(0xfff0), NotifyUuid = Uuid16(0xfff1), WriteUuid = Uuid16(0xfff2);
        private const int NotificationSize = 20;

        private readonly object _lock = new object();
        private TcpClient _client;
        private bool _disposed;

        /// <summary>Raised with each notification's bytes, on the link's reading thread.</summary>
        public event Action<byte[]> Notified;

        /// <summary>The source's port from the environment, or null when the balance is not set up.</summary>
        public static int? SourcePort
            => int.TryParse(Environment.GetEnvironmentVariable(SourcePortVariable), out var port) && port > 0 && port < 65536 ? port : null;

        public static bool IsThere => SourcePort.HasValue;

        /// <summary>A Bluetooth base UUID with a 16-bit short UUID.</summary>
        private static Guid Uuid16(ushort shortUuid) => new Guid($"0000{shortUuid:x4}-0000-1000-8000-00805f9b34fb");

        public bool IsConnected { get { lock (_lock) return _client != null; } }

        /// <summary>Connects to the source unless connected; false when it cannot be reached.</summary>
        public bool Connect()
        {
            lock (_lock)
            {
                if (_client != null) return true;
                var port = SourcePort;
                if (_disposed || port == null) return false;
                var client = new TcpClient();
                try
                {
                    client.Connect(IPAddress.Loopback, port.Value);
                }
                catch (SocketException)
                {
                    client.Close();
                    return false;
                }
                _client = client;
                new Thread(() => Read(client)) { IsBackground = true, Name = "BLE balance stand-in" }.Start();
                return true;
            }
        }

        /// <summary>Sends the bytes to the source; false when the link is down.</summary>
        public bool Write(byte[] bytes)
        {
            if (!Connect()) return false;
            lock (_lock)
            {
                try
                {
                    _client.GetStream().Write(bytes, 0, bytes.Length);
                    return true;
                }
                catch (Exception)
                {
                    Drop(_client);
                    return false;
                }
            }
        }

        private void Read(TcpClient client)
        {
            var buffer = new byte[4096];
            try
            {
                int n;
                var stream = client.GetStream();
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                    for (var i = 0; i < n; i += NotificationSize)
                        Notified?.Invoke(buffer.Skip(i).Take(Math.Min(NotificationSize, n - i)).ToArray());
            }
            catch (Exception)
            {
            }
            lock (_lock) Drop(client);
        }

        private void Drop(TcpClient client)
        {
            if (_client == client) _client = null;
            client.Close();
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _disposed = true;
                if (_client != null) Drop(_client);
            }
        }
    }
}
