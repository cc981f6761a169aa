/*
 * Holds an X/Y/Z triple of plain doubles with vector arithmetic that returns fresh instances.
 * Per-axis access goes through Coordinate1D, and projections onto the axis planes go through
 * Coordinate2D. Its text form joins the three numbers with "x", matching Separator, so ToString
 * output parses back through FromString and the attached Coordinate3DConverter.
 */
using System;
using System.ComponentModel;

namespace IXNODEX
{
    [TypeConverter(typeof(Coordinate3DConverter))]
    public class Coordinate3D : DimensionBase
    {
        public double X { get; protected set; }
        public double Y { get; protected set; }
        public double Z { get; protected set; }

        /// <summary>
        /// Copies the two doubles out of xy, so later changes to xy do not reach this point.
        /// </summary>
        public Coordinate3D(Coordinate2D xy, double z)
        {
            X = xy.X;
            Y = xy.Y;
            Z = z;
        }

        public Coordinate3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public bool Is0 => X.Is0() && Y.Is0() && Z.Is0();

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

        public Coordinate1D ZValue
        {
            get => new Coordinate1D(Z);
            set => Z = value.Mm;
        }

        /// <summary>
        /// Euclidean distance from the origin; (2, 3, 6) gives 7.
        /// </summary>
        public double Length => Math.Sqrt(X * X + Y * Y + Z * Z);

        /// <summary>
        /// Each projection is a new Coordinate2D; XZ and YZ put their second axis into the 2D Y
        /// slot.
        /// </summary>
        public Coordinate2D XY => new Coordinate2D(X, Y);

        public Coordinate2D XZ => new Coordinate2D(X, Z);

        public Coordinate2D YZ => new Coordinate2D(Y, Z);

        public static Coordinate3D operator +(Coordinate3D a, Coordinate3D b)
        {
            return new Coordinate3D(a.X + b.X, a.Y + b.Y, a.Z + b.Z);
        }

        public static Coordinate3D operator -(Coordinate3D a, Coordinate3D b)
        {
            return new Coordinate3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Coordinate3D operator *(Coordinate3D a, double b)
        {
            return new Coordinate3D(a.X * b, a.Y * b, a.Z * b);
        }

        public static Coordinate3D FromString(string s)
        {
            return FromString(s, Separator);
        }

        /// <summary>
        /// Blank text yields null, and any part count other than three throws
        /// IXNODEXInconsistentDataException. For example, "1x2" throws, while "1x2x3mm" gives (1,
        /// 2, 3).
        /// </summary>
        public static Coordinate3D FromString(string s, char separator)
        {
            if (s.IsNullOrWhitespace()) return null;
            s = s.Replace(Unit, "");
            s = s.Trim();
            var s1 = s.Split(separator);
            if (s1.Length != 3) throw new IXNODEXInconsistentDataException($"3D coordinate '{s}' has to consist of 3 parts");
            {
                var result = new Coordinate3D(Helper.Numbers.String2Double(s1[0].Trim()),
                    Helper.Numbers.String2Double(s1[1].Trim()),
                    Helper.Numbers.String2Double(s1[2].Trim()));
                return result;
            }
        }

        public override string ToString()
        {
            return X + "x" + Y + "x" + Z;
        }
    }
}
