/*
 * Defines the frequency units Hz, kHz and MHz as cached instances with factors 1, 1000 and
 * 1000000, with Hz as the base. Parsing builds a fresh instance from the string and reads its
 * Factor: a negative result marks an unknown unit, so FromString throws while TryFromString
 * returns null. BestUnitForValue picks a display unit from the magnitude of a value given in Hz.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class FrequencyUnit : UnitBase
    {
        /// <summary>
        /// The three cached fields come before UnitsList and UnitsStringsList because static
        /// initializers run top to bottom and the lists read these fields through the properties.
        /// </summary>
        private static FrequencyUnit _Hz  = new FrequencyUnit("Hz" );
        private static FrequencyUnit _kHz = new FrequencyUnit("kHz");
        private static FrequencyUnit _MHz = new FrequencyUnit("MHz");

        public static List<FrequencyUnit> UnitsList = new List<FrequencyUnit> { Hz, kHz, MHz, };

        public static List<string> UnitsStringsList =
            new List<string>(IXNODEX.Helper.Lists.ConvertListToStringList<FrequencyUnit>(UnitsList));

        private FrequencyUnit()
            : base()
        { }

        private FrequencyUnit(string unit)
            : base(unit)
        { }
        
        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static FrequencyUnit FromString(string s)
        {
            FrequencyUnit d = new FrequencyUnit(s);

            double factor = d.Factor;
            if (factor < 0)
                throw new Exception("Unbekannte Einheit für Kraftwert!");

            return d;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }

        public static FrequencyUnit TryFromString(string s)
        {
            FrequencyUnit d = new FrequencyUnit(s);

            double factor = d.Factor;
            if (factor < 0)
                return null;

            return d;
        }

        public static FrequencyUnit  BaseUnit
        {
            get
            {
                return FrequencyUnit.Hz;
            }
        }

        public static FrequencyUnit  Hz
        {
            get
            {
                return _Hz;
            }
        }

        public static FrequencyUnit  kHz
        {
            get
            {
                return _kHz;
            }
        }

        public static FrequencyUnit  MHz
        {
            get
            {
                return _MHz;
            }
        }
                
        public override double Factor
        {
            get
            {
                double factor = 0.0;

                // Each unit is matched with Equals against the cached instances in turn, and
                // anything unmatched falls through to the negative sentinel.
                if (this.Equals(Hz))
                    factor = 1;

                else if (this.Equals(kHz))
                    factor = 1000;

                else if (this.Equals(MHz))
                    factor = 1000000;

                else
                    factor = -1000000000000;

                return factor;
            }
        }

        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return FrequencyUnit.BestUnitForValue(baseValue);
        }

        public static FrequencyUnit BestUnitForValue(double baseValue)
        {
            // The sign is dropped so that a negative frequency gets the same unit as its
            // magnitude.
            baseValue = Math.Abs(baseValue);

            FrequencyUnit szUnit;

            // Each threshold sits at twice the size of the next unit: 1500 Hz stays Hz, 2500 Hz
            // gives kHz, and 1500000 Hz still gives kHz.
            if (baseValue >= 2000000.0)
                szUnit = MHz;

            else if (baseValue >= 2000)
                szUnit = kHz;

            else
                szUnit = Hz;

            return szUnit;
        }
    }
}
