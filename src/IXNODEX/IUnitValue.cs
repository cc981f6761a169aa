/*
 * Describes a numeric value tied to a unit: Value is in the current unit, ValueInUnit converts it
 * to another unit, and ordering goes through IComparable. The approximate checks take a relative
 * precision that defaults to 1.0e-8. One ApproximateEquals overload takes its tolerance as another
 * IUnitValue instead.
 */
using System;

namespace IXNODEX {
    public interface IUnitValue : IComparable, IComparable<IUnitValue>, ICloneable {
        Double Value { get; }                           // Wert in aktueller Einheit
        Int32 Digits { get; }

        UnitBase UnitAsGeneric { get; }

        UnitBase BaseUnit { get; }

        Double ValueInUnit(String unitStr);

        Double ValueInUnit(UnitBase unit);

        Boolean Is0 { get; }

        String ToStringWithDigitsSeparator();

        IUnitValue Add(IUnitValue uv);
        Boolean Between(IUnitValue lowerInclusive, IUnitValue upperInclusive);
        Boolean ApproximateEquals(IUnitValue other, IUnitValue tolerance);
        Boolean ApproximateEquals(IUnitValue other, Double relPrecision = 1.0e-8);
        Boolean ApproximateSmaller(IUnitValue other, Double relPrecision = 1.0e-8);
        Boolean ApproximateSmallerEquals(IUnitValue other, Double relPrecision = 1.0e-8);
    }
}
