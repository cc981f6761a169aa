/*
 * Scans for Bluetooth LE advertisements, reports each newly seen named device through a callback,
 * and connects to a chosen device's GATT services to list service or characteristic UUIDs or to
 * test a connection. The constructor starts an active advertisement watcher. Its Received handler
 * records devices in a static list shared by all instances and raises DeviceFoundAction once per
 * address. GetAndCheckServiceCharsOfSelectedPorts runs one call at a time under a static
 * semaphore. It opens or reuses the device and service, then either returns UUID strings or, in
 * connection-check mode, subscribes to the read characteristic, writes a start command and waits
 * two seconds for both flags. ClearDevice drops the cached device and service, and Dispose hands
 * off to DisposeDevice.
 */
using IXNODEX.BalanceConnection.Com.Properties;
using IXNODEX.BalanceConnection.Parser;
using log4net;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Bluetooth.Advertisement;
using Windows.Devices.Bluetooth.GenericAttributeProfile;
using Windows.Devices.Radios;
using Windows.Storage.Streams;

namespace IXNODEX.BalanceConnection.Com
{
    public partial class BLEWatcher : IDisposable
    {
        /// <summary>
        /// Static with a count of one, so calls to GetAndCheckServiceCharsOfSelectedPorts are
        /// serialized across every instance, not just within one.
        /// </summary>
        private static readonly SemaphoreSlim _mySemaphoreSlim = new SemaphoreSlim(1, 1);
        private static readonly ILog _logger = LogManager.GetLogger(typeof(BLEWatcher));

        /// <summary>
        /// Raised from BleWatcher_Received with the advertised name and the decimal address string
        /// of each newly seen device.
        /// </summary>
        public event Action<BLEPortConfiguration> DeviceFoundAction;

        private BluetoothLEAdvertisementWatcher DeviceWatcher { get; set; }

        private GattCharacteristicsResult _characteristicResult;
        private GattDeviceService _connectedService;
        private bool _disposed;
        private BluetoothLEDevice _bluetoothLeDevice;
        /// <summary>
        /// Set by Characteristic_ValueChanged when a notification arrives. It is read by the timer
        /// callback in CheckFunctionTypeAndReturnData.
        /// </summary>
        private bool _isResponseReceived;
        /// <summary>
        /// Holds the outcome of WriteStartCommand for the connection check.
        /// </summary>
        private bool _isWriteOperationSucceed;
        /// <summary>
        /// True after a matching service's characteristics were read successfully.
        /// CheckWhetherBLEPropertiesChanged relies on it.
        /// </summary>
        private bool _isConnected;
        /// <summary>
        /// Static, so an address reported by one watcher is skipped by every other instance.
        /// ClearDevice does not empty it.
        /// </summary>
        private static List<BluetoothLEAdvertisementReceivedEventArgs> _availableBLEDevices = new List<BluetoothLEAdvertisementReceivedEventArgs>();

        public BLEWatcher(Action<BLEPortConfiguration> DeviceReceivedAction = null)
        {
            _disposed = false;
            _bluetoothLeDevice = null;
            _isResponseReceived = false;
            _isWriteOperationSucceed = false;
            _isConnected = false;
            DeviceWatcher = new BluetoothLEAdvertisementWatcher();
            // Active scanning requests scan responses, which can carry the local name that
            // BleWatcher_Received requires.
            DeviceWatcher.ScanningMode = BluetoothLEScanningMode.Active;
            DeviceWatcher.AllowExtendedAdvertisements = true;

            if (DeviceReceivedAction != null)
            {
                DeviceFoundAction += DeviceReceivedAction;
            }

            // Attached before Start so that no advertisement is missed.
            DeviceWatcher.Received += BleWatcher_Received;

            DeviceWatcher.Start();
        }

        /// <summary>
        /// Returns NotFound when no Bluetooth radio exists, on the two-second timeout or on any
        /// error. It returns Off only for RadioState.Off; any other state, such as Disabled or
        /// Unknown, maps to On.
        /// </summary>
        public static async Task<BluetoothAvailability> CheckForBluetoothStatus()
        {
            var bluetoothAvailability = BluetoothAvailability.NotFound;
            try
            {
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(2)))
                {
                    var radios = await Radio.GetRadiosAsync().AsTask(cts.Token).ConfigureAwait(false);
                    var bluetoothRadio = radios.FirstOrDefault(radio => radio.Kind == RadioKind.Bluetooth);

                    if (bluetoothRadio != null)
                    {
                        bluetoothAvailability = bluetoothRadio.State == RadioState.Off ? BluetoothAvailability.Off : BluetoothAvailability.On;
                    }
                    else
                    {
                        bluetoothAvailability = BluetoothAvailability.NotFound;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                bluetoothAvailability = BluetoothAvailability.NotFound;
            }
            catch (Exception ex)
            {
                bluetoothAvailability = BluetoothAvailability.NotFound;
                Console.WriteLine("Error checking Bluetooth availability: " + ex.Message);
            }

            return bluetoothAvailability;
        }

        /// <summary>
        /// The return type depends on the mode. Without checkConnection in Services mode it is a
        /// List&lt;string&gt; of service UUIDs, in ReadChars or WriteChars mode a list of
        /// characteristic UUIDs, and with checkConnection a bool, so callers must cast.
        /// </summary>
        public async Task<object> GetAndCheckServiceCharsOfSelectedPorts(BLEPortConfiguration blePortConfig, BLEValueTypes bleValueType = BLEValueTypes.Services, bool checkConnection = false)
        {
            // Reset so that a previous test's flags cannot make this check succeed.
            _isWriteOperationSucceed = false;
            _isResponseReceived = false;
            List<string> characteristics = new List<string>();
            await _mySemaphoreSlim.WaitAsync();
            try
            {
                // Reopens the device when nothing is cached or when the cached service UUID or
                // device name differs from the configuration. For example, a cached service "abc"
                // against ServiceUUID "def" forces a reopen.
                if (!(_bluetoothLeDevice != null && _connectedService != null) || _connectedService.Uuid.ToString() != blePortConfig.ServiceUUID || _bluetoothLeDevice.Name != blePortConfig.BLEName)
                {
                    // A full clear happens only when properties changed. Otherwise only the device
                    // object is replaced and _connectedService is kept.
                    if (CheckWhetherBLEPropertiesChanged(blePortConfig))
                    {
                        ClearDevice();
                        _isConnected = false; // check for isConnected in watcher mode so we clear it here
                    }

                    _bluetoothLeDevice?.Dispose();
                    // BLEID is expected to be the decimal address string produced by
                    // BleWatcher_Received. ulong.Parse throws on other text, which the catch turns
                    // into the error result.
                    _bluetoothLeDevice = await BluetoothLEDevice.FromBluetoothAddressAsync(ulong.Parse(blePortConfig.BLEID));
                }

                if (_bluetoothLeDevice != null)
                {
                    GattDeviceServicesResult result = await _bluetoothLeDevice.GetGattServicesAsync();
                    object services = null;
                    // On failure services stays null, so in Services mode GetServices returns the
                    // Unreachable marker.
                    if (result.Status == GattCommunicationStatus.Success)
                    {
                        services = result.Services;
                    }
                    else if (checkConnection)
                    {
                        return false;
                    }

                    if (!checkConnection && bleValueType == BLEValueTypes.Services)
                    {
                        return GetServices(services);
                    }

                    if (services != null && blePortConfig.ServiceUUID != null)
                    {
                        var enumer = services as System.Collections.IEnumerable;
                        foreach (var service in enumer)
                        {

                            var currentService = (GattDeviceService)service;
                            // With AdvancedSettings only an exact ServiceUUID match qualifies.
                            // Otherwise any service whose UUID contains none of the
                            // NonConnectableServices strings qualifies. The loop does not stop at
                            // a match, so the last qualifying service ends up in
                            // _connectedService.
                            if (blePortConfig.AdvancedSettings ? currentService.Uuid.ToString() == blePortConfig.ServiceUUID : !blePortConfig.NonConnectableServices.Any(currentService.Uuid.ToString().Contains))
                            {
                                _connectedService = currentService;
                                _characteristicResult = await currentService.GetCharacteristicsAsync();
                                if (_characteristicResult.Status == GattCommunicationStatus.Success)
                                {
                                    // successfully connected
                                    _isConnected = true;
                                    var chars = _characteristicResult.Characteristics;
                                    // Replaces any list built from an earlier qualifying service.
                                    characteristics = GetAndCheckCharacteristics(checkConnection, blePortConfig, bleValueType, chars);
                                }
                                else
                                {
                                    // The AccessDenied marker is added only when no earlier
                                    // service produced characteristics.
                                    if (characteristics.Count == 0)
                                    {
                                        _logger.Info("Access denied - ble device is busy");
                                        characteristics.Add(Resources.AccessDenied);
                                    }

                                    _isConnected = false;
                                }
                            }
                        }
                    }

                    // isError is false here, so check mode goes on to the timed wait.
                    return await CheckFunctionTypeAndReturnData(checkConnection, characteristics, false);
                }

                // Reached when FromBluetoothAddressAsync gave no device, so check mode returns
                // false at once.
                return await CheckFunctionTypeAndReturnData(checkConnection, characteristics, true);
            }
            catch (Exception e)
            {
                _logger.Error("GetAndCheckServiceCharsOfSelectedPorts: " + e.FlatMessage());
                // In listing modes this returns whatever was collected so far, possibly an empty
                // list rather than a marker.
                return await CheckFunctionTypeAndReturnData(checkConnection, characteristics, true);
            }
            finally
            {
                // The two-second wait in CheckFunctionTypeAndReturnData happens before this
                // release, so other callers wait through it.
                _mySemaphoreSlim.Release();
            }
        }

        /// <summary>
        /// True when the connected device's name differs from BLEName, or, in advanced mode, when
        /// the cached service UUID differs from ServiceUUID.
        /// </summary>
        private bool CheckWhetherBLEPropertiesChanged(BLEPortConfiguration blePortConfig)
        {
            return
            (_isConnected && _bluetoothLeDevice != null && _bluetoothLeDevice.Name != blePortConfig.BLEName)
            ||
            (blePortConfig.AdvancedSettings && _connectedService != null && _connectedService.Uuid.ToString() != blePortConfig.ServiceUUID);
        }

        /// <summary>
        /// In check mode the result is the state of both flags at the two-second mark, not at the
        /// first arrival. For example, a successful write with no notification by then yields
        /// false. In listing modes charsList is returned unchanged.
        /// </summary>
        private async Task<object> CheckFunctionTypeAndReturnData(bool checkConnection, List<string> charsList, bool isError)
        {
            if (checkConnection)
            {
                if (isError)
                {
                    return false;
                }
                var tcs = new TaskCompletionSource<bool>();

                TimerCallback timerCallback = state =>
                {
                    bool result = _isWriteOperationSucceed && _isResponseReceived;
                    tcs.SetResult(result);
                };

                // One-shot timer: due after 2000 ms, with an infinite period so it fires once.
                var timer = new Timer(timerCallback, null, 2000, Timeout.Infinite);

                // Wait for the result or timeout
                var connectionResult = await tcs.Task;
                timer.Dispose();
                _logger.Info(connectionResult ? "BLE connection testing - connection suceed" : "BLE connection testing - connection failed");
                return connectionResult;
            }

            return charsList;
        }

        /// <summary>
        /// Characteristics are iterated as dynamic. A characteristic with both read-type and
        /// write-type flags goes through both blocks. In check mode the matched read and write
        /// characteristics are acted on and not listed.
        /// </summary>
        private List<string> GetAndCheckCharacteristics(bool checkConnection, BLEPortConfiguration blePortConfig, BLEValueTypes bleValueType, object characteristics)
        {
            var charsList = new List<string>();

            foreach (var c in characteristics as IEnumerable<dynamic>)
            {
                GattCharacteristicProperties properties = c.CharacteristicProperties;
                if (properties.HasFlag(GattCharacteristicProperties.Notify) ||
                           properties.HasFlag(GattCharacteristicProperties.Read))
                {
                    if (checkConnection && c.Uuid.ToString() == blePortConfig.ReadCharacteristicsUUID)
                    {
                        // Blocks until the subscription finishes, so notifications can arrive
                        // before the timer starts.
                        SetReadNotifier(c, properties.HasFlag(GattCharacteristicProperties.Notify)).Wait();
                    }
                    else if(bleValueType== BLEValueTypes.ReadChars)
                    {
                        charsList.Add(c.Uuid.ToString());
                    }
                }
                if (properties.HasFlag(GattCharacteristicProperties.Write) ||
                           properties.HasFlag(GattCharacteristicProperties.WriteWithoutResponse))
                {
                    if (checkConnection && c.Uuid.ToString() == blePortConfig.WriteCharacteristicsUUID)
                    {
                        // Blocks on the write so that _isWriteOperationSucceed is set before the
                        // timed wait begins.
                        Task<bool> writeTask = WriteStartCommand(c);
                        writeTask.Wait();
                        _isWriteOperationSucceed = writeTask.Result;
                    }
                    else if (bleValueType == BLEValueTypes.WriteChars)
                    {
                        charsList.Add(c.Uuid.ToString());
                    }
                }
            }

            return charsList;
        }

        /// <summary>
        /// Converts each service to its UUID string. A null or empty collection yields a single
        /// Unreachable marker instead of an empty list.
        /// </summary>
        public List<string> GetServices(object services)
        {
            var servicesList = new List<string>();
            if (services != null)
            {
                foreach (var service in services as IEnumerable<dynamic>)
                {
                    GattDeviceService dynamicService = (GattDeviceService)service;
                    servicesList.Add(dynamicService.Uuid.ToString());
                }
            }

            if (servicesList.Count == 0)
            {
                _logger.Info("Unreachable BLE device");
                servicesList.Add(Resources.Unreachable);
            }

            return servicesList;
        }

        /// <summary>
        /// Sends "S" followed by CR and LF, encoded by DataWriter. Any exception or non-Success
        /// status gives false.
        /// </summary>
        private async Task<bool> WriteStartCommand(GattCharacteristic characteristic)
        {
            try
            {
                var writer = new DataWriter();
                writer.WriteString("S\r\n");
                var result = await characteristic.WriteValueAsync(writer.DetachBuffer());
                writer.Dispose();
                return result == GattCommunicationStatus.Success;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// Any value that converts to an array, including an empty one, counts as a response; the
        /// content is not inspected.
        /// </summary>
        public void Characteristic_ValueChanged(GattCharacteristic sender, GattValueChangedEventArgs args)
        {
            try
            {
                var reader = DataReader.FromBuffer(args.CharacteristicValue);
                var bytes = args.CharacteristicValue.ToArray();
                _isResponseReceived = bytes != null;
            }
            catch (Exception e)
            {
                _logger.Error("Characteristic_ValueChanged: " + e.FlatMessage());
            }
        }

        /// <summary>
        /// Advertisements without a local name are skipped and not stored. A later scan response
        /// from the same address that does carry a name is therefore still reported.
        /// </summary>
        private void BleWatcher_Received(BluetoothLEAdvertisementWatcher sender, BluetoothLEAdvertisementReceivedEventArgs deviceInfo)
        {
            try
            {
                // Addresses are compared as decimal strings, matching the BLEID format parsed
                // later.
                if (!deviceInfo.Advertisement.LocalName.IsNullOrWhitespace() && !_availableBLEDevices.Any(x => x != null && x.BluetoothAddress.ToString() == deviceInfo.BluetoothAddress.ToString()))
                {
                    _availableBLEDevices.Add(deviceInfo);
                    DeviceFoundAction?.Invoke(new BLEPortConfiguration() { BLEName = deviceInfo.Advertisement.LocalName, BLEID = deviceInfo.BluetoothAddress.ToString() });
                }
            }
            catch (Exception e)
            {
                _logger.Error("BluetoothDeviceWatcher - Adding device listener" + e.FlatMessage());
            }
        }

        /// <summary>
        /// Disposes the service and then the device, and resets the connection flag. Errors are
        /// logged rather than thrown, so callers inside GetAndCheckServiceCharsOfSelectedPorts
        /// continue.
        /// </summary>
        public void ClearDevice()
        {
            try
            {
                _characteristicResult = null;
                _connectedService?.Dispose();
                _connectedService = null;
                _isConnected = false;
                if (_bluetoothLeDevice != null)
                {
                    _bluetoothLeDevice.Dispose();
                    _bluetoothLeDevice = null;
                }

                _connectedService = null;
            }
            catch (Exception e)
            {
                _logger.Error("ClearDevice: " + e.FlatMessage());
            }
        }

        /// <summary>
        /// Suppresses finalization after DisposeDevice has run.
        /// </summary>
        public void Dispose()
        {
            DisposeDevice(true);
            GC.SuppressFinalize(this);
        }
    }
}
