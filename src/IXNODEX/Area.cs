/*
 * Models area with square metres as the base unit, plus cm² and mm². Unit strings pass through
 * PrecleanString before an AreaUnit is built. Factor then matches the instance against the three
 * static units; a negative result makes FromString throw and TryFromString return null. AreaValue
 * stores Value in m² and picks a display unit from the magnitude through BestUnitForValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// 1 m² = 10⁶ mm², 
/// </summary> 

namespace IXNODEX
{
	public class AreaUnit : UnitBase
	{
		#region constructor
		private AreaUnit()
		{
		}

		private AreaUnit(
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

		public static AreaUnit FromString(
			string s
		)
		{
            // Cleaning runs before construction, so "m^2" becomes "m²" and matches the stored
            // unit. TryFromString cleans the same way.
            s = PrecleanString(s);

            AreaUnit u = new AreaUnit(s);
			double fac = u.Factor;
			if (fac < 0.0) throw new Exception("Unbekannte Einheit für Flächenwert!");

			return u;
		}

		public override UnitBase TryObjFromString(
			string s
		)
		{
			return TryFromString(s);
		}

		public static AreaUnit TryFromString(
			string s
		)
		{
            s = PrecleanString(s);
            AreaUnit u = new AreaUnit(s);

			double fac = u.Factor;

			if (fac < 0.0) return null;
			else return u;
		}

        #endregion


        #region units

        // m²
        private static AreaUnit _m2 = new AreaUnit("m²");
        public static AreaUnit mm2 { get { return _mm2; } }

        // mm²
        private static AreaUnit _mm2 = new AreaUnit("mm²");
        public static AreaUnit cm2 { get { return _cm2; } }

        // cm²
        private static AreaUnit _cm2 = new AreaUnit("cm²");
        public static AreaUnit m2 { get { return _m2; } }

        public static AreaUnit BaseUnit { get { return _m2; } }

        /// <summary>
        /// This list must stay below all three unit fields, because static initialisers run in text
        /// order.
        /// </summary>
        public static List<AreaUnit> UnitsList = new List<AreaUnit>(new AreaUnit[] { m2, cm2, mm2 });
        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));

		#endregion

		#region Faktor


		public override double Factor
		{
			get
			{
				// Each factor is the size of one unit in m²: 1 cm² = 0.0001 m² and 1 mm² =
				// 0.000001 m².
				if (Equals(m2)) return 1.0;
				else if (Equals(cm2)) return 0.0001;
				else if (Equals(mm2)) return 0.000001;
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

		public static AreaUnit BestUnitForValue(
			double baseValue
		)
		{
			baseValue = Math.Abs(baseValue);
			
			// The magnitude is measured in m². Up to 0.01 m² (a 10 cm square) gives mm², up to
			// 0.25 m² gives cm², and larger areas give m². For example, -0.05 becomes 0.05 and
			// gets cm², shown as 500 cm².
			if (baseValue <= 0.1 * 0.1) return mm2;
			else if (baseValue <= 0.25) return cm2;
			else return m2;
		}


        private static string PrecleanString(string s)
        {
            // Every "u" in the string is replaced, not only a leading one. "^2" becomes "²", so
            // "cm^2" turns into "cm²".
            return s.Replace("u", "µ").Replace("^2", "²");
        }
    }

    

    public class AreaValueConverter : UnitValueConverter<AreaValue, AreaUnit>
    {
    }
    [TypeConverter(typeof(AreaValueConverter))]
    public class AreaValue : UnitValue<AreaValue, AreaUnit>
    {
        

     

        #region Units

		public override UnitBase BaseUnit { get { return AreaUnit.BaseUnit; } }
        /// <summary>
        /// The default unit and the base unit are both m².
        /// </summary>
        public override UnitBase DefaultUnit { get { return AreaUnit.m2; } }

		#endregion

        #region Zero

        public static AreaValue Zero { get { return FromBaseValue(0.0); } }

        #endregion

		#region FromXxx

		public static AreaValue FromM2(
			double v
		)
		{
			AreaValue nv = MakeNew();
			nv.Value = AreaUnit.m2.ConvIntoBaseValue(v);
			return nv;
		}

		public static AreaValue FromMm2(
			double v
		)
		{
			AreaValue nv = MakeNew();
			nv.Value = AreaUnit.mm2.ConvIntoBaseValue(v);
			return nv;
		}

		public static AreaValue FromBaseValue(
			double v
		)
		{
			AreaValue nv = MakeNew();
			nv.Value = AreaUnit.BaseUnit.ConvIntoBaseValue(v);
			return nv;
		}



		#endregion

    }
}
