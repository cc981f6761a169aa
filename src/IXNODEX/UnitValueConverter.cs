/*
 * Generic TypeConverter that maps any UnitValue type to and from its string form and converts only
 * between T and string.
 */
using System;
using System.Globalization;
using System.ComponentModel;

namespace IXNODEX
{
    public class UnitValueConverter<T, X> : TypeConverter
        where T : UnitValue<T, X>
        where X : UnitBase
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string));
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return  (sourceType == typeof(string));
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Casts the value to T and formats it with ToString; neither culture nor
            // destinationType is consulted.
            T tm = (T)value;
            return tm.ToString();
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string so = (string)value;
            // Parsing is handed to UnitValue.FromString<T>, which receives only the string.
            return UnitValue.FromString<T>(so);
        }
    }
}
