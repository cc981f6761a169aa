/*
 * Returns a German country name for a short country code.
 */
namespace IXNODEX
{
	public interface ICountryNameByShortGetter
	{
		string GetCountryNameGermanByShort(string countryCode);
	}
}
