/*
 * Barcode symbologies implicitly numbered 0 to 6, so Code128 is the default value.
 */
namespace IXNODEX.BalanceConnection.Barcode
{
	public enum BarcodeTypes
	{
		Code128,
		Code39,
		CodeEAN13,
		CodeEAN8,
		CodeQR,
		DataMatrix,
		PDF417
	}
}
