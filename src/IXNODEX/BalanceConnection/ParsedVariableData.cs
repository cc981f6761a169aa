using System;

namespace IXNODEX.BalanceConnection
{
	public interface IParsedVariableData {

		/// <summary>
		/// Returns part of this variable.
		/// </summary>
		/// <remarks>
		/// e.g. for Variable %SELECT(weightvalue)[x]% If x eq "sign" x has to be "+" or "-". 
		///		 for Variable %SELECT(weightvalue,global)[x]% if x eq "unit" x has to be "g" or "kg"
		/// </remarks>
		/// <param name="partName"></param>
		/// <param name="decimalPointToggle"></param>
		/// <returns></returns>
		string GetPartAsString(string partName, bool decimalPointToggle);
		string TypeName { get; }
	}

	public abstract class ParsedVariableDataBase : IParsedVariableData
	{
		public string GetPartAsString(string partName, bool decimalPointToggle)
		{
			if (partName.IsNullOrWhitespace()) return null;
			else return GetPartAsStringInternal(partName.ToUpperInvariant(), decimalPointToggle);
		}
		protected abstract string GetPartAsStringInternal(string partNameUpperCase, bool decimalPointToggle);
		public abstract string TypeName { get; }

		/// <summary>
		/// Returns value as double. Throws an exception for unsupported variable data.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public static double ParsedValueToFloat(IParsedVariableData value, out string actualUnit)
		{
			if (value is UnitValueVariableData)
			{
				UnitValueVariableData dataTmp = (UnitValueVariableData)value;
				actualUnit = dataTmp.Unit;
				return dataTmp.ValueAsNumber;
			}
			else if (value is NumberVariableData)
			{
				actualUnit = null;
				return ((NumberVariableData)value).Value;
			}
			else throw new Exception("Unsupported variable data for floatnumber.");
		}
		public static double ParsedValueToFloat(IParsedVariableData value, string targetUnit)
		{
			if (value is UnitValueVariableData)
				return ((UnitValueVariableData)value).ValueAsNumberInUnit(targetUnit);
			else if (value is NumberVariableData)
				return ((NumberVariableData)value).Value;
			else throw new Exception("Unsupported variable data for floatnumber.");
		}
	}


	public class NumberVariableData : ParsedVariableDataBase
	{
		public double Value { get; private set; }
		private int _int;

		public NumberVariableData(string str)
		{
			Value = Helper.Numbers.TryString2Double(str).GetValueOrDefault();
		}
		public NumberVariableData(int integer)
		{
			_int = integer;
			Value = _int;
		}
		public NumberVariableData(double dbl)
		{
			Value = dbl;
		}

		public override string TypeName
		{
			get { return "number"; }
		}

		public override string ToString()
		{
			return Value.ToString();
		}

		protected override string GetPartAsStringInternal(string partName, bool decimalPointToggle)
		{
			switch (partName)
			{
				case "BETRAG":
				case "ABS":
					return Helper.Numbers.ApplyDecimalPointToggle(Math.Abs(Value).ToString(), decimalPointToggle);
				case "VORZEICHEN":
				case "SIGN":
					return (Value >= 0) ? "+" : "-";
			}
			return null;
		}
	}

	public class UnitValueVariableData : ParsedVariableDataBase
	{
		public string Value { get; private set; }
		public double ValueAsNumber { get; private set; }
		public string Unit { get; set; }
		public bool UnitSet { get { return !Unit.IsNullOrWhitespace(); } }

		public UnitValueVariableData(string s)
		{
			ParseData(s, false);
		}
		public UnitValueVariableData(string s, bool allowFailedParse)
		{
			ParseData(s, allowFailedParse);
		}
		public UnitValueVariableData(RawData data) : this(data.ToString())
		{
		}
		public UnitValueVariableData(string value, string unit)
		{
			Set(value, unit);
		}

		public override string TypeName
		{
			get { return "unitvalue"; }
		}
		public override string ToString()
		{
			return Value + Unit;
		}

		/// <summary>
		/// Splits value and unit.
		/// </summary>
		/// <remarks>
		/// If parsing the rawdata fails, only throws exception if allowFailedParse is FALSE.
		/// Otherwise only the decimal point of the raw data is fixed (dot or comma) and returned as value.
		/// </remarks>
		private void ParseData(string rawData, bool allowFailedParse)
		{
			string value;
			string unit;
			// Cut unwanted chars from raw data and trim the rest
			string cleaned = Helper.RemoveAnyOf(rawData, new char[] { '[', ']', '(', ')', '/' });

			// Split value and unit
			if (!UnitValue.Split(cleaned, out value, out unit))
			{
				if (!allowFailedParse)
					throw new ArgumentException("cannot parse unit value '" + cleaned + "'");
			}
			Set(value, unit);
		}
		private void Set(string value, string unit)
		{
			value = Helper.RemoveAnyOf(value, "+");

			// Replace decimal point
			if (BCCoreAssemblyConfiguration.DecimalDot) Value = value.Replace(",", ".");
			else Value = value.Replace(".", ",");
			Unit = unit;

			// Cache floatnumber
			ValueAsNumber = Double.Parse(value.Replace(",",".").Replace(" ",""), Helper.GlobalCulture);
		}

		protected override string GetPartAsStringInternal(string partName, bool decimalPointToggle)
		{
			switch (partName)
			{
				case "VALUE": return ApplyDecimalPointToggle(Value, decimalPointToggle);
				case "UNIT": return Unit ?? "";
				case "VALUEABS": return RemoveSign(ApplyDecimalPointToggle(Value, decimalPointToggle));
				case "SIGN": return (ValueAsNumber >= 0) ? "+" : "-";
			}
			return null;
		}
		private string ApplyDecimalPointToggle(string val, bool decimalPointToggle)
		{
			return Helper.Numbers.ApplyDecimalPointToggle(val, decimalPointToggle);
		}
		private string RemoveSign(string s)
		{
			return s.TrimStart('\t', ' ', '-', '+');
		}

		// Run-time value in defined base units
		public double ValueAsNumberInBaseUnit
		{
			get
			{
				if (Unit.EqualsCaseInsensitive("kg")) return ValueAsNumber * 1000000;
				else if (Unit.EqualsCaseInsensitive("g")) return ValueAsNumber * 1000;
				else return ValueAsNumber;
			}
		}

		// Choose values in mg
		public double ValueAsNumberInMg
		{
			get
			{
				return ValueAsNumberInBaseUnit;
			}
		}

		// Choose values in g
		public double ValueAsNumberInG
		{
			get
			{
				return ValueAsNumberInMg / 1000;
			}
		}
		// Choose values in kg
		public double ValueAsNumberInKg
		{
			get
			{
				return ValueAsNumberInG / 1000;
			}
		}

		// Value in specified target unit (kg, g, mg)
		public double ValueAsNumberInUnit(string targetUnit)
		{
			if (targetUnit.ToLower() == "kg") return ValueAsNumberInKg;
			else if (targetUnit.ToLower() == "g") return ValueAsNumberInG;
			else if (targetUnit.ToLower() == "mg") return ValueAsNumberInMg;
			else throw new Exception("Unknown targetunit " + targetUnit);
				
		}

	}

	public class StringVariableData : ParsedVariableDataBase
	{
		private string _str;

		public StringVariableData(string str)
		{
			_str = str;
		}

		public override string TypeName
		{
			get { return "string"; }
		}
		public override string ToString()
		{
			return _str;
		}

		protected override string GetPartAsStringInternal(string partName, bool decimalPointToggle)
		{
			// Index
			int? index = Helper.Numbers.TryString2Int(partName);
			if (index != null) return _str.SubstringSafe(index.Value, 1);
			// Length
			switch (partName)
			{
				case "LÄNGE":
				case "LEN":
				case "LENGTH":
					return (_str ?? "").Length.ToString();
			}
			return null;
		}

	}

	public class TimeVariableData : ParsedVariableDataBase
	{
		public DateTime Date { get; private set; }

		public TimeVariableData(DateTime str)
		{
			Date = str;
		}

		public override string TypeName
		{
			get { return "time"; }
		}
		public override string ToString()
		{
			// Datetime can be converted to string in a specific format which is set in the global settings
			return Date.ToString(Helper.Dates.GetValidSystemDateFormat(false, true), Helper.GlobalCulture); 
		}

		public string GetFullTimeString()
		{
			return Date.ToString("HH:mm:ss.ffffff");
		}

		protected override string GetPartAsStringInternal(string partName, bool decimalPointToggle)
		{
			switch (partName)
			{
				case "HOUR":
				case "HOURS":
				case "HRS":
				case "H": return Date.Hour.ToString();
				case "MINUTE":
				case "MINUTES":
				case "MIN":
				case "MINS":
				case "M": return Date.Minute.ToString();
				case "SECOND":
				case "SECONDS":
				case "SEC":
				case "SECS":
				case "S": return Date.Second.ToString();
				case "MS":
				case "MILLISECONDS": return Date.Millisecond.ToString();
				case "WITHMS": return ToString() + "." + Date.Millisecond.ToString("000");

			}
			return null;
		}

	}
}
