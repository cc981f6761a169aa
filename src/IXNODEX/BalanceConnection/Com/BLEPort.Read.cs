/*
 * The receiving part of BLEPort, written from its callers in BLEPort.cs: CheckReadNotifierOperation
 * (the connect step for a characteristic that notifies or can be read) and CheckResponse (called
 * with the bytes of a notification, or with null from the polling tick).
 */
using System;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace IXNODEX.BalanceConnection.Com
{
    public partial class BLEPort
    {
        /// <summary>True when _readCharacteristic sends notifications, false when it must be read by the tick.</summary>
        private bool _readByNotify;

        /// <summary>
        /// Makes the characteristic the one data is read from: a notifying one is subscribed
        /// (ValueChanged → Characteristic_ValueChanged), a readable one is polled by CheckResponse.
        /// </summary>
        private async Task CheckReadNotifierOperation(GattCharacteristic characteristic, bool notify)
        {
            try
            {
                _logger.Debug($"BLE port - {Configuration.BLEName}- checking read operation (notify: {notify})");
                _readCharacteristic = characteristic;
                _readByNotify = notify;
                if (notify)
                {
                    var status = await characteristic.WriteClientCharacteristicConfigurationDescriptorAsync(GattClientCharacteristicConfigurationDescriptorValue.Notify);
                    characteristic.ValueChanged -= Characteristic_ValueChanged;
                    if (status == GattCommunicationStatus.Success)
                        characteristic.ValueChanged += Characteristic_ValueChanged;
                    else
                        _logger.Debug($"BLE port {Description}Notification setup failed: {status}");
                }
            }
            catch (Exception ex)
            {
                _logger.Debug($"BLE port{Description}Read operation failed" + ex.Message);
            }
        }

        /// <summary>
        /// Passes received bytes on as DataReceived. Called with null (from the tick), it reads a
        /// characteristic that does not notify and passes on what it holds.
        /// </summary>
        private void CheckResponse(byte[] bytes)
        {
            if (bytes == null && _isConnected && _readCharacteristic != null && !_readByNotify)
            {
                var readTask = CheckAndReadResponse(_readCharacteristic);
                readTask.Wait();
                if (readTask.Result != null && readTask.Result.Status == GattCommunicationStatus.Success && readTask.Result.Value != null)
                    bytes = readTask.Result.Value.ToArray();
            }
            if (bytes != null && bytes.Length > 0)
                OnDataReceived(new RawData(bytes));
        }
    }
}
