/*
 * Estimates air pressure from altitude and latitude, and air density from temperature, humidity
 * and pressure. It also checks readings against per-weight-class limits. The change-limit getters
 * return double.MaxValue for classes they don't list, which leaves those classes without a finite
 * bound. GetBestClassForTemperature and GetBestClassForHumidity walk
 * WeightClass.ListClassesWithDescendingValue and return the first class that passes both the
 * absolute and the change check, or WeightClass.Worst if none does.
 */
using System;

namespace IXNODEX.Calculation
{
	public static class Environment
	{
		public static PressureValue AirPressureDeg(double heightOverNNinMeters, double latitudeInDegrees)
		{
			var latitudeInRadiant = latitudeInDegrees * Math.PI / 180;
			return AirPressureRad(heightOverNNinMeters, latitudeInRadiant);
		}

		/// <summary>
		/// At height 0 the exponent is zero, so the result is 1013.25 mbar at any latitude; for
		/// positive heights the pressure falls exponentially.
		/// </summary>
		public static PressureValue AirPressureRad(double heightOverNNinMeters, double latitudeInRadiant)
		{
			double g = 9.80632 - 0.02586 * Math.Cos(2*latitudeInRadiant) + 0.00003 * Math.Cos(4*latitudeInRadiant) - 0.00000293 * heightOverNNinMeters;
			double tmpExp = -1.2 * g * heightOverNNinMeters /101325;
			double atmPressure = 1013.25 * Math.Exp(tmpExp);
			return PressureValue.FromMbar(atmPressure);
		}

		/// <summary>
		/// Worked example: 20 °C, 50 % and 1013.25 hPa give (353.10 − 0.4512·3.4006) / 293.15 ≈
		/// 1.199 kg/m³.
		/// </summary>
		public static DensityValue AirDensity(TemperatureValue temperature, HumidityValue relHumidity, PressureValue pressure)
		{
			var t = temperature.Celsius;
			var rh = relHumidity.Percent;

			return DensityValue.FromKgPerM3((0.348480 * pressure.hPa - 0.009024 * rh * Math.Exp(0.0612 * t)) / (273.15 + t));
		}
		/// <summary>
		/// At height 0 this returns rho0, 1.2; gravity and height enter only through the exponent,
		/// so larger values lower the result.
		/// </summary>
		public static double AirDensityBarometric(double gravity, double heightInMeters)
		{
			var rho0 = 1.2; // kg/m³ measured at sea level
			var p0 = 101325; // Pa measured at sea level
			var g = gravity; // m/s²
			var h = heightInMeters;
			return rho0 * Math.Exp(-(rho0 / p0) * g * h);
		}

		public static double OIMLMaxTemperatureChange1h(WeightClass weightClass)
		{
			// OIML R 111-1:2004 (E) / Table 2: Limits to temperature for operation °C(K)
			if (weightClass == WeightClass.E1) return 0.3;
			if (weightClass == WeightClass.E2) return 0.7;
			if (weightClass == WeightClass.F1) return 1.5;
			if (weightClass == WeightClass.F2) return 2;
			if (weightClass == WeightClass.M1) return 3;
			return double.MaxValue;
		}
		public static double OIMLMaxTemperatureChange12h(WeightClass weightClass)
		{
			// OIML R 111-1:2004 (E) / Table 2: Limits to temperature for operation °C(K)
			if (weightClass == WeightClass.E1) return 0.5;
			if (weightClass == WeightClass.E2) return 1;
			if (weightClass == WeightClass.F1) return 2;
			if (weightClass == WeightClass.F2) return 3.5;
			if (weightClass == WeightClass.M1) return 5;
			return double.MaxValue;
		}
		/// <summary>
		/// M1 is absent here, unlike in both temperature tables, so M1 and every unlisted class get
		/// double.MaxValue.
		/// </summary>
		public static double OIMLMaxHumidityChange4h(WeightClass weightClass)
		{
			// OIML R 111-1:2004 (E) / 4.6.3.3 Relative humidity (HR)
			if (weightClass == WeightClass.E1) return 5;
			if (weightClass == WeightClass.E2) return 10;
			if (weightClass == WeightClass.F1) return 15;
			if (weightClass == WeightClass.F2) return 15;
			return double.MaxValue;
		}


		/// <summary>
		/// Only E1 and E2 are constrained, to 18..27 inclusive; every other class accepts any
		/// temperature.
		/// </summary>
		public static bool IsTemperatureWithinOIMLLimits(WeightClass weightClass, double temperature)
		{
			// OIML R 111-1:2004 (E) / Table 2: Limits to temperature for operation °C(K)
			if (weightClass == WeightClass.E1 || weightClass == WeightClass.E2)
				if (temperature > 27 || temperature < 18) return false;
			return true;
		}
		/// <summary>
		/// A change equal to the limit passes and only exceeding it fails, so 0.3 in one hour is
		/// still accepted for E1.
		/// </summary>
		public static bool IsTemperatureChangeWithinOIMLLimits(WeightClass weightClass, double change1h, double change12h)
		{
			var max1h = OIMLMaxTemperatureChange1h(weightClass);
			var max12h = OIMLMaxTemperatureChange12h(weightClass);
			if (change1h > max1h) return false;
			if (change12h > max12h) return false;
			return true;
		}
		/// <summary>
		/// Classes comparing at or above F2 under WeightClass's &gt;= operator must lie within
		/// 40..60 inclusive; all other classes return true.
		/// </summary>
		public static bool IsHumidityWithinOIMLLimits(WeightClass weightClass, double humidity)
		{
			// OIML R 111-1:2004 (E) / 4.6.3.3 Relative humidity (HR)
			if (weightClass >= WeightClass.F2)
				if (humidity > 60 || humidity < 40) return false;
			return true;
		}
		public static bool IsHumidityChangeWithinOIMLLimits(WeightClass weightClass, double change4h)
		{
			var max4h = OIMLMaxHumidityChange4h(weightClass);
			if (change4h > max4h) return false;
			return true;
		}

		/// <summary>
		/// The first class in the list's order that passes is returned, so that order alone decides
		/// the result.
		/// </summary>
		public static WeightClass GetBestClassForTemperature(double temperature, double change1h, double change12h)
		{
			foreach (var c in WeightClass.ListClassesWithDescendingValue())
			{
				if (!IsTemperatureWithinOIMLLimits(c, temperature)) continue;
				if (!IsTemperatureChangeWithinOIMLLimits(c, change1h, change12h)) continue;
				return c;
			}
			return WeightClass.Worst;
		}
		public static WeightClass GetBestClassForHumidity(double humidity, double change4h)
		{
			foreach (var c in WeightClass.ListClassesWithDescendingValue())
			{
				if (!IsHumidityWithinOIMLLimits(c, humidity)) continue;
				if (!IsHumidityChangeWithinOIMLLimits(c, change4h)) continue;
				return c;
			}
			return WeightClass.Worst;
		}
		
	}
}
