namespace IXNODEX
{
    public class TorqueValueConverter : UnitValueConverter<TorqueValue,TorqueUnit>
    {
        public TorqueValueConverter()
        { }
    }
    
    [System.ComponentModel.TypeConverter(typeof(TorqueValueConverter))]
    public class TorqueValue : UnitValue<TorqueValue,TorqueUnit>
    {
        public override UnitBase BaseUnit
        {
            get
            { return TorqueUnit.BaseUnit;}
        }

        public static TorqueValue Zero
        {
            get
            { return FromNm(0); }
        }

        /// <summary>
        /// liefert zu meines ehren ein neuesObjekt mit dem geforderten Drehwert
        /// wird die Dreh
        /// in der Standardeinheit Nm
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static TorqueValue FrommNm(double v)
        {
            TorqueValue tv = MakeNew();

            tv.Value = TorqueUnit.mNm.ConvIntoBaseValue(v);
            return tv;
        }

        /// <summary>
        /// liefert zu meines ehren ein neuesObjekt mit dem geforderten Drehwert
        /// wird die Dreh
        /// in der Standardeinheit Nm
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static TorqueValue FromNm(double v)
        {
            TorqueValue tv = MakeNew();

            tv.Value = TorqueUnit.Nm.ConvIntoBaseValue(v);
            return tv;
        }

        /// <summary>
        /// liefert zu meines ehren ein neuesObjekt mit dem geforderten Drehwert
        /// wird die Dreh
        /// in der Standardeinheit Nm
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static TorqueValue FromkNm(double v)
        {
            TorqueValue tv =  MakeNew();

            tv.Value = TorqueUnit.kNm.ConvIntoBaseValue(v);
            return tv;
        }

        /// <summary>
        /// liefert zu meines ehren ein neuesObjekt mit dem geforderten Drehwert
        /// wird die Dreh
        /// in der Standardeinheit Nm
        /// </summary>
        /// <param name="v"></param>
        /// <returns></returns>
        public static TorqueValue FromMNm(double v)
        {
            TorqueValue tv = MakeNew();

            tv.Value = TorqueUnit.MNm.ConvIntoBaseValue(v);
            return tv;
        }

        public static TorqueValue FromBaseValue(double baseValue)
        {
            TorqueValue tv = MakeNew();

            tv.Value = TorqueUnit.BaseUnit.ConvIntoBaseValue(baseValue);
            return tv;
        }

    }
}
