/*
 * Lets an IPAddress be stored in XML as an Address attribute and converts implicitly to and from
 * IPAddress.
 */
using System.Net;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection
{
    public class IPAddressXml
    {
        private IPAddress _addr;

        public IPAddressXml()
        {
        }

        public IPAddressXml(IPAddress c)
        {
            _addr = c;
        }

        public static implicit operator IPAddress(IPAddressXml x)
        {
            return x._addr;
        }
        public static implicit operator IPAddressXml(IPAddress c)
        {
            return new IPAddressXml(c);
        }

        [XmlAttribute]
        public string Address
        {
            get
            {
                if ( _addr == null ) return null;
                return _addr.ToString();
            }
            set
            {
                // Unparsable, empty or null text leaves the address null, because TryParse sets
                // its out value to null on failure, and the getter then returns null as well.
                IPAddress.TryParse(value, out _addr);
            }
        }
    }
}
