/*
 * Holds a destination host and port for a network port, along with a display description. It can
 * be copied through Clone or TypedClone.
 */
using System;

namespace IXNODEX
{
    public class IPComPortSettings : IComPortSettings, ICloneable
    {
        public string DestinationHostOrIPAddress { get; set; }

        public int? DestinationPort { get; set; }

        public string PortDescription { get; set;}

        protected IPComPortSettings()
        {
        }

        public IPComPortSettings(string ipAddress, int port)
            : this()
        {
            DestinationHostOrIPAddress = ipAddress;
            DestinationPort = port;
            PortDescription = DestinationHostOrIPAddress + ":" + DestinationPort;
        }

        public object Clone()
        {
            return this.TypedClone();
        }

        public IPComPortSettings TypedClone()
        {
            // MemberwiseClone makes a shallow copy of the same runtime type.
            return (IPComPortSettings)MemberwiseClone();
        }
    }
}
