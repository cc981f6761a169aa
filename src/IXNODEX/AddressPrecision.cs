/*
 * Precision levels of an address; Error is zero and the others are fixed nonzero codes.
 */
namespace IXNODEX
{
	public enum AddressPrecision
	{
		Error = 0,
		Unspecified = 45,
		Country = 76,
		City = 67,
		Street = 83,
	}
}
