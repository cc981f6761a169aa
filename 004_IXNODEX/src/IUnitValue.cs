/*
 * A number with a unit and a digit count that can be compared, cloned and converted to other units
 * by name or by unit object.
 */
using System;

namespace IXNODEX
{
    public interface IUnitValue : IComparable, IComparable<IUnitValue>, ICloneable
    {
        double Value { get; }
        int Digits { get; }
        UnitBase UnitAsGeneric { get; }
        UnitBase BaseUnit { get; }

        double ValueInUnit(string unitStr);

        double ValueInUnit(UnitBase unit);

        bool Is0 { get; }
    }
}
