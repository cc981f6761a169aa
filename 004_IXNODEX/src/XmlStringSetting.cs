/*
 * Keeps a fragment of a settings file as raw XML text. ReadXml captures the element's inner XML
 * behind an XML declaration. WriteXml strips that declaration and writes the first element back
 * unescaped, so the fragment is stored in the file as real XML rather than as an escaped string.
 */
using System;
using System.Configuration;
using System.IO;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;



namespace IXNODEX
{
    /// <summary>
    /// provide a functionality which serialize / deserialzie a xml part as real xml.
    /// this is usefull if you have a xml settings file and want to serialize a part
    /// of this xml as xml
    /// </summary>
    [Serializable, SettingsSerializeAs(SettingsSerializeAs.Xml)]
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

        public void ReadXml(XmlReader reader)
        {
            // Example: an element holding <a x="1"/> gives XML equal to the declaration followed
            // directly by <a x="1"/>.
            XML = @"<?xml version=""1.0"" encoding=""utf-8""?>" + reader.ReadInnerXml();
        }

        public void WriteXmlOldCoreNewOneIsFromBC(XmlWriter writer)
        {
            var xmlReader = new XmlTextReader(new StringReader(XML));
            // Null stops the reader from fetching external resources that the text refers to.
            xmlReader.XmlResolver = null;
            xmlReader.Read();
            xmlReader.Read();
            xmlReader.Read();
            String data = xmlReader.ReadOuterXml();
            writer.WriteRaw(data);
        }

        public void WriteXml(XmlWriter writer)
        {
            var svString = "";
            if (XML == null)
            {
                return;
            }
            using (var strRdr = new StringReader(XML))
            {
                // With CheckCharacters off, characters outside the XML character range pass
                // through instead of making the read fail.
                var settings = new XmlReaderSettings()
                {
                    IgnoreWhitespace = true,
                    IgnoreComments = true,
                    CheckCharacters = false
                };
                using (var xmlReader = XmlReader.Create(strRdr, settings))
                {
                    // MoveToContent skips any declaration and lands on the root element.
                    // ReadOuterXml then returns that element's
                    // whole markup, and anything after the first element is dropped.
                    xmlReader.MoveToContent();
                    svString = xmlReader.ReadOuterXml();
                }
            }
            writer.WriteRaw(svString);
        }
    }
}
