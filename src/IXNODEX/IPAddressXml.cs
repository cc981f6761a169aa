/*
 * Lets an IPAddress be serialized to XML as a string attribute, with implicit conversions to and
 * from IPAddress so callers can use either type.
 */
using System.Net;
using System.Net.Sockets;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using IXNODEX;

namespace IXNODEX
{
  public class IPAddressXml
  {
    public IPAddressXml() { }

    private IPAddress _addr;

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
        if (_addr == null)
          return null;

        return _addr.ToString();
      }
      set
      {
        // Text that does not parse leaves the address null, so it then reads back as null.
        IPAddress.TryParse(value, out _addr);
      }
    }
  }
}
