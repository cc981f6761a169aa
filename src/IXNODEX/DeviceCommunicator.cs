/*
 * Groups devices of one output type. It broadcasts value requests, settings and protocols to all
 * of them and forwards each device's readings through a single ValueReceived event.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace IXNODEX
{
    public class DeviceCommunicator<OutputType>
    {
        /// <summary>
        /// The read-only wrapper views the live list, so it reflects devices added later.
        /// </summary>
        public ReadOnlyCollection<ComDevice<OutputType>> Devices { get { return _devices.AsReadOnly(); } }

        public delegate void ValueReceivedEvent(OutputType value);

        public event ValueReceivedEvent ValueReceived;

        protected List<ComDevice<OutputType>> _devices = new List<ComDevice<OutputType>>();

        public DeviceCommunicator()
        {
        }

        public void AddDevice(ComDevice<OutputType> device)
        {
            _devices.Add(device);
            // There is no unsubscribe, so adding the same device twice forwards each of its values
            // twice.
            device.ValueReceived += (value) => device_ValueReceived(device, value);
        }

        public void RequestValueFromAll()
        {
            foreach(var device in _devices)
            {
                device.RequestValue();
            }
        }

        public void SetSettingsAll(ComSettingsSetter<OutputType> setter)
        {
            foreach(var device in _devices)
            {
                device.SetSettings(setter);
            }
        }

        public void SetComProtocolAll(ComProtocol<OutputType> protocol)
        {
            foreach(var device in _devices)
            {
                device.SetComProtocol(protocol);
            }
        }
        
        /// <summary>
        /// The sending device is passed in, but only the value is forwarded.
        /// </summary>
        protected void device_ValueReceived(ComDevice<OutputType> device, OutputType value)
        {
            if(ValueReceived != null)
                ValueReceived(value);
        }
    }
}
