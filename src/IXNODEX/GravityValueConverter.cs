/*
 * Lets the component-model type-conversion machinery turn a GravityValue into a string and back,
 * with strings as the only accepted source and destination type. ConvertTo casts the value and
 * returns its ToString result, while ConvertFrom maps a null or empty string to null and hands any
 * other text to GravityValue.FromString.
 */
using System;
using System.Globalization;


namespace IXNODEX
{
    public class GravityValueConverter : System.ComponentModel.TypeConverter
    {
        public override bool CanConvertTo(System.ComponentModel.ITypeDescriptorContext context, Type destinationType)
        {
            return (destinationType == typeof(string));
        }

        public override bool CanConvertFrom(System.ComponentModel.ITypeDescriptorContext context, Type sourceType)
        {
            return  (sourceType == typeof(string));
        }

        public override object ConvertTo(System.ComponentModel.ITypeDescriptorContext context, CultureInfo culture,
                                         object value, Type destinationType)
        {
            // A value of another type makes this cast throw InvalidCastException.
            GravityValue tv = (GravityValue)value;
            return tv.ToString( );
        }

        public override object ConvertFrom(System.ComponentModel.ITypeDescriptorContext context,
                                           CultureInfo culture, object value)
        {
            string str = (string)value;

            if( string.IsNullOrEmpty( str ) )
                return null;

            return GravityValue.FromString( str );
        }
    }

}
