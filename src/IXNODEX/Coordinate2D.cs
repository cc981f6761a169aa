/*
 * Holds an X/Y pair of plain doubles with vector arithmetic that returns fresh instances, plus
 * per-axis access through Coordinate1D. The text form joins X and Y with "x", the same character
 * as Separator, so ToString output parses back through FromString and the attached
 * Coordinate2DConverter.
 */
using System;
using System.ComponentModel;

namespace IXNODEX
{
    [TypeConverter(typeof(Coordinate2DConverter))]
    public class Coordinate2D : DimensionBase
    {
        public double X { get; protected set; }
        public double Y { get; protected set; }

        public Coordinate2D(double x, double y)
        {
            X = x;
            Y = y;
        }

        public bool Is0 => X.Is0() && Y.Is0();

        /// <summary>
        /// The getter hands out a new Coordinate1D, so changing that object leaves this point
        /// alone; assign through the setter to change X.
        /// </summary>
        public Coordinate1D XValue
        {
            get => new Coordinate1D(X);
            set => X = value.Mm;
        }

        public Coordinate1D YValue
        {
            get => new Coordinate1D(Y);
            set => Y = value.Mm;
        }

        /// <summary>
        /// Distance from the origin; for (3, 4) this is 5.
        /// </summary>
        public double Hypotenuse => Math.Sqrt(X * X + Y * Y);

        public static Coordinate2D operator +(Coordinate2D a, Coordinate2D b)
        {
            return new Coordinate2D(a.X + b.X, a.Y + b.Y);
        }

        public static Coordinate2D operator -(Coordinate2D a, Coordinate2D b)
        {
            return new Coordinate2D(a.X - b.X, a.Y - b.Y);
        }

        public static Coordinate2D operator *(Coordinate2D a, double b)
        {
            return new Coordinate2D(a.X * b, a.Y * b);
        }

        /// <summary>
        /// Multiplies component by component, so (2, 3) with (4, 5) gives (8, 15).
        /// </summary>
        public Coordinate2D ElementMultiplication(Coordinate2D b)
        {
            return new Coordinate2D(X * b.X, Y * b.Y);
        }

        public static Coordinate2D operator /(Coordinate2D a, double b)
        {
            return new Coordinate2D(a.X / b, a.Y / b);
        }

        public static Coordinate2D FromString(string s)
        {
            return FromString(s, Separator);
        }

        /// <summary>
        /// Blank text yields null. Any part count other than two throws
        /// IXNODEXInconsistentDataException, unlike Coordinate1D, which returns null.
        /// </summary>
        public static Coordinate2D FromString(string s, char separator)
        {
            if (s.IsNullOrWhitespace()) return null;
            s = s.Replace(Unit, "");
            s = s.Trim();
            var s1 = s.Split(separator);
            if (s1.Length != 2) throw new IXNODEXInconsistentDataException($"2D coordinate '{s}' has to consist of 2 parts");
            {
                var result = new Coordinate2D(Helper.Numbers.String2Double(s1[0].Trim()),
                    Helper.Numbers.String2Double(s1[1].Trim()));
                return result;
            }
        }

        public override string ToString()
        {
            return X + "x" + Y;
        }

        public Coordinate2D SwapXY => new Coordinate2D(Y, X);
    }
}
