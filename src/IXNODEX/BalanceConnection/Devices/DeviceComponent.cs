/*
 * Defines the communication components a device type can carry, a serial RS232 part and IP/TCP-IP
 * parts, and lets XmlSerializer handle them through IXmlSerializable. The base class's ReadXml
 * consumes the wrapping element's start and end tags and passes only the inner content to the
 * subclass's DoReadXml. WriteXml only calls DoWriteXml, because the caller writes the wrapping
 * element. Overrides call base first in both directions, so base content always comes before
 * subclass content. DeepClone is a shallow member copy, and HasSameSpecifications matches
 * components by interface type, plus the settings for RS232.
 */
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using IXNODEX;
using IXNODEX.BalanceConnection.Parser;


namespace IXNODEX.BalanceConnection.Devices
{
	public interface IDeviceComponent
	{
		IDeviceComponent DeepClone();
		bool HasSameSpecifications(IDeviceComponent b);
	}

	public abstract class DeviceComponent : IDeviceComponent, IXmlSerializable
	{
		protected abstract void DoReadXml(XmlReader reader);
		protected abstract void DoWriteXml(XmlWriter writer);

		public XmlSchema GetSchema()
		{
			// Returning null is the usual IXmlSerializable convention when no schema is supplied.
			return null;
		}

		void IXmlSerializable.ReadXml(XmlReader reader)
		{
			// A self-closing element such as <X/> has no end tag, so only the start is consumed
			// here; calling ReadEndElement on it would throw.
			if (reader.IsEmptyElement) reader.ReadStartElement(); else
			{
				reader.ReadStartElement();

				DoReadXml(reader);

				reader.ReadEndElement();
			}
		}

		void IXmlSerializable.WriteXml(XmlWriter writer)
		{
			DoWriteXml(writer);
		}

		public abstract IDeviceComponent DeepClone();
		public abstract bool HasSameSpecifications(IDeviceComponent otherComponent);
	}

	public interface IDeviceComComponent : IDeviceComponent
	{
	}

	public abstract class DeviceComComponent : DeviceComponent, IDeviceComComponent
	{
		protected override void DoReadXml(XmlReader reader)
		{
		}

		protected override void DoWriteXml(XmlWriter writer)
		{
		}

		public override IDeviceComponent DeepClone()
		{
			// Fields are copied shallowly, so any reference-typed field is shared with the
			// original.
			return (DeviceComComponent)MemberwiseClone();
		}

		public override bool HasSameSpecifications(IDeviceComponent otherComponent)
		{
			// At this level any communication component matches any other. For example, an
			// IPComponent compared with a TCPIPComponent, or even with an RS232Component, returns
			// true because neither IP class overrides this check. A null argument fails the cast
			// and returns false.
			var otherDeviceComComponent = otherComponent as IDeviceComComponent;
			if (otherDeviceComComponent == null) return false;

			return true;
		}
	}

	public interface IRS232Component : IDeviceComComponent
	{
		IXNODEX.BalanceConnection.Com.RS232Settings RS232Settings { get; }
	}

	public class RS232Component : DeviceComComponent, IRS232Component
	{
		public IXNODEX.BalanceConnection.Com.RS232Settings RS232Settings { get; set; }

		public RS232Component()
		{
			// A component read from an empty element keeps this default, because DoReadXml is not
			// called in that case.
			RS232Settings = IXNODEX.BalanceConnection.Com.RS232Settings.IXNODEXDefault;
		}

		protected override void DoReadXml(XmlReader reader)
		{
			base.DoReadXml(reader);

			// This must read in the same order that DoWriteXml writes, which is base content first
			// and then the settings.
			RS232Settings = reader.Deserialize<IXNODEX.BalanceConnection.Com.RS232Settings>();
		}

		protected override void DoWriteXml(XmlWriter writer)
		{
			base.DoWriteXml(writer);

			writer.Serialize(RS232Settings);
		}

		public override string ToString()
		{
			return $"RS232 component ({RS232Settings})";
		}

		public override bool HasSameSpecifications(IDeviceComponent otherComponent)
		{
			if (!base.HasSameSpecifications(otherComponent)) return false;

			var otherRS232Component = otherComponent as IRS232Component;
			if (otherRS232Component == null) return false;

			// Settings are compared only after the type check passes, so a non-RS232 argument
			// never reaches this comparison.
			if (!RS232Settings.SafeEquals(otherRS232Component.RS232Settings)) return false;

			return true;
		}
	}

	public interface IIPComponent : IDeviceComComponent
	{

	}

	public class IPComponent : DeviceComComponent, IIPComponent
	{
		public override string ToString()
		{
			return "IP component";
		}
	}

	public interface ITCPIPComponent : IIPComponent
	{

	}

	public class TCPIPComponent : IPComponent, ITCPIPComponent
	{
		public override string ToString()
		{
			return "TCP/IP component";
		}
	}
}
