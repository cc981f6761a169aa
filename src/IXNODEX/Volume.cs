/*
 * Models volume with cubic centimetres as the base unit. It also covers m³, mm³, litres,
 * millilitres and microlitres. Unit strings are cleaned with PrecleanString and then checked
 * through Factor: a negative result makes FromString throw and TryFromString return null.
 * BestUnitForValue picks m³, cm³ or mm³ from the magnitude in cm³.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// 1 m³ = 100³ cm³ = 10³ dm³ =  10^9 mm³ = 1000 Liter
/// </summary> 

namespace IXNODEX
{
	public class VolumeUnit : UnitBase
	{
		#region constructor
		private VolumeUnit()
		{
		}

		private VolumeUnit(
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

		public static VolumeUnit FromString(
			string s
		)
		{
            // Cleaning turns "ul" into "µl" and "cm^3" into "cm³", so typed forms match the stored
            // units.
            s = PrecleanString(s);

            VolumeUnit u = new VolumeUnit(s);
			double fac = u.Factor;
			if (fac < 0.0) throw new Exception("Unbekannte Einheit für Volumenwert!");

			return u;
		}

		public override UnitBase TryObjFromString(
			string s
		)
		{
			return TryFromString(s);
		}

		public static VolumeUnit TryFromString(
			string s
		)
		{
			s = PrecleanString(s);

			VolumeUnit u = new VolumeUnit(s);

			double fac = u.Factor;

			if (fac < 0.0) return null;
			else return u;
		}

        #endregion

        // Liter
        private static VolumeUnit _l = new VolumeUnit("l");
        public static VolumeUnit l { get { return _l; } }

        // Milliliter
        private static VolumeUnit _ml = new VolumeUnit("ml");
        public static VolumeUnit ml { get { return _ml; } }

        // Mikroliter
        private static VolumeUnit _ul = new VolumeUnit("µl");
        public static VolumeUnit ul { get { return _ul; } }

        // m³
        private static VolumeUnit _m3 = new VolumeUnit("m³");
        public static VolumeUnit m3 { get { return _m3; } }

        // cm³
        private static VolumeUnit _cm3 = new VolumeUnit("cm³");
        public static VolumeUnit cm3 { get { return _cm3; } }
        private static VolumeUnit _mm3 = new VolumeUnit("mm³");


		public static VolumeUnit mm3 { get { return _mm3; } }
		public static VolumeUnit BaseUnit { get { return _cm3; } }
		/// <summary>
		/// This list must stay below all six unit fields, because static initialisers run in text
		/// order.
		/// </summary>
		public static List<VolumeUnit> UnitsList = new List<VolumeUnit>(new VolumeUnit[] { m3, cm3, mm3, l, ml, ul });
        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));

        #region Faktor


        // Bezug ist cm³
        public override double Factor
		{
			get
			{
                // Factors are in cm³: 1 m³ = 1e6 cm³, 1 mm³ = 0.001 cm³, 1 l = 1000 cm³, 1 ml = 1
                // cm³, and 1 µl = 0.001 cm³.
                if (Equals(m3)) return 1.0E+6;
                else if (Equals(cm3)) return 1.0;
                else if (Equals(mm3)) return 0.1 * 0.1 * 0.1;
                else
				{
					double lb = 1E+3;
					if (Equals(_l)) return lb;
					else if (Equals(_ml)) return lb / 1E+3;
					else if (Equals(_ul)) return lb / 1E+6;
					else return -1E12;
				}
			}
		}
		
        #endregion

		public override UnitBase ObjBestUnitForValue(
			double baseValue
		)
		{
			return BestUnitForValue(baseValue);
		}

		public static VolumeUnit BestUnitForValue(
			double baseValue
		)
		{
			baseValue = Math.Abs(baseValue);
			// The thresholds are in cm³. 125000 cm³ (0.125 m³) and above gives m³, and 125 cm³ and
			// above gives cm³; smaller magnitudes give mm³. For example, -200 becomes 200 and gets
			// cm³.
			if (baseValue >= 125000) return m3;
			else if (baseValue >= 125) return cm3;
			else return mm3;
		}


        #region helpers
        private static string PrecleanString(string s)
        {
            // Every "u" becomes "µ" and "^3" becomes "³" anywhere in the string.
            return s.Replace("u", "µ").Replace("^3", "³");
        }

        #endregion
    }

    public class VolumeValueConverter : UnitValueConverter<VolumeValue, VolumeUnit>
    {
    }
}
