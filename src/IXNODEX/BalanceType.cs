/*
 * Classifies a weighing instrument as single range, multi range, multi-interval (floating) range,
 * or multi range treated as single range, and checks that the number of ranges fits each kind.
 * Instances come only from the static properties, FromString or cloning, and equality compares the
 * wrapped kind, so each property access yields a new but equal object. The kind is stored in XML
 * as its German display text from ToString and read back through FromString, so the two must stay
 * in step.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace IXNODEX
{
	/// <summary>
	/// Type of Balance.
	/// 
	/// OIML R 76-1, 2.1.15, 2.1.18, 2.1.19 in Verbindung mit Anza12 8.1.2
	/// </summary>
	[System.ComponentModel.TypeConverter(typeof(BalanceTypeConverter))]
	public class BalanceType: IXmlSerializable, ICloneable
	{
		/// <summary>
		/// Unknown is the default of the private parameterless constructor and is never produced by
		/// FromString.
		/// </summary>
		protected enum BalanceTypes { SingleRange, MultiRange, FloatingRange, MultiRangeAsSingleRange, Unknown };
		protected BalanceTypes Type
		{
			get
			{
				return _balanceType;
			}
			set
			{
				_balanceType = value;
			}
		}
		
		public bool IsValidBalanceRanges(BalanceRangeCollection balanceRanges)
		{
			// Single-range kinds need exactly one range and multi kinds more than one; Unknown
			// accepts any count, including zero.
			switch (Type)
			{
				case BalanceTypes.SingleRange:
					return balanceRanges.Count == 1;

				case BalanceTypes.MultiRangeAsSingleRange:
					return balanceRanges.Count == 1;

				case BalanceTypes.MultiRange:
					{
						return balanceRanges.Count > 1;
					}

				case BalanceTypes.FloatingRange:
					return balanceRanges.Count > 1;
			}

			return true;
		}

		BalanceTypes _balanceType = BalanceTypes.Unknown;

		// BalanceType darf nicht öffentlich parameterlos konstruierbar sein
		private BalanceType()
            : this(BalanceTypes.Unknown)
        {
            
        }

        private BalanceType(IXNODEX.BalanceType.BalanceTypes type)
        {
            this._balanceType = type;
        }

        public static BalanceType SingleRange
        {
            get
            {
                // Each access builds a new object, so compare with == or Equals, which look at the
                // kind, not with ReferenceEquals.
                return new BalanceType(BalanceTypes.SingleRange);
            }
        }
        public static BalanceType MultiRange
        {
            get
            {
                return new BalanceType(BalanceTypes.MultiRange);
            }
        }

        public static BalanceType MultiRangeAsSingleRange
        {
            get
            {
                return new BalanceType(BalanceTypes.MultiRangeAsSingleRange);
            }
        }

        public static BalanceType FloatingRange
        {
            get
            {
                return new BalanceType(BalanceTypes.FloatingRange);
            }
        }
		public override string ToString()
		{
			switch (Type)
			{
				case BalanceTypes.SingleRange:
					return "Einbereich";

				case BalanceTypes.MultiRange:
					return "Mehrbereich";

				case BalanceTypes.FloatingRange:
					return "Mehrteilung";

				case BalanceTypes.MultiRangeAsSingleRange:
					return "MehrbereichAlsEinbereich";

				default:
					// Reached only for Unknown; FromString maps "?" to null.
					return "?";
			}
		}

		/// <summary>
		/// Allows assigning a string directly; unrecognized text yields null rather than throwing.
		/// </summary>
		public static implicit operator BalanceType(string klasse)
		{
			return FromString(klasse);
		}

		public static BalanceType FromString(string text)
		{
			// Order matters: "MehrbereichAlsEinbereich" and the spaced form also contain
			// "Einbereich" or "Mehrbereich", so they are tested before the plain words. Example:
			// "Mehrbereich als Einbereich" yields MultiRangeAsSingleRange, while "Mehrbereich"
			// alone yields MultiRange. Matching is by case-sensitive substring.
			if (text.Contains("MehrbereichAlsEinbereich"))
				return BalanceType.MultiRangeAsSingleRange;
			else if (text.Contains("Mehrbereich") && text.Contains("als Einbereich"))
				return BalanceType.MultiRangeAsSingleRange;
			else if (text.Contains("Einbereich"))
				return BalanceType.SingleRange;
			else if (text.Contains("Mehrbereich"))
				return BalanceType.MultiRange;
			else if (text.Contains("Mehrteilung"))
				return BalanceType.FloatingRange;

			return null;
		}


		public static List<String> ListTypeStrings()
		{
			return IXNODEX.Helper.Lists.ConvertListToStringList(ListTypes());
		}

		public static List<BalanceType> ListTypes()
		{
			var result = new List<BalanceType>();
			result.Add(SingleRange);
			result.Add(MultiRange);
			result.Add(FloatingRange);

			// explizit nicht "Einteilung als Mehrbereich", weil dies als Sonderfall behandelt wird (unterschiedliche Behandlung im Prozess)!
			return result;
		}

		public override bool Equals(Object obj)
		{
			// Check for null values and compare run-time types.
			if (obj is BalanceType == false)
				return false;
			var p = (BalanceType)obj;
			// Equality by kind only; a null or non-BalanceType argument is unequal.
			return p.Type == this.Type;
		}

		public override int GetHashCode()
		{
			return (this.Type.GetHashCode());
		}

		public static bool operator ==(BalanceType a, BalanceType b)
		{
			// ein Typsafer Vergleich
			if (System.Object.ReferenceEquals(a, b))
				return true;

			if (((object)a == null) || ((object)b == null))
				return false;

			if (a.Type != b.Type)
				return false;

			return true;
		}



		public static bool operator !=(BalanceType a, BalanceType b)
		{
			return !(a == b);
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(System.Xml.XmlReader reader)
		{
			// Reads the element text, maps it through FromString and keeps only its kind; Read
			// then moves past the element's end so the serializer continues with the next node.
			var deserialized = BalanceType.FromString(reader.ReadString());
			_balanceType = deserialized.Type;
			reader.Read();
		}

		/// <summary>
		/// Writes the ToString text as element content, which ReadXml turns back through
		/// FromString; Unknown is written as "?".
		/// </summary>
		public void WriteXml(System.Xml.XmlWriter writer)
		{
			//serialize String
			writer.WriteString(this.ToString());
		}

		#endregion IXmlSerializable Members

		#region ICloneable Members

		public Object Clone()
		{
			return this.TypedClone();
		}

		public BalanceType TypedClone()
		{
			// Uses the private parameterless constructor, then copies the kind.
			BalanceType clone = new BalanceType();

			clone._balanceType = this._balanceType;

			return clone;
		}
		#endregion ICloneable Members
	}
}
