/*
 * Models a physical quantity whose magnitude is always held in the quantity's base unit, together
 * with a display unit and a precision. The precision is stored as Digits, the number of decimal
 * places in that base unit; int.MinValue means it is unset. Arithmetic, rounding and conversion
 * members clone through TypedClone and MakeNew, so every result has the concrete derived type and
 * leaves the original untouched. Only the members marked Obsolete("Mutable") change an instance in
 * place. Formatting converts the value and Digits into the display unit, and parsing does the
 * reverse by counting the typed decimals and converting them back to the base unit. XML writes the
 * StrAsGiven text and reads it through the same parser, so value, unit and digits survive a round
 * trip.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using IXNODEX;
using static IXNODEX.Helper;

namespace IXNODEX
{
  /// <summary>
  /// The generic constraint ValueType : UnitValue&lt;ValueType, UnitType&gt; lets the operators and
  /// rounding methods return the derived type itself instead of the base class. Every derived type
  /// must have a public parameterless constructor, because MakeNew builds instances through
  /// Activator.
  /// </summary>
  [Serializable]
  [XmlInclude(typeof(WeightValue))]
  [XmlInclude(typeof(ForceValue))]
  [XmlInclude(typeof(TorqueValue))]
  [XmlInclude(typeof(TimeValue))]
  [XmlInclude(typeof(SpeedValue))]
  [XmlInclude(typeof(VolumeValue))]
  [XmlInclude(typeof(BelValue))]
  [XmlInclude(typeof(CurrencyValue))]
  [XmlInclude(typeof(ForceValue))]
  [XmlInclude(typeof(FrequencyValue))]
  [XmlInclude(typeof(LuxValue))]
  [XmlInclude(typeof(TemperatureValue))]
  [XmlInclude(typeof(PressureValue))]
  [XmlInclude(typeof(HumidityValue))]
  [XmlInclude(typeof(DensityValue))]

  [SerializationOpaque]
  public abstract class UnitValue<ValueType, UnitType > : 
    IXmlSerializable, ICloneable, IEquatable<UnitValue<ValueType,UnitType>>, IUnitValue, IComparable, IComparable<IUnitValue>
    where ValueType : UnitValue<ValueType, UnitType>
    where UnitType : UnitBase
  {
    #region build object

    /// <summary>
    /// Each derived type supplies its base unit. Every stored Value is expressed in this unit, and
    /// every Digits count is a number of decimal places in it, so conversions and digit shifts all
    /// start from here.
    /// </summary>
    public abstract UnitBase BaseUnit { get; }

    protected UnitValue()
    {
    }

    [Obsolete("Mutable")]
    public void SetSimpleDisplay(UnitType unit, int digitsLimit)
    {
      _unit = unit;
      // The value is printed in the new unit with digits ignored and then parsed back. Digits
      // therefore become the number of decimals that text actually shows, converted to the base
      // unit, and the next line caps them at digitsLimit.
      ParseFromString(ToStringIgnoreDigits(null), true);
      if (_digits > digitsLimit)
        _digits = digitsLimit;
    }

    #endregion

    #region basic operations

    [DebuggerStepThrough]
    public object Clone()
    {
      return TypedClone();
    }

    [DebuggerStepThrough]
    public ValueType TypedClone()
    {
      // The copy reads Unit through its getter. A clone of an instance whose unit was never set
      // therefore holds a fixed unit: the BestUnit chosen for the value at the moment of cloning.
      ValueType newObject = ObjMakeNew();
      newObject._value = Value;
      newObject._unit = Unit;
      newObject._digits = Digits;
      return newObject;
    }

    [DebuggerStepThrough]
    public int CompareTo(object o)
    {
      // Only the raw base values are compared. Any other type throws. Calls made through the
      // IComparable interface go to the explicit implementation near the end of the class, not to
      // this method.
      if (o is UnitValue<ValueType, UnitType> o2)
        return Value.CompareTo(o2.Value);
      else
        throw new Exception("WeightValue nicht mit Objekt vergleichbar!");
    }

    /// <summary>
    /// NaN means no value has been set or parsed yet. ReadXml uses NegativeInfinity instead when
    /// the element text is empty.
    /// </summary>
    private double _value = double.NaN;
    public DateTime? Date { get; set; }
    /// <summary>
    /// When this stays null, text without a unit cannot be parsed and the fallback in the parse
    /// methods throws instead of retrying.
    /// </summary>
    public virtual UnitBase DefaultUnit => null;

    #endregion

    #region equality

    [DebuggerStepThrough]
    public virtual bool Equals(UnitValue<ValueType, UnitType> other)
    {
      // Unlike Equals(object), this overload throws on null instead of returning false. Units and
      // digits take no part in the comparison; only base values are compared, with 1E-08 as the
      // relative precision.
      if (other == null)
        throw new ArgumentNullException("other");
      return HelperDouble.ApproximateEquals(Value, other.Value, 1E-08);
    }

    #endregion

    #region value comparisions

    [DebuggerStepThrough]
    public bool ApproximateEquals(IUnitValue target, IUnitValue tolerance)
    {
      if (target == null)
        throw new ArgumentNullException("target");
      // The tolerance's base value is passed as the allowed deviation. The tolerance argument is
      // not checked for null.
      return HelperDouble.IsInTolerance(Value, target.Value, tolerance.Value);
    }

    [DebuggerStepThrough]
    public bool ApproximateEquals(IUnitValue other, double relPrecision = 1E-08)
    {
      if (other == null)
        throw new ArgumentNullException("other");
      // The default 1E-08 matches the precision that ==, <= and >= use, so these methods and the
      // operators agree unless the caller passes a different precision.
      return HelperDouble.ApproximateEquals(Value, other.Value, relPrecision);
    }

    [DebuggerStepThrough]
    public bool ApproximateSmaller(IUnitValue other, double relPrecision = 1E-08)
    {
      if (other == null)
        throw new ArgumentNullException("other");
      return HelperDouble.ApproximateSmaller(Value, other.Value, relPrecision);
    }

    [DebuggerStepThrough]
    public bool ApproximateSmallerEquals(IUnitValue other, double relPrecision = 1E-08)
    {
      if (other == null)
        throw new ArgumentNullException("other");
      return HelperDouble.ApproximateSmallerEquals(Value, other.Value, relPrecision);
    }

    [DebuggerStepThrough]
    public bool ApproximateGreater(IUnitValue other, double relPrecision = 1E-08)
    {
      if (other == null)
        throw new ArgumentNullException("other");
      return HelperDouble.ApproximateGreater(Value, other.Value, relPrecision);
    }

    [DebuggerStepThrough]
    public bool ApproximateGreaterEquals(IUnitValue other, double relPrecision = 1E-08)
    {
      if (other == null)
        throw new ArgumentNullException("other");
      return HelperDouble.ApproximateGreaterEquals(Value, other.Value, relPrecision);
    }

    [DebuggerStepThrough]
    public override bool Equals(object obj)
    {
      // A different generic instantiation, or null, yields false here before the typed Equals
      // could throw.
      UnitValue<ValueType, UnitType> a = obj as UnitValue<ValueType, UnitType>;
      if (a == null)
        return false;
      return Equals(a);
    }

    public override int GetHashCode()
    {
      // Equality is approximate, so all instances share one hash code.
      return 0;
    }
    
    [DebuggerStepThrough]
    public static bool operator ==(
      UnitValue<ValueType, UnitType> a,
      UnitValue<ValueType, UnitType> b)
    {
      // The reference check comes first, so two nulls compare equal. After it, one null operand
      // alone gives false.
      if ((object)a == (object)b)
        return true;
      if ((object)a == null)
        return false;
      if ((object)b == null)
        return false;
      if (HelperDouble.ApproximateEquals(a.Value, b.Value, 1E-08))
        return true;
      return false;
    }

    [DebuggerStepThrough]
    public static bool operator !=(
      UnitValue<ValueType, UnitType> a,
      UnitValue<ValueType, UnitType> b)
    {
      return !(a == b);
    }

    [DebuggerStepThrough]
    public static bool operator <(
      UnitValue<ValueType, UnitType> a,
      UnitValue<ValueType, UnitType> b)
    {
      // Unlike <= and >=, the strict comparisons use exact double ordering with no tolerance.
      // Neither operand may be null.
      return a.Value < b.Value;
    }

    [DebuggerStepThrough]
    public static bool operator >(
      UnitValue<ValueType, UnitType> a,
      UnitValue<ValueType, UnitType> b)
    {
      return a.Value > b.Value;
    }

    [DebuggerStepThrough]
    public static bool operator <=(
      UnitValue<ValueType, UnitType> a,
      UnitValue<ValueType, UnitType> b)
    {
      // Values within the 1E-08 relative precision count as equal, so a value that is slightly
      // larger but approximately equal still satisfies <=.
      if (HelperDouble.ApproximateEquals(a.Value, b.Value, 1E-08))
        return true;
      return a.Value <= b.Value;
    }

    [DebuggerStepThrough]
    public static bool operator >=(
      UnitValue<ValueType, UnitType> a,
      UnitValue<ValueType, UnitType> b)
    {
      if (HelperDouble.ApproximateEquals(a.Value, b.Value, 1E-08))
        return true;
      // After the approximate equality test the strict comparison is enough, because exact
      // equality has already returned true.
      return a.Value > b.Value;
    }

    #endregion

    #region arithmetic operations
    
    [DebuggerStepThrough]
    protected static UnitType UnitMax(UnitType a, UnitType b)
    {
      if (a == null)
        return b;
      if (b == null)
        return a;
      // Picks the unit with the smaller Factor, and on a tie it picks b. A null unit defers to the
      // other operand, so the result is null only when both units are null.
      if ((double) a.Factor < (double) b.Factor)
        return a;
      return b;
    }

    public bool Between(IUnitValue minInkl, IUnitValue maxInkl)
    {
      // Compares base values only. The display units and digits of the bounds have no effect.
      return Value.Between(minInkl.Value, maxInkl.Value);
    }

    public IUnitValue Add(IUnitValue b)
    {
      // Only values of this exact generic type can be added. Any other IUnitValue, including null,
      // throws before the + operator runs.
      if (!(b is UnitValue<ValueType, UnitType>))
        throw new Exception("Add: wrong unit value type");
      return this + (b as UnitValue<ValueType, UnitType>);
    }

    public IUnitValue Add(UnitValue<ValueType, UnitType> b)
    {
      return this + b;
    }

    public ValueType Multiply(double a, int additionalDigits = 0)
    {
      // The digit shift applied by the * operator is discarded here. The result always gets this
      // instance's Digits plus additionalDigits.
      ValueType result = this * a;
      result.Digits = Constants.IsValid(Digits) ? Digits + additionalDigits : int.MinValue;
      return result;
    }

    [DebuggerStepThrough]
    public static ValueType operator +(
      UnitValue<ValueType, UnitType> a,
      UnitValue<ValueType, UnitType> b)
    {
      ValueType result = a.TypedClone();
      // The result starts as a clone of a, so it keeps a's other state. Only value, digits and
      // unit are recomputed from both operands.
      result.Value = a.Value + b.Value;
      // If either precision is unset, the sum's precision is unset too. Otherwise the finer one
      // wins: 2 and 3 digits give 3.
      if (!Constants.IsValid(a.Digits) || !Constants.IsValid(b.Digits))
        result.Digits = int.MinValue;
      else
        result.Digits = Math.Max(a.Digits, b.Digits);
      result.Unit = UnitValue<ValueType, UnitType>.UnitMax(a.Unit, b.Unit);
      return result;
    }

    [DebuggerStepThrough]
    public static ValueType operator -(
      UnitValue<ValueType, UnitType> a,
      UnitValue<ValueType, UnitType> b)
    {
      ValueType result = a.TypedClone();
      result.Value = a.Value - b.Value;
      if (!Constants.IsValid(a.Digits) || !Constants.IsValid(b.Digits))
        result.Digits = int.MinValue;
      else
        result.Digits = Math.Max(a.Digits, b.Digits);
      result.Unit = UnitValue<ValueType, UnitType>.UnitMax(a.Unit, b.Unit);
      return result;
    }

    [DebuggerStepThrough]
    public static ValueType operator -(UnitValue<ValueType, UnitType> a)
    {
      ValueType result = a.TypedClone();
      result.Value = -a.Value;
      return result;
    }

    [DebuggerStepThrough]
    public static ValueType operator *(double a, UnitValue<ValueType, UnitType> b)
      => b * a;

    [DebuggerStepThrough]
    public static ValueType operator *(UnitValue<ValueType, UnitType> a, double b)
    {
      ValueType result = a.TypedClone();
      result.Value = a.Value * b;

      // A factor whose magnitude is between 0 and 1 shrinks the value, so the digits grow to keep
      // its resolution. Factors of 1 or more, and 0, leave Digits unchanged.
      if (Constants.IsValid(result.Digits))
      {
        var xb = Math.Abs(b);
        if (xb < 1.0 && xb > 0.0)
        {
          // Example: a factor of 0.25 gives -log10(0.25) ≈ 0.602, which rounds up to 1, so one
          // digit is added. A factor of 0.001 adds exactly 3.
          result.Digits = result.Digits + (int) Math.Ceiling(-Math.Log(xb, 10.0));
        }
      }
      return result;
    }

    [DebuggerStepThrough]
    public static ValueType operator *(
      UnitValue<ValueType, UnitType> a,
      UnitValue<ValueType, UnitType> b)
    {
      ValueType result = a.TypedClone();
      // The product keeps a's type and one of the two units chosen by UnitMax, just like + and -.
      // Only the number is multiplied.
      result.Value = a.Value * b.Value;
      if (!Constants.IsValid(a.Digits) || !Constants.IsValid(b.Digits))
        result.Digits = int.MinValue;
      else
        result.Digits = Math.Max(a.Digits, b.Digits);
      result.Unit = UnitValue<ValueType, UnitType>.UnitMax(a.Unit, b.Unit);
      return result;
    }

    [DebuggerStepThrough]
    public static ValueType operator /(UnitValue<ValueType, UnitType> a, double b)
      => a.DivideWithDigitsAdjust(b);
    
    [DebuggerStepThrough]
    public ValueType Divide(double b)
    {
      ValueType result = this.TypedClone();
      // Only the number changes here; Digits stay as they were. The / operator goes through
      // DivideWithDigitsAdjust instead.
      result.Value = this.Value / b;
      return result;
    }

    [DebuggerStepThrough]
    public ValueType DivideWithDigitsAdjust(double b)
    {
      ValueType result = this.Divide(b);
      if (Constants.IsValid(result.Digits))
      {
        // Example: dividing by 4 gives log10(4) ≈ 0.602, which rounds up to 1, so one digit is
        // added. Dividing by 0.5 gives log10(0.5) ≈ -0.301, which rounds up to 0, so nothing
        // changes.
        result.Digits = result.Digits + (int) Math.Ceiling(Math.Log(Math.Abs(b), 10.0));
      }
      return result;
    }

    [DebuggerStepThrough]
    public ValueType Max(ValueType b)
    { 
      // Multiplying by 1.0 returns a fresh clone with unchanged digits, because a factor of 1
      // triggers no digit shift. When b wins, b itself is returned, not a copy.
      return this >= b ? (this * 1.0) : b;
    }

    [DebuggerStepThrough]
    public ValueType Min(ValueType b)
    {
      return this <= b ? (this * 1.0) : b;
    }

    public ValueType Abs
    {
      [DebuggerStepThrough]
      get
      {
        // Abs, Sqrt and Squared change only the number. Unit and Digits are copied from this
        // instance, even though squaring changes the scale.
        ValueType result = this.TypedClone();
        result.Value = Math.Abs(this.Value);
        return result;
      }
    }

    public ValueType Sqrt
    {
      [DebuggerStepThrough]
      get
      {
        ValueType result = this.TypedClone();
        result.Value = Math.Sqrt(this.Value);
        return result;
      }
    }

    public ValueType Squared
    {
      [DebuggerStepThrough]
      get
      {
        ValueType result = this.TypedClone();
        result.Value = Math.Pow(this.Value, 2.0);
        return result;
      }
    }

    #endregion

    #region digits operations: round..truncate

    [DebuggerStepThrough]
    public ValueType Round()
    {
      // This uses the stored Digits, so the precision must be set. With int.MinValue, Math.Pow
      // yields 0 and the division in Round gives NaN.
      return Round(Digits);
    }

    public ValueType RoundToSignificant(int digits)
    {
      if (digits <= 0)
        throw new NotImplementedException("Negative digits!");

      // The value must be positive for Log10. Example: 1234.5 with 2 significant digits gives
      // floor(log10) = 3, so a = 2 - 3 - 1 = -2, and Round(-2) gives 1200 with Digits -2.
      int a = digits - (int)Math.Floor(Math.Log10(this.Value)) - 1;
      return Round(a);
    }

    public string ToDAkkSConformantUncertaintyString(UnitType inUnit = null)
    {
      // Formats with two significant digits, rounding up, and passes 0.05 as the relative
      // threshold up to which rounding down is still allowed.
      return RoundUpToSignificantString(2, 0.05, inUnit);
    }

    public string RoundUpToSignificantString(int digits, double relThresholdUntilWhenItsOKToRoundDown, UnitType inUnit = null)
    {
      inUnit = inUnit ?? Unit;
      // The conversion to the target unit happens before rounding, so significant digits are
      // counted in that unit rather than in the base unit.
      var valueInUnit = ValueInUnit(inUnit);
      var rounded = Helper.Numbers.RoundUpOnSignificantDigitsAsString(valueInUnit, relThresholdUntilWhenItsOKToRoundDown, digits);
      return rounded + " " + inUnit;
    }

    [DebuggerStepThrough]
    public ValueType Round(int mgDigits)
    {
      ValueType result = this.TypedClone();
      // Digits count decimals of the base value. Example: 1.25 with 1 digit becomes 12.5, which
      // rounds away from zero to 13, giving 1.3. Negative digits round to tens, hundreds and so
      // on.
      double num = Math.Pow(10.0, mgDigits);
      result.Value = Math.Round(result.Value * num, MidpointRounding.AwayFromZero) / num;
      result.Digits = mgDigits;
      return result;
    }

    public ValueType RoundUpToAMultiple(ValueType increment, int? additionalDigits = null)
    {
      ValueType result = this.TypedClone();

      // Example: 201 with an increment of 5 gives 40.2, which rounds up to 41, so the result is
      // 205. The ratio must fit into an int, because of the cast below.
      var mult = Math.Ceiling(Value / increment.Value);
      // avoid that 200 mm stays 200.00001 mm (which breaks comparison of measurements)
      result.Value = increment.Value * (int)mult;

      // Without additionalDigits, the precision comes from the digits needed to print the
      // increment's value. With it, the precision is the increment's own Digits plus the extra.
      if (additionalDigits == null)
      {
        var digits = Numbers.CountDigitsToFullyDisplay(increment.Value.ToString());
        result.Digits = digits;
      }
      else
      {
        result.Digits = Constants.IsValid(increment.Digits) ? increment.Digits + additionalDigits.Value : int.MinValue;
      }
      return result;
    }
    
    public ValueType RoundToAMultiple(ValueType increment)
      => RoundToAMultiple(increment, null);

    public ValueType RoundToAMultiple(ValueType increment, int? additionalDigits)
    {
      // The cast makes this check go through the overloaded == operator, which treats a null
      // operand as unequal to everything except null.
      if (((UnitValue<ValueType, UnitType>)increment) == null)
        throw new ArgumentNullException("increment");
      ValueType result = this.TypedClone();

      // Example: 7.5 with an increment of 5 gives 1.5, which rounds away from zero to 2, so the
      // result is 10. Negative values round symmetrically.
      double mult1 = Math.Round(this.Value / increment.Value, MidpointRounding.AwayFromZero);
      // avoid that 200 mm stays 200.00001 mm (which breaks comparison of measurements)
      result.Value = increment.Value * (int)mult1;

      if (additionalDigits == null)
      {
        var digits = Numbers.CountDigitsToFullyDisplay(increment.Value.ToString());
        result.Digits = digits;
      }
      else
      {
        result.Digits = Constants.IsValid(increment.Digits) ? increment.Digits + additionalDigits.Value : int.MinValue;
      }
      return result;
    }

    public ValueType RoundToPercentage(double rel0To1)
    {
      // The allowed deviation is the absolute value of this value times rel0To1. Truncations are
      // tried from the coarsest (-10) to the finest (10), and the first one within that deviation
      // is returned.
      ValueType other = (this * rel0To1).Abs;
      for (int mgDigits = -10; mgDigits <= 10; ++mgDigits)
      {
        // Example: 1234.5 with 0.01 allows 12.345. Truncating at -3 gives 1000 (off by 234.5) and
        // at -2 gives 1200 (off by 34.5). At -1 it gives 1230 (off by 4.5), so 1230 with Digits -1
        // is returned.
        ValueType result = this.Truncate(mgDigits);
        if ((result - this).Abs <= other)
          return result;
      }
      // Reached only if even 10 decimals miss the tolerance, for example when the value is NaN.
      // Callers must handle null.
      return null;
    }

    [DebuggerStepThrough]
    public ValueType RoundUp()
    {
      return this.RoundUp(this.Digits);
    }
    
    [DebuggerStepThrough]
    public ValueType RoundUp(int mgDigits)
    {
      ValueType result = this.TypedClone();
      // The rounding itself is delegated to Numbers.RoundUp. Digits are then set to mgDigits, just
      // as Round and Truncate do.
      result.Value = Helper.Numbers.RoundUp(result.Value, mgDigits);
      result.Digits = mgDigits;
      return result;
    }

    public ValueType TruncateToSignificant(int digits)
    {
      if (digits <= 0)
        throw new NotImplementedException("Negative digits!");

      // Same digit arithmetic as RoundToSignificant, but it cuts off with Truncate instead of
      // rounding. The value must therefore also be positive here.
      int a = digits - (int)Math.Floor(Math.Log10(this.Value)) - 1;
      return Truncate(a);
    }

    [DebuggerStepThrough]
    public ValueType Truncate()
    {
      return this.Truncate(this.Digits);
    }

    public ValueType Truncate(int mgDigits)
    {
      ValueType result = this.TypedClone();
      double num = Math.Pow(10.0, mgDigits);
      // Floor moves toward negative infinity, so negative values move away from zero. Example:
      // -1.25 with 1 digit gives -12.5, which floors to -13, so the result is -1.3.
      result.Value = Math.Floor(result.Value * num) / num;
      result.Digits = mgDigits;
      return result;
    }

    [DebuggerStepThrough]
    public ValueType Modulo(int digits)
    {
      // The result holds the truncated value minus the original value, with the truncated Digits.
      // Example: 12.345 at 1 digit gives 12.3 - 12.345 = -0.045.
      ValueType a = this.Truncate(digits);
      a.Value -= Value;
      return a;
    }

    [DebuggerStepThrough]
    public static double operator /(UnitValue<ValueType, UnitType> a, UnitValue<ValueType, UnitType> b)
    {
      // Dividing two values of the same type gives a plain ratio of base values, for example 8.5 /
      // 0.5 = 17. IsMultiple builds on this.
      return a.Value / b.Value;
    }

    #endregion

    #region accessors

    /// <summary>
    /// double.Epsilon is the smallest positive double, so only an exact zero or the tiniest
    /// subnormal values count as zero here.
    /// </summary>
    public bool Is0
    {
      [DebuggerStepThrough]
      get { return Math.Abs(Value) <= double.Epsilon;  }
    }

    /// <summary>
    /// Zero counts as positive. A NaN value is neither positive nor negative.
    /// </summary>
    public bool IsPositive
    {
      [DebuggerStepThrough]
      get { return Value >= 0.0; }
    }

    public bool IsNegative
    {
      [DebuggerStepThrough]
      get { return Value < 0.0; }
    }

    public bool HasResolution(ValueType readout, int additionalDigits = 0)
    {
      var digits = readout.Digits;
      digits += additionalDigits;

      // The precision must match exactly, in base-unit decimals, before the value is checked for
      // being a whole multiple of the readout.
      if (Digits != digits)
        return false;
      if (!IsMultiple(readout))
        return false;
      return true;
    }

    /// <summary>
    /// dieser Antrieb einen Verfahrweg hat, der ein Vielfaches des Schrittmasses ist.
    /// z.B. 8.5mm und Schritt 0.5
    /// </summary>
    public bool IsMultiple(ValueType of)
    {
      // A zero step has no multiples except zero itself, and this check also prevents a division
      // by zero below.
      if (of.Is0)
        return Is0;

      // Example: 8.4 / 0.5 = 16.8 is not within 0.0001 of an integer, so it is no multiple.
      double x = this / of;
      return Numbers.IsCloseToInteger(x, 0.0001);
    }

    public ValueType WithDigits(int digits)
    {
      ValueType v = TypedClone();
      v.Digits = digits;
      return v;
    }
    
    /// <summary>
    /// WithDigits, InUnit and WithDisplayStyle change only how the value is shown. The base value
    /// stays the same, and this instance is never modified.
    /// </summary>
    public ValueType InUnit(UnitType unit)
    {
      ValueType v = TypedClone();
      v.Unit = unit;
      return v;
    }

    public ValueType WithDisplayStyle(ValueType sample)
    {
      ValueType v = TypedClone();
      v.Unit = sample.Unit;
      v.Digits = sample.Digits;
      return v;
    }

    public ValueType WithDisplayStyleSafe(ValueType sample)
    {
      // A null sample simply yields an unchanged copy instead of throwing.
      if (sample == null)
        return TypedClone();

      return WithDisplayStyle(sample);
    }

    [DebuggerStepThrough]
    public virtual double ValueInUnit()
    {
      return ValueInUnit(Unit);
    }

    [DebuggerStepThrough]
    public virtual double ValueInUnit(UnitBase unit)
    {
      // Value is stored in base units, so every display value is produced by converting out of the
      // base unit.
      return unit.ConvFromBaseValue(Value);
    }

    [DebuggerStepThrough]
    public virtual double ValueInUnit(string unitStr)
    {
      // The unit text is resolved through the current Unit instance, so it must be a unit of the
      // same kind.
      UnitBase unit = Unit.ObjFromString(unitStr);
      return unit.ConvFromBaseValue(Value);
    }

    [DebuggerStepThrough]
    public virtual string ValueStrInUnit()
    {
      return ValueStrInUnit(Unit, Digits);
    }

    [DebuggerStepThrough]
    public virtual string ValueStrInUnit(UnitBase unit)
    {
      return ValueStrInUnit(unit, Digits);
    }

    [DebuggerStepThrough]
    public virtual string ValueStrInUnit(UnitBase unit, int digits)
    {
      return ValueStrInUnitInternal(unit, digits, 0);
    }

    private string ValueStrInUnitInternal(UnitBase unit, int forcedDigits, int additionalDigits)
    {
      if (!Constants.IsValid(forcedDigits))
      {
        // Without a stored precision, the unit's DefaultDigits are used. Otherwise the digits are
        // estimated so that the display resolves the value to about 1E-5 of itself.
        int precision0 = unit.DefaultDigits ?? GetDigitsForPrecision(1E-5);

        if (!Constants.IsValid(precision0)) // e.g. for energy value scale = 0
          precision0 = 0;

        // The unset case formats with FormatMax and the estimated digit count. The set case
        // formats with Format and the exact digit count, so the two paths can differ in trailing
        // digits.
        int num = DigitsInUnit(precision0 + additionalDigits, unit);
        return Numbers.FormatMax(ValueInUnit(unit), num);
      }
      else
      {
        // Both forcedDigits and additionalDigits count decimals in the base unit, so they are
        // shifted into the display unit before formatting.
        int digits = DigitsInUnit(forcedDigits + additionalDigits, unit);

        return Numbers.Format(ValueInUnit(unit), digits);
      }
    }

    [DebuggerStepThrough]
    public static int DigitsFromToUnit(int dig, UnitBase from, UnitBase to)
    {
      if (!Constants.IsValid(dig))
        return int.MinValue;
      double factor1 = from.Factor;
      double factor2 = to.Factor;
      // Example: from a Factor of 1 to a Factor of 1000, log10(1000) = 3, so 2 digits become 5.
      // The (int) cast drops any fractional part of the logarithm.
      return dig + (int)Math.Log10(factor2 / factor1);
    }

    [DebuggerStepThrough]
    public int DigitsInUnit(UnitBase unit)
    {
      // Converts the stored base-unit precision into decimals of the given unit. A negative result
      // means the precision is coarser than that unit's ones place.
      return UnitValue<ValueType, UnitType>.DigitsFromToUnit(this.Digits, this.BaseUnit, unit);
    }

    [DebuggerStepThrough]
    public int DigitsInUnit(int digits, UnitBase unit)
    {
      return UnitValue<ValueType, UnitType>.DigitsFromToUnit(digits, this.BaseUnit, unit);
    }

    #endregion

    #region to string

    [DebuggerStepThrough]
    public string ToStringSimple()
    {
      // Uses the unit that BestUnit picks for the value and ignores the stored Digits altogether.
      UnitBase bestUnit = this.BestUnit();
      return this.ToStringIgnoreDigits(bestUnit, null);
    }

    [DebuggerStepThrough]
    public string ToStringSimpleOrEmpty()
    {
      // Only an exact zero gives an empty string. A tiny nonzero value is still formatted.
      if (this.Value == 0.0)
        return string.Empty;
      return this.ToStringSimple();
    }

    /// <summary>
    /// 1.23 mm (default unit).
    /// </summary>
    [DebuggerStepThrough]
    public string ToStringIgnoreDigits(ValueType maxDigits = null)
    {
      return this.ToStringIgnoreDigits(this.Unit, maxDigits);
    }

    /// <summary>
    /// 1.23 mm with digits omitted.
    /// e.g. 12.545789 >> 12.5
    /// </summary>
    [DebuggerStepThrough]
    public string ToStringIgnoreDigits(UnitBase unit, ValueType maxDigits = null)
    {
      // Numbers.Format is called without a digit count, so the stored Digits play no part in this
      // first candidate.
      string text = Numbers.Format(this.ValueInUnit(unit)) + " " + unit.ToString().Trim();
      if (!(maxDigits == null))
      {
        // The stored Digits and unit are replaced by those of maxDigits, and the value is parsed
        // back, which rounds it. The result is then printed again in the requested unit.
        string stringIgnoreDigits = this
          .GetWithSamePrecisionAs(maxDigits)
          .ToStringIgnoreDigits(unit, null);
        // The shorter text wins, so the sample's precision only ever shortens the output.
        if (stringIgnoreDigits.Length < text.Length)
          return stringIgnoreDigits;
      }
      return text;
    }

    [DebuggerStepThrough]
    public override string ToString()
    {
      // ToString is StrAsGiven, the same text WriteXml stores and GetWithSamePrecisionAs parses
      // back, so its format must stay parseable.
      return StrAsGiven();
    }

    [DebuggerStepThrough]
    public string ToString(UnitType type)
    {
      return StrInUnitWithUnit(type);
    }

    /// <summary>
    /// Rundet an einem Vielfachen von uncertainty.
    /// </summary>
    public string ToStringRounded(ValueType uncertainty)
    {
      var rounded = this.RoundToAMultiple(uncertainty);
      return rounded.ToString();
    }

    public string ToStringRounded(
      ValueType uncertainty,
      int additionalDigits,
      bool forceUnitFromUncertainty)
    {
      // Rounding to a multiple of the uncertainty comes first. The unit is only swapped
      // afterwards, so forceUnitFromUncertainty changes how the number is printed but not what it
      // is.
      var rounded = this.RoundToAMultiple(uncertainty, additionalDigits);
      if (forceUnitFromUncertainty)
        rounded.Unit = uncertainty.Unit;
      return rounded.ToString();
    }

    public string ToStringRoundedUp(
      ValueType uncertainty,
      int additionalDigits,
      bool forceUnitFromUncertainty)
    {
      ValueType result = this.RoundUpToAMultiple(uncertainty, additionalDigits);
      if (forceUnitFromUncertainty)
        result.Unit = uncertainty.Unit;
      return result.ToString();
    }

    public string ValueStrRounded(
      ValueType uncertainty,
      int additionalDigits,
      bool forceUnitFromUncertainty)
    {
      var rounded = this.RoundToAMultiple(uncertainty, additionalDigits);
      if (forceUnitFromUncertainty)
        rounded.Unit = uncertainty.Unit;
      return rounded.ValueStrInUnit();
    }

    public string ToStringForUncertainty(ValueType uncertainty)
    {
      // The display precision is taken from the uncertainty's base value via
      // Numbers.GuessDigitsFromUncertainty2, and the value is rounded to it.
      var digits = Helper.Numbers.GuessDigitsFromUncertainty2(uncertainty.Value);
      ValueType result = this.Round(digits);
      return result.ToString();
    }

    public ValueType GetWithPrecisionForUncertainty(ValueType uncertainty)
    {
      // Only Digits are set, using a digit count read from the uncertainty's printed base value.
      // The value itself is not rounded.
      var digits = Numbers.CountDigits(uncertainty.Value.ToString());
      return WithDigits(digits);
    }

    public string ToStringWithDigitsSeparator()
    {
      string str = ValueStrInUnit(Unit, Digits);
      // When the precision in the display unit is negative, the significant part ends before the
      // ones place, and the separator marks where it ends.
      int startIndex = DigitsInUnit(Unit);
      if (startIndex < 0)
      {
        // Example: precision -3 in the unit and text "12000" gives 5 - 3 = 2, so the result is
        // "12" + separator + "000". ParseFromStringInternal reads this back as -3 digits.
        int length = str.Length + startIndex;
        if (length > 0)
          str = str.Substring(0, length) + UnitValue.DigitsSeparator + str.Substring(length, str.Length - length);
      }
      return str + " " + Unit.ToString().Trim();
    }

    [DebuggerStepThrough]
    public string ToStringInvariant()
    {
      // Every comma becomes a point, so text produced under a culture with a comma decimal
      // separator reads the same everywhere.
      return StrAsGiven().Replace(",", ".");
    }

    [DebuggerStepThrough]
    public virtual string StrInBestUnitWithUnit()
    {
      return StrInUnitWithUnit(BestUnit());
    }

    [DebuggerStepThrough]
    public virtual string StrInUnitWithUnit(UnitBase unit)
    {
      return ValueStrInUnit(unit) + " " + unit.ToString().Trim();
    }

    /// <summary>
    /// as entered (e.g. starting point for measurement uncertainties)
    /// </summary>
    [DebuggerStepThrough]
    public string StrAsGiven()
    {
      return ValueStrInUnit(Unit, Digits) + " " + Unit.ToString().Trim();
    }

    [DebuggerStepThrough]
    public string ToStringAdditionalDigits(int addDigits)
    {
      // The extra digits are added in base-unit decimals before they are shifted into the display
      // unit.
      return ValueStrInUnitInternal(Unit, Digits, addDigits) + " " + Unit.ToString().Trim();
    }

    [DebuggerStepThrough]
    public string ToStringWithDigits(UnitBase unit, int digits)
    {
      return ValueStrInUnitInternal(unit, digits, 0) + " " + unit.ToString().Trim();
    }

    [DebuggerStepThrough]
    public string ToStringWithDigits(int digits)
    {
      return ToStringWithDigits(Unit, digits);
    }

    [DebuggerStepThrough]
    public static string SaveStrAsGiven(UnitValue<ValueType, UnitType> g)
    {
      // A null value maps to an empty string instead of throwing.
      if (g == null)
        return "";
      return g.StrAsGiven();
    }

    #endregion

    #region parse from string
    
    [Obsolete("Mutable")]
    protected void ParseFromStringWithRegExp(string s, bool withUnitFallback = true)
    {
      s = s.Trim();
      // The value group takes an optional sign, digits, an optional digit separator followed by
      // digits or apostrophes, and an optional decimal part with '.' or ','. The unit group is the
      // trailing non-digit text.
      Match match = _regEx.Match(s);
      if (!match.Success)
      {
        if (withUnitFallback && (DefaultUnit != null))
        {
          // The retry passes false, so the default unit is appended at most once, and a second
          // failure throws instead of recursing.
          ParseFromStringWithRegExp(s + " " + DefaultUnit?.ToString(), false);
          return;
        }
        else
          throw new Exception("UnitValue.ParseFromStringWithRegExp: no unit given in string '" + s + "'");
      }
      // The unit group still includes the space before the unit, hence the Trim.
      ParseFromString(match.Groups["value"].Value, BaseUnit.ObjFromString(match.Groups["unit"].Value.Trim()) as UnitType);
    }

    [Obsolete("Mutable")]
    public void ParseFromString(string s, bool withUnitFallback = true)
    {
      ParseFromStringInternal(s, withUnitFallback);
    }

    protected void ParseFromStringInternal(string s, bool withUnitFallback = true)
    {
      string valueStr, unitStr;

      if (!UnitValue.Split(s, out valueStr, out unitStr))
      {
        if (withUnitFallback && (DefaultUnit != null))
        {
          // As with the regex variant, the fallback is passed false so the retry cannot recurse
          // again.
          ParseFromStringInternal(s + " " + DefaultUnit?.ToString(), false);
          return;
        }
        else
          throw new Exception("UnitValue.ParseFromString: no unit given in string '" + s + "'");
      }
      // Once the text is split, the value and unit overload takes over, reading the digits in the
      // given unit and storing them in base-unit terms.
      ParseFromStringInternal(valueStr, BaseUnit.ObjFromString(unitStr) as UnitType);
    }

    [Obsolete("Mutable")]
    public bool TryParseFromString(string s)
    {
      return TryParseFromStringInternal(s);
    }

    protected bool TryParseFromStringInternal(string s)
    {
      string valueStr, unitStr;

      // Every failure returns false instead of throwing: text that cannot be split, an empty value
      // part, an unknown unit, or a number that does not parse.
      if (!UnitValue.Split(s, out valueStr, out unitStr))
        return false;

      if (string.IsNullOrWhiteSpace(valueStr))
        return false;

      // TryObjFromString is used so an unknown unit yields null here instead of an exception.
      UnitType unit = BaseUnit.TryObjFromString(unitStr) as UnitType;
      if (unit == null)
        return false;

      try
      {
        ParseFromStringInternal(valueStr, unit);
      }
      catch
      {
        return false;
      }

      return true;
    }

    [Obsolete("Mutable")]
    public void ParseFromString(string value, UnitType unit)
    {
      ParseFromStringInternal(value, unit);
    }

    protected void ParseFromStringInternal(string value, UnitType unit)
    {
      value = value.Trim();

      // Whitespace alone also ends up here, because of the Trim above.
      if (value == "")
        throw new Exception("UnitValue: Empty string");

      double xDbl;
      int digits;

      // The last digit separator marks the last significant digit before the decimal point. It is
      // removed before the number is parsed.
      int digiposComma = value.LastIndexOf(UnitValue.DigitsSeparator);
      if (digiposComma != -1)
      {
        string s = value.Replace(UnitValue.DigitsSeparator.ToString() ?? "", "");
        xDbl = Helper.Numbers.String2Double(s);
        // Example: "12·000" has the separator at index 2 and length 6, so digits = -(6 - 2 - 1) =
        // -3. That means precision to thousands of the typed unit.
        digits = -(value.Length - digiposComma - 1);
      }
      else
      {
        xDbl = Helper.Numbers.String2Double(value);
        // Without a separator, the decimals written in the text set the precision in the typed
        // unit.
        digits = Helper.Numbers.CountDigits(value);
      }

      // All three fields are set only after the number has parsed. The digits counted in the typed
      // unit are then shifted to base-unit decimals to match the stored Value.
      Value = unit.ConvIntoBaseValue(xDbl);
      Unit = unit;
      Digits = UnitValue<ValueType, UnitType>.DigitsFromToUnit(digits, Unit, BaseUnit);
    }
    #endregion

    #region public props

    public double Value
    {
      [DebuggerStepThrough]
      get { return _value; }
      // Outside code can only set the value through the factories or the Obsolete parse methods.
      [DebuggerStepThrough]
      protected set { _value = value; }
    }

    public UnitBase UnitAsGeneric
    {
      get { return Unit; }
      // The cast throws InvalidCastException if the unit is of a different unit type.
      protected set { Unit = (UnitType)value; }
    }

    private UnitType _unit;
    public UnitType Unit
    {
      [DebuggerStepThrough]
      get
      {
        // Without an explicit unit, BestUnit is worked out again from the current value on every
        // read, so the display unit follows the value.
        if (_unit == null)
          return BestUnit();
        else
          return _unit;
      }
      [DebuggerStepThrough]
      protected set { _unit = value; }
    }

    /// <summary>
    /// int.MinValue means the precision is unset. Formatting then estimates digits, and the
    /// arithmetic passes the unset state on.
    /// </summary>
    int _digits = int.MinValue;

    public int Digits
    {
      [DebuggerStepThrough]
      get { return _digits; }
      [DebuggerStepThrough]
      protected set { _digits = value; }
    }
    #endregion

    #region IXmlSerializable implementation

    public System.Xml.Schema.XmlSchema GetSchema()
    {
      return null;
    }

    public void ReadXml(System.Xml.XmlReader reader)
    {
      // ReadString takes the element's text content, which is the StrAsGiven text written by
      // WriteXml.
      var s = reader.ReadString();
      if (s != null && s != "")
        ParseFromStringInternal(s, true);
      else
        Value = double.NegativeInfinity;
      // Advances the reader once more so the caller's serializer continues after this element's
      // content.
      reader.Read();
    }

    public void WriteXml(System.Xml.XmlWriter writer)
    {
      writer.WriteString(StrAsGiven());
    }
    #endregion

    #region helpers

    [Obsolete("Mutable")]
    [DebuggerStepThrough]
    public void CopyPrecision(ValueType sample)
    {
      CopyPrecision(sample, 0);
    }

    [Obsolete("Mutable")]
    public void CopyPrecision(ValueType sample, int additionalDigits)
    {
      // An unset sample precision stays unset, and additionalDigits is ignored in that case.
      if (Constants.IsValid(sample.Digits))
        Digits = sample.Digits + additionalDigits;
      else
        Digits = int.MinValue;
    }

    [Obsolete("Mutable")]
    [DebuggerStepThrough]
    public void CopyDisplayStyle(ValueType sample, int additionalDigits = 0)
    {
      CopyPrecision(sample, additionalDigits);
      // Unlike CopyPrecision, this also takes over the sample's unit.
      Unit = sample.Unit;
    }

    [DebuggerStepThrough]
    public ValueType GetWithSamePrecisionAs(ValueType sample, int additionalDigits = 0)
    {
      // The value is parsed back from its own formatted text. That rounds the stored value to the
      // displayed digits, as well as resetting the precision.
      ValueType v = TypedClone();
      v.CopyDisplayStyle(sample, additionalDigits);
      v.ParseFromStringInternal(v.ToString(), true); // to update precision to numbers of digits from string (e.g. '23.000 urad' means 3 digits precison)
      return v;
    }

    int GetDigitsForPrecision(double precision)
    {
      double z = Math.Abs(Value);
      double aus = z * precision;
      // Example: 123.4 × 1E-5 = 0.001234, log10 ≈ -2.9, which rounds up to -2, so the result is
      // -(-2) + 1 = 3 decimals. A zero value returns unset instead.
      if (aus <= double.Epsilon) // avoid log(0)
        return int.MinValue;

      double log = Math.Ceiling(Math.Log10(aus));
      return -(int)log + 1;
    }

    protected static ValueType MakeNew()
    {
      // The instance comes from ValueType's public parameterless constructor, which is why every
      // derived type needs one.
      return (ValueType)Activator.CreateInstance(typeof(ValueType));
    }

    public static ValueType FromString(string s)
    {
      // Null or empty text returns null. Any other text that does not parse throws, unlike
      // TryFromString.
      if (s == null || s == "")
        return null;
      ValueType ret = MakeNew();
      ret.ParseFromStringInternal(s, true);
      return ret;
    }

    public static ValueType TryFromString(string s)
    {
      if (s == null || s == "")
        return null;
      ValueType ret = MakeNew();
      // Parsing goes through the Try path, so malformed text yields null instead of an exception.
      if (ret.TryParseFromStringInternal(s))
        return ret;
      else
        return null;
    }

    public static ValueType TryFromStringWithOptionalUnit(string s, UnitType optionalUnit)
    {
      if (s == null || s == "")
        return null;
      ValueType ret = MakeNew();

      // The text is tried as written first, and the unit is appended only if that fails. Text that
      // already names a unit keeps it.
      if (ret.TryParseFromStringInternal(s))
        return ret;

      s = s + " " + optionalUnit;

      if (ret.TryParseFromStringInternal(s))
        return ret;

      return null;
    }

    public static bool IsValidString(string s)
    {
      try
      {
        // FromString returns null for null or empty text, so those also count as invalid.
        ValueType t = UnitValue<ValueType, UnitType>.FromString(s);
        if (t == null)
          return false;
        return true;
      }
      catch { return false; }
    }
    #endregion

    #region special

    protected ValueType ObjMakeNew()
    {
      return UnitValue<ValueType, UnitType>.MakeNew();
    }

    public static ValueType FromUnit(double v, UnitType unit)
    {
      // A null digit count leaves the precision unset, so the text is later formatted with
      // estimated digits.
      return UnitValue<ValueType, UnitType>.FromUnit(v, new int?(), unit);
    }

    public static ValueType FromUnit(double v, int? digits, UnitType unit)
    {
      ValueType result = UnitValue<ValueType, UnitType>.MakeNew();
      // The value is converted into the base unit, but digits are stored as given. They are not
      // shifted with DigitsFromToUnit, so they count base-unit decimals.
      result.Value = unit.ConvIntoBaseValue(v);
      if (digits == null)
        result.Digits = int.MinValue;
      else
        result.Digits = digits.Value;
      result.Unit = unit;
      return result;
    }

    public static ValueType FromUnit(double v, string unit)
    {
      UnitType u1 = UnitValue<ValueType, UnitType>.UnitFromString(unit);
      return UnitValue<ValueType, UnitType>.FromUnit(v, u1);
    }

    public static ValueType FromUnit(double v, int? digits, string unit)
    {
      UnitType u1 = UnitValue<ValueType, UnitType>.UnitFromString(unit);
      return UnitValue<ValueType, UnitType>.FromUnit(v, digits, u1);
    }

    private static UnitType UnitFromString(string unit)
    {
      // The unit is resolved by calling a static FromString method on UnitType through reflection,
      // so that unit type must provide one.
      UnitType instance = Helper.Reflection.CallStaticMethodWithReturn<UnitType, UnitType>("FromString", new object[1]
      {
        unit
      });
      if ((object) instance == null)
        throw new Exception("Cannot convert value to specified unit \"" + unit + "\": unknown unit");
      return instance;
    }

    public static ValueType FromDB(object o)
    {
      // DBNull yields null. Any non-string object becomes null through the 'as' cast, and
      // FromString then returns null too.
      if (Convert.IsDBNull(o))
        return null;
      else
        return FromString(o as string);
    }

    public UnitType BestUnit()
    {
      // The choice is left to the base unit's ObjBestUnitForValue, based on the base value.
      return (UnitType) this.BaseUnit.ObjBestUnitForValue(this.Value);
    }

    public static string EnsureUnit(string p, UnitType defaultUnit)
    {
      // The text is returned unchanged if it already parses. Otherwise the default unit is
      // appended, and only if that parses. If both fail, the original text comes back.
      if (UnitValue<ValueType, UnitType>.TryFromString(p) != null)
        return p;
      string s = p + " " + defaultUnit;
      if ((UnitValue<ValueType, UnitType>.TryFromString(s) != null))
        return s;
      return p;
    }

    #endregion

    int IComparable.CompareTo(object obj)
    {
      // Calls made through the non-generic IComparable land here, not on the public
      // CompareTo(object). Objects that are not IUnitValue become null and compare as greater.
      return this.CompareTo(obj as IUnitValue);
    }

    public int CompareTo(IUnitValue other)
    {
      // Anything ranks above null, so an ascending sort puts nulls first. Units are not checked,
      // only base values.
      if (other == null)
        return int.MaxValue;
      return Value.CompareTo(other.Value);
    }

    public int DigitsForSignificant
    {
      // The significant-digit count comes from Numbers.GetSignificantDigits applied to the base
      // value, so it can differ from what the display unit shows.
      get { return Helper.Numbers.GetSignificantDigits(Value); }
    }

    /// <summary>
    /// The regex is static and compiled once for every instance of the type.
    /// </summary>
    protected static Regex _regEx = new Regex(@"^(?<value>[+-]?\d+([\xB7][\d']*)?([.,]\d+)?)(?<unit>\D+)$", RegexOptions.Compiled);
  }
}
