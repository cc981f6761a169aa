/*
 * Turns XML text into a command sequence and back, both through the concrete BCCommandSequence
 * type, and wraps an output port in a new command context.
 */
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using IXNODEX.BalanceConnection.Output;

namespace IXNODEX.BalanceConnection
{
	public class BCCommandStuffFactory : IBCCommandStuffFactory
	{
		public IBCCommandSequence BuildCommandSequenceFromDesc(string desc)
		{
			using (StringReader input = new StringReader(desc))
			{
				// With CheckCharacters off, characters outside the XML range pass through instead
				// of throwing, as on the writer below.
				XmlReaderSettings xmlReaderSettings = new XmlReaderSettings
				{
					IgnoreWhitespace = true,
					IgnoreComments = true,
					CheckCharacters = false
				};
				using (XmlReader xmlReader = XmlReader.Create(input, xmlReaderSettings))
					return (BCCommandSequence)new XmlSerializerWithCallbacks(typeof(BCCommandSequence)).Deserialize(xmlReader);
			}
		}

		public string SerializeCommandSequenceToDesc(IBCCommandSequence cs)
		{
			XmlWriterSettings settings = new XmlWriterSettings()
			{
				Encoding = System.Text.Encoding.UTF8,
				CheckCharacters = false
			};
			// The serializer is bound to BCCommandSequence, so cs must be that type or a subclass
			// it knows.
			var serializer = new XmlSerializer(typeof(BCCommandSequence));
			var sb = new System.Text.StringBuilder();
			using (XmlWriter writer = XmlWriter.Create(sb, settings))
			{
				serializer.Serialize(writer, cs);
				// Flushing pushes buffered output into sb before it is read.
				writer.Flush();
				return sb.ToString();
			}
		}

		public IBCCommandContext BuildCommandContextForOutputPort(IXNODEX.BalanceConnection.Output.IOutputPort outputPort)
		{
			return new BCCommandContext { OutputPort = outputPort };
		}
	}
}
