/*
 * Defines an abstract base for named protocols, plus a static registry that maps names to protocol
 * objects. Subclasses supply the comparison, copying and description hash, and extend XML content
 * through DoReadXml and DoWriteXml. Every static registry call goes through GetProtocolRegistry.
 * That method uses the preset dictionary whenever LockRegister is above zero and the main one
 * otherwise, so LockRegister must be set before registering or looking up.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IXNODEX.BalanceConnection.Parser
{
    public abstract class ComProtocol : IComProtocol, IXmlSerializable
    {
        private static Dictionary<string, IComProtocol> _protocolsMain = new Dictionary<string, IComProtocol>();
        private static Dictionary<string, IComProtocol> _protocolsPreset = new Dictionary<string, IComProtocol>();

        private string _name;

        #region Properties

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        #endregion Properties

        #region Constructors

        protected ComProtocol()
        {
        }

        public ComProtocol(string name)
        {
            Name = name;
        }

        #endregion Constructors

        #region Methods

        public virtual IComProtocol DeepClone()
        {
            // MemberwiseClone makes a shallow copy, so reference-type fields stay shared with the
            // original unless an override copies them.
            return (IComProtocol)MemberwiseClone();
        }

        public abstract string GetDescriptionHash();

        public abstract bool HasSameSpecifications(IComProtocol otherComProtocol);

        public abstract void CopyFrom(IComProtocol sourceComProtocol);

        #endregion Methods

        #region IXmlSerializable implementation (Name)

        public XmlSchema GetSchema()
        {
            return null;
        }

        protected virtual void DoReadXml(XmlReader reader)
        {
        }

        void IXmlSerializable.ReadXml(XmlReader reader)
        {
            Name = reader.GetAttribute("Name");
            // An empty element has no end tag, so only the start tag is consumed here.
            if (reader.IsEmptyElement)
            {
                reader.ReadStartElement();
            }
            else
            {
                reader.ReadStartElement();
                DoReadXml(reader);
                reader.ReadEndElement();
            }
        }

        /// <summary>
        /// Overrides must call this base method or the Name attribute is lost.
        /// </summary>
        protected virtual void DoWriteXml(XmlWriter writer)
        {
            writer.WriteAttributeString("Name", Name);
        }

        void IXmlSerializable.WriteXml(XmlWriter writer)
        {
            DoWriteXml(writer);
        }

        #endregion IXmlSerializable implementation

        #region static methods for bound protocol objects

        private static Dictionary<string, IComProtocol> GetProtocolRegistry()
        {
            // Any positive value selects the preset set; zero or negative selects the main set.
            if (LockRegister > 0) return _protocolsPreset;
            return _protocolsMain;
        }

        public static IEnumerable<IComProtocol> Protocols
        {
            get { return GetProtocolRegistry().Values; }
        }

        public static IComProtocol FindByName(string protocolName)
        {
            IComProtocol result;
            // Returns null when no protocol has this name.
            GetProtocolRegistry().TryGetValue(protocolName, out result);
            return result;
        }

        public static int LockRegister { get; set; }

        public static void Register(string protocolName, IComProtocol protocol)
        {
            // Dictionary.Add throws if the name is already registered in the active set.
            GetProtocolRegistry().Add(protocolName, protocol);
        }

        public static void UpdateRegister(string oldProtocolName, IComProtocol protocol)
        {
            // Re-keys only when the name changed and the old key exists; otherwise nothing
            // happens, so an unregistered protocol is not added.
            if (oldProtocolName != protocol.Name &&
                GetProtocolRegistry().ContainsKey(oldProtocolName))
            {
                GetProtocolRegistry().Remove(oldProtocolName);
                GetProtocolRegistry().Add(protocol.Name, protocol);
            }
        }

        public static void Unregister(IComProtocol protocol)
        {
            // Removes by the current Name, so a renamed protocol must be re-keyed with
            // UpdateRegister first.
            GetProtocolRegistry().Remove(protocol.Name);
        }

        public static void ClearRegister()
        {
            GetProtocolRegistry().Clear();
        }

        /// <summary>
        /// Clears both sets regardless of LockRegister.
        /// </summary>
        public static void ClearEveryRegister()
        {
            _protocolsPreset.Clear();
            _protocolsMain.Clear();
        }

        #endregion static methods for bound protocol objects
    }
}
