/*
 * Wraps a single coordinate in Mm, read as millimetres by Length. Each arithmetic operator returns
 * a new instance. ToString writes only the bare number, which FromString reads back through the
 * attached Coordinate1DConverter.
 */
using System.ComponentModel;

namespace IXNODEX
{
    [TypeConverter(typeof(Coordinate1DConverter))]
    public class Coordinate1D : DimensionBase
    {
        public double Mm { get; protected set; }

        public Coordinate1D(double x)
        {
            Mm = x;
        }

        public bool Is0 => Mm.Is0();

        public LengthValue Length
        {
            get => LengthValue.FromMillimeters(Mm);
            // Gives outside code a way to change Mm, whose own setter is protected.
            set => Mm = value.Millimeters;
        }

        public static Coordinate1D operator +(Coordinate1D a, Coordinate1D b)
        {
            return new Coordinate1D(a.Mm + b.Mm);
        }

        public static Coordinate1D operator -(Coordinate1D a, Coordinate1D b)
        {
            return new Coordinate1D(a.Mm - b.Mm);
        }

        public static Coordinate1D operator *(Coordinate1D a, double b)
        {
            return new Coordinate1D(a.Mm * b);
        }

        public static Coordinate1D operator /(Coordinate1D a, double b)
        {
            return new Coordinate1D(a.Mm / b);
        }

        public static Coordinate1D FromString(string s)
        {
            return FromString(s, Separator);
        }

        /// <summary>
        /// Returns null for blank text or text the separator splits into more than one part. For
        /// example, "12.5 mm" loses "mm", trims to "12.5" and parses to 12.5.
        /// </summary>
        public static Coordinate1D FromString(string s, char separator)
        {
            if (s.IsNullOrWhitespace()) return null;
            s = s.Replace(Unit, "");
            s = s.Trim();
            var s1 = s.Split(separator);
            if (s1.Length != 1) return null;
            return new Coordinate1D(Helper.Numbers.String2Double(s1[0].Trim()));
        }

        public override string ToString()
        {
            return Mm.ToString();
        }
    }
}
