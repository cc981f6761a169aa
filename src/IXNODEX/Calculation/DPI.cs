/*
 * Converts millimetres to whole pixels at a given dpi, truncating toward zero.
 */
namespace IXNODEX.Calculation
{
	public static class DPI
	{
		public static int MmToPx(double mm, int dpi)
		{
			return (int)(mm * dpi / Constants.MmPerInch);
		}
	}
}
