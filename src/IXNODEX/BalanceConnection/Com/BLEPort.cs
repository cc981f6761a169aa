/*
 * Exposes a Bluetooth Low Energy device as a ComPort, identified by the numeric Bluetooth address
 * in its configuration. Opening and checking both run ConnectBLE synchronously; it finds the
 * device, picks a GATT service and probes that service's characteristics by writing to them. The
 * outcome is kept in _isConnected and _unReachable, and GetPortStatus turns it into a PortState.
 * Sending writes to the writable characteristics from the last characteristic lookup, and incoming
 * notifications are passed on to CheckResponse. Configuration changes go through
 * HandleSettingsChanged, which tears down the GATT objects with ResetAll and re-checks the port
 * unless the configuration is marked as changing.
 */
using IXNODEX.BalanceConnection.Com.Properties;
using IXNODEX.BalanceConnection.Core;
using IXNODEX.Com;
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using System.Text;
using Windows.Storage.Streams;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace IXNODEX.BalanceConnection.Com
{
    public partial class BLEPort : ComPort, IBLEPort
    {
        /// <summary>
        /// Shared by all instances; messages carry the port log ID or the configured device name to
        /// tell ports apart.
        /// </summary>
        private static readonly log4net.ILog _logger = LogManager.GetLogger(typeof(BLEPort));

        /// <summary>
        /// Service chosen by the last ConnectBLE pass; ResetAll acts only when this is set, so it
        /// also marks whether a connection was set up.
        /// </summary>
        private GattDeviceService _connectionService;
        private BLEPortConfiguration _configuration;
        /// <summary>
        /// Device created from the configured address; reused across ConnectBLE calls unless
        /// needReconnect finds it stale.
        /// </summary>
        private BluetoothLEDevice _bleDevice;
        private GattCharacteristic _readCharacteristic;
        /// <summary>
        /// Connection flag written by the probe writes, failed sends and error paths; GetPortStatus
        /// maps it to the port state.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Last sent command whose UTF-8 text contains "SIR", or null; CheckWriteOperation writes
        /// it as the probe payload instead of its default.
        /// </summary>
        private byte[] _recentlyPassedCommand;
        /// <summary>
        /// Characteristics of _connectionService from the last lookup; SendInternal searches it for
        /// a writable characteristic, so it must be set and successful before sending.
        /// </summary>
        private GattCharacteristicsResult _characteristicResult;
        /// <summary>
        /// Static, so it serializes ConnectBLE across every BLEPort instance in the process, not
        /// only within one port; its count of one allows a single connection attempt at a time.
        /// </summary>
        private static readonly SemaphoreSlim _semaphoreSlim = new SemaphoreSlim(1, 1);

        /// <summary>
        /// Service UUID fragments tried first in non-advanced mode; they are matched by substring
        /// against Guid.ToString(), so "fff0" matches "0000fff0-0000-1000-8000-00805f9b34fb".
        /// </summary>
        public readonly List<string> ConnectableServices = new List<string> { "fff0", "ffe0" };
        /// <summary>
        /// Characteristic UUID fragments accepted when probing a known service, matched by
        /// substring in the same way as the services.
        /// </summary>
        public readonly List<string> ConnectableCharacteristics = new List<string> { "fff1", "fff2", "ffe1", "ffe2" };

        public BLEPort()
        {
            // Goes through the setter so the settings-changed subscription exists from the start.
            Configuration = new BLEPortConfiguration();
        }

        public BLEPortConfiguration Configuration
        {
            get => _configuration;
            // Detaches from the old configuration before the swap so its later changes no longer
            // reach this port. Removing before adding keeps a single subscription if the same
            // object is assigned again. HandleSettingsChanged runs only when the new value
            // differs, so assigning an equal configuration does not reset the connection.
            set
            {
                if (_configuration != null) _configuration.SettingsChanged -= HandleSettingsChanged;
                bool settingsChanged = !_configuration.SafeEquals(value);
                _configuration = value;
                if (_configuration != null)
                {
                    _configuration.SettingsChanged -= HandleSettingsChanged;
                    _configuration.SettingsChanged += HandleSettingsChanged;
                    if (settingsChanged) HandleSettingsChanged();
                }
            }
        }

        /// <summary>
        /// Direct access to the connection flag; setting it opens or closes nothing and only
        /// changes what GetPortStatus reports.
        /// </summary>
        public bool ConnectionStatus { get => _isConnected; set => _isConnected = value; }

        public override string ToString() => Description;

        public override string Description
        {
            get
            {
                var suffix = ""; 
                return Configuration.GetDescription() + suffix;
            }
        }

        public override string DescriptionShort => Configuration.GetDescription();

        /// <summary>
        /// Two BLE ports are equal when both description and Bluetooth ID match ignoring case; a
        /// port of any other type is never equal.
        /// </summary>
        protected override bool EqualsPort(IComPort otherPort)
        {
            if (!(otherPort is BLEPort other)) return false;
            if (Description.EqualsCaseInsensitive(other.Description) && Configuration.BLEID.EqualsCaseInsensitive(other.Configuration.BLEID)) return true;
            return false;
        }

        /// <summary>
        /// A reset happens when the port already reported a state or while the configuration is
        /// changing, so old GATT objects are not reused with new settings. During a change no check
        /// runs, so no reconnection starts until the flag is cleared. OnStateChanged receives the
        /// state captured before the reset.
        /// </summary>
        private void HandleSettingsChanged()
        {
            var oldState = LatestState;
            if (LatestState != null || Configuration.IsConfigurationChanging)
            {
                ResetAll();
            }
            if (!Configuration.IsConfigurationChanging)
            {
                Check();
            }
            OnStateChanged(oldState);

        }

        protected override void InitInternal(ComPortConfiguration configuration)
        {
            // Only a BLEPortConfiguration is accepted; assigning it through the property triggers
            // the settings-changed handling.
            if (configuration is BLEPortConfiguration bleCfg) Configuration = bleCfg;
            else throw new Exception("No or invalid configuration given!");
            // The port starts disconnected even if the configuration setter already ran a check.
            _isConnected = false;
        }

        protected override ComPortConfiguration GetConfigurationInternal() => Configuration;

        /// <summary>
        /// While the flag is true, ConnectBLE skips connecting and closes an existing service;
        /// calling with no argument clears the flag.
        /// </summary>
        public void SetConfigurationChanging(bool status = false)
        {
            Configuration.IsConfigurationChanging = status;
        }

        protected override PortState OpenInternal()
        {

            _logger.Debug($"{PortLogID} - Opening port...");
            // ConnectBLE runs on the thread pool and is waited on, so opening blocks until the
            // attempt and its probe writes finish; ConnectBLE catches its own exceptions, so the
            // returned state comes from the flags.
            var task = Task.Run(() => ConnectBLE());
            task.Wait();
            return GetPortStatus();
        }

        /// <summary>
        /// Set when a service query reports Unreachable or when advanced settings lack a UUID;
        /// cleared once services are found or when no device object could be created. GetPortStatus
        /// prefers it over the generic "ConnErr" text.
        /// </summary>
        private bool _unReachable = false;

        protected override void InternalTick(long tickCnt)
        {
            if (ShouldBeOpen)
            {
                // Polls every tenth tick while the port should be open; exceptions are logged so
                // the tick keeps running.
                if (tickCnt % 10 == 0)
                {
                    try
                    {
                        CheckResponse(null);
                    }
                    catch (Exception ex)
                    {
                        _logger.Error($"InternalTick failed: {ex.FlatMessage()}");
                    }
                }
            }
        }


        protected override PortState CheckInternal()
        {

            // Advanced mode additionally needs all three UUIDs; without them the port is reported
            // as not configured before any Bluetooth call is made.
            if (_disposed) return PortState.Error("Port disposed");
            else if (Configuration.BLEName == null || Configuration.BLEID == null || (Configuration.AdvancedSettings && (Configuration.ServiceUUID.IsNullOrWhitespace() || Configuration.ReadCharacteristicsUUID.IsNullOrWhitespace() || Configuration.WriteCharacteristicsUUID.IsNullOrWhitespace()))) return PortState.Error("Not configured.");
            else
            {
                if (this._bleDevice != null)
                {
                    // A device that has dropped its link marks the state as ConnErr first; the
                    // reconnect attempt below then decides the returned state.
                    if (_bleDevice.ConnectionStatus != BluetoothConnectionStatus.Connected)
                    {
                        LatestState = PortState.Error("ConnErr");
                    }
                }

                var task = Task.Run(() => ConnectBLE());
                task.Wait();
                return GetPortStatus();
            }
        }

        private PortState GetPortStatus()
        {
            if (Configuration.AdvancedSettings && (Configuration.ServiceUUID.IsNullOrWhitespace() || Configuration.ReadCharacteristicsUUID.IsNullOrWhitespace() || Configuration.WriteCharacteristicsUUID.IsNullOrWhitespace()))
            {
                _unReachable = true; // weil eine eigene Konfiguration fehlt
            }
            // For example, when the port is not connected and BLEName is set, an earlier
            // Unreachable service query gives the Unreachable resource text, while any other
            // failure gives "ConnErr". The state is stored in LatestState as well as returned.
            LatestState = _isConnected ? PortState.OK() : PortState.Error(Configuration.BLEName == null ? Resources.NotConfigured : _unReachable? Resources.Unreachable : "ConnErr");
            return LatestState;
        }

        protected override Result SendInternal(byte[] bytes)
        {

            Result result = Result.Error();
                    

            _logger.Debug($"{PortLogID} - Sending the command to the port...");
            // Needs a successful characteristic lookup from ConnectBLE; otherwise the result stays
            // an error and the flags are left untouched.
            if (_isConnected && _characteristicResult != null && _characteristicResult.Status == GattCommunicationStatus.Success && _bleDevice != null)
            {
                var characteristics = _characteristicResult.Characteristics;
                foreach (var characteristic in characteristics)
                {
                    GattCharacteristicProperties properties = characteristic.CharacteristicProperties;
                    // In advanced mode only the characteristic whose UUID string equals the
                    // configured write UUID is used; otherwise every writable characteristic
                    // receives the bytes. The comparison is exact, so the configured UUID must be
                    // in the lowercase hyphenated form that Guid.ToString() produces.
                    if ((Configuration.AdvancedSettings ? characteristic.Uuid.ToString() == Configuration.WriteCharacteristicsUUID : true) && (properties.HasFlag(GattCharacteristicProperties.WriteWithoutResponse) || properties.HasFlag(GattCharacteristicProperties.Write)))
                    {
                        using (var writer = new DataWriter())
                        {
                            // Remembered before writing so that a later reconnect probe repeats
                            // this command.
                            _recentlyPassedCommand = Encoding.UTF8.GetString(bytes).Contains("SIR") ? bytes : null;
                            writer.WriteBytes(bytes);
                            var writeTask = WriteCommand(writer.DetachBuffer(), characteristic);
                            writeTask.Wait();
                            // One successful write makes the result Success and a later failed
                            // write does not undo it, but any failed write clears _isConnected so
                            // the next check reconnects.
                            if (writeTask.IsCompleted && writeTask.Result == GattCommunicationStatus.Success)
                            {
                                _logger.Debug($"{PortLogID} - Write success");
                                result = Result.Success();
                            }
                            else
                            {
                                _logger.Debug($"{PortLogID} - Write failed");
                                _isConnected = false;
                            }
                        }
                    }
                }                
            }
            else
            {
                _logger.Debug($"{PortLogID} - Device not connected");
            }
            return result;
        }

        /// <summary>
        /// Closing releases the service and the device through ResetAll and always reports success.
        /// </summary>
        protected override Result CloseInternal()
        {
                _logger.Debug($"{PortLogID} - Closing port...");
                ResetAll();
                return Result.Success();
        }

        /// <summary>
        /// Runs under the static semaphore, which the finally block releases even after a caught
        /// exception. No connection is attempted without a BLEID or while the configuration is
        /// changing.
        /// </summary>
        private async Task ConnectBLE()
        {
            await _semaphoreSlim.WaitAsync();
            try
            {
                try
                {
                    if (Configuration.BLEID != null && !Configuration.IsConfigurationChanging)
                    {
                        // The existing device is kept unless no device or service was chosen yet,
                        // the advanced service UUID changed, or the device name no longer matches
                        // the configured name.
                        bool needReconnect =
                            _bleDevice == null ||
                            _connectionService == null ||
                            (Configuration.AdvancedSettings && _connectionService != null && _connectionService.Uuid.ToString() != Configuration.ServiceUUID) ||
                            _bleDevice.Name != Configuration.BLEName;

                        if (needReconnect)
                        {
                            _bleDevice?.Dispose();
                            // BLEID is parsed as a decimal 64-bit Bluetooth address; a non-numeric
                            // ID throws, is caught below and leaves the port disconnected. A null
                            // device leads to the branch that reports the port as not connected.
                            _bleDevice = await BluetoothLEDevice.FromBluetoothAddressAsync(UInt64.Parse(Configuration.BLEID));
                        }

                        if (_bleDevice != null)
                        {
                            var serviceResult = await Task.Run(async () => await _bleDevice.GetGattServicesAsync());
                            // Service discovery runs only when the port is not yet connected; a
                            // connected port goes to the else branch, which keeps _isConnected
                            // true as long as the service query still succeeds.
                            if (!_isConnected && serviceResult.Status == GattCommunicationStatus.Success)
                            {
                                _logger.Debug($"BLE port - {Configuration.BLEName}- services found");
                                _unReachable = false;
                                var services = serviceResult.Services;
                                // Non-advanced mode first tries services whose UUID contains a
                                // known fragment, then falls back to the loop below.
                                if (!Configuration.AdvancedSettings)
                                {
                                    foreach (var item in services)
                                    {
                                        // Stops before the next service once the probes have left
                                        // the port connected; the check is made per service, so
                                        // all characteristics of the current service are still
                                        // probed.
                                        if (_isConnected) break;
                                        var service = item;
                                        var serviceUUID = service.Uuid;
                                        if (ConnectableServices.Any(serviceId => service.Uuid.ToString().Contains(serviceId)))
                                        {
                                            _connectionService = service;
                                            var characteristicsTask = Task.Run(async () => await service.GetCharacteristicsAsync());
                                            _characteristicResult = await characteristicsTask;
                                            if (!_isConnected && _characteristicResult.Status == GattCommunicationStatus.Success)
                                            {
                                                _logger.Info($"BLE port - {Configuration.BLEName}- Trying to connect known BLE services and characteristics");
                                                var characteristics = _characteristicResult.Characteristics;

                                                foreach (var characteristic in characteristics)
                                                {
                                                    GattCharacteristicProperties properties = characteristic.CharacteristicProperties;
                                                    if ((properties.HasFlag(GattCharacteristicProperties.WriteWithoutResponse) || properties.HasFlag(GattCharacteristicProperties.Write)) && ConnectableCharacteristics.Any(charId => characteristic.Uuid.ToString().Contains(charId)))
                                                    {
                                                        // A successful probe write sets _isConnected, which
                                                        // ends the service search.
                                                        await CheckWriteOperation(characteristic);
                                                    }
                                                    if ((properties.HasFlag(GattCharacteristicProperties.Notify) || properties.HasFlag(GattCharacteristicProperties.Read)) && ConnectableCharacteristics.Any(charId => characteristic.Uuid.ToString().Contains(charId)))
                                                    {
                                                        await CheckReadNotifierOperation(characteristic, properties.HasFlag(GattCharacteristicProperties.Notify));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                _logger.Debug($"{Configuration.BLEName}- Un-advanced connection - connected?" + (_characteristicResult.Status == GattCommunicationStatus.Success).ToString());
                                                if (_characteristicResult.Status != GattCommunicationStatus.Success) _isConnected = false;
                                            }

                                        }
                                    }
                                }
                                // Fallback search: advanced mode takes only the service whose UUID
                                // equals the configured one, and non-advanced mode takes any
                                // service not listed in NonConnectableServices, so known services
                                // already tried can be probed again.
                                if (!_isConnected)
                                {
                                    foreach (var item in services)
                                    {
                                        if (_isConnected) break;
                                        var service = item;
                                        var serviceUUID = service.Uuid;
                                        if (Configuration.AdvancedSettings ? service.Uuid.ToString() == Configuration.ServiceUUID : !Configuration.NonConnectableServices.Any(serviceId => service.Uuid.ToString().Contains(serviceId)))
                                        {
                                            _connectionService = service;
                                            var characteristicsTask = Task.Run(async () => await service.GetCharacteristicsAsync());
                                            _characteristicResult = await characteristicsTask;
                                            if (!_isConnected && _characteristicResult.Status == GattCommunicationStatus.Success)
                                            {
                                                _logger.Info($"BLE port {Configuration.BLEName}- Trying to connect");
                                                var characteristics = _characteristicResult.Characteristics;
                                                foreach (var characteristic in characteristics)
                                                {
                                                    GattCharacteristicProperties properties = characteristic.CharacteristicProperties;
                                                    // Advanced mode limits the write and read probes to
                                                    // the configured characteristic UUIDs; otherwise
                                                    // every characteristic with the needed properties is
                                                    // probed.
                                                    if ((properties.HasFlag(GattCharacteristicProperties.WriteWithoutResponse) || properties.HasFlag(GattCharacteristicProperties.Write)) && (!Configuration.AdvancedSettings || characteristic.Uuid.ToString() == Configuration.WriteCharacteristicsUUID))
                                                    {
                                                        await CheckWriteOperation(characteristic);
                                                    }
                                                    if ((properties.HasFlag(GattCharacteristicProperties.Notify) || properties.HasFlag(GattCharacteristicProperties.Read)) && (!Configuration.AdvancedSettings || characteristic.Uuid.ToString() == Configuration.ReadCharacteristicsUUID))
                                                    {
                                                        await CheckReadNotifierOperation(characteristic, properties.HasFlag(GattCharacteristicProperties.Notify));
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                if (_characteristicResult.Status != GattCommunicationStatus.Success) _isConnected = false;
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                _logger.Debug($"BLE port {Description}Unreachable");
                                // For example, a connected port whose query succeeds stays
                                // connected with _unReachable false, while a query with status
                                // Unreachable marks the port unreachable and disconnected.
                                _unReachable = serviceResult.Status == GattCommunicationStatus.Unreachable;
                                _isConnected = serviceResult.Status == GattCommunicationStatus.Success;
                            }
                        }
                        else
                        {
                            // With no device object for the address, the port is reported as
                            // disconnected but not as unreachable, so the state text becomes
                            // "ConnErr".
                            _logger.Debug($"BLE port {Description}Unreachable");
                            _isConnected = false;
                            _unReachable = false;
                        }
                    }
                    else
                    {
                        // When the configuration is changing and a service was in use, the
                        // connection is released so the new settings start from scratch.
                        if (Configuration.BLEName != null && Configuration.IsConfigurationChanging && _connectionService != null)
                        {
                            CloseInternal();
                        }
                        else
                        {
                            _logger.Debug($"BLE port {Description}Config error");
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure, including address parsing and GATT calls, only clears the flag;
                    // the semaphore is still released.
                    _logger.Error($"Finding Bluetooth port services by ID {ex.FlatMessage()}");
                    _isConnected = false;
                }
            }
            finally
            {
                _semaphoreSlim.Release();
            }
        }

        /// <summary>
        /// Only the managed path resets the connection and marks the port disposed, after which
        /// CheckInternal returns the disposed error; the base class is disposed in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (_disposed) return;
            try
            {
                if (disposing)
                {
                    _isConnected = false;
                    ResetAll();
                    LatestState = PortState.Error("Port disposed");
                    _disposed = true;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private bool _disposed = false;

        /// <summary>
        /// Probes a characteristic by writing the remembered "SIR" command if one was sent,
        /// otherwise a fixed default. The write status alone sets _isConnected, so each probe
        /// overwrites the result of the one before it. The debug line logs the flag before it is
        /// updated.
        /// </summary>
        private async Task CheckWriteOperation(GattCharacteristic characteristic)
        {
            try
            {
                _logger.Debug($"BLE port - {Configuration.BLEName}- checking write operation");
                var writer = new DataWriter();     
                    byte[] command = Encoding.UTF8.GetBytes("AS\r\n");
                writer.WriteBytes(_recentlyPassedCommand ?? command);                       
                var status = await characteristic.WriteValueAsync(writer.DetachBuffer());
                _logger.Debug($"BLE port{Description}Write operation succeed? {_isConnected.ToString()}");
                _isConnected = status == GattCommunicationStatus.Success;
                writer.Dispose();
                writer = null;
                command = null;
            }
            catch (Exception ex)
            {
                _isConnected = false;
                _logger.Debug($"BLE port{Description}Write operation failed" + ex.Message);
            }
        }

        /// <summary>
        /// Runs the write on the thread pool so that SendInternal can block on it with Wait.
        /// </summary>
        private Task<GattCommunicationStatus> WriteCommand(IBuffer buffer, GattCharacteristic characteristic)
        {
            GattCommunicationStatus status;
            _logger.Debug($"BLE port {Description}Initiated the Write operation");           
            return Task.Run(async () =>
            {
                status = await characteristic.WriteValueAsync(buffer);
                return status;
            });
        }

        /// <summary>
        /// Reads the current value on the thread pool and returns the raw GattReadResult, including
        /// its status.
        /// </summary>
        private Task<GattReadResult> CheckAndReadResponse(GattCharacteristic characteristic) 
        {
            GattReadResult status = null;
            return Task.Run(async () =>
            {
                _logger.Debug($"BLE port {Description}Initiated the response value reading");
                status = await characteristic.ReadValueAsync();
                _logger.Debug($"BLE port {Description}completed the response reading");
                return status;
            });
        }

        /// <summary>
        /// Does nothing when no service was chosen, so a device object created without a usable
        /// service stays in place. Otherwise it clears the characteristic data, disposes the
        /// service and the device, and drops the connection flag, so the next ConnectBLE creates a
        /// fresh device.
        /// </summary>
        private void ResetAll()
        {
            if (_connectionService != null)
            {
                _readCharacteristic = null;
                _characteristicResult = null;
                _connectionService.Dispose();
                _connectionService = null;
                _bleDevice?.Dispose();
                _bleDevice = null;
                _isConnected = false;
                _logger.Debug($"BLE port { Description }: Disconnected");
            }
        }

        /// <summary>
        /// Handles value-changed notifications from a characteristic by copying the buffer into a
        /// byte array and passing it to CheckResponse.
        /// </summary>
        private void Characteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            _logger.Debug($"BLE port - " + Configuration.BLEName + "- setting BLE data receiving event");
            var bytes = args.CharacteristicValue.ToArray();
            CheckResponse(bytes);
        }
    }
}
