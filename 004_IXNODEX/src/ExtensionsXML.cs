/*
 * Extension methods for XML reading and writing: enum values read from element text as a number or
 * a name, byte arrays carried as base64 text, and whole objects passed through an XmlSerializer
 * that is built anew on each call.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IXNODEX {
	public static class ExtensionsXML {

		public static TEnum ReadElementContentAsEnum<TEnum>(this XmlReader reader) where TEnum : struct
		{
			var str = reader.ReadElementContentAsString();
			int value;
			if (int.TryParse(str, out value))
			{
				// input was like "42"
				return Helper.Enums.EnumFromNum<TEnum>(value);
			}
			else
			{
				// input was like "WithHeader"
				return Helper.Enums.EnumFromString<TEnum>(str);
			}
		}

		/// <summary>
		/// This is the reading counterpart to WriteStringEncoded. The content must be valid base64,
		/// or Convert.FromBase64String throws a FormatException.
		/// </summary>
		public static byte[] ReadContentAsBytesEncoded(this XmlReader reader)
		{
			var s = reader.ReadContentAsString();
			return Convert.FromBase64String(s);
		}
		public static void WriteStringEncoded(this XmlWriter writer, byte[] b)
		{
			writer.WriteBase64(b, 0, b.Length);
		}





		/// <summary>
		/// The serializer is built from obj's runtime type, so obj must not be null. The overload
		/// below also replaces the root element name with name.
		/// </summary>
		public static void Serialize(this XmlWriter writer, object obj)
		{
			var serializer = new XmlSerializer(obj.GetType());
			serializer.Serialize(writer, obj);
		}
		public static void Serialize(this XmlWriter writer, string name, object obj) {
			var serializer = new XmlSerializer(obj.GetType(), new XmlRootAttribute(name));
			serializer.Serialize(writer, obj);
		}

		public static object Deserialize(this XmlReader reader, Type type) {
			var serializer = new XmlSerializer(type);
			return serializer.Deserialize(reader);
		}
		public static TObj Deserialize<TObj>(this XmlReader reader) {
			var serializer = new XmlSerializer(typeof(TObj));
			return (TObj)serializer.Deserialize(reader);
		}

	}
}
