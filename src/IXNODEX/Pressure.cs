/*
 * Models pressure with pascal as the base unit and hectopascal as the display unit. PressureUnit
 * checks unit strings through Factor, so FromString throws and TryFromString returns null for
 * anything but "Pa" or "hPa". PressureValue stores Value in pascal. Values can be created from Pa,
 * hPa or mbar, and the getters read them back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

namespace IXNODEX
{
	public class PressureUnit : UnitBase
	{
		#region constructor
		private PressureUnit()
		{
		}

		private PressureUnit(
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

		public static PressureUnit FromString(
			string s
		)
		{
			PressureUnit u = new PressureUnit(s);
			double fac = u.Factor;
			if (fac < 0.0) throw new Exception("Unbekannte Einheit für Luftdruck-Wert!");

			return u;
		}

		public override UnitBase TryObjFromString(
			string s
		)
		{
			return TryFromString(s);
		}

		public static PressureUnit TryFromString(
			string s
		)
		{
			PressureUnit u = new PressureUnit(s);

			double fac = u.Factor;

			if (fac < 0.0) return null;
			else return u;
		}

        #endregion

        // Pa
        public static readonly PressureUnit _Pa = new PressureUnit("Pa");
        public static PressureUnit BaseUnit { get { return _Pa; } }

        // hPa
        public static readonly PressureUnit _hPa = new PressureUnit("hPa");
		public static PressureUnit hPa { get { return _hPa; } }

        // Pa
        public static PressureUnit Pa { get { return _Pa; } }

		/// <summary>
		/// Both units must be initialised above this line, because static fields initialise in text
		/// order.
		/// </summary>
		public static List<PressureUnit> UnitsList = new List<PressureUnit>(new PressureUnit[] { Pa, hPa });
        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));
        #region Faktor

        // Bezug ist Pascal
        public override double Factor
		{
			get
			{
				// Each factor is the size of one unit in pascal: 1 hPa = 100 Pa.
				if (Equals(Pa)) return 1.0;
				else if (Equals(hPa)) return 1.0  * 100;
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

		public static PressureUnit BestUnitForValue(
			double baseValue
		)
		{
			baseValue = Math.Abs(baseValue);
			
			// Every magnitude maps to hPa. The absolute value is not used for the choice.
			return hPa;
		}
	}

    public class PressureValueConverter : UnitValueConverter<PressureValue, PressureUnit>
    {
    }
    [TypeConverter(typeof(PressureValueConverter))]
    public class PressureValue : UnitValue<PressureValue, PressureUnit>
    {
        #region Units
		public override UnitBase BaseUnit { get { return PressureUnit.BaseUnit; } }
		#endregion

		#region Get units

		public double Pa { get { return Value; } }
		/// <summary>
		/// Divides by 100, so 101325 Pa reads as 1013.25 hPa.
		/// </summary>
		public double hPa { get { return Value / 100; } }

		#endregion

        #region Zero

        public static PressureValue Zero { get { return FromPascal(0.0); } }

        #endregion

		#region FromXxx
		
		public static PressureValue FromHektoPascal(
			double hpa
		)
		{
            PressureValue nv = MakeNew();
			nv.Value = PressureUnit.hPa.ConvIntoBaseValue(hpa);
			return nv;
		}

        public static PressureValue FromMbar(
			double mbar
		)
		{
            // One millibar equals one hectopascal, so the number passes through unchanged: 1013
            // mbar becomes 101300 Pa.
            return FromHektoPascal(mbar);
		}


        public static PressureValue FromPascal(
			double pa
		)
		{
            PressureValue nv = MakeNew();
			nv.Value = PressureUnit.Pa.ConvIntoBaseValue(pa);
			return nv;
		}

		public static PressureValue FromBaseValue(
			double pa
		)
		{
            PressureValue nv = MakeNew();
			nv.Value = PressureUnit.BaseUnit.ConvIntoBaseValue(pa);
			// The base unit is Pa, so this gives the same result as FromPascal.
			return nv;
		}
		#endregion

    }
}
