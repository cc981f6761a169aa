/*
 * Provides a fixed set of accuracy-class instances, built once in the static constructor and kept
 * in a list ordered from highest to lowest Value, so that a higher Value means a more precise
 * class. Text, database and XML input all resolve to one of these instances through TryFromString,
 * so an unknown name is rejected rather than becoming a new class. Comparisons, sorting and
 * stepping to a neighbouring class all go by Value, and the stepping relies on the list's order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.Xml.Schema;

namespace IXNODEX
{
	[Serializable]
	public class WeightClass: IXmlSerializable, IComparable<WeightClass>
	{
		#region Singleton WeightClass

		private static List<WeightClass> _classes;

		public const int MaxValue = 200;

		public static readonly WeightClass E1;
		public static readonly WeightClass E2;
		public static readonly WeightClass F1;
		public static readonly WeightClass F2;
		public static readonly WeightClass M1;
		public static readonly WeightClass M12;
		public static readonly WeightClass M2;
		public static readonly WeightClass M23;
		public static readonly WeightClass M3;

		static WeightClass()
		{
			E1 = new WeightClass("E1", 100);
			E2 = new WeightClass("E2", 90);
			F1 = new WeightClass("F1", 80);
			F2 = new WeightClass("F2", 70);
			M1 = new WeightClass("M1", 60);
			M12 = new WeightClass("M12", 55);
			M2 = new WeightClass("M2", 50);
			M23 = new WeightClass("M23", 45);
			M3 = new WeightClass("M3", 40);

			// The order of these additions matters: the descending listing returns this list as it
			// stands, and NextWorse takes the first entry with a lower Value.
			_classes = new List<WeightClass>();

			_classes.Add(E1);
			_classes.Add(E2);
			_classes.Add(F1);
			_classes.Add(F2);
			_classes.Add(M1);
			_classes.Add(M12);
			_classes.Add(M2);
			_classes.Add(M23);
			_classes.Add(M3);
		}

		private WeightClass() { }

		private WeightClass(string className, int value) { this.Name = className; this.Value = value; }

		public static WeightClass FromString(string className)
		{
			WeightClass w = TryFromString(className);
			if (w == null) throw new Exception("Keine OIML Klasse!");
			return w;
		}

		public static WeightClass TryFromString(string s)
		{
			// Null or blank input gives null rather than an error; case is ignored, so "m12"
			// resolves to M12.
			if (s.IsNullOrWhitespace())
				return null;
            switch (s.ToUpper())
			{
				case "E1":
					return E1;
				case "E2":
					return E2;
				case "F1":
					return F1;
				case "F2":
					return F2;
				case "M1":
					return M1;
				case "M12":
					return M12;
				case "M2":
					return M2;
				case "M23":
					return M23;
				case "M3":
					return M3;
			}
			return null;
		}

		public static IEnumerable<WeightClass> ListClassesWithAscendingValue()
		{
			IEnumerable<WeightClass> cls = ListClassesWithDescendingValue();
			cls = cls.Reverse();
			return cls;
		}

		public static IEnumerable<WeightClass> ListClassesWithDescendingValue()
		{
			return _classes;
		}

		public static WeightClass Best
		{
			get
			{
				return E1;
			}
		}

		public static WeightClass Worst
		{
			get
			{
				return M3;
			}
		}


		#endregion


		#region Properties

		public override string ToString()
		{
			return Name;
		}

		/// <summary>
		/// Both DBNull and an empty string map to null, so the empty string written by ToDB for a
		/// null class reads back as null; any other value must be a string naming a known class, or
		/// FromString throws.
		/// </summary>
		public static WeightClass FromDB(object o)
		{
			if (Convert.IsDBNull(o)) return null;
			else if (((string)o).IsNullOrWhitespace()) return null;
			else return FromString((string)o);
		}

		public static string ToDB(WeightClass w)
		{
			if (w == null) return "";
			else return w.ToString();
		}

		/// <summary>
		/// These operators read Value on both operands, so neither may be null.
		/// </summary>
		public static bool operator <(WeightClass a, WeightClass b)
		{
			if (a.Value < b.Value) return true;
			else return false;
		}

		public static bool operator >(WeightClass a, WeightClass b)
		{
			if (a.Value > b.Value) return true;
			else return false;
		}

		public static bool operator <=(WeightClass a, WeightClass b)
		{
			if (a.Value > b.Value) return false;
			else return true;
		}

		public static bool operator >=(WeightClass a, WeightClass b)
		{
			if (a.Value < b.Value) return false;
			else return true;
		}

		public int CompareTo(WeightClass other)
		{
			// A null argument gives a negative result, so this instance orders before the null.
			if (other == null)
				return int.MinValue;

			return this.Value.CompareTo(other.Value);
		}

		/// <summary>
		/// Only Name is written to XML; Value is restored by looking the name up again when
		/// reading.
		/// </summary>
		[XmlIgnore]
		public int Value {get; private set;}

		public string Name { get; private set; }

		public bool IsE { get { return Name.StartsWith("E"); } }

		public bool IsF { get { return Name.StartsWith("F"); } }

		public bool IsM { get { return Name.StartsWith("M"); } }


		#endregion


		#region IXmlSerializable

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// Value is copied from the matching predefined instance, and the final Read moves the
			// reader past the element.
			WeightClass w = FromString(reader.ReadString());
			Name = w.Name;
			Value = w.Value;
			reader.Read();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteString(Name);
		}


        #endregion

        public WeightClass NextBetter
        {
            get
            {
                // Takes the nearest higher Value, so M1 (60) steps to F2 (70), not to M12; Best
                // gives null.
                return ListClassesWithAscendingValue().Where(c => c.Value > this.Value).FirstOrDefault();
            }
        }

        public WeightClass NextWorse
        {
            get
            {
                // M1 (60) steps down to M12 (55); Worst gives null.
                return ListClassesWithDescendingValue().Where(c => c.Value < this.Value).FirstOrDefault();
            }
        }
    }
}
