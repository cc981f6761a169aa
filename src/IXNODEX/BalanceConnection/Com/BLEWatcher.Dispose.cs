/*
 * The rest of BLEWatcher, written from its callers in BLEWatcher.cs: SetReadNotifier (subscribes
 * the connection test to the read characteristic) and DisposeDevice (stops the scan and frees the
 * device).
 */
using System;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace IXNODEX.BalanceConnection.Com
{
    public partial class BLEWatcher
    {
        /// <summary>
        /// Subscribes Characteristic_ValueChanged to a notifying characteristic; a readable one is
        /// read once, and any answer counts as a received response.
        /// </summary>
        private async Task SetReadNotifier(GattCharacteristic characteristic, bool notify)
        {
            try
            {
                if (notify)
                {
                    characteristic.ValueChanged -= Characteristic_ValueChanged;
                    characteristic.ValueChanged += Characteristic_ValueChanged;
                    await characteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
                }
                else
                {
                    var read = await characteristic.ReadValueAsync();
                    _isResponseReceived = read.Status == GattCommunicationStatus.Success && read.Value != null;
                }
            }
            catch (Exception e)
            {
                _logger.Error("SetReadNotifier: " + e.FlatMessage());
            }
        }

        /// <summary>Stops the scan and frees the device; a second call does nothing.</summary>
        protected virtual void DisposeDevice(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                DeviceWatcher.Received -= BleWatcher_Received;
                DeviceWatcher.Stop();
                ClearDevice();
            }
            _disposed = true;
        }
    }
}
