/*
 * Turns images, or text drawn into an image, into a one-bit graphic command string in hex that
 * starts with ~DG. Text is measured and drawn at DotsPerInch, optionally rotated, and then passed
 * to RenderBitmap with no further rotation. RenderBitmapData packs each row into whole bytes, and
 * the header gives the total byte count and bytes per row that match that packing.
 */
using System.Drawing;
using System.Linq;
using System.Text;
using System;

namespace IXNODEX.Printing {
    internal static class HelperBytes {
        /// <summary>
        /// Maps each byte value to its two-digit uppercase hex text, from "00" to "FF".
        /// </summary>
        public static string[] HexTbl = Enumerable.Range(0, 256)
            .Select(v => v.ToString("X2"))
            .ToArray();

        public static string ByteToHex(byte b) {
            return HexTbl[b];
        }
    }

    public class GRFRenderer {
        public int DotsPerInch { get; set; }

        public GRFRenderer(int dotsPerInch) {
            DotsPerInch = dotsPerInch;
        }

        private string RenderBitmapData(Bitmap bitmap) {
            var capacity = bitmap.Height * bitmap.Width / 8 + 1;

            var codeString = new StringBuilder(capacity);

            byte zeroOrOne = 0;
            var pos = 0;
            for (var ypos = 0; ypos < bitmap.Height; ypos++) {
                for (var xpos = 0; xpos < bitmap.Width; xpos++) {
                    var currentPixel = bitmap.GetPixel(xpos, ypos);
                    // A pixel becomes a 1 bit when it is dark. A is a byte, so the alpha test
                    // holds for any alpha of 1 or more.
                    var arePoint = currentPixel.GetBrightness() < 0.5 &&
                                   currentPixel.A > 0.5;

                    // Bits fill from the most significant end, so the leftmost pixel of each group
                    // of eight becomes the top bit.
                    zeroOrOne = (byte)(zeroOrOne << 1);
                    zeroOrOne += (byte)(arePoint ? 1 : 0);

                    pos++;
                    if (pos % 8 == 0) {
                        codeString.Append(HelperBytes.ByteToHex(zeroOrOne));
                        zeroOrOne = 0;
                        pos = 0;
                    }
                }

                // Pads a partial last byte of the row with zero bits on the right. Width 10 leaves
                // 2 bits, which are shifted left by 6, so every row takes ceil(width/8) bytes.
                if (pos > 0) {
                    zeroOrOne = (byte)(zeroOrOne << (8 - pos));
                    codeString.Append(HelperBytes.ByteToHex(zeroOrOne));
                    pos = 0;
                }

                // Each row ends with CR LF.
                codeString.Append("\r\n");
            }

            return codeString.ToString();
        }

        public string RenderBitmap(string name, Image orgBitmap, RotateFlipType rotateFlip) {
            // Works on a copy, so rotating does not change the caller's image.
            using var bitmap = new Bitmap(orgBitmap);
            if (rotateFlip != RotateFlipType.RotateNoneFlipNone) {
                bitmap.RotateFlip(rotateFlip);
            }

            var bitmapData = RenderBitmapData(bitmap);

            // Matches the padding above: width 10 gives 2 bytes per row, and with height 5 that is
            // 10 bytes in total.
            var bytesPerRow = (long)Math.Ceiling(bitmap.Width / 8.0);

            var totalBytes = bytesPerRow * bitmap.Height;

            // The order is name, total bytes, bytes per row, then the hex rows.
            return "~DG" + name + "," + totalBytes + "," + bytesPerRow + "," + bitmapData;
        }

        public string RenderText(string name, string text, Font font) {
            return RenderText(name, text, font, RotateFlipType.RotateNoneFlipNone);
        }

        public Bitmap RenderTextToBitmap(string name, string text, Font font, RotateFlipType rotateFlip) {
            var size = GetTextSize(text, font);

            using var drawBrush = new SolidBrush(Color.Black);

            // Create image.
            var bitmap = new Bitmap(Convert.ToInt32(Math.Ceiling(size.Width)), Convert.ToInt32(Math.Ceiling(size.Height)));
            // The resolution is set to DotsPerInch so the drawn text matches the size GetTextSize
            // measured at the same resolution.
            bitmap.SetResolution(DotsPerInch, DotsPerInch);
            {
                // Create graphics object for drawing the string.
                using var graphics = Graphics.FromImage(bitmap);

                // Set rendering hint.
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;

                // Draw string to the image.
                graphics.DrawString(text, font, drawBrush, new PointF(0, 0));
            }
            // Runs after the block that disposes the graphics object. The caller owns the returned
            // bitmap and must dispose it.
            bitmap.RotateFlip(rotateFlip);


            return bitmap;
        }

        public string RenderText(string name, string text, Font font, RotateFlipType rotateFlip) {
            using var bitmap = RenderTextToBitmap(name, text, font, rotateFlip);

            return RenderBitmap(name, bitmap, RotateFlipType.RotateNoneFlipNone);
        }

        private SizeF GetTextSize(string text, Font font) {
            return GetTextSize(text, font, DotsPerInch);
        }

        /// <summary>
        /// Measures on a 1×1 bitmap whose resolution is set to dpi, because MeasureString uses the
        /// resolution of the graphics object when it converts the font size.
        /// </summary>
        public static SizeF GetTextSize(string text, Font font, int dpi) {
            using var image = new Bitmap(1, 1);
            // Resize the image with the correct resolution.
            image.SetResolution(dpi, dpi);
            // Create the graphics device for the image.
            using var graphics = Graphics.FromImage(image);
            // Ensure the output has proper text anti-aliasing.
            graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAliasGridFit;
            return graphics.MeasureString(text, font);
        }
    }
}
