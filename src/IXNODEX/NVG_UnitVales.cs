/*
 * Declares value types for frequency, illuminance and speed, and pairs each with a TypeConverter
 * subclass through the TypeConverter attribute so that System.ComponentModel can convert them to
 * and from strings. Each factory creates an instance with MakeNew and stores its input after
 * passing it through the matching unit's ConvIntoBaseValue, so Value holds the number in the base
 * unit. SpeedValue also derives metric readouts directly from Value and treats it as meters per
 * minute.
 */
namespace IXNODEX
{
    /// <summary>
    /// This empty subclass closes the generic converter over the frequency types, so the attribute
    /// below can name one concrete converter type with a parameterless constructor.
    /// </summary>
    public class FrequencyValueConverter : UnitValueConverter<FrequencyValue,FrequencyUnit>
    {
        public FrequencyValueConverter()
        { }
    }

    [System.ComponentModel.TypeConverter(typeof(FrequencyValueConverter))]
    public class FrequencyValue : UnitValue<FrequencyValue,FrequencyUnit>
    {
        public override UnitBase BaseUnit
        {
            get
            { return FrequencyUnit.BaseUnit;}
        }

        public static FrequencyValue Zero
        {
            // The getter calls FromHertz each time, so every read returns a new instance instead
            // of a shared one.
            get
            { return FromHertz(0); }
        }

        public static FrequencyValue FromHertz(double v)
        {
            FrequencyValue sv = MakeNew();

            sv.Value = FrequencyUnit.Hz.ConvIntoBaseValue(v);
            return sv;
        }

        public static FrequencyValue FromKiloHertz(double v)
        {
            FrequencyValue sv = MakeNew();

            sv.Value = FrequencyUnit.kHz.ConvIntoBaseValue(v);
            return sv;
        }

        public static FrequencyValue FromMegaHertz(double v)
        {
            FrequencyValue sv = MakeNew();

            sv.Value = FrequencyUnit.MHz.ConvIntoBaseValue(v);
            return sv;
        }

        public static FrequencyValue FromBaseValue(double baseValue)
        {
            FrequencyValue sv = MakeNew();

            sv.Value = FrequencyUnit.BaseUnit.ConvIntoBaseValue(baseValue);
            return sv;
        }

    }

    public class LuxValueConverter : UnitValueConverter<LuxValue, LuxUnit>
    {
        public LuxValueConverter()
        { }
    }

    [System.ComponentModel.TypeConverter(typeof(LuxValueConverter))]
    public class LuxValue : UnitValue<LuxValue, LuxUnit>
    {
        public override UnitBase BaseUnit
        {
            get
            { return LuxUnit.BaseUnit; }
        }

        public static LuxValue Zero
        {
            get
            { return FromLux(0); }
        }

        /// <summary>
        /// The parameter named lx is a plain number in lux and is passed through the lx unit's
        /// conversion.
        /// </summary>
        public static LuxValue FromLux(double lx)
        {
            LuxValue sv = MakeNew();

            sv.Value = LuxUnit.lx.ConvIntoBaseValue(lx);
            return sv;
        }

        public static LuxValue FromBaseValue(double baseValue)
        {
            LuxValue sv = MakeNew();

            sv.Value = LuxUnit.BaseUnit.ConvIntoBaseValue(baseValue);
            return sv;
        }
    }

    /// <summary>
    /// Uses the same closing pattern as FrequencyValueConverter, here for the speed types.
    /// </summary>
    public class SpeedValueConverter : UnitValueConverter<SpeedValue, SpeedUnit>
    {
        public SpeedValueConverter()
        { }
    }

    [System.ComponentModel.TypeConverter(typeof(SpeedValueConverter))]
    public class SpeedValue : UnitValue<SpeedValue, SpeedUnit>
    {
        public override UnitBase BaseUnit
        {
            get
            { return SpeedUnit.BaseUnit; }
        }

        public static SpeedValue Zero
        {
            get
            { return FromMetersPerMinute(0); }
        }

        public static SpeedValue FromMillimetersPerMinute(double v)
        {
            SpeedValue sv = MakeNew();

            sv.Value = SpeedUnit.mm_min.ConvIntoBaseValue(v);
            return sv;
        }

        public static SpeedValue FromMetersPerSecond(double v)
        {
            SpeedValue sv = MakeNew();

            sv.Value = SpeedUnit.m_s.ConvIntoBaseValue(v);
            return sv;
        }

        public static SpeedValue FromMetersPerMinute(double v)
        {
            SpeedValue sv = MakeNew();

            sv.Value = SpeedUnit.m_min.ConvIntoBaseValue(v);
            return sv;
        }

        public static SpeedValue FromKilometersPerHour(double v)
        {
            SpeedValue sv = MakeNew();

            sv.Value = SpeedUnit.km_h.ConvIntoBaseValue(v);
            return sv;
        }

        public static SpeedValue FromBaseValue(double v)
        {
            SpeedValue sv = MakeNew();

            sv.Value = SpeedUnit.BaseUnit.ConvIntoBaseValue(v);
            return sv;
        }

        public double MillimetersPerSecond
        {
            get
            {
                // Treats Value as meters per minute: multiplying by 1000 gives mm/min and dividing
                // by 60 gives mm/s, so a Value of 6 yields 100.
                return ((double)(this.Value)) * 1000 / 60;
            }
        }

        /// <summary>
        /// Returns Value unchanged; the readouts below are built on this one, so all of them assume
        /// Value is in meters per minute.
        /// </summary>
        public double MetersPerMinute
        {
            get
            {
                return ((double)(this.Value));
            }
        }

        /// <summary>
        /// Chained from MetersPerMinute: a Value of 6 gives 600 cm/min and, through
        /// MillimetersPerMinute, 6000 mm/min.
        /// </summary>
        public double CentimetersPerMinute
        {
            get
            {
                return MetersPerMinute * 100;
            }
        }

        public double MillimetersPerMinute
        {
            get
            {
                return CentimetersPerMinute * 10;
            }
        }

    }
}
