/*
 * Defines a unit type with a single member, mV/V/N, which is also its base unit. It uses the same
 * parse pattern as the other units: Factor is 1 for that instance and a negative sentinel
 * otherwise, so FromString throws and TryFromString returns null for any other string.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
  public class MVpVpNUnit : UnitBase
  {
    /// <summary>
    /// Cached zero value, filled lazily by ZeroInThisUnit on first access and then reused for this
    /// instance.
    /// </summary>
    private MVpVpNValue _zeroInThisUnit;
    private MVpVpNUnit() {}
    private MVpVpNUnit(string unit) : base(unit) { }
    public override UnitBase ObjFromString(string s)
    {
        return FromString(s);
    }

    public static MVpVpNUnit FromString(string s)
    {
        MVpVpNUnit tmp = new MVpVpNUnit(s);
        double f = tmp.Factor;
        if (f < 0) throw new System.Exception("Keine mV/V/N-Einheit!");
        return tmp;
    }

    public override UnitBase TryObjFromString(string s)
    {
        return TryFromString(s);
    }
    public static MVpVpNUnit TryFromString(string s)
    {
        MVpVpNUnit tmp = new MVpVpNUnit(s);
        double f = tmp.Factor;
        if (f < 0) return null;
        return tmp;
    }

    public static MVpVpNUnit        BaseUnit { get { return mVpVpN; } }
    /// <summary>
    /// Must stay above UnitsList: static initializers run in textual order, and UnitsList reads
    /// this field through mVpVpN.
    /// </summary>
    private static MVpVpNUnit _mVpVpN = new MVpVpNUnit("mV/V/N");
    public static MVpVpNUnit        mVpVpN { get { return _mVpVpN; } }
    public static List<MVpVpNUnit>  UnitsList = new List<MVpVpNUnit>(new [] { mVpVpN });
    public static List<string>      UnitsStringsList = new List<string>(Helper.Lists.ConvertListToStringList(UnitsList));


    public MVpVpNValue ZeroInThisUnit 
    {
      get 
      { 
        if (this._zeroInThisUnit == null) this._zeroInThisUnit = MVpVpNValue.ZeroInUnit(this);
        return this._zeroInThisUnit; 
      }
    }
    

    public override double Factor 
    {
        get 
        {
            if (this.Equals(mVpVpN)) return 1;
            return -100000;
        }
    }

    public override UnitBase ObjBestUnitForValue(double baseValue)
    {
        return BestUnitForValue(baseValue);
    }

    public static MVpVpNUnit BestUnitForValue(double baseValue)
    {
        // The value is ignored because mV/V/N is the only unit, so every magnitude maps to it.
        return mVpVpN;
    }

  }
}
