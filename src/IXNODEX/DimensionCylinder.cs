/*
 * Describes a cylinder by diameter and height, with approximate equality. The text form puts "ø"
 * before the diameter and spaces around the separator. FromString strips "ø" and "mm" and trims
 * each part, so that text parses back.
 */
namespace IXNODEX
{
    public class DimensionCylinder : DimensionBase
    {
        public double Diameter { get; protected set; }

        public double Height { get; protected set; }

        public DimensionCylinder(double diameter, double h)
        {
            Diameter = diameter;
            Height = h;
        }


        public override string ToString()
        {
            return ToString(Separator);
        }

        public string ToString(char separator)
        {
            return ToString(separator, Unit);
        }

        public string ToString(char separator, string unit)
        {
            return $"ø{Diameter} {separator} {Height} {unit}";
        }

        public static DimensionCylinder FromString(string s)
        {
            return FromString(s, Separator);
        }

        /// <summary>
        /// "ø50 x 120 mm" becomes "50 x 120", giving diameter 50 and height 120; any other part
        /// count gives null.
        /// </summary>
        public static DimensionCylinder FromString(string s, char separator)
        {
            s = s.Replace(Unit, "");
            s = s.Replace("ø", "");
            s = s.Trim();
            var s1 = s.Split(separator);
            if (s1.Length != 2) return null;
            return new DimensionCylinder(Helper.Numbers.String2Double(s1[0].Trim()),
                Helper.Numbers.String2Double(s1[1].Trim()));
        }

        public override bool Equals(object obj)
        {
            if (!(obj is DimensionCylinder p3)) return false;
            return
                Diameter.ApproximateEquals(p3.Diameter) &&
                Height.ApproximateEquals(p3.Height);
        }

        /// <summary>
        /// Sums the truncated integer parts of diameter and height.
        /// </summary>
        public override int GetHashCode()
        {
            return ((int) Diameter + (int) Height).GetHashCode();
        }
    }
}
