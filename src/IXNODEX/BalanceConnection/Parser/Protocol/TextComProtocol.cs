/*
 * A device protocol given as text patterns. Each interaction is a request and a response pattern
 * and who starts it: when the device starts (DEVICE), it sends the request text itself (a print-out
 * of a weight); when the client starts (CLIENT), it sends the request and the device answers with
 * the response text. Pattern strings hold variables as "{name:type}" (types from
 * PatternCommons), optional lines as "~line", and are turned into regular expressions by
 * RegularExpressionBuilder. In XML each interaction is an element with its initiator as attribute
 * and the two pattern strings as child elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace IXNODEX.BalanceConnection.Parser.Protocol
{
    public class TextComProtocol : ComProtocol
    {
        public enum Initiators
        {
            DEVICE,
            CLIENT,
        }

        public class Pattern
        {
            public string PatternString { get; set; }

            public Pattern() { }

            public Pattern(string patternString)
            {
                PatternString = patternString;
            }

            public override string ToString()
            {
                return PatternString;
            }
        }

        public class Interaction
        {
            public string Name { get; set; }
            public Initiators Initiator { get; set; }
            public Pattern Request { get; set; }
            public Pattern Response { get; set; }

            public Interaction()
            {
                Initiator = Initiators.DEVICE;
                Request = new Pattern();
                Response = new Pattern();
            }

            /// <summary>
            /// The pattern of the text the device sends in this interaction.
            /// </summary>
            public Pattern DeviceText
            {
                get { return Initiator == Initiators.CLIENT ? Response : Request; }
            }

            public Interaction DeepClone()
            {
                return new Interaction
                {
                    Name = Name,
                    Initiator = Initiator,
                    Request = new Pattern(Request?.PatternString),
                    Response = new Pattern(Response?.PatternString),
                };
            }

            public override string ToString()
            {
                return Name ?? DeviceText?.PatternString;
            }
        }

        public List<Interaction> Interactions { get; set; }

        public TextComProtocol()
        {
            Interactions = new List<Interaction>();
        }

        public TextComProtocol(string name) : base(name)
        {
            Interactions = new List<Interaction>();
        }

        public override IComProtocol DeepClone()
        {
            var clone = (TextComProtocol)base.DeepClone();
            clone.Interactions = Interactions.Select(i => i.DeepClone()).ToList();
            return clone;
        }

        public override string GetDescriptionHash()
        {
            return string.Join("\u0001", Interactions.Select(i => i.Initiator + "\u0002" + i.Request?.PatternString + "\u0002" + i.Response?.PatternString))
                .GetHashCode().ToString("X8");
        }

        public override bool HasSameSpecifications(IComProtocol otherComProtocol)
        {
            var other = otherComProtocol as TextComProtocol;
            if (other == null) return false;
            return GetDescriptionHash() == other.GetDescriptionHash();
        }

        public override void CopyFrom(IComProtocol sourceComProtocol)
        {
            var source = sourceComProtocol as TextComProtocol;
            if (source == null) throw new ArgumentException("Not a text protocol: " + sourceComProtocol);
            Interactions = source.Interactions.Select(i => i.DeepClone()).ToList();
        }

        protected override void DoReadXml(XmlReader reader)
        {
            base.DoReadXml(reader);
            Interactions.Clear();
            while (reader.NodeType == XmlNodeType.Element && reader.Name == "Interaction")
            {
                var interaction = new Interaction();
                interaction.Name = reader.GetAttribute("Name");
                Initiators initiator;
                if (Enum.TryParse(reader.GetAttribute("Initiator"), out initiator)) interaction.Initiator = initiator;
                if (reader.IsEmptyElement) reader.ReadStartElement(); else
                {
                    reader.ReadStartElement();
                    while (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "Request") interaction.Request = new Pattern(reader.ReadElementContentAsString());
                        else if (reader.Name == "Response") interaction.Response = new Pattern(reader.ReadElementContentAsString());
                        else reader.Skip();
                    }
                    reader.ReadEndElement();
                }
                Interactions.Add(interaction);
            }
        }

        protected override void DoWriteXml(XmlWriter writer)
        {
            base.DoWriteXml(writer);
            foreach (var interaction in Interactions)
            {
                writer.WriteStartElement("Interaction");
                if (interaction.Name != null) writer.WriteAttributeString("Name", interaction.Name);
                writer.WriteAttributeString("Initiator", interaction.Initiator.ToString());
                writer.WriteElementString("Request", interaction.Request?.PatternString ?? "");
                writer.WriteElementString("Response", interaction.Response?.PatternString ?? "");
                writer.WriteEndElement();
            }
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
