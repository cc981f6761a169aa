/*
 * Exchange-rate areas passed to ICurrencyConverterDB; Error is zero.
 */
namespace IXNODEX
{
	public enum ExchangeRateAreas
	{
		Error = 0,
		HK = 1,
		Sage = 2
	}
}
