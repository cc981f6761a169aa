/*
 * Stores an XML document as a string inside an XML-serialized settings value, embedding it as real
 * markup rather than escaped text. Reading takes the element's inner markup and prefixes an XML
 * declaration; writing strips the declaration again and writes the root element raw.
 */
using System.Configuration;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection
{
    [System.Serializable]
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    public class XmlStringSetting : IXmlSerializable
    {
        public string XML { get; set; }

        public XmlStringSetting()
        {
        }

        public XmlStringSetting(string xml)
        {
            XML = xml;
        }

        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(System.Xml.XmlReader reader)
        {
            XML = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + reader.ReadInnerXml();
        }

        public void WriteXml(System.Xml.XmlWriter writer)
        {
            if (XML == null)
                return;
            string xmlString;
            using ( var stringReader = new StringReader(XML) )
            {
                var settings = new XmlReaderSettings()
                {
                    IgnoreWhitespace = true,
                    IgnoreComments = true,
                    CheckCharacters = false
                };
                using ( var xmlReader = XmlReader.Create(stringReader, settings) )
                {
                    // XML is expected to begin with a declaration: the first Read lands on it and
                    // the second on the root element, so ReadOuterXml yields exactly the root;
                    // without a declaration the second Read moves past the root.
                    xmlReader.Read();
                    xmlReader.Read();
                    xmlString = xmlReader.ReadOuterXml();
                }
            }
            writer.WriteRaw(xmlString);
        }
    }
}
