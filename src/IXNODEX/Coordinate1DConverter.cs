/*
 * Converts a Coordinate1D to and from text for TypeDescriptor-based code, and string is the only
 * type offered either way. Context and culture are ignored: ConvertTo returns ToString, and
 * ConvertFrom passes the text to Coordinate1D.FromString, so blank text becomes null.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace IXNODEX
{
    public class Coordinate1DConverter : TypeConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value,
            Type destinationType)
        {
            var result = (Coordinate1D) value;
            return result.ToString();
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var str = (string) value;
            return Coordinate1D.FromString(str);
        }
    }
}
