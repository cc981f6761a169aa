/*
 * Keeps device types in a dictionary keyed by lower-cased model name, so lookups, adds and
 * removals ignore case and a later add replaces an earlier one of the same name. WriteXml emits a
 * Protocols element, holding the protocols used by device types followed by the other registered
 * protocols, then a Devices element with every device type. ReadXml walks those sections in any
 * order. It registers each protocol in the global ComProtocol registry unless its name is already
 * there, and adds each device type whose element name matches an implementing class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;
using static IXNODEX.Helper;
using IXNODEX.BalanceConnection.Parser;

namespace IXNODEX.BalanceConnection.Devices
{
    /// <summary>
    /// A lsit of devicetype objects.
    /// The type name is the key and no duplicate type names are allowed.
    /// </summary>
    public class DeviceTypeCollection : IDeviceTypeCollection, IXmlSerializable
    {
		static private readonly ILog _logger = LogManager.GetLogger(typeof(DeviceTypeCollection));

        #region member variables

        /// <summary>
        /// Keys are always ModelName.ToLower(); every method lower-cases before touching the
        /// dictionary, so keys stay consistent.
        /// </summary>
        private Dictionary<string, IDeviceType> _dict = new Dictionary<string, IDeviceType>();

        #endregion
        #region construction

        public DeviceTypeCollection() { }
        #endregion

        #region public functions

        public int Count{ get { return _dict.Count; }	}

        public IDeviceType GetByName(string modelName)
        {
            // Lower-casing here matches the keys written by Add; an unknown name leaves dt null,
            // so null is returned rather than an exception.
            modelName = modelName.ToLower();
            IDeviceType dt;
            _dict.TryGetValue(modelName, out dt);
            return dt;
        }

        public void Add(IDeviceType device)
        {
            // The indexer replaces silently: adding "XS205" after "xs205" leaves one entry holding
            // the later object.
            _dict[device.ModelName.ToLower()] = device;
        }

        public void Remove(IDeviceType device)
        {
            _dict.Remove(device.ModelName.ToLower());
        }

        /// <summary>
        /// Updates the specified deviceType.
        /// It removes the old deviceType name and adds the new name with deviceType.
        /// </summary>
        /// <param name="oldModelName"></param>
        /// <param name="updatedDeviceType"></param>
        public void Update(string oldModelName, IDeviceType updatedDeviceType)
        {
            string modelNameToLower = oldModelName.ToLower();
            // Only a rename of an entry stored under the old name changes the dictionary; if the
            // names match ignoring case, or the old name is absent, the call does nothing. Add
            // would throw if another entry already holds the new name.
            if (modelNameToLower != updatedDeviceType.ModelName.ToLower() && _dict.ContainsKey(modelNameToLower))
            {
                _dict.Remove(modelNameToLower);
                _dict.Add(updatedDeviceType.ModelName.ToLower(), updatedDeviceType);
            }
        }

        // IXmlSerializable
        public XmlSchema GetSchema()
        {
            return null;
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            // For an empty element the method returns at once, without consuming it.
            if (reader.IsEmptyElement) return;
                reader.ReadStartElement();

            while (reader.NodeType != XmlNodeType.EndElement)
            {
                if (reader.Name == "Protocols")
                {
                    if (reader.IsEmptyElement)
                        reader.ReadStartElement();
                    else
                    {
                        reader.ReadStartElement();
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            // The element name is the protocol's type name, resolved through the
                            // app domain.
                            Type protocolType = IXNODEX.Helper.Reflection.GetIXNODEXTypeInAppDomain(reader.Name);
                            if (protocolType == null)
                            {
                                _logger.Error("Unknown protocol type " + reader.Name);
                                reader.Skip();
                                continue;
                            }

                            IComProtocol x = (IComProtocol)reader.Deserialize(protocolType);
                            // A protocol whose name is already registered keeps the registered
                            // instance; the one just read is discarded.
                            if (ComProtocol.FindByName(x.Name) != null)
                            {
                                _logger.Warn("Duplicate protocol: " + x.Name);
                                continue;
                            }
                            ComProtocol.Register(x.Name, x);
                        }
                        reader.ReadEndElement();
                    }
                }
                else if (reader.Name == "Devices")
                {
                    if (reader.IsEmptyElement)
                        reader.ReadStartElement();
                    else
                    {
                        reader.ReadStartElement();
                        // Implementing types are looked up once per Devices section and matched to
                        // each element by simple class name.
                        IEnumerable<Type> deviceTypeImplementations = Reflection.GetTypesImplementingInterface(typeof(IDeviceType), true, false);
                        while (reader.NodeType != XmlNodeType.EndElement)
                        {
                            string deviceTypeName = reader.Name;
                            Type deviceTypeType = deviceTypeImplementations.FirstOrDefault(dt => dt.Name == deviceTypeName);
                            if (deviceTypeType == null)
                            {
                                // Skip consumes the whole unknown element, so the loop moves on to
                                // the next sibling.
                                reader.Skip();
                                continue;
                            }
                            IDeviceType deviceType = (IDeviceType)reader.Deserialize(deviceTypeType);
                            Add(deviceType);
                        }
                        reader.ReadEndElement();
                    }
                }
                else throw new Exception("Unknown element: " + reader.Name);
            }
            reader.ReadEndElement();
        }
        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement("Protocols");
            // Protocols referenced by device types come first, then registered protocols whose
            // name none of them shares.
            List<IComProtocol> devTypeProtocols = GetDistinctProtocols();
            foreach (IComProtocol p in devTypeProtocols)
            {
                writer.Serialize(p);
            }
            foreach (IComProtocol protocol in ComProtocol.Protocols.Where(p => !devTypeProtocols.Any(p2 => p2.Name == p.Name)))
            {
                writer.Serialize(protocol);
            }
            writer.WriteEndElement();
            writer.WriteStartElement("Devices");
            foreach (IDeviceType dt in _dict.Values)
            {
                writer.Serialize(dt);
            }
            writer.WriteEndElement();
        }

        private List<IComProtocol> GetDistinctProtocols()
        {
            List<IComProtocol> result = new List<IComProtocol>();
            foreach (IDeviceType dt in _dict.Values)
            {
                IComProtocol p = dt.Protocol;
                if (p == null) continue;
                // Contains compares with Equals, so a protocol shared by several device types is
                // listed once.
                if (!result.Contains(p)) result.Add(p);
            }
            return result;
        }
        #endregion

        #region IEnumerable<IDeviceType> Member

        public IEnumerator<IDeviceType> GetEnumerator()
        {
            return _dict.Values.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        public override string ToString()
        {
            return _dict.Count.ToString() + " devices";
        }
    }
}
