/*
 * Holds a serial number as a string with all blanks removed on construction. Equality, hashing,
 * ordering, cloning and database mapping all work on that stripped string. FromString and
 * FromDBString both go through the public constructor, so every instance is normalised the same
 * way.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics;

namespace IXNODEX
{
	[DebuggerDisplay("({ToString()})")]
	[Serializable]
	public class SerialNumber : IComparable<SerialNumber>, IStringDBMappable<SerialNumber>
	{
		#region inner parts
		string _serial;	// Seriennummer
		#endregion

		#region constructor
		private SerialNumber() { }

		public SerialNumber(
			string serial
		)
		{
			InitFromString(serial);
		}

		#endregion

		#region init
		private void InitFromString(
			string serial
		)
		{
			// Blanks are stripped once, at construction. This makes "AB 12 34" and "AB1234" equal
			// and give the same hash.
			serial = serial.RemoveAnyBlanks();
			_serial = serial;
		}

		#endregion

        #region From...
		public static SerialNumber FromString(
			string serial
		)
		{
			return new SerialNumber(serial);
		}
		#endregion

		#region ToString
		public override string ToString()
		{
			return _serial;
        }

        #endregion

        #region Equality
        public override bool Equals(object obj)
        {
            SerialNumber sn = obj as SerialNumber;
            if (sn == null) return false;

            // String == compares ordinally, so case and every character must match.
            return _serial == sn._serial;
        }

		public override int GetHashCode()
		{
			return _serial.GetHashCode();
		}

        #endregion

        #region IComparable
        public int CompareTo(SerialNumber other)
        {
            // A null other gives int.MaxValue, so any serial sorts after null.
            if (other == null) return int.MaxValue;

            // string.CompareTo is culture-sensitive, so the sort order can differ from the ordinal
            // test in Equals.
            return _serial.CompareTo(other._serial);
		}
		#endregion

		#region cast to string
		/// <summary>
		/// Converting a null SerialNumber throws a NullReferenceException, because ToString is
		/// called on it.
		/// </summary>
		public static implicit operator string (SerialNumber s) { return s.ToString(); }
		#endregion

		#region Get prefix, year, number
		public string GetPrefix()
		{
			return null;
		}

		public int? GetYear()
		{
			return null;
		}

		public int? GetNumber()
		{
			return null;
		}
		#endregion

        #region IStringDBMappable
        public string ToDBString()
        {
            return ToString();
        }
        #endregion

        #region IClonable
        public object Clone()
        {
            return TypedClone();
        }

        public SerialNumber TypedClone()
        {
            // Builds a new instance through the constructor, so the stripping runs again on text
            // that is already clean.
            return new SerialNumber(_serial);
        }
        #endregion

        #region FromDBString
        public static SerialNumber FromDBString(string s)
		{
			return FromString(s);
		}
		#endregion
		
	}
}
