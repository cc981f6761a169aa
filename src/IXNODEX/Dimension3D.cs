/*
 * Describes a box by Width, Depth and Height in millimetres and derives sizing measures from them:
 * surface, volume, largest face, sorted and footprint-normalised copies, and a fit test over all
 * axis orders. The constructor and the text form both use the order width, depth, height. So
 * "400x200x150 mm" parses to Width 400, Depth 200, Height 150, and ToString writes it back the
 * same way.
 */
using System;
using System.Collections.Generic;

namespace IXNODEX
{
    public class Dimension3D : DimensionBase
    {
        public double Width { get; protected set; }

        public double Height { get; protected set; }

        public double Depth { get; protected set; }


        public Dimension3D(double w, double d, double h)
        {
            Width = w;
            Depth = d;
            Height = h;
        }

        public override string ToString()
        {
            return ToString(Separator);
        }

        public string ToString(char separator)
        {
            return ToString(separator, Unit, true);
        }


        /// <summary>
        /// Writes the stored millimetre numbers under whatever unit label is passed, without
        /// converting them; ToStringConverted handles other units.
        /// </summary>
        public string ToString(char separator, string unit, bool iRealizeThisIsWithoutConversion)
        {
            return $"{Width}{separator}{Depth}{separator}{Height} {unit}".Trim();
        }


        public string ToStringConverted(LengthUnit unit)
        {
            return ToStringConverted(Separator, unit);
        }

        /// <summary>
        /// Converts each side from millimetres into the target unit through LengthValue, keeping
        /// the width, depth, height order.
        /// </summary>
        public string ToStringConverted(char separator, LengthUnit unit)
        {
            var w = LengthValue.FromMillimeters(Width).ValueInUnit(unit);
            var h = LengthValue.FromMillimeters(Height).ValueInUnit(unit);

            var d = LengthValue.FromMillimeters(Depth).ValueInUnit(unit);
            return $"{w}{separator}{d}{separator}{h} {unit.AsString}".Trim();
        }


        public static Dimension3D TryFromString(string s)
        {
            return TryFromString(s, Separator);
        }

        /// <summary>
        /// Turns any exception from FromString, such as the one a null string raises at Replace,
        /// into null; a wrong part count already gives null.
        /// </summary>
        public static Dimension3D TryFromString(string s, char separator)
        {
            try
            {
                return FromString(s, separator);
            }
            catch
            {
                return null;
            }
        }

        public static Dimension3D FromString(string s)
        {
            return FromString(s, Separator);
        }


        /// <summary>
        /// Removes every "mm", trims, and requires exactly three parts, read as width, depth,
        /// height.
        /// </summary>
        public static Dimension3D FromString(string s, char separator)
        {
            s = s.Replace(Unit, "");
            s = s.Trim();
            var s1 = s.Split(separator);
            if (s1.Length != 3) return null;
            {
                var result = new Dimension3D(Helper.Numbers.String2Double(s1[0].Trim()),
                    Helper.Numbers.String2Double(s1[1].Trim()),
                    Helper.Numbers.String2Double(s1[2].Trim()));
                return result;
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is Dimension3D p3)) return false;
            return
                Width.ApproximateEquals(p3.Width) &&
                Height.ApproximateEquals(p3.Height) &&
                Depth.ApproximateEquals(p3.Depth);
        }

        /// <summary>
        /// Sums the truncated integer parts of the sides, so 400.9, 200 and 150 hash as 750.
        /// </summary>
        public override int GetHashCode()
        {
            return ((int) Width + (int) Height + (int) Depth).GetHashCode();
        }

        /// <summary>
        /// Sorts the sides ascending, then adds the longest side to twice each of the two shorter
        /// ones; for 400, 200 and 150 this is 400 + 400 + 300 = 1100.
        /// </summary>
        public double GurtMass
        {
            get
            {
                var dims = new List<double> {Width, Height, Depth};
                dims.Sort();
                return dims[2] + (2 * dims[1] + 2 * dims[0]);
            }
        }

        /// <summary>
        /// Compares the width-height, depth-height and width-depth faces. Example: 400 wide, 200
        /// deep and 150 high gives areas 60000, 30000 and 80000, so the width-depth face is
        /// returned.
        /// </summary>
        public Dimension2D LargestSurfaceByArea
        {
            get
            {
                var ax = new Dimension2D(Width, Height);
                var ay = new Dimension2D(Depth, Height);
                var az = new Dimension2D(Width, Depth);
                if (ax.Area > ay.Area)
                {
                    if (az.Area > ax.Area) return az;

                    return ax;
                }

                if (ay.Area > az.Area) return ay;

                return az;
            }
        }

        public double LongestSide => Math.Max(Height, Math.Max(Width, Depth));

        public double ShortestSide => Math.Min(Height, Math.Min(Width, Depth));

        public AreaValue SurfaceArea
        {
            get
            {
                return AreaValue.FromMm2(2 * Width * Height + 2 * Depth * Height + 2 * Width * Depth);
            }
        }

        public VolumeValue Volume => VolumeValue.FromMm3(Width * Height * Depth);

        /// <summary>
        /// VLength and VWidth order only the two horizontal sides, larger first, and Height stays
        /// as it is. VDimension builds a box from them, so the footprint is normalised without
        /// tipping the box.
        /// </summary>
        public double VLength => Math.Max(Width, Depth);

        public double VWidth => Math.Min(Width, Depth);

        public double VHeight => Height;

        /// <summary>
        /// Reorders all three sides so Width is the longest, Depth the middle and Height the
        /// shortest; 150 wide, 400 high and 200 deep becomes 400, 200, 150.
        /// </summary>
        public Dimension3D SortedDimension
        {
            get
            {
                var dims = new List<double> {Width, Height, Depth};
                dims.Sort();
                return new Dimension3D(dims[2], dims[1], dims[0]);
            }
        }

        public Dimension3D VDimension => new Dimension3D(VLength, VWidth, VHeight);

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

        public LengthValue DepthValue
        {
            get => LengthValue.FromMillimeters(Depth);
            set => Depth = value.Millimeters;
        }


        public bool DoesFit(Dimension2D x, double depth, bool allowRotate = true)
        {
            return DoesFit(x.Width, x.Height, depth, allowRotate);
        }

        public bool DoesFit(Dimension3D x, bool allowRotate = true)
        {
            return DoesFit(x.Width, x.Height, x.Depth, allowRotate);
        }

        /// <summary>
        /// True when this box is no larger than the other along every axis. With allowRotate it
        /// also tries the five other ways of matching its sides to the other's width, height and
        /// depth, covering all six orders. Example: 100 wide, 50 high and 30 deep against 30, 100
        /// and 50 fails as is, but passes with depth on width, width on height and height on depth.
        /// </summary>
        public bool DoesFit(double otherWidth, double otherHeight, double otherDepth, bool allowRotate = true)
        {
            if (Width.ApproximatelySmallerEqual(otherWidth) && Height.ApproximatelySmallerEqual(otherHeight) &&
                Depth.ApproximatelySmallerEqual(otherDepth))
                return true;
            if (allowRotate)
            {
                if (Width.ApproximatelySmallerEqual(otherWidth) && Depth.ApproximatelySmallerEqual(otherHeight) &&
                    Height.ApproximatelySmallerEqual(otherDepth)) return true;

                if (Height.ApproximatelySmallerEqual(otherWidth) && Width.ApproximatelySmallerEqual(otherHeight) &&
                    Depth.ApproximatelySmallerEqual(otherDepth)) return true;

                if (Height.ApproximatelySmallerEqual(otherWidth) && Depth.ApproximatelySmallerEqual(otherHeight) &&
                    Width.ApproximatelySmallerEqual(otherDepth)) return true;

                if (Depth.ApproximatelySmallerEqual(otherWidth) && Width.ApproximatelySmallerEqual(otherHeight) &&
                    Height.ApproximatelySmallerEqual(otherDepth)) return true;

                if (Depth.ApproximatelySmallerEqual(otherWidth) && Height.ApproximatelySmallerEqual(otherHeight) &&
                    Width.ApproximatelySmallerEqual(otherDepth)) return true;
            }


            return false;
        }
    }
}
