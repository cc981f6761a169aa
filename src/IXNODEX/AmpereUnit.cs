/*
 * Defines the current units ampere and milliampere and the AmpereValue quantity built on them. A
 * unit string is parsed by building a candidate unit and reading its Factor: a negative Factor
 * marks an unknown string, which FromString rejects with an exception and TryFromString with null.
 * The AmpereValue factory methods pick a unit instance and store the result of its
 * ConvIntoBaseValue as Value. BestUnitForValue chooses between A and mA by magnitude.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
  public class AmpereUnit : UnitBase
  {
    private AmpereUnit() {}
    private AmpereUnit(string unit) : base(unit) { }
    public override UnitBase ObjFromString(string s)
    {
        return FromString(s);
    }

    public static AmpereUnit FromString(string s)
    {
        AmpereUnit tmp = new AmpereUnit(s);
        double f = tmp.Factor;
        // Factor returns a negative sentinel for any unit other than A or mA, so this is the
        // rejection test.
        if (f < 0) throw new System.Exception("Unbekannte Einheit für Ampere-Wert!");
        return tmp;
    }

    public override UnitBase TryObjFromString(string s)
    {
        return TryFromString(s);
    }
    public static AmpereUnit TryFromString(string s)
    {
        AmpereUnit tmp = new AmpereUnit(s);
        double f = tmp.Factor;
        if (f < 0) return null;
        return tmp;
    }

    public static AmpereUnit        BaseUnit { get { return _A; } }
    /// <summary>
    /// These instances must stay declared before UnitsList, since static field initializers run in
    /// textual order and UnitsList reads them through A and mA.
    /// </summary>
    public static AmpereUnit        _A   = new AmpereUnit("A");
    public static AmpereUnit        _mA  = new AmpereUnit("mA"); 
    public static AmpereUnit        A    { get { return _A;  } }
    public static AmpereUnit        mA   { get { return _mA; } }
    public static List<AmpereUnit>  UnitsList = new List<AmpereUnit>(new [] { A, mA });
    public static List<string>      UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));


    public override double Factor 
    {
        get 
        {
            if (this.Equals(A)) return 1;
            if (this.Equals(mA)) return 0.001;
            return -1e12;
        }
    }

    public override UnitBase ObjBestUnitForValue(double baseValue)
    {
        return BestUnitForValue(baseValue);
    }

    public static AmpereUnit BestUnitForValue(double baseValue)
    {
        // The sign is ignored: -5 gives 5 and so A, while 2.9 or -0.2 stay below 3 and give mA.
        baseValue = Math.Abs(baseValue);
        if (baseValue >= 3) return A;
        return mA;
    }

  }

  public class AmpereValueConverter : UnitValueConverter<AmpereValue, AmpereUnit> {};

	[System.ComponentModel.TypeConverter(typeof(AmpereValueConverter))]
	public class AmpereValue : UnitValue<AmpereValue, AmpereUnit>
	{
		public override UnitBase BaseUnit {
		   get { return AmpereUnit.BaseUnit; }
		}

		public static AmpereValue Zero 
		{
		  get { return AmpereValue.FromAmpere(0); }
		}

		public static AmpereValue FromAmpere(double value)
		{
		   var val = AmpereValue.MakeNew ();
		   val.Value = AmpereUnit.A.ConvIntoBaseValue(value);
		   return val;
		}

		public static AmpereValue FromMilliAmpere(double value)
		{
		   var val = AmpereValue.MakeNew ();
		   val.Value = AmpereUnit.mA.ConvIntoBaseValue(value);
		   return val;
		}


		public static AmpereValue FromBaseValue(double baseValue)
		{
		   var val = AmpereValue.MakeNew();
		   val.Value = AmpereUnit.BaseUnit.ConvIntoBaseValue(baseValue);
		   return val;
		}
	}
}
