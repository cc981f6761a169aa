using System.IO;
using System.Xml;
using System.Xml.Serialization;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Parser;
using IXNODEX.BalanceConnection.Parser.Protocol;
using Xunit;

namespace IXNODEX.BalanceConnection.Tests
{
    /// <summary>
    /// Device types with their protocol written to XML and read back.
    /// </summary>
    [Collection("Core")]
    public class DeviceTypeTests
    {
        [Fact]
        public void DeviceTypes_WrittenToXmlAndReadBack()
        {
            ComProtocol.ClearEveryRegister();
            var protocol = ParserTests.WeighingProtocol();
            ComProtocol.Register(protocol.Name, protocol);
            var types = new DeviceTypeCollection();
            types.Add(new DeviceType("EW 600") { SerieName = "EW", DefaultParserType = "SerialWeightValueParser", Protocol = protocol, RS232 = new RS232Component() });
            types.Add(new DeviceType("PCB 250") { SerieName = "PCB" });

            var serializer = new XmlSerializer(typeof(DeviceTypeCollection));
            var sw = new StringWriter();
            serializer.Serialize(sw, types);
            ComProtocol.ClearEveryRegister();

            DeviceTypeCollection read;
            using (var reader = XmlReader.Create(new StringReader(sw.ToString()), new XmlReaderSettings { IgnoreWhitespace = true }))
                read = (DeviceTypeCollection)serializer.Deserialize(reader);

            Assert.Equal(2, read.Count);
            var ew = read.GetByName("ew 600");
            Assert.Equal("EW", ew.SerieName);
            Assert.Equal("SerialWeightValueParser", ew.DefaultParserType);
            Assert.NotNull(ew.RS232);
            var readProtocol = Assert.IsType<TextComProtocol>(ew.Protocol);
            Assert.True(readProtocol.HasSameSpecifications(protocol));
            Assert.Same(readProtocol, ComProtocol.FindByName("Test print-out"));
            Assert.Null(read.GetByName("PCB 250").Protocol);

            var withUnknownProtocol = sw.ToString().Replace("<Protocols>", "<Protocols><UnknownProtocol><Name>x</Name></UnknownProtocol>");
            ComProtocol.ClearEveryRegister();
            using (var reader = XmlReader.Create(new StringReader(withUnknownProtocol), new XmlReaderSettings { IgnoreWhitespace = true }))
                Assert.Equal(2, ((DeviceTypeCollection)serializer.Deserialize(reader)).Count);
        }
    }
}
