/*
 * Stand-in for the two base types of the Zen.Barcode library (not served here) that the 004
 * Zen/Barcode files derive from; written from those callers only.
 */
namespace Zen.Barcode
{
    public class BarGlyph : Glyph, IBarGlyph
    {
        public BarGlyph(char character, short bitEncoding) : base(character)
        {
            BitEncoding = bitEncoding;
        }

        public short BitEncoding { get; }
    }

    public class BarcodeMetrics2d
    {
    }
}
