/*
 * Builds length values from micrometers up to kilometers by converting each input through its
 * LengthUnit into one stored base Value, and reads that Value back in several units. The read-back
 * properties treat Value as millimeters, so they match the factory methods only while
 * LengthUnit.BaseUnit is the millimeter. Multiplying two lengths yields an AreaValue in square
 * millimeters.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace IXNODEX
{
    [TypeConverter(typeof(LengthValueConverter))]
    public class LengthValue : UnitValue<LengthValue, LengthUnit>
    {
        public override UnitBase BaseUnit => LengthUnit.BaseUnit;

        public static LengthValue Zero => FromMeters(0);

        public static LengthValue FromMicrometers(double mum)
        {
            LengthValue v = MakeNew();
            v.Value = LengthUnit.mum.ConvIntoBaseValue(mum);
            return v;
        }

        public static LengthValue FromMillimeters(double mm)
        {
            LengthValue v = MakeNew();
            v.Value = LengthUnit.mm.ConvIntoBaseValue(mm);
            return v;
        }

        public static LengthValue FromCentimeters(double cm)
        {
            LengthValue v = MakeNew();
            v.Value = LengthUnit.cm.ConvIntoBaseValue(cm);
            return v;
        }

        public static LengthValue FromDecimeters(double dm)
        {
            LengthValue v = MakeNew();
            v.Value = LengthUnit.dm.ConvIntoBaseValue(dm);
            return v;
        }

        public static LengthValue FromMeters(double m)
        {
            LengthValue v = MakeNew();
            v.Value = LengthUnit.m.ConvIntoBaseValue(m);
            return v;
        }

        public static LengthValue FromKilometers(double km)
        {
            LengthValue v = MakeNew();
            v.Value = LengthUnit.km.ConvIntoBaseValue(km);
            return v;
        }

        /// <summary>
        /// Runs the number through the base unit's own conversion, so the argument must already be
        /// in base units.
        /// </summary>
        public static LengthValue FromBaseValue(double baseValue)
        {
            LengthValue v = MakeNew();
            v.Value = LengthUnit.BaseUnit.ConvIntoBaseValue(baseValue);
            return v;
        }

        /// <summary>
        /// Example: a stored Value of 2500 reads as 2.5 meters, 250 centimeters and 2500000
        /// micrometers.
        /// </summary>
        public double Meters => Value / 1000;
        public double Centimeters => Value / 10;
        public double Millimeters => Value;
        public double Micrometers => Value * 1000;

        [DebuggerStepThrough]
        public static AreaValue operator *(LengthValue a, LengthValue b)
        {
            // Both sides are taken in millimeters: 2 m times 30 mm gives 2000 × 30 = 60000 mm².
            return AreaValue.FromMm2(a.Millimeters * b.Millimeters);
        }
    }
}
