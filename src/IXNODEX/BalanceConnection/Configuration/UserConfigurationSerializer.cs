using System.IO;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Configuration
{
    /// <summary>
    /// Turns the settings that are kept in the registry into XML text and back.
    /// </summary>
    public static class UserConfigurationSerializer
    {
        public static string SerializeCentralizedConfiguration(CentralizedConfiguration configuration) => Serialize(configuration);

        public static CentralizedConfiguration DeserializeCentralizedConfiguration(string xml) => Deserialize<CentralizedConfiguration>(xml);

        public static string SerializeServiceConfiguration(WindowsServiceConfiguration configuration) => Serialize(configuration);

        public static WindowsServiceConfiguration DeserializeServiceConfiguration(string xml) => Deserialize<WindowsServiceConfiguration>(xml);

        private static string Serialize<T>(T value)
        {
            using (var writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, value);
                return writer.ToString();
            }
        }

        private static T Deserialize<T>(string xml)
        {
            using (var reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }
    }
}
