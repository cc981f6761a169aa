// Stand-in for the WinRT Bluetooth LE API (Windows.Devices.Bluetooth, .Advertisement,
// .GenericAttributeProfile, Windows.Devices.Radios, Windows.Storage.Streams, Windows.Foundation)
// and for the WinRT interop extensions of System.Runtime.WindowsRuntime.dll (IBuffer.ToArray,
// AsTask), which .NET Framework 4.8 under Mono cannot load. Only the members 003 BLEPort and
// BLEWatcher call. It finds no radios and no devices: the watcher never reports an advertisement
// and FromBluetoothAddressAsync gives null, so the ports' own "not found"/"unreachable" paths run.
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

        /// <summary>No radios here.</summary>
        public static Task<IReadOnlyList<Radio>> GetRadiosAsync() => Task.FromResult<IReadOnlyList<Radio>>(new List<Radio>());
    }
}

namespace Windows.Devices.Bluetooth
{
    using Windows.Devices.Bluetooth.GenericAttributeProfile;

    public enum BluetoothConnectionStatus { Disconnected = 0, Connected = 1 }

    public class BluetoothLEDevice : IDisposable
    {
        public string Name { get; private set; }
        public ulong BluetoothAddress { get; private set; }
        public BluetoothConnectionStatus ConnectionStatus { get; private set; }

        /// <summary>No device is ever found: gives null, as WinRT does for an unknown address.</summary>
        public static Task<BluetoothLEDevice> FromBluetoothAddressAsync(ulong bluetoothAddress) => Task.FromResult<BluetoothLEDevice>(null);

        public Task<GattDeviceServicesResult> GetGattServicesAsync()
            => Task.FromResult(new GattDeviceServicesResult(GattCommunicationStatus.Unreachable, new List<GattDeviceService>()));

        public void Dispose() { }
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
        public Guid Uuid { get; private set; }
        public Task<GattCharacteristicsResult> GetCharacteristicsAsync()
            => Task.FromResult(new GattCharacteristicsResult(GattCommunicationStatus.Unreachable, new List<GattCharacteristic>()));
        public void Dispose() { }
    }

    public class GattCharacteristic
    {
        public Guid Uuid { get; private set; }
        public GattCharacteristicProperties CharacteristicProperties { get; private set; }
        public event TypedEventHandler<GattCharacteristic, GattValueChangedEventArgs> ValueChanged;
        public Task<GattCommunicationStatus> WriteValueAsync(IBuffer value) => Task.FromResult(GattCommunicationStatus.Unreachable);
        public Task<GattReadResult> ReadValueAsync() => Task.FromResult(new GattReadResult(GattCommunicationStatus.Unreachable, null));
        public Task<GattCommunicationStatus> WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue value)
            => Task.FromResult(GattCommunicationStatus.Unreachable);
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

    /// <summary>Scans nothing: Received is never raised.</summary>
    public class BluetoothLEAdvertisementWatcher
    {
        public BluetoothLEScanningMode ScanningMode { get; set; }
        public bool AllowExtendedAdvertisements { get; set; }
        public BluetoothLEAdvertisementWatcherStatus Status { get; private set; }
        public event TypedEventHandler<BluetoothLEAdvertisementWatcher, BluetoothLEAdvertisementReceivedEventArgs> Received;
        public void Start() { Status = BluetoothLEAdvertisementWatcherStatus.Started; }
        public void Stop() { Status = BluetoothLEAdvertisementWatcherStatus.Stopped; }
    }
}
