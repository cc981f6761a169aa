// Stand-in for the WinRT Bluetooth LE API (Windows.Devices.Bluetooth, .Advertisement,
// .GenericAttributeProfile, Windows.Devices.Radios, Windows.Storage.Streams, Windows.Foundation)
// and for the WinRT interop extensions of System.Runtime.WindowsRuntime.dll (IBuffer.ToArray,
// AsTask), which .NET Framework 4.8 under Mono cannot load. Only the members 003 BLEPort and
// BLEWatcher call. Its one radio and one device are there only when the balance stand-in
// (BleBalanceStandIn.cs) is set up: then the radio is on, the watcher reports the balance's
// advertisement and FromBluetoothAddressAsync gives the balance, whose GATT calls go over its link.
// Otherwise it finds no radios and no devices: the watcher never reports an advertisement and
// FromBluetoothAddressAsync gives null, so the ports' own "not found"/"unreachable" paths run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Windows.Foundation
{
    public delegate void TypedEventHandler<TSender, TResult>(TSender sender, TResult args);
}

namespace Windows.Storage.Streams
{
    public interface IBuffer
    {
        uint Capacity { get; }
        uint Length { get; set; }
    }

    /// <summary>A byte array behind IBuffer.</summary>
    public class Buffer : IBuffer
    {
        internal byte[] Data;
        public Buffer(byte[] data) { Data = data ?? new byte[0]; }
        public uint Capacity => (uint)Data.Length;
        public uint Length { get => (uint)Data.Length; set { Array.Resize(ref Data, (int)value); } }
    }

    public class DataWriter : IDisposable
    {
        private readonly List<byte> _bytes = new List<byte>();
        public void WriteBytes(byte[] value) { _bytes.AddRange(value); }
        public uint WriteString(string value) { var b = Encoding.UTF8.GetBytes(value); _bytes.AddRange(b); return (uint)b.Length; }
        public IBuffer DetachBuffer() { var b = new Buffer(_bytes.ToArray()); _bytes.Clear(); return b; }
        public void Dispose() { }
    }

    public class DataReader : IDisposable
    {
        private readonly byte[] _data;
        private DataReader(byte[] data) { _data = data; }
        public static DataReader FromBuffer(IBuffer buffer) => new DataReader(buffer.ToArrayInternal());
        public uint UnconsumedBufferLength => (uint)_data.Length;
        public void Dispose() { }
    }

    internal static class BufferHelper
    {
        internal static byte[] ToArrayInternal(this IBuffer buffer) => (buffer as Buffer)?.Data.Take((int)buffer.Length).ToArray() ?? new byte[0];
    }
}

namespace System.Runtime.InteropServices.WindowsRuntime
{
    using global::Windows.Storage.Streams;

    public static class WindowsRuntimeBufferExtensions
    {
        public static byte[] ToArray(this IBuffer source) => BufferHelper.ToArrayInternal(source);
        public static IBuffer AsBuffer(this byte[] source) => new global::Windows.Storage.Streams.Buffer(source);
    }
}

namespace System
{
    public static class WindowsRuntimeSystemExtensions
    {
        /// <summary>The stand-in's asynchronous calls already return tasks.</summary>
        public static Task<TResult> AsTask<TResult>(this Task<TResult> source, CancellationToken cancellationToken)
            => source.ContinueWith(t => t.Result, cancellationToken);
    }
}

namespace Windows.Devices.Radios
{
    public enum RadioKind { Other = 0, WiFi = 1, MobileBroadband = 2, Bluetooth = 3, FM = 4 }
    public enum RadioState { Unknown = 0, On = 1, Off = 2, Disabled = 3 }

    public class Radio
    {
        public RadioKind Kind { get; private set; }
        public RadioState State { get; private set; }
        public string Name { get; private set; }

        /// <summary>The Bluetooth radio (on) when the balance stand-in is set up, else no radios.</summary>
        public static Task<IReadOnlyList<Radio>> GetRadiosAsync()
        {
            var radios = new List<Radio>();
            if (Windows.Devices.Bluetooth.BleBalanceStandIn.IsThere)
                radios.Add(new Radio { Kind = RadioKind.Bluetooth, State = RadioState.On, Name = "Bluetooth" });
            return Task.FromResult<IReadOnlyList<Radio>>(radios);
        }
    }
}

namespace Windows.Devices.Bluetooth
{
    using Windows.Devices.Bluetooth.GenericAttributeProfile;

    public enum BluetoothConnectionStatus { Disconnected = 0, Connected = 1 }

    public class BluetoothLEDevice : IDisposable
    {
        private readonly BleBalanceStandIn _balance = new BleBalanceStandIn();
        private readonly List<GattDeviceService> _services;

        private BluetoothLEDevice()
        {
            var notify = new GattCharacteristic(_balance, BleBalanceStandIn.NotifyUuid, GattCharacteristicProperties.Notify);
            var write = new GattCharacteristic(_balance, BleBalanceStandIn.WriteUuid, GattCharacteristicProperties.Write | GattCharacteristicProperties.WriteWithoutResponse);
            _services = new List<GattDeviceService> { new GattDeviceService(_balance, BleBalanceStandIn.ServiceUuid, notify, write) };
        }

        public string Name => BleBalanceStandIn.Name;
        public ulong BluetoothAddress => BleBalanceStandIn.Address;
        public BluetoothConnectionStatus ConnectionStatus => _balance.IsConnected ? BluetoothConnectionStatus.Connected : BluetoothConnectionStatus.Disconnected;

        /// <summary>The balance stand-in for its address when it is set up; else null, as WinRT gives for an unknown address.</summary>
        public static Task<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress)
            => Task.FromResult(BleBalanceStandIn.IsThere && bluetoothAddress == BleBalanceStandIn.Address ? new BluetoothLEDevice() : null);

        /// <summary>Connects the link; the balance's services, or Unreachable when its source cannot be reached.</summary>
        public Task<GattDeviceServicesResult> GetGattServicesAsync()
            => Task.FromResult(_balance.Connect()
                ? new GattDeviceServicesResult(GattCommunicationStatus.Success, _services)
                : new GattDeviceServicesResult(GattCommunicationStatus.Unreachable, new List<GattDeviceService>()));

        public void Dispose() { _balance.Dispose(); }
    }
}

namespace Windows.Devices.Bluetooth.GenericAttributeProfile
{
    using Windows.Foundation;
    using global::Windows.Storage.Streams;

    public enum GattCommunicationStatus { Success = 0, Unreachable = 1, ProtocolError = 2, AccessDenied = 3 }

    [Flags]
    public enum GattCharacteristicProperties : uint
    {
        None = 0, Broadcast = 1, Read = 2, WriteWithoutResponse = 4, Write = 8, Notify = 16, Indicate = 32,
        AuthenticatedSignedWrites = 64, ExtendedProperties = 128, ReliableWrites = 256, WritableAuxiliaries = 512,
    }

    public enum GattClientCharacteristicConfigurationDescriptorValue { None = 0, Notify = 1, Indicate = 2 }

    public class GattDeviceServicesResult
    {
        public GattDeviceServicesResult(GattCommunicationStatus status, IReadOnlyList<GattDeviceService> services) { Status = status; Services = services; }
        public GattCommunicationStatus Status { get; }
        public IReadOnlyList<GattDeviceService> Services { get; }
    }

    public class GattCharacteristicsResult
    {
        public GattCharacteristicsResult(GattCommunicationStatus status, IReadOnlyList<GattCharacteristic> characteristics) { Status = status; Characteristics = characteristics; }
        public GattCommunicationStatus Status { get; }
        public IReadOnlyList<GattCharacteristic> Characteristics { get; }
    }

    public class GattReadResult
    {
        public GattReadResult(GattCommunicationStatus status, IBuffer value) { Status = status; Value = value; }
        public GattCommunicationStatus Status { get; }
        public IBuffer Value { get; }
    }

    public class GattValueChangedEventArgs
    {
        public GattValueChangedEventArgs(IBuffer value) { CharacteristicValue = value; Timestamp = DateTimeOffset.Now; }
        public IBuffer CharacteristicValue { get; }
        public DateTimeOffset Timestamp { get; }
    }

    public class GattDeviceService : IDisposable
    {
        private readonly BleBalanceStandIn _balance;
        private readonly List<GattCharacteristic> _characteristics;

        internal GattDeviceService(BleBalanceStandIn balance, Guid uuid, params GattCharacteristic[] characteristics)
        {
            _balance = balance;
            Uuid = uuid;
            _characteristics = characteristics.ToList();
        }

        public Guid Uuid { get; private set; }

        public Task<GattCharacteristicsResult> GetCharacteristicsAsync()
            => Task.FromResult(_balance.Connect()
                ? new GattCharacteristicsResult(GattCommunicationStatus.Success, _characteristics)
                : new GattCharacteristicsResult(GattCommunicationStatus.Unreachable, new List<GattCharacteristic>()));

        public void Dispose() { }
    }

    /// <summary>
    /// A characteristic of the balance stand-in: a notifying one raises ValueChanged with what the
    /// source sends once notifications are switched on; a writable one sends what is written to it.
    /// </summary>
    public class GattCharacteristic
    {
        private readonly BleBalanceStandIn _balance;
        private GattClientCharacteristicConfigurationDescriptorValue _configuration;

        internal GattCharacteristic(BleBalanceStandIn balance, Guid uuid, GattCharacteristicProperties properties)
        {
            _balance = balance;
            Uuid = uuid;
            CharacteristicProperties = properties;
            if (properties.HasFlag(GattCharacteristicProperties.Notify))
                balance.Notified += bytes =>
                {
                    if (_configuration == GattClientCharacteristicConfigurationDescriptorValue.Notify)
                        ValueChanged?.Invoke(this, new GattValueChangedEventArgs(new Buffer(bytes)));
                };
        }

        public Guid Uuid { get; private set; }
        public GattCharacteristicProperties CharacteristicProperties { get; private set; }
        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;

        public Task<GattCommunicationStatus> WriteValueAsync(IBuffer value)
        {
            if (!CharacteristicProperties.HasFlag(GattCharacteristicProperties.Write) && !CharacteristicProperties.HasFlag(GattCharacteristicProperties.WriteWithoutResponse))
                return Task.FromResult(GattCommunicationStatus.ProtocolError);
            return Task.FromResult(_balance.Write(value.ToArrayInternal()) ? GattCommunicationStatus.Success : GattCommunicationStatus.Unreachable);
        }

        /// <summary>The balance's characteristics are not readable (it notifies).</summary>
        public Task<GattReadResult> ReadValueAsync()
            => Task.FromResult(new GattReadResult(_balance.Connect() ? GattCommunicationStatus.ProtocolError : GattCommunicationStatus.Unreachable, null));

        public Task<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue value)
        {
            if (value == GattClientCharacteristicConfigurationDescriptorValue.Notify && !CharacteristicProperties.HasFlag(GattCharacteristicProperties.Notify)
                || value == GattClientCharacteristicConfigurationDescriptorValue.Indicate && !CharacteristicProperties.HasFlag(GattCharacteristicProperties.Indicate))
                return Task.FromResult(GattCommunicationStatus.ProtocolError);
            if (!_balance.Connect())
                return Task.FromResult(GattCommunicationStatus.Unreachable);
            _configuration = value;
            return Task.FromResult(GattCommunicationStatus.Success);
        }
    }
}

namespace Windows.Devices.Bluetooth.Advertisement
{
    using Windows.Foundation;

    public enum BluetoothLEScanningMode { Passive = 0, Active = 1, None = 2 }
    public enum BluetoothLEAdvertisementWatcherStatus { Created = 0, Started = 1, Stopping = 2, Stopped = 3, Aborted = 4 }

    public class BluetoothLEAdvertisement
    {
        public string LocalName { get; set; }
    }

    public class BluetoothLEAdvertisementReceivedEventArgs
    {
        public ulong BluetoothAddress { get; set; }
        public BluetoothLEAdvertisement Advertisement { get; set; }
    }

    /// <summary>
    /// Once started, reports the balance stand-in's advertisement every second (on a thread-pool
    /// thread) when it is set up; otherwise Received is never raised.
    /// </summary>
    public class BluetoothLEAdvertisementWatcher
    {
        private const int AdvertisingIntervalMs = 1000;
        private System.Threading.Timer _scan;

        public BluetoothLEScanningMode ScanningMode { get; set; }
        public bool AllowExtendedAdvertisements { get; set; }
        public BluetoothLEAdvertisementWatcherStatus Status { get; private set; }
        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementReceivedEventArgs> Received;

        public void Start()
        {
            Status = BluetoothLEAdvertisementWatcherStatus.Started;
            if (BleBalanceStandIn.IsThere && _scan == null)
                _scan = new System.Threading.Timer(_ => Advertised(), null, AdvertisingIntervalMs, AdvertisingIntervalMs);
        }

        public void Stop()
        {
            Status = BluetoothLEAdvertisementWatcherStatus.Stopped;
            _scan?.Dispose();
            _scan = null;
        }

        private void Advertised()
        {
            if (Status == BluetoothLEAdvertisementWatcherStatus.Started && BleBalanceStandIn.IsThere)
                Received?.Invoke(this, new BluetoothLEAdvertisementReceivedEventArgs { BluetoothAddress = BleBalanceStandIn.Address, Advertisement = new BluetoothLEAdvertisement { LocalName = BleBalanceStandIn.Name } });
        }
    }
}
