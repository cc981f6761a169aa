/*
 * Represents a measurement unit by its text and a Factor supplied by subclasses, which scales
 * values to and from a shared base unit. Equality, hashing and the string conversion use only the
 * text, while Min and Max compare Factor. XML serialization stores just the text as element
 * content. Parsing a bare unit string goes through UnitValue by first prefixing a sample number.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace IXNODEX
{
    public abstract class UnitBase : IXmlSerializable
    {
        public string AsString
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return _unit;
            }
        }

        public abstract double Factor { get; }
        protected string _unit;
        /// <summary>
        /// Null unless the two-argument-plus-digits constructor or a subclass sets it.
        /// </summary>
        public int? DefaultDigits { get; protected set; }
        protected UnitBase()
        {
        }
        protected UnitBase(string unit)
        {
            _unit = unit;
        }
        protected UnitBase(string unit, int defaultDigits)
        {
            _unit = unit;
            DefaultDigits = defaultDigits;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public override string ToString()
        {
            return _unit;
        }
        [System.Diagnostics.DebuggerStepThrough]
        public UnitBase Min(UnitBase b)
        {
            return Min(this, b);
        }
        [System.Diagnostics.DebuggerStepThrough]
        public UnitBase Max(UnitBase b)
        {
            return Max(this, b);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static UnitBase Min(UnitBase a, UnitBase b)
        {
            // A null side yields the other; on equal Factor b wins, so Min(x, y) with both Factor
            // 1 returns y.
            if (a == null) return b;
            else if (b == null) return a;
            else if (a.Factor < b.Factor) return a;
            else return b;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static UnitBase Max(UnitBase a, UnitBase b)
        {
            if (a == null) return b;
            else if (b == null) return a;
            else if (a.Factor > b.Factor) return a;
            else return b;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public double ConvIntoBaseValue(double v)
        {
            // Example: Factor 1000 and v 2.5 give a base value of 2500, and
            // ConvFromBaseValue(2500) divides back to 2.5.
            return Factor * v;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public double ConvFromBaseValue(double v)
        {
            return v / Factor;
        }
        [System.Diagnostics.DebuggerStepThrough]
        public override bool Equals(object obj)
        {
            UnitBase Unit = obj as UnitBase;
            if (Unit == null) return false;
            // Only the text is compared, so units of different subclasses with the same text count
            // as equal regardless of Factor.
            return Unit._unit == _unit;
        }
        [System.Diagnostics.DebuggerStepThrough]
        public override int GetHashCode()
        {
            return _unit.GetHashCode();
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator ==(UnitBase a, UnitBase b)
        {
            // ReferenceEquals avoids recursing into this operator; it also makes two nulls equal
            // and a single null unequal.
            if (ReferenceEquals(a, b)) return true;
            else if (ReferenceEquals(a, null)) return false;
            else if (ReferenceEquals(b, null)) return false;
            else if ((a._unit == b._unit)) return true;
            else return false;
        }
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator !=(UnitBase a, UnitBase b)
        {
            return !(a == b);
        }
        [System.Diagnostics.DebuggerStepThrough]
        public static explicit operator string(UnitBase a)
        {
            return a._unit;
        }
        public XmlSchema GetSchema()
        {
            return null;
        }

        public void ReadXml(XmlReader reader)
        {
            // ReadString takes the element's text content; the following Read then moves the
            // reader on so the caller continues after this element.
            var el = reader.ReadString();
            _unit = el;
            reader.Read();
        }

        public void WriteXml(XmlWriter writer)
        {
            // Only the text is written; the enclosing element comes from the serializer.
            writer.WriteString(_unit);
        }

        public static UnitBase TryFromStringWithTypeGuessing(string unitStr)
        {
            // The sample number turns the unit text into a value string, and only the unit part of
            // the parsed result is returned; null from UnitValue yields null here.
            var sampleValue = UnitValue.TryFromStringWithTypeGuessing("1.2345 " + unitStr);
            if (sampleValue == null) return null;
            else
            {
                return sampleValue.UnitAsGeneric;
            }
        }

        public abstract UnitBase ObjBestUnitForValue(double baseValue);

        public abstract UnitBase ObjFromString(string u);
        public abstract UnitBase TryObjFromString(string s);
    }
}
