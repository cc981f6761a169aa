using System.IO;
using System.Text;
using System.Xml;
using IXNODEX.BalanceConnection.Devices;
using log4net;

namespace IXNODEX.BalanceConnection
{
    public class PresetExportManager
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PresetExportManager));

        public PresetExportManager()
        {
        }

        public byte[] SavePackageIntoBytes(PresetPackage package)
        {
            MemoryStream memoryStream = new MemoryStream();
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(PresetPackage));
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Encoding = Encoding.UTF8;
            settings.Indent = true;
            settings.CheckCharacters = false;
            using (XmlWriter xmlWriter = XmlWriter.Create(memoryStream, settings))
            {
                serializer.Serialize(xmlWriter, package);
                return memoryStream.ToArray();
            }
        }

        public MemoryStream SavePackageIntoStream(PresetPackage package)
        {
            MemoryStream stream = new MemoryStream(SavePackageIntoBytes(package));
            stream.Seek(0L, SeekOrigin.Begin);
            return stream;
        }

        public void SavePackage(PresetPackage package, string fileName)
        {
            using (MemoryStream stream = SavePackageIntoStream(package))
            {
                File.WriteAllBytes(fileName, stream.ToArray());
            }
        }
    }
}
