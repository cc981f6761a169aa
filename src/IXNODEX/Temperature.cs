/*
 * Defines the temperature unit and value types, where Celsius is the only recognized unit and also
 * the base unit. Parsing builds a unit from its text and accepts it only if Factor is
 * non-negative, which holds only for a unit equal to C. TemperatureValue stores its number in the
 * base unit, so FromCelsius and FromBaseValue give the same result, and the converter attribute
 * links the value type to the shared unit-value conversion logic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;


namespace IXNODEX
{
    public class TemperatureUnit : UnitBase
    {
        /// <summary>
        /// Declared before UnitsList so that the static initializers, which run in textual order,
        /// have C set when the list is built.
        /// </summary>
        public static readonly TemperatureUnit _C = new TemperatureUnit("°C");

        private TemperatureUnit() { }
        private TemperatureUnit(string unit)
            : base(unit) { }

        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static TemperatureUnit FromString(string s)
        {
            var unit = new TemperatureUnit(s);
            var factor = unit.Factor;
            // An unrecognized unit reports the negative value from Factor, so the parse is
            // rejected here.
            if (factor < 0)
                throw new Exception("Unbekannte Einheit für Temperatur-Wert!");
            return unit;
        }
        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }

        public static TemperatureUnit TryFromString(string s)
        {
            var unit = new TemperatureUnit(s);
            var factor = unit.Factor;
            // Same check as FromString, but an unknown unit yields null instead of an exception.
            if (factor < 0)
                return null;
            return unit;
        }


        public static TemperatureUnit BaseUnit
        {
            get { return _C; }
        }

        /// <summary>
        /// Celsius.
        /// </summary>
        public static TemperatureUnit C
        {
            get { return _C; }
        }

        public override double Factor
        {
            get
            {
                if (this.Equals(C))
                { return (1); }
                // Any unit not equal to C gets this large negative factor, which both parse
                // methods treat as unknown.
                return -1.0E12;
            }
        }

        public static List<TemperatureUnit> UnitsList = new List<TemperatureUnit>() 
		{ 
			TemperatureUnit.C			
		};

        /// <summary>
        /// Derived from UnitsList once at type initialization; units added to UnitsList later are
        /// not reflected here.
        /// </summary>
        public static List<string> UnitsStringsList = new List<String>(Helper.Lists.ConvertListToStringList<TemperatureUnit>(UnitsList));




        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return BestUnitForValue(baseValue);
        }


        /// <summary>
        /// Returns the unit best suited to display the given baseValue.
        /// Only Celsius is supported, so this is always TemperatureUnit.C.
        /// </summary>
        /// <param name="baseValue">the value that should be adjusted. the function assumes this value to be in Celsius</param>
        public static TemperatureUnit BestUnitForValue(double baseValue)
        {
            baseValue = Math.Abs(baseValue);

            return C;
        }


    }

    public class TemperatureValueConverter : UnitValueConverter<TemperatureValue, TemperatureUnit>
    {
    }

    [TypeConverter(typeof(TemperatureValueConverter))]
    public class TemperatureValue : UnitValue<TemperatureValue, TemperatureUnit>
    {

        #region Overrides

        public override UnitBase BaseUnit
        {
            get { return TemperatureUnit.BaseUnit; }
        } 
        #endregion
        #region Properties
        /// <summary>
        /// Base value. Default is Celsius.
        /// </summary>
        public double Celsius
        {
            get { return Value; }
        }

        public static TemperatureValue Zero
        {
            get { return FromCelsius(0.0); }
        }
        #endregion
        #region Public Methods
        #region Static



        /// <param name="value">Value in Celsius.</param>
        public static TemperatureValue FromCelsius(double value)
        {
            var tmp = MakeNew();
            // C is the base unit, so this conversion stores the number in the base unit that the
            // Celsius property reads back.
            tmp.Value = TemperatureUnit.C.ConvIntoBaseValue(value);
            return tmp;
        }
        /// <param name="baseValue">BaseValue</param>
        public static TemperatureValue FromBaseValue(double baseValue)
        {
            var tmp = MakeNew();
            tmp.Value = TemperatureUnit.BaseUnit.ConvIntoBaseValue( baseValue);
            return tmp;
        } 
 
        #endregion
        #endregion

    }
}
