/*
 * Volume quantity built on UnitValue: each factory creates an instance through MakeNew and stores
 * the input converted into the base unit by the matching VolumeUnit. The m3 property reads that
 * stored value back as cubic metres, and FromMassAndDensity and the two multiplication operators
 * link volume, density and mass through cubic metres and kilograms.
 */
using System.ComponentModel;
using System.Diagnostics;

namespace IXNODEX
{
    [TypeConverter(typeof(VolumeValueConverter))]
    public class VolumeValue : UnitValue<VolumeValue,VolumeUnit>
    {
        #region Overrides
        public override UnitBase BaseUnit
        {
            get { return VolumeUnit.BaseUnit; }
        }
        public override UnitBase DefaultUnit
        {
            get { return VolumeUnit.m3; }
        }
        #endregion
        #region Properties
        public static VolumeValue Zero
        {
            get { return FromCm3(0.0); }
        }

        /// <summary>
        /// Divides the stored base Value by 1,000,000, so a Value of 2,500,000 reads as 2.5.
        /// </summary>
        public double m3 { get { return Value / 1000000.0; } }
 
        #endregion
        #region Public Methods
        #region Static

        public static VolumeValue FromM3(double v)
        {
            var r = MakeNew();
            r.Value = VolumeUnit.m3.ConvIntoBaseValue(v);
            return r;
        }

        public static VolumeValue FromCm3(double v)
        {
            var r = MakeNew();
            r.Value = VolumeUnit.cm3.ConvIntoBaseValue(v);
            return r;
        }

        public static VolumeValue FromMm3(double v)
        {
            var r = MakeNew();
            r.Value = VolumeUnit.mm3.ConvIntoBaseValue(v);
            return r;
        }

        public static VolumeValue FromLiters(double v)
        {
            var r = MakeNew();
            r.Value = VolumeUnit.l.ConvIntoBaseValue(v);
            return r;
        }

        /// <summary>
        /// Multiplying three lengths in centimetres gives cubic centimetres: 10 × 20 × 5 = 1000
        /// cm3.
        /// </summary>
        public static VolumeValue FromCmCmCm(double laenge, double breite, double hoehe)
        {
            return FromCm3(laenge * breite * hoehe);
        }

        public static VolumeValue FromMilliLiters(double v)
        {
            var r = MakeNew();
            r.Value = VolumeUnit.ml.ConvIntoBaseValue(v);
            return r;
        }

        public static VolumeValue FromMicroLiters(double v)
        {
            var r = MakeNew();
            r.Value = VolumeUnit.ul.ConvIntoBaseValue(v);
            return r;
        }

        public static VolumeValue FromBaseValue(double v)
        {
            var r = MakeNew();
            r.Value = VolumeUnit.BaseUnit.ConvIntoBaseValue(v);
            return r;
        }

        #endregion
        #endregion

        #region Operator Overloads

        /// <summary>
        /// Mass divided by density gives volume in cubic metres: 500 kg at 1000 kg/m3 gives 0.5 m3.
        /// </summary>
        public static VolumeValue FromMassAndDensity(WeightValue par, DensityValue density)
        {
            return FromM3(par.kg / density.KgPerM3);
        }

        /// <summary>
        /// Volume in cubic metres times density in kg/m3 gives mass in kg; both operand orders
        /// compute the same product.
        /// </summary>
        [DebuggerStepThrough]
        public static WeightValue operator *(VolumeValue a, DensityValue b)
        {
            return WeightValue.FromKg(a.m3 * b.KgPerM3);
        }

        [DebuggerStepThrough]
        public static WeightValue operator *(DensityValue a, VolumeValue b)
        {
            return WeightValue.FromKg(a.KgPerM3 * b.m3);
        }

        #endregion
    }
}
