/*
 * Copies and resizes images with GDI+, each method drawing the source into a new Bitmap the caller
 * must dispose. The millimetre resize works out the pixel width from the DPI and the height from
 * the source aspect ratio, then delegates to the pixel resize.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using IXNODEX.Calculation;

namespace IXNODEX
{
	public static class ExtensionsDrawing
	{
		public static Bitmap CloneDeep(this Bitmap image)
		{
			var rect = new Rectangle(Point.Empty, image.Size);
			// The copy keeps the size but is always a 32bpp ARGB bitmap, whatever the source pixel
			// format.
			Bitmap dest = new Bitmap(rect.Width, rect.Height);

			using (Graphics g = Graphics.FromImage(dest))
			{
				g.DrawImage(image, 0, 0, rect, GraphicsUnit.Pixel);
			}
			return dest;
		}


		public static Bitmap ResizeImageByMm(this Image image, double targetWidthMm, int dpi)
		{
			// Preserve the ratio
			var ratio = (double)image.Width / image.Height;
			var targetWidth = DPI.MmToPx(targetWidthMm, dpi);
			// Example: a 400x200 source scaled to 800 px wide has ratio 2 and gets height 400;
			// fractional heights are truncated.
			var targetHeight = (int) (targetWidth / ratio);

			return image.ResizeImage(targetWidth, targetHeight);
		}

		public static Bitmap ResizeImage(this Image image, Size targetSize)
		{
			return image.ResizeImage(targetSize.Width, targetSize.Height);
		}

		public static Bitmap ResizeImage(this Image image, int targetWidth, int targetHeight)
		{
			var destImage = new Bitmap(targetWidth, targetHeight);

			using (var graphics = Graphics.FromImage(destImage))
			{
				graphics.CompositingQuality = CompositingQuality.HighQuality;
				graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
				graphics.SmoothingMode = SmoothingMode.HighQuality;
				graphics.DrawImage(image, 0, 0, destImage.Width, destImage.Height);
			}

			return destImage;
		}
	}
}
