/*
 * Calibration-mark contracts. ICalMark exposes number, accreditation and year/month strings, kind
 * tests, short string formats and Next, which returns another ICalMark, and it is ordered through
 * IComparable. IDKDOrDAkkSMark and IIxnodexCalMark add their own prefix and number parts and
 * comparison with their own kind. ICalPlace names a calibration place and its sensors.
 */
using System;

namespace IXNODEX
{
	public interface ICalMark : IComparable<ICalMark>
	{
		string NumberString { get; }
		string AkkrString { get; }

		// Years and months from an entity
		int Year { get; }
		string YearString { get; }
		string YearStringMod100 { get; }
		int Month { get; }
		string MonthString { get; }

		string YearMonthString { get; }
		string YearMonthStringSpaced { get; }

		bool IsISO { get; }
		bool IsDKD { get; }
		bool IsDAkkS { get; }
		bool IsIXNODEX { get; }

		string ToShortString();
		string ToShortStringShortYear();
		string ToStringShortYear();

		ICalMark Next();
	}

	// This specific mark only supports Akkr.
	public interface IDKDOrDAkkSMark : ICalMark, IComparable<IDKDOrDAkkSMark>
	{
		string AkkrPrefix { get; }
		int AkkrNumber { get; }
		string AkkrNumberString { get; }
		string AkkrFullNumberString { get; }
	}

	public interface ICalPlace
	{
		string Name { get; set; }
		string TemperatureSensorName { get; set; }
		string HumiditySensorName { get; set; }
		string PressureSensorName { get; set; }

		/// <summary>
		/// Unlike the place and sensor names, ComputerName is read-only.
		/// </summary>
		string ComputerName { get; }
	}

	public interface IIxnodexCalMark : ICalMark, IComparable<IIxnodexCalMark>
	{
		// production / calibration
		string Prefix { get; }
		int Number { get; }
		string PrefixWithoutLabNum { get; }
	}
	
}
