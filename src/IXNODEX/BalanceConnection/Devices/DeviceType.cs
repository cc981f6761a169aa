/*
 * Describes a balance model, with its identifying strings, image, supported operations, protocol
 * and optional RS232 and IP components. The class writes its XML by hand. ReadXml takes the Name,
 * Serie and DefaultParserType attributes from the wrapping element, then DoReadXml reads the child
 * elements in the order DoWriteXml writes them: MainImage as PNG bytes, RS232Component,
 * IPComponent, then the protocol name. Equality and the hash code depend on ModelName alone, while
 * HasSameSpecifications compares only the components. AvailableOperations is never written to XML,
 * so after reading it is the empty list created by the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Drawing;
using System.Linq;
using IXNODEX;
using static IXNODEX.Helper;


namespace IXNODEX.BalanceConnection.Devices
{
	public interface IDeviceType
	{
		string Manufacturer { get; set; }
		string ModelName { get; set; }
		string SerieName { get; set; }
		string DefaultParserType { get; set; }
		Image MainImage { get; set; }
		List<DeviceOperation> AvailableOperations { get; set; }
		Parser.IComProtocol Protocol { get; set; }
		IRS232Component RS232 { get; set; }
		IIPComponent IP { get; set; }

		IDeviceType DeepClone();
		bool HasSameSpecifications(IDeviceType otherDevice);

		string AvailableComponents { get; }
	}


	[Serializable]
	public class DeviceType : IDeviceType, IXmlSerializable
	{
		public string Manufacturer { get; set; }
		public string ModelName { get; set; }
		public string SerieName { get; set; }
		public string DefaultParserType { get; set; }
		public Image MainImage { get; set; }

		public List<DeviceOperation> AvailableOperations { get; set; }

		public Parser.IComProtocol Protocol { get; set; }
		public IRS232Component RS232 { get; set; }
		public IIPComponent IP { get; set; }

		/// <summary>
		/// Both constructors pass through here, so AvailableOperations starts non-null.
		/// </summary>
		protected DeviceType()
		{
			AvailableOperations = new List<DeviceOperation>();
		}

		public DeviceType(string modelName) : this()
		{
			ModelName = modelName;
		}

		public virtual string AvailableComponents
		{
			get
			{
				// Starting from null and appending gives "RS232" for RS232 only, "IP/Ethernet" for
				// IP only, and "RS232, IP/Ethernet" for both. With neither component the result
				// stays null.
				string av = null;
				if (RS232 != null) av += "RS232";
				if (IP != null)
				{
					if (av != null) av += ", ";
					av += "IP/Ethernet";
				}

				return av;
			}
		}

		public XmlSchema GetSchema()
		{
			return null;
		}

		protected virtual void DoReadXml(XmlReader reader)
		{
			// Children are matched with sequential ifs rather than a loop, so they must appear in
			// the order DoWriteXml writes them. An absent element is passed over because its name
			// check simply fails.
			if (reader.Name == "MainImage")
			{
				reader.ReadStartElement();
				byte[] imageBytes = reader.ReadContentAsBytesEncoded();
				reader.ReadEndElement();

				// The stream stays open because Image.FromStream needs it for the lifetime of the
				// image.
				var ms = new System.IO.MemoryStream(imageBytes);
				var image = Image.FromStream(ms);

				MainImage = image;
			}

			if (reader.Name == "RS232Component")
				RS232 = reader.Deserialize<RS232Component>();

			if (reader.Name == "IPComponent")
				IP = reader.Deserialize<IPComponent>();

			if (reader.Name == "Protocol")
			{
				string protoName = reader.ReadElementContentAsString();
				// Only the protocol name is stored, and the instance is resolved through
				// ComProtocol.FindByName.
				Protocol = Parser.ComProtocol.FindByName(protoName);
			}
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			// Attributes must be read before ReadStartElement, because after that call the reader
			// has moved past the element's attributes.
			ModelName = reader.GetAttribute("Name");
			SerieName = reader.GetAttribute("Serie");
			DefaultParserType = reader.GetAttribute("DefaultParserType");

			if (reader.IsEmptyElement) reader.ReadStartElement(); else
			{
				reader.ReadStartElement();

				DoReadXml(reader);

				reader.ReadEndElement();
			}
		}

		protected virtual void DoWriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("Name", ModelName);
			writer.WriteAttributeString("Serie", SerieName);
			writer.WriteAttributeString("DefaultParserType", DefaultParserType);

			if (MainImage != null)
			{
				System.IO.MemoryStream ms = new System.IO.MemoryStream();

				// The image is always re-encoded as PNG, whatever its original format was.
				MainImage.Save(ms, System.Drawing.Imaging.ImageFormat.Png);
				byte[] imageBytes = ms.ToArray();

				writer.WriteStartElement("MainImage");
				writer.WriteStringEncoded(imageBytes);
				writer.WriteEndElement();
			}

			if (RS232 != null) writer.Serialize("RS232Component", RS232);
			if (IP != null) writer.Serialize("IPComponent", IP);
			// Only Protocol.Name is written, which mirrors the by-name lookup used when reading.
			if (Protocol != null) writer.WriteElementString("Protocol", Protocol.Name);
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			DoWriteXml(writer);
		}


		/// <summary>
		/// Two devices with the same ModelName are equal even when their components or protocol
		/// differ. GetHashCode below also uses only ModelName, so the two stay consistent.
		/// </summary>
		public override bool Equals(object obj)
		{
			if (ReferenceEquals(this, obj)) return true;

			var otherDevice = obj as DeviceType;
			if (otherDevice == null) return false;

			return
				(otherDevice.ModelName == ModelName);
		}

		public override int GetHashCode()
		{
			int hashCode = ModelName != null ? ModelName.GetHashCode() : 0;

			return hashCode;
		}

		public virtual IDeviceType DeepClone()
		{
			// MemberwiseClone shares MainImage and the strings with the original. The operations
			// list is then replaced with a new list, but the DeviceOperation items in it are still
			// shared.
			DeviceType clone = (DeviceType)MemberwiseClone();

			if (AvailableOperations != null) clone.AvailableOperations = new List<DeviceOperation>(AvailableOperations);

			if (RS232 != null) clone.RS232 = (IRS232Component)RS232.DeepClone();
			if (IP != null) clone.IP = (IIPComponent)IP.DeepClone();

			if (Protocol != null) clone.Protocol = Protocol.DeepClone();

			return clone;
		}

		public override string ToString()
		{
			if (ModelName.IsNullOrWhitespace()) return "Device";

			return ModelName;
		}


		public bool HasSameSpecifications(IDeviceType otherDevice)
		{
			// otherDevice must be non-null. Names, protocol and operations are not compared here.
			if (!HasSameComponentSpecification(RS232, otherDevice.RS232)) return false;
			if (!HasSameComponentSpecification(IP, otherDevice.IP)) return false;

			return true;
		}

		private bool HasSameComponentSpecification(IDeviceComponent a, IDeviceComponent b)
		{
			// Both null gives true, and only a null gives false. A non-null a with a null b
			// reaches the component's own check, whose type cast fails and returns false.
			if (a == null) return b == null;
			return a.HasSameSpecifications(b);
		}
	}
}
