/*
 * Stores an XML document as a string so that it can be saved as an XML-serialized settings value.
 * Reading takes the wrapping element's inner markup and puts a UTF-8 declaration in front of it.
 * Writing parses the stored string again and writes only its root element raw, so the declaration
 * is not written out.
 */
using System;
using System.Configuration;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IXNODEX
{
    [SettingsSerializeAs(SettingsSerializeAs.Xml)]
    [Serializable]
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
        public System.Xml.Schema.XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // ReadInnerXml returns the children of the wrapping element, not the element itself.
            XML = "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + reader.ReadInnerXml();
        }

        public void WriteXmlOldCoreNewOneIsFromBC(XmlWriter writer)
        {
            var stringReader =new System.IO.StringReader(XML);
            XmlTextReader dataRead = new XmlTextReader(stringReader);
            dataRead.XmlResolver = null;
            dataRead.Read();
            dataRead.Read();
            dataRead.Read();
            // ReadOuterXml copies whatever node the three Read calls reached.
            var str = dataRead.ReadOuterXml();
            writer.WriteRaw(str);
        }

        public void WriteXml(XmlWriter writer)
        {
            // A null value writes nothing, which leaves the wrapping element empty.
            if (XML == null) return;
            string rawXml;
            using (var ms = new System.IO.StringReader(XML))
            {
                var readerSpec = new XmlReaderSettings
                {
                    IgnoreWhitespace = true,
                    IgnoreComments = true,
                    CheckCharacters = false,
                };
                using (var reader = XmlReader.Create(ms, readerSpec))
                {
                    // MoveToContent skips the declaration, so only the root element is written.
                    reader.MoveToContent();
                    rawXml = reader.ReadOuterXml();
                }
            }
            
            writer.WriteRaw(rawXml);
        }
    }

}
