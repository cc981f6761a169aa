/*
 * Defines the torque units mNm, Nm, kNm and MNm as cached instances with factors 0.001, 1, 1000
 * and 1000000, with Nm as the base. Parsing creates a new instance from the string and checks its
 * Factor, where a negative sentinel marks an unknown unit: FromString throws and TryFromString
 * returns null. BestUnitForValue chooses a display unit from the magnitude of a value given in Nm.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class TorqueUnit : UnitBase
    {
        /// <summary>
        /// These four fields must stay above UnitsList, which reads them through the properties
        /// during static initialization in textual order.
        /// </summary>
        private static TorqueUnit _mNm = new TorqueUnit("mNm");
        private static TorqueUnit _Nm = new TorqueUnit("Nm");
        private static TorqueUnit _kNm = new TorqueUnit("kNm");
        private static TorqueUnit _MNm = new TorqueUnit("MNm");

        public static List<TorqueUnit> UnitsList = new List<TorqueUnit> { mNm, Nm, kNm, MNm, };

        public static List<string> UnitsStringsList =
            new List<string>( IXNODEX.Helper.Lists.ConvertListToStringList<TorqueUnit>( UnitsList ) );
                
        private TorqueUnit()
            : base()
        { }

        private TorqueUnit(string unit)
            : base(unit)
        { }
        
        public override UnitBase ObjFromString(string s)
        {
            return FromString(s);
        }

        public static TorqueUnit FromString(string s)
        {
            TorqueUnit d = new TorqueUnit(s);

            double factor = d.Factor;
            if (factor < 0)
                throw new Exception("Unbekannte Einheit für Drehmomentwert!");

            return d;
        }

        public override UnitBase TryObjFromString(string s)
        {
            return TryFromString(s);
        }

        public static TorqueUnit TryFromString(string s)
        {
            TorqueUnit d = new TorqueUnit(s);

            double factor = d.Factor;
            if (factor < 0)
                return null;

            return d;
        }

        public static TorqueUnit  BaseUnit
        {
            get
            {
                // Returns the field directly instead of going through the Nm property, but both
                // give the same cached instance.
                return _Nm;
            }
        }

        public static TorqueUnit  mNm
        {
            get
            {
                return _mNm;
            }
        }

        public static TorqueUnit  Nm
        {
            get
            {
                return _Nm;
            }
        }

        public static TorqueUnit  kNm
        {
            get
            {
                return _kNm;
            }
        }

        public static TorqueUnit  MNm
        {
            get
            {
                return _MNm;
            }
        }

        public override double Factor
        {
            get
            {
                double factor = 0.0;

                // Each cached unit is compared through Equals in turn, and the first match sets
                // the factor.
                if (this.Equals(mNm))
                    factor = 0.001;

                else if (this.Equals(Nm))
                    factor = 1.0;

                else if (this.Equals(kNm))
                    factor = 1000;

                else if (this.Equals(MNm))
                    factor = 1000000;

                else
                    factor = -1000000000000;

                return factor;
            }
        }

        public override UnitBase ObjBestUnitForValue(double baseValue)
        {
            return TorqueUnit.BestUnitForValue(baseValue);
        }

        public static TorqueUnit  BestUnitForValue(double baseValue)
        {
            // Only the magnitude counts, so -7000 Nm picks kNm just like 7000 Nm.
            baseValue = Math.Abs(baseValue);

            TorqueUnit szUnit;

            // The order matters because the large thresholds are tested before the small one: 5000
            // Nm stays Nm since kNm starts only at 6000, 0.0005 Nm gives mNm, and 0 also gives mNm
            // because it is below 0.001.
            if (baseValue >= 1000000)
                szUnit = MNm;

            else if (baseValue >= 6000.0)
                szUnit = kNm;

            else if (baseValue < 0.001)
                szUnit = mNm;

            else
                szUnit = Nm;

            return szUnit;
        }
    }
}
