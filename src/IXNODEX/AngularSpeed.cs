/*
 * Models angular speed with a single unit, degrees per second, which is also the base unit.
 * AngularSpeedUnit's Factor returns 1 only for "°/s" and -1E12 for any other text, so FromString
 * throws on that text and TryFromString returns null. AngularSpeedValue creates instances with
 * MakeNew and sets Value through the unit's ConvIntoBaseValue. DegreesPerSecond reads Value
 * directly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;


namespace IXNODEX
{
    public class AngularSpeedUnit : UnitBase
	{
		#region constructor
		private AngularSpeedUnit()
		{
		}

		private AngularSpeedUnit(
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

		public static AngularSpeedUnit FromString(
			string s
		)
		{
			AngularSpeedUnit u = new AngularSpeedUnit(s);
			double fac = u.Factor;
			if (fac < 0.0) throw new Exception("Unbekannte Einheit für Geschwindigkeitswert!");

			return u;
		}

		public override UnitBase TryObjFromString(
			string s
		)
		{
			return TryFromString(s);
		}

		public static AngularSpeedUnit TryFromString(
			string s
		)
		{
			AngularSpeedUnit u = new AngularSpeedUnit(s);

			double fac = u.Factor;

			if (fac < 0.0) return null;
			else return u;
		}

		#endregion

		#region Units

		/// <summary>
		/// BaseUnit is a property, so it can name _degree_s, which is declared below it. Only field
		/// initialisers depend on text order.
		/// </summary>
		public static AngularSpeedUnit BaseUnit { get { return _degree_s; } }

		// degree_s
		private static AngularSpeedUnit _degree_s = new AngularSpeedUnit("°/s");
		public static AngularSpeedUnit degree_s { get { return _degree_s; } }

		
		/// <summary>
		/// The list reads degree_s, whose field is initialised just above. If this line moved
		/// higher, the list would hold null and UnitsStringsList would be built from it.
		/// </summary>
		public static List<AngularSpeedUnit> UnitsList = new List<AngularSpeedUnit>(new AngularSpeedUnit[] { degree_s });
        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));
		#endregion

		#region Faktor

		// Basiswert ist °/sec
		public override double Factor
		{
			get
			{
				// Factor matches this instance against the single static unit via Equals.
				if (Equals(degree_s)) return 1.0;              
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

		public static AngularSpeedUnit BestUnitForValue(
			double baseValue
		)
		{
           
            // With one unit there is nothing to choose, and baseValue is not read.
            return degree_s;
		}
	}

    public class AngularSpeedValueConverter : UnitValueConverter<AngularSpeedValue, AngularSpeedUnit>
    {
    }
    [TypeConverter(typeof(AngularSpeedValueConverter))]
    public class AngularSpeedValue : UnitValue<AngularSpeedValue, AngularSpeedUnit>
    {
        #region Units
        public override UnitBase BaseUnit { get { return AngularSpeedUnit.BaseUnit; } }
		#endregion
        
        #region Zero

        public static AngularSpeedValue Zero { get { return FromDegreesPerSecond(0.0); } }

        #endregion

		#region FromXxx
	
		public static AngularSpeedValue FromDegreesPerSecond(
			double v
		)
		{
			AngularSpeedValue nv = MakeNew();
			nv.Value = AngularSpeedUnit.degree_s.ConvIntoBaseValue(v);
			return nv;
		}

		/// <summary>
		/// Base and degree unit are the same object here, so this gives the same result as
		/// FromDegreesPerSecond.
		/// </summary>
		public static AngularSpeedValue FromBaseValue(
			double v
		)
		{
			AngularSpeedValue nv = MakeNew();
			nv.Value = AngularSpeedUnit.BaseUnit.ConvIntoBaseValue(v);
			return nv;
		}

		#endregion

		#region Get units

		public double DegreesPerSecond { get { return Value; } }
		#endregion

    }
}
