using System;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using IXNODEX;

namespace IXNODEX
{
	public static class ExtensionsXML
	{
		public static TEnum ReadElementContentAsEnum<TEnum>(this XmlReader reader)
			where TEnum : struct
		{
			var s = reader.ReadElementContentAsString();
			int num;
			if (int.TryParse(s, out num))
				return Helper.Enums.EnumFromNum<TEnum>(num);
			else
				return Helper.Enums.EnumFromString<TEnum>(s);
		}

		public static byte[] ReadContentAsBytesEncoded(this XmlReader reader)
		{
			var s = reader.ReadContentAsString();
			return Convert.FromBase64String(s);
		}

		public static string ReadContentAsStringTrimmed(this XmlReader reader)
		{
			var s = reader.ReadContentAsString();
			return s.TrimFull();
		}

		public static string ReadContentAsStringEncoded(this XmlReader reader)
		{
			var bytes = reader.ReadContentAsBytesEncoded();
			return Encoding.UTF8.GetString(bytes);
		}

		public static void WriteStringEncoded(this XmlWriter writer, string s)
		{
			var bytes = Encoding.UTF8.GetBytes(s);
			writer.WriteBase64(bytes, 0, bytes.Length);
		}

		public static void WriteStringEncoded(this XmlWriter writer, byte[] b)
		{
			writer.WriteBase64(b, 0, b.Length);
		}

		/// <summary>
		/// Serializes an object to the given XmlWriter; the object's type may be derived at runtime.
		/// </summary>
		public static void Serialize(this XmlWriter writer, object obj)
		{
			var xs = new XmlSerializer(obj.GetType());
			xs.Serialize(writer, obj);
		}

		/// <summary>
		/// Serializes an element containing the given objects to the given XmlWriter; the object's type may be derived at runtime.
		/// </summary>
		public static void Serialize(this XmlWriter writer, string name, object obj)
		{
			var xs = new XmlSerializer(obj.GetType(), new XmlRootAttribute(name));
			xs.Serialize(writer, obj);
		}

		/// <summary>
		/// Deserialize an object of the given type with XmlReader.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="type">The expected type of the serialized object.</param>
		public static object Deserialize(this XmlReader reader, Type type)
		{
			var xs = new XmlSerializer(type);
			return xs.Deserialize(reader);
		}
		
		/// <summary>
		/// Deserialize an object of the given type with XmlReader.
		/// </summary>
		/// <typeparam name="TObj">The expected type of the serialized object.</typeparam>
		public static TObj Deserialize<TObj>(this XmlReader reader)
		{
			var xs = new XmlSerializer(typeof(TObj));
			return (TObj) xs.Deserialize(reader);
		}
	}
}
