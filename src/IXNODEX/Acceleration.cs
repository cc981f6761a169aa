/*
 * Models acceleration with metres per second squared as the base unit. AccelerationUnit wraps a
 * unit string and gets its Factor by matching itself against the two static units. A negative
 * Factor marks an unknown string: FromString throws on it and TryFromString returns null.
 * AccelerationValue builds values in its From methods: each creates an instance with MakeNew and
 * sets Value through the chosen unit's ConvIntoBaseValue. Its getters read Value back in either
 * unit.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// m -> mm: 1000
/// m/s² -> mm/s²: 1000
/// </summary> 

namespace IXNODEX
{
    public class AccelerationUnit : UnitBase
	{
		#region constructor
		private AccelerationUnit()
		{
		}

		private AccelerationUnit(
			string unit
		) : base(unit)
		{
		}

		#endregion
	
		#region ObjFromString, FromString, TryObjFromString, TryFromString
		public override UnitBase ObjFromString(
			string s
		)
		{
			return FromString(s);
		}

		public static AccelerationUnit FromString(
			string s
		)
		{
			AccelerationUnit u = new AccelerationUnit(s);
			double fac = u.Factor;
			// The unit is built first and checked afterwards. Any string other than "m/s²" or
			// "mm/s²" gets the negative sentinel Factor and is rejected here.
			if (fac < 0.0) throw new Exception("Unbekannte Einheit für Geschwindigkeitswert!");

			return u;
		}

		public override UnitBase TryObjFromString(
			string s
		)
		{
			return TryFromString(s);
		}

		public static AccelerationUnit TryFromString(
			string s
		)
		{
			AccelerationUnit u = new AccelerationUnit(s);

			double fac = u.Factor;

			if (fac < 0.0) return null;
			else return u;
		}

		#endregion

		#region Units

		// m/sec²
		private static AccelerationUnit _m_sec2 = new AccelerationUnit("m/s²");
		public static AccelerationUnit BaseUnit { get { return _m_sec2; } }
		public static AccelerationUnit m_sec2 { get { return _m_sec2; } }

		// mm/sec²
		private static AccelerationUnit _mm_sec2 = new AccelerationUnit("mm/s²");
		public static AccelerationUnit mm_sec2 { get { return _mm_sec2; } }

		/// <summary>
		/// Static field initialisers run in text order, so this list must stay below the unit
		/// fields it reads. Otherwise it would hold nulls, and UnitsStringsList is built from it in
		/// turn.
		/// </summary>
		public static List<AccelerationUnit> UnitsList = new List<AccelerationUnit>(new AccelerationUnit[] { m_sec2, mm_sec2 });
        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));

        #endregion

        #region Faktor

        // Basiswerte ist m/sec²
        public override double Factor
		{
			get
			{
				// Each factor is the size of one unit in m/s²: 1 mm/s² = 0.001 m/s². Unmatched
				// units fall through to -1E12.
				if (Equals(mm_sec2)) return 1.0 / 1000.0;
				else if (Equals(m_sec2)) return 1.0;
				else return -1E12;
			}
		}
		
		#endregion

		public override UnitBase ObjBestUnitForValue(
			double baseValue
		)
		{
			return BestUnitForValue(baseValue);
		}

		public static AccelerationUnit BestUnitForValue(
			double baseValue
		)
		{
			// Only the magnitude counts. -3.2 and 3.2 both get mm/s² (shown as 3200 mm/s²), and 5
			// m/s² is the last value that still does. Anything above 5 stays in m/s².
			baseValue = Math.Abs(baseValue);
			if (baseValue <= 5) return mm_sec2;
			else return m_sec2;
		}
	}

    public class AccelerationValueConverter : UnitValueConverter<AccelerationValue, AccelerationUnit>
    {
    }
    [TypeConverter(typeof(AccelerationValueConverter))]
    public class AccelerationValue : UnitValue<AccelerationValue, AccelerationUnit>
    {
        #region Units
		public override UnitBase BaseUnit { get { return AccelerationUnit.BaseUnit; } }
		#endregion

		#region Get units

		public double MetersPerSecond2 { get { return Value; } }
        /// <summary>
        /// The stored value is in m/s², so 0.25 m/s² reads back as 250 mm/s².
        /// </summary>
        public double MillimetersPerSecond2 { get { return Value * 1000; } }

        #endregion

        #region Zero

        public static AccelerationValue Zero { get { return FromMetersPerSecond2(0.0); } }

        #endregion

		#region FromXxx
		
		public static AccelerationValue FromMetersPerSecond2(
            double v
		)
		{
            AccelerationValue nv = MakeNew();
			nv.Value = AccelerationUnit.m_sec2.ConvIntoBaseValue(v);
			return nv;
        }

		public static AccelerationValue FromMillimetersPerSecond2(
            double v
		)
		{
            AccelerationValue nv = MakeNew();
			nv.Value = AccelerationUnit.mm_sec2.ConvIntoBaseValue(v);
			return nv;
        }

        public static AccelerationValue FromBaseValue(
			double v
		)
		{
            AccelerationValue nv = MakeNew();
			nv.Value = AccelerationUnit.BaseUnit.ConvIntoBaseValue(v);
			return nv;
		}

        #endregion
    }
}
