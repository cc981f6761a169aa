/*
 * Converts a Coordinate3D to and from text for TypeDescriptor-based code, and string is the only
 * type offered either way. ConvertTo returns ToString and ConvertFrom calls
 * Coordinate3D.FromString. Blank text becomes null, and the exception for a wrong part count
 * passes straight through.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace IXNODEX
{
    public class Coordinate3DConverter : TypeConverter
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
            var c3d = (Coordinate3D) value;
            return c3d.ToString();
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var str = (string) value;
            return Coordinate3D.FromString(str);
        }
    }
}
