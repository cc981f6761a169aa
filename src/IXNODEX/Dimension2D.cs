/*
 * Describes a rectangle by Width and Height in millimetres, with area, approximate equality and a
 * fit test that may turn the rectangle by 90 degrees. The text form is width, separator, height,
 * then the unit label. FromString strips the label before splitting, so default ToString output
 * parses back.
 */
namespace IXNODEX
{
    public class Dimension2D : DimensionBase
    {
        public double Width { get; protected set; }

        public double Height { get; protected set; }

        public Dimension2D(double w, double h)
        {
            Width = w;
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

        /// <summary>
        /// Trim removes the trailing space when unit is empty.
        /// </summary>
        public string ToString(char separator, string unit)
        {
            return $"{Width}{separator}{Height} {unit}".Trim();
        }


        public static Dimension2D FromString(string s)
        {
            return FromString(s, Separator);
        }

        /// <summary>
        /// "300x100 mm" becomes "300x100", giving Width 300 and Height 100; any other part count
        /// gives null.
        /// </summary>
        public static Dimension2D FromString(string s, char separator)
        {
            s = s.Replace(Unit, "");
            s = s.Trim();
            var s1 = s.Split(separator);
            if (s1.Length != 2) return null;
            {
                var result = new Dimension2D(Helper.Numbers.String2Double(s1[0].Trim()),
                    Helper.Numbers.String2Double(s1[1].Trim()));
                return result;
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Dimension2D p2)) return false;
            return
                Width.ApproximateEquals(p2.Width) &&
                Height.ApproximateEquals(p2.Height);
        }

        /// <summary>
        /// Sums the truncated integer parts of both sides, so 300.7 by 100.2 hashes as 400.
        /// </summary>
        public override int GetHashCode()
        {
            return ((int) Width + (int) Height).GetHashCode();
        }

        public AreaValue Area => AreaValue.FromMm2(Width * Height);

        public LengthValue WidthValue
        {
            get => LengthValue.FromMillimeters(Width);
            set => Width = value.Millimeters;
        }

        public LengthValue HeightValue
        {
            get => LengthValue.FromMillimeters(Height);
            set => Height = value.Millimeters;
        }

        public bool DoesFit(Dimension2D x, bool allowRotate = true)
        {
            return DoesFit(x.Width, x.Height, allowRotate);
        }

        /// <summary>
        /// True when this rectangle is no larger than the other in both directions, either as it
        /// stands or turned by 90 degrees when allowRotate is set. Because &amp;&amp; binds tighter
        /// than ||, allowRotate gates only the turned case. Example: 300x100 against 100x300 fails
        /// upright but passes turned.
        /// </summary>
        public bool DoesFit(double otherWidth, double otherHeight, bool allowRotate = true)
        {
            return Width.ApproximatelySmallerEqual(otherWidth) && Height.ApproximatelySmallerEqual(otherHeight) ||
                   Height.ApproximatelySmallerEqual(otherWidth) &&
                   Width.ApproximatelySmallerEqual(otherHeight) && allowRotate;
        }
    }
}
