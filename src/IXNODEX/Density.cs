/*
 * Models density with kg/m³ as the base unit and g/cm³ as a second unit. DensityUnit cleans the
 * unit text with PrecleanString and then checks it through Factor, as the other unit classes do.
 * DensityValue builds values from a unit, from mass and volume, or as an average over a
 * collection. For an average, each item's mass and density are turned into a volume, volumes and
 * masses are summed, and FromMassAndVolume divides the totals.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace IXNODEX
{
	public class DensityUnit : UnitBase
	{
		#region constructor
		private DensityUnit()
		{
		}

		private DensityUnit(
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

		public static DensityUnit FromString(
			string s
		)
		{
            // Cleaning fixes plain and caret exponents: "g/cm3" becomes "g/cm³" and "kg/m^3"
            // becomes "kg/m³".
            s = PrecleanString(s);
            DensityUnit u = new DensityUnit(s);
			double fac = u.Factor;
			if (fac < 0.0) throw new Exception("Unbekannte Einheit für Dichtewert!");

			return u;
		}

		public override UnitBase TryObjFromString(
			string s
		)
		{
			return TryFromString(s);
		}

		public static DensityUnit TryFromString(
			string s
		)
		{
            s = PrecleanString(s);
            DensityUnit u = new DensityUnit(s);

			double fac = u.Factor;

			if (fac < 0.0) return null;
			else return u;
		}

        #endregion

        // g/cm³
        private static DensityUnit _gPerCm3 = new DensityUnit("g/cm³");
		public static DensityUnit GPerCm3 { get { return _gPerCm3; } }

		// kg/m³
		public static DensityUnit KgPerM3 { get { return _kgPerM3; } }
        private static DensityUnit _kgPerM3 = new DensityUnit("kg/m³");

		public static DensityUnit BaseUnit { get { return _kgPerM3; } }
		/// <summary>
		/// Only kg/m³ is listed, so UnitsStringsList omits "g/cm³". FromString still accepts g/cm³
		/// because Factor knows it.
		/// </summary>
		public static List<DensityUnit> UnitsList = new List<DensityUnit>(new DensityUnit[] { KgPerM3 });
        public static List<string> UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));
        #region Faktor

        // Bezug ist kg/m³
        public override double Factor
		{
			get
			{
				// Factors are in kg/m³: 1 g/cm³ equals 1000 kg/m³.
				if (Equals(KgPerM3)) return 1.0;
				else if (Equals(GPerCm3)) return 1000;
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

		public static DensityUnit BestUnitForValue(
			double baseValue
		)
		{
			// Every value is shown in kg/m³, whatever its size.
			return KgPerM3;
		}


        private static string PrecleanString(string s)
        {
            return s.Replace("m3", "m³").Replace("^3", "³");
        }
    }

    public class DensityValueConverter : UnitValueConverter<DensityValue, DensityUnit>
    {
    }

    [TypeConverter(typeof(DensityValueConverter))]
    public class DensityValue : UnitValue<DensityValue, DensityUnit>
    {
        #region Units
		public override UnitBase BaseUnit { get { return DensityUnit.BaseUnit; } }
        public override UnitBase DefaultUnit { get { return DensityUnit.KgPerM3; } }
        #endregion

        #region Zero

        public static DensityValue Zero { get { return FromKgPerM3(0.0); } }

        /// <summary>
        /// The value comes from the shared Constants class.
        /// </summary>
        public static DensityValue ConventionalAirDensity { get { return Constants.ConventionalAirDensityValue; } }

        #endregion

        #region FromXxx
		
		public static DensityValue FromGPerCm3(
            double v
		)
		{
            DensityValue nv = MakeNew();
			nv.Value = DensityUnit.GPerCm3.ConvIntoBaseValue(v);
			return nv;
        }

        public double KgPerM3 { get { return Value; } }
        /// <summary>
        /// Divides by the g/cm³ factor: 2700 kg/m³ reads as 2.7 g/cm³.
        /// </summary>
        public double GPerCm3 { get { return Value / 1000; } }

        public static DensityValue FromKgPerM3(
			double v
		)
		{
            DensityValue nv = MakeNew();
			nv.Value = DensityUnit.KgPerM3.ConvIntoBaseValue(v);
			return nv;
		}

		public static DensityValue FromBaseValue(
			double v
		)
		{
            DensityValue nv = MakeNew();
			nv.Value = DensityUnit.BaseUnit.ConvIntoBaseValue(v);
			return nv;
		}
		#endregion

        #region Create from m and V
        public static DensityValue FromMassAndVolume(
            WeightValue par,
            VolumeValue volume
        )
        {
            // Mass in kg over volume in m³ gives kg/m³ directly: 2 kg in 0.001 m³ yields 2000
            // kg/m³.
            return FromKgPerM3(par.kg/volume.m3);
        }

        #endregion

        #region Average
        public static DensityValue CalculateAverage<T>(
            IEnumerable<T> obj,
            Func<T, DensityValue> getDensity,
            Func<T, WeightValue> getMass
        )
        {
            // Returns null when SafeAny reports no items in obj.
            if (!obj.SafeAny()) return null;

            // obj is enumerated twice, and getMass runs twice per item. The result is total mass
            // over total volume, so an item's share grows with its volume. For example, 1 kg at
            // 1000 kg/m³ and 1 kg at 500 kg/m³ give 0.001 + 0.002 m³, so 2 kg / 0.003 m³ ≈ 666.7
            // kg/m³.
            List<VolumeValue> volumes = obj.Select(o => VolumeValue.FromMassAndDensity(getMass(o), getDensity(o))).ToList();
            var masses = obj.Select(o => getMass(o));

            VolumeValue totalVolume = volumes.Sum(v => v);
            WeightValue totalMass = masses.Sum(m => m);

            return FromMassAndVolume(totalMass, totalVolume);
        }

        public static DensityValue CalculateAverageUncertainty<T>(
            IEnumerable<T> obj,
            Func<T, DensityValue> getDensity,
            Func<T, DensityValue> getDensityU,
            Func<T, WeightValue> getMass
        )
        {
            if (!obj.SafeAny()) return null;

            // Same steps as CalculateAverage, but each volume uses the uncertainty density from
            // getDensityU in place of the density itself.
            List<VolumeValue> volumes = obj.Select(o => VolumeValue.FromMassAndDensity(getMass(o), getDensityU(o))).ToList();
            var masses = obj.Select(o => getMass(o));

            VolumeValue totalVolume = volumes.Sum(v => v);
            WeightValue totalMass = masses.Sum(m => m);

            return FromMassAndVolume(totalMass, totalVolume);
        }

        #endregion

    }
}
