/*
 * Extension methods for XmlReader and XmlWriter that read enums from either a number or a name,
 * trim text, store strings as Base64 of their UTF-8 bytes, and wrap XmlSerializer.
 * ReadContentAsStringEncoded builds on ReadContentAsBytesEncoded, and WriteStringEncoded writes
 * the matching form, so text written by one reads back through the other.
 */
using System.Xml;
using System.Text;
using System;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection
{
    /// <summary>
    /// XML access helper methods (Conveniance)
    /// </summary>
    /// <remarks>
    /// Erweiterungen zur üblichen C#-Klasse XmlReader
    /// </remarks>
    public static class ExtensionsXML
    {
        public static TEnum ReadElementContentAsEnum<TEnum>(this XmlReader reader)
        {
            string s = reader.ReadElementContentAsString();

            // Versuch ist eine Zahl
            int i;
            // Content that parses as an int, such as "2", goes to EnumFromNum; any other text,
            // such as a member name, goes to EnumFromString.
            if (int.TryParse(s, out i))
            {
                return Helper.Enums.EnumFromNum<TEnum>(i);
            }
            else
            {
                return Helper.Enums.EnumFromString<TEnum>(s);
            }
        }

        /// <summary>
        /// Wichtig = TippsTricks vor Read Aufruf
        /// reader.MoveToContent(); hinzufügen, damit die XmlDeclaration nicht von ReadContentAsString erkannt wird.
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        /// <fdaidentified>FDAI 245871</fdaidentified>
        /// <fdaidentified>FDAI 246654</fdaidentified>
        public static byte[] ReadContentAsBytesEncoded(this XmlReader reader)
        {
            string encoded = reader.ReadContentAsString();
            // Convert.FromBase64String throws a FormatException when the content is not valid
            // Base64.
            return Convert.FromBase64String(encoded);
        }

        public static string ReadContentAsStringTrimmed(this XmlReader reader)
        {
            string s = reader.ReadContentAsString();
            return s.TrimFull();
        }

        public static string ReadContentAsStringEncoded(this XmlReader reader)
        {
            byte[] decoded = ReadContentAsBytesEncoded(reader);
            // The Base64 is decoded first, then the bytes are read as UTF-8, so "Hi" written as
            // "SGk=" reads back as "Hi".
            return Encoding.UTF8.GetString(decoded);
        }

        public static void WriteStringEncoded(this XmlWriter writer, string s)
        {
            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(s);
            writer.WriteBase64(bytes, 0, bytes.Length);
        }

        public static void WriteStringEncoded(this XmlWriter writer, byte[] b)
        {
            writer.WriteBase64(b, 0, b.Length);
        }

        public static void Serialize(this XmlWriter writer, object obj)
        {
            // Uses the runtime type of obj, so a derived object is written with its own members; a
            // null obj throws at GetType.
            XmlSerializer serializer = new XmlSerializer(obj.GetType());
            serializer.Serialize(writer, obj);
        }

        public static void Serialize(this XmlWriter writer, string name, object obj)
        {
            // The root element takes the given name instead of the type's default root name.
            XmlSerializer serializer = new XmlSerializer(obj.GetType(), new XmlRootAttribute(name));
            serializer.Serialize(writer, obj);
        }

        public static object Deserialize(this XmlReader reader, Type type)
        {
            XmlSerializer serializer = new XmlSerializer(type);
            return serializer.Deserialize(reader);
        }

        public static TObj Deserialize<TObj>(this XmlReader reader)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(TObj));
            return (TObj) serializer.Deserialize(reader);
        }
    }
}
