/*
 * Loads a package of device types and device operations from an XML preset file and merges it into
 * a user configuration. TryLoadAndImport is the entry point: LoadPackage resolves the file,
 * optionally writing it from supplied XML text, then deserializes it from a stream, and
 * ImportPackage merges device types before operations. The merge keeps entries the user has
 * modified or deleted and replaces the rest with deep clones. Communication protocols are shared
 * through the static ComProtocol registry, so device types that name the same protocol end up
 * pointing at one registered instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using IXNODEX.BalanceConnection.Devices;
using IXNODEX.BalanceConnection.Parser;

namespace IXNODEX.BalanceConnection
{
    public class PresetImportManager
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(PresetImportManager));

        public PresetImportManager() { }

        /// <summary>
        /// Only load failures are caught and logged; an exception thrown while merging in
        /// ImportPackage reaches the caller. A null package, meaning no file and no XML, ends the
        /// call quietly.
        /// </summary>
        public void TryLoadAndImport(UserConfiguration userConfiguration, string fileName, string deviceXML = null)
        {
            PresetPackage presetPackage;
            try
            {
                presetPackage = LoadPackage(fileName, deviceXML);
                if (presetPackage == null)
                {
                    return;
                }
            }
            catch (Exception ex)

            {
                _logger.Error("Couldn't import preset package!", ex);
                return;
            }
            ImportPackage(userConfiguration, presetPackage);
        }

        /// <summary>
        /// Any existing file is deleted before the XML text is parsed. A parse or save error is
        /// written to the console rather than thrown.
        /// </summary>
        public void CreateXMLFile(string fileName, string xmlString) {
            if (File.Exists(fileName))
            {
                File.Delete(fileName);
            }
            XmlDocument doc = new XmlDocument();
            try {
                doc.LoadXml(xmlString);
                doc.Save(fileName);
            }
            catch (Exception ex)
            {
                Console.WriteLine("An error occurred: " + ex.Message);
            }
        }

        /// <summary>
        /// Four cases: no file and no XML returns null; XML with no file creates the file; XML with
        /// an existing file overwrites it only when the marker file in the common application data
        /// folder is absent; with no XML, the existing file is read as it is.
        /// </summary>
        public PresetPackage LoadPackage(string fileName, string deviceXML = null)
        {
            bool presetFileMissing = !File.Exists(fileName);
            if (presetFileMissing && deviceXML.IsNullOrWhitespace()) return null;
            else {
                if (!deviceXML.IsNullOrWhitespace()) { 
                    if (presetFileMissing) {
                        CreateXMLFile(fileName, deviceXML);
                    } else {
                        string installMarker = Path.Combine(Application.CommonAppDataPath, "installV4.4.1.0.marker");
                        if (!File.Exists(installMarker)) CreateXMLFile(fileName, deviceXML);
                    }                    
                }
                using (FileStream stream = File.OpenRead(fileName))
                {
                    return LoadPackage(stream);
                }
            }            
        }

        public PresetPackage LoadPackage(Stream stream)
        {
            try
            {
                // The counter is raised before the registry is cleared and lowered in the finally
                // block, so it is restored even when deserialization throws.
                ComProtocol.LockRegister += 1;
                ComProtocol.ClearRegister();
                XmlReaderSettings settings = new XmlReaderSettings
                {
                    IgnoreWhitespace = true,
                    IgnoreComments = true,
                    CheckCharacters = false
                };
                using (XmlReader reader = XmlReader.Create(stream, settings))
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PresetPackage));
                    return (PresetPackage)serializer.Deserialize(reader);
                }
            }
            finally
            {
                ComProtocol.LockRegister -= 1;
            }
        }

        public void ImportPackage(UserConfiguration userConfiguration, PresetPackage package)
        {
            ImportDevices(userConfiguration, package.DeviceTypes);
            ImportDeviceOperations(userConfiguration, package.DeviceOperations);
        }

        /// <summary>
        /// Device types are matched through the collection's Contains, while the user's lists are
        /// matched by model name.
        /// </summary>
        private void ImportDevices(UserConfiguration userConfiguration, DeviceTypeCollection devices)
        {
            DeviceTypeCollection existingDeviceTypes = userConfiguration.DeviceTypes;
            IList<string> modifiedDeviceTypes = userConfiguration.ModifiedDeviceTypes;
            IList<string> deletedDeviceTypes = userConfiguration.DeletedDeviceTypes;
            IList<string> renamedDefaultDeviceTypes = userConfiguration.RenamedDefaultDeviceTypes;

            List<string> usedProtocolNames = new List<string>();
            foreach (IDeviceType deviceType in devices)
            {
                deviceType.Manufacturer = "IXNODEX";
                // Types the user deleted are never re-added.
                if (!deletedDeviceTypes.Contains(deviceType.ModelName))
                {
                    if (existingDeviceTypes.Contains(deviceType))
                    {
                        // A type the user modified keeps its current definition. Only its
                        // manufacturer is reset.
                        bool modified = modifiedDeviceTypes.Contains(deviceType.ModelName);
                        if (modified)
                        {
                            existingDeviceTypes.GetByName(deviceType.ModelName).Manufacturer = "IXNODEX";

                            continue;
                        }

                        existingDeviceTypes.Remove(deviceType);
                    }

                    // A clone is stored so that later changes to the configuration do not reach
                    // the package object.
                    IDeviceType clonedDeviceType = deviceType.DeepClone();
                    existingDeviceTypes.Add(clonedDeviceType);

                    if (clonedDeviceType.Protocol != null)
                    {
                        string protocolName = clonedDeviceType.Protocol.Name;
                        IComProtocol comProtocol = ComProtocol.FindByName(protocolName);
                        if (comProtocol == null)
                        {
                            ComProtocol.Register(protocolName, clonedDeviceType.Protocol);
                        }
                        else
                        {
                            // The first device type in this import that uses a protocol name
                            // decides that protocol's settings. For example, if types A and B both
                            // name an already registered protocol P, A's copy of P is copied in
                            // and B's is ignored. A protocol the user modified is never
                            // overwritten.
                            if (!usedProtocolNames.Contains(protocolName) && !userConfiguration.ModifiedProtocols.Contains(protocolName))
                            {
                                comProtocol.CopyFrom(clonedDeviceType.Protocol);
                            }

                            // The clone is pointed at the registered instance, so every device
                            // type sharing the name shares one protocol object.
                            clonedDeviceType.Protocol = comProtocol;
                        }
                        // A newly registered name is also recorded here, so a later type using the
                        // same name finds it in the registry and skips the copy.
                        usedProtocolNames.Add(protocolName);
                    }
                }
            }
            if (renamedDefaultDeviceTypes.Count > 0)
            {
                foreach (IDeviceType deviceType in existingDeviceTypes)
                {
                    if (renamedDefaultDeviceTypes.Contains(deviceType.ModelName))
                    {
                        deviceType.Manufacturer = "IXNODEX";
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same keep-or-replace rule as device types, keyed on InternalName. There is
        /// no deleted list, so every operation that is not user-modified is replaced or added.
        /// </summary>
        private void ImportDeviceOperations(UserConfiguration userConfiguration, List<DeviceOperation> deviceOperations)
        {
            List<DeviceOperation> existingDeviceOperations = userConfiguration.DeviceOperations;
            IList<string> modifiedDeviceOperations = userConfiguration.ModifiedDeviceOperations;
            foreach (DeviceOperation deviceOperation in deviceOperations)
            {
                if (existingDeviceOperations.Contains(deviceOperation))
                {
                    bool modified = modifiedDeviceOperations.Contains(deviceOperation.InternalName);
                    if (modified)
                    {
                        continue;
                    }

                    existingDeviceOperations.Remove(deviceOperation);
                }

                existingDeviceOperations.Add(deviceOperation.DeepClone());
            }
        }
    }
}
